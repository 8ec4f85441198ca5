using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Platform.Common;

namespace Bits
{
    /// <summary>
    /// Deletes everything under the edition root that the local edition catalog does not list,
    /// retrying every minute until one pass completes.
    /// </summary>
    public class CleanWorker
    {
        public WorkerState.StateID workerStateID;
        private bool EditionInSync;
        private string FileProgress;
        private string TaskMessage;
        private string StateMessage;

        public event WorkerStateChangedHandler StateChanged;
        public event NotificationHandler Notification;
        public event NotificationHandler PackageProgressNotification;

        public void Start()
        {
            workerStateID = WorkerState.StateID.Running;
            RaiseStateChanged();

            int iWaitTicks = 1000 * 60;

            EditionInSync = false;

            FileProgress = string.Empty;
            TaskMessage = string.Empty;
            StateMessage = string.Empty;

            while (!Global.Closing)
            {
                try
                {
                    Process();

                    // Any nonzero exit code set elsewhere ends the loop; a successful pass sets it
                    // to 1 below, so later workers in the same process stop at once.
                    if (Environment.ExitCode != 0)
                        break;

                    if (EditionInSync)
                    {
                        Environment.ExitCode = 1;
                        SetJobState(Job.StateSpecifier.Processing, "Exiting");
                        break;
                    }

                    if (Global.Closing)
                    {
                        SetJobStatus(-1, "Application closed manually");
                        SetJobState(Job.StateSpecifier.Processing, "Exiting");
                        break;
                    }

                    // 60000 ticks / 1000 / 60 gives 1.00 minutes.
                    RaiseNotification(string.Format("Will try again in {0:F2} minutes", iWaitTicks / 1000.0 / 60.0));
                    SetJobState(Job.StateSpecifier.Processing, "Waiting before reprocessing");
                    Wait(iWaitTicks);
                }
                catch (Exception ex)
                {
                    RaiseNotification("Exception: " + ex.Message);
                    RaiseNotification(string.Format("Will try again in {0:F2} minutes", iWaitTicks / 1000.0 / 60.0));
                    SetJobState(Job.StateSpecifier.Processing, "Exception: " + ex.Message);
                    Wait(iWaitTicks);
                }
            }

            // A positive exit code means success and waits 3 seconds; zero or negative waits 6 so
            // the client can read the final status.
            if (Environment.ExitCode > 0)
            {
                Wait(1000 * 3); // wait for 3 seconds before exiting so progress display can be picked up by the bits client
            }
            else
            {
                Wait(1000 * 6); // wait for 6 seconds before exiting so progress display can be picked up by the bits client
            }


            RaiseNotification("Exiting Worker Thread");

            workerStateID = WorkerState.StateID.Completed;
            RaiseStateChanged();

        }

        /// <summary>
        /// Polls every 100 ms so a closing application ends the wait early. The deadline is
        /// TickCount plus ticks, compared by difference so TickCount wraparound does not end it.
        /// </summary>
        private void Wait(int ticks)
        {
            int iTicks = Environment.TickCount + ticks;
            while (Environment.TickCount - iTicks < 0 && !Global.Closing)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Failures are caught here and reported, so Start sees no exception, EditionInSync stays
        /// false and the loop retries after a minute.
        /// </summary>
        private void Process()
        {
            try
            {
                RaiseNotification("Starting worker.process");
                SetJobState(Job.StateSpecifier.Processing, "Running");

                string bitsRoot = Global.BitsRoot;
                RaiseNotification("Local Bits Root: " + bitsRoot);

                if (!Directory.Exists(bitsRoot))
                    throw new Exception("Local bits root not found");

                string localEdd = Path.Combine(bitsRoot, "edition.edd");
                if (!File.Exists(localEdd))
                    throw new Exception("Local edition config not found");

                Edd edd = new Edd();
                edd.LoadFromFile(localEdd);
                string localEditionCatalog = Path.Combine(bitsRoot, "edition.ecd");
                string localEditionRoot = Path.Combine(bitsRoot, edd.LocalRepositoryRoot);

                if (!System.IO.File.Exists(localEditionCatalog))
                    throw new Exception("Local edition catalog not found");

                // Only reached when the config and catalog both exist, so the clean never runs
                // against a missing catalog.
                ProcessUncatalogedFiles(true, localEditionCatalog, localEditionRoot);

                EditionInSync = true;

            }
            catch (Exception ex)
            {
                RaiseNotification("Exception in Process: " + ex.Message);
                SetJobStatus(-1, ex.Message);
            }
            RaiseNotification("Finished worker.process");
        }


        /// <summary>
        /// Reads only catalog file names from SYNC lines with at least four fields, and logs every
        /// decision to clean.txt in the current directory. The return value is always 0.
        /// </summary>
        private int ProcessUncatalogedFiles(bool delete, string localCatalog, string localEditionRoot)
        {
            int iRet = 0;
            List<string> names = new List<string>();
            foreach (string sLine in System.IO.File.ReadAllLines(localCatalog, System.Text.Encoding.Default))
            {
                string[] tokens = sLine.Split('\t');
                if ((tokens.Length >= 4) && (tokens[0] == "SYNC"))
                {
                    string fileName = tokens[1];
                    names.Add(fileName);
                }
            }

            using (TextWriter tw = new StreamWriter("clean.txt"))
            {
                CleanFolder(delete, localEditionRoot, "", names, tw);
            }

            return iRet;
        }

        /// <summary>
        /// A folder is kept if any catalog name starts with its relative path and a separator,
        /// ignoring case, so "bin" matches "bin\\x.dll" but not "binary\\x.dll".
        /// </summary>
        private bool FolderExistsInCatalog(List<string> files, string folderName)
        {
            foreach (string file in files)
            {
                if (file.StartsWith(folderName + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A file is kept only on an exact, case-insensitive match of its path relative to the
        /// edition root.
        /// </summary>
        private bool FileExistsInCatalog(List<string> files, string fileName)
        {
            foreach (string file in files)
            {
                if (string.Compare(file, fileName, true) == 0)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Walks the tree depth first. Folders absent from the catalog are deleted whole without
        /// recursing; kept folders are recursed into. Delete failures are logged and the scan
        /// continues.
        /// </summary>
        private void CleanFolder(bool delete, string root, string folder, List<string> names, TextWriter tw)
        {
            tw.WriteLine("Scanning Folder: " + folder);
            DirectoryInfo di = new DirectoryInfo(Path.Combine(root, folder));
            foreach (DirectoryInfo sdi in di.GetDirectories())
            {
                // Relative paths are built with Path.Combine from an empty start, giving
                // backslash-separated names like "sub\\file.txt" that must match the catalog
                // spelling.
                string subFolder = Path.Combine(folder, sdi.Name);
                if (!FolderExistsInCatalog(names, subFolder))
                {
                    tw.WriteLine("Folder not in catalog: " + subFolder);
                    if (delete)
                    {
                        try
                        {
                            Directory.Delete(sdi.FullName, true);
                        }
                        catch (Exception ex)
                        {
                            tw.WriteLine("EXCEPTION: " + ex.Message + " - " + ex.StackTrace);                            
                        }
                    }
                }
                else
                {
                    CleanFolder(delete, root, subFolder, names, tw);
                }
            }
            foreach (FileInfo fi in di.GetFiles())
            {
                string fileName = Path.Combine(folder, fi.Name);
                if (!FileExistsInCatalog(names, fileName))
                {
                    tw.WriteLine("File not in catalog: " + fileName);
                    if (delete)
                    {
                        try
                        {
                            File.Delete(fi.FullName);
                        }
                        catch (Exception ex)
                        {
                            tw.WriteLine("EXCEPTION: " + ex.Message + " - " + ex.StackTrace);
                        }
                    }
                }
            }
        }

        private void SetJobState(Job.StateSpecifier state)
        {
            if (Global.BitsJob != null)
                Global.BitsJob.State = state;
        }

        /// <summary>
        /// Only records the message; the state argument is ignored.
        /// </summary>
        private void SetJobState(Job.StateSpecifier state, string stateMessage)
        {
            StateMessage = stateMessage;
        }

        private void SetJobState(Job.StateSpecifier state, int statusCode, string taskMessage)
        {
            TaskMessage = taskMessage;
        }

        private void SetJobStatus(int statusCode, string taskMessage)
        {
            TaskMessage = taskMessage;
        }

        private void RaiseStateChanged()
        {
            if (StateChanged != null)
            {
                WorkerState state = new WorkerState(workerStateID);
                StateChanged(this, state);
            }
        }

        private void RaiseNotification(string message)
        {
            if (Notification != null)
            {
                Notification notification = new Notification(message);
                Notification(this, notification);
            }
        }


        private void RaisePackageProgressNotification(string message)
        {
            if (PackageProgressNotification != null)
            {
                Notification notification = new Notification(message);
                PackageProgressNotification(this, notification);
            }
        }

    }
}
