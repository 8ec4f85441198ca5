using System.IO;

namespace Telririx.Unit.Library
{
    public class Util
    {
        /// <summary>
        /// Copies a folder tree; overwrite decides whether files already at the destination are
        /// replaced.
        /// </summary>
        public static void CopyFolder(string source, string dest, bool overwrite)
        {
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), overwrite);
            foreach (string folder in Directory.GetDirectories(source))
                CopyFolder(folder, Path.Combine(dest, Path.GetFileName(folder)), overwrite);
        }
    }
}
