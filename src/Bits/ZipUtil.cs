using System;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;
using System.IO;

namespace Bits
{
	public static class ZipUtil
	{
		/// <summary>
		/// Zips up the contents of a directory.
		/// </summary>
		/// <param name="inputFolderPath">The directory to Zip up.</param>
		/// <param name="outputPathAndFile">Output can be a filename or a path and filename.</param>
		/// <param name="password"></param>
		public static void ZipFiles(string inputFolderPath, string outputPathAndFile, string password)
		{
			ArrayList ar = GenerateFileList(inputFolderPath);		//generate file list
			// The +1 also removes the separator, so entry names begin with the input folder's own
			// name. For "C:\data\in" the parent "C:\data" has 7 chars, giving 8, and
			// "C:\data\in\a.txt" becomes "in\a.txt".
			int TrimLength  = (Directory.GetParent(inputFolderPath)).ToString().Length;
			// find number of chars to remove	//from orginal file path
			TrimLength += 1; //remove '//'

			string outPath;

			if (Path.IsPathRooted(outputPathAndFile))
			{
				outPath = outputPathAndFile;
			}
			else
			{
				// The file list was built above, before this file is created, so the archive never
				// contains itself.
				outPath = inputFolderPath + "\\" + outputPathAndFile;		//add the ziped file to the directory
			}

			byte[] obuffer;
			using (ZipOutputStream oZipStream = new ZipOutputStream(File.Create(outPath)))	// create zip stream
			{
			
				// A null or empty password leaves the archive unencrypted.
				if (password != null && password != String.Empty) oZipStream.Password = password;
			
				oZipStream.SetLevel(9); 												// maximum compression
			
				foreach (string Fil in ar) 	// for each file, generate a zipentry
				{
					ZipEntry oZipEntry = new ZipEntry(Fil.Remove(0,TrimLength));
					oZipStream.PutNextEntry(oZipEntry);
					if (!Fil.EndsWith(@"/"))		// if a file ends with '/' its a directory
					{
						using (FileStream ostream = File.OpenRead(Fil))
						{
							// Each file is held in memory in full while it is written.
							obuffer = new byte[ostream.Length];
							//setup the storing buffer
							ostream.Read(obuffer, 0, obuffer.Length);
							oZipStream.Write(obuffer, 0, obuffer.Length);
						}
					}
					oZipEntry = null;		//clear up
				}

				oZipStream.Finish();		//close ZIP stream
			}
		}
			
		private static ArrayList GenerateFileList(string Dir)
		{
			ArrayList fils = new ArrayList();
			bool Empty = true;		//flag for empty directories
				
			foreach (string file in Directory.GetFiles(Dir))	//add all the files in the directory
			{
				
				fils.Add(file);
				Empty = false;
			}
			// A folder is listed as its own entry only when it has no files and no subfolders.
			if (Empty == true && Directory.GetDirectories(Dir).Length == 0)
			{
				fils.Add(Dir + @"/");	//if directory is empty,add it
			}

			foreach (string dirs in Directory.GetDirectories(Dir))	//recursive
			{
				foreach (object OBJ in GenerateFileList(dirs))
				{
					fils.Add(OBJ);
				}
			}

			return fils;		//return arraylist containing all files
		}

		public static void UnZipFiles(string zipPathAndFile, string outputFolder, string password, bool deleteZipFile)
		{
			ZipInputStream obInputStream = new ZipInputStream(File.OpenRead(zipPathAndFile));
			if (password != null && password != String.Empty) obInputStream.Password = password;

			string outFolder = outputFolder;
			ZipEntry ozipEntry;
			using (obInputStream)
			while ((ozipEntry = obInputStream.GetNextEntry()) !=null)
			{
				outFolder = outputFolder;
			
				//create the file using its fully qualified path
				string fn  = Path.GetFileName(ozipEntry.Name);
			
				if (outFolder!= "")
				{
					Directory.CreateDirectory(outFolder);		//create the folders if they don't exist
				}
			
				// Entries with an empty file name (folders) and any name containing ".ini" are
				// skipped.
				if(fn!=String.Empty && ozipEntry.Name.IndexOf(".ini") < 0)		//if it is not a directory, extract it.
				{
					// The Replace collapses a backslash followed by a space into a plain
					// backslash.
					string TargetFile = (outFolder + @"\" + ozipEntry.Name).Replace(@"\ ",@"\");
					if (!IsInsideFolder(outFolder, TargetFile)) continue;		//skip entries that resolve outside the output folder
					//get the diretory of the target and create it if it is missing	
					string fn2  = Path.GetDirectoryName(TargetFile);
					if (!System.IO.Directory.Exists(fn2)) System.IO.Directory.CreateDirectory(fn2);
					
					FileStream obFileStream = File.Create(TargetFile);
					int osize = 2048;
					byte[] bytes = new byte[2048];

					using (obFileStream)
					while (true)
					{
						osize = obInputStream.Read(bytes,0,bytes.Length);
						if (osize>0)
						{
							obFileStream.Write(bytes,0,osize);
						}
						else
						{
							// Read returns 0 at the end of the current entry.
							break;		//if file size = 0, end of file has been reached - so break out of the loop
						}
					}
				}
			}

			// The zip is deleted only after all entries are read. An exception leaves it in place.
			if (deleteZipFile) File.Delete(zipPathAndFile);
		}

		private static bool IsInsideFolder(string folder, string path)
		{
			string root = Path.GetFullPath(folder + @"\");
			// The trailing separator stops "C:\out" from matching "C:\output\x". The match ignores
			// letter case.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		public static System.Collections.ArrayList GetFileList(string zipPathAndFile)
		{
			System.Collections.ArrayList FilesInZip = new System.Collections.ArrayList();			//arraylist to hold all files in the zip
	
			ZipInputStream obInputStream = new ZipInputStream(File.OpenRead(zipPathAndFile));
			ZipEntry ozipEntry;								//zip entry object
			using (obInputStream)
			while ((ozipEntry = obInputStream.GetNextEntry()) !=null)		// for each entry in zipinputstream
			{
				string F = ozipEntry.Name;
				// Folder entries, whose names end in "/", are listed as well.
				if (F != String.Empty) FilesInZip.Add(F);			//add the file to the ArrayList
			}

			return FilesInZip;
		}
	}
}
