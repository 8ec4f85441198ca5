using System.IO;
using Telririx.Unit.Shell.Interfaces;

namespace Telririx.Unit.Library
{
    /// <summary>
    /// Resolves the storage roots by the rules of Platform.Common.Paths: a folder under the
    /// application data by default, or the ready volume that carries the label given. BbmRoot is
    /// null when no volume carries the blackbox label.
    /// </summary>
    public class Paths : IPaths
    {
        public string BitsRoot { get; private set; }
        public string ShellVarsRoot { get; private set; }
        public string VarsRoot { get; private set; }
        public string BbmRoot { get; private set; }

        public void Init(string exePath, string unitId, string productId, string varsVolumeName, string bbmVolumeName)
        {
            BitsRoot = Native(Platform.Common.Paths.GetBitsRoot(exePath));

            string varsVolume = FindVolume(varsVolumeName);
            if (varsVolume != null)
            {
                ShellVarsRoot = Native(Path.Combine(varsVolume, @"Vars\Telririx\" + unitId));
                VarsRoot = Native(Path.Combine(varsVolume, @"Vars\Telririx\" + productId));
            }
            else
            {
                ShellVarsRoot = Native(Platform.Common.Paths.GetVarsRoot(exePath, unitId));
                VarsRoot = Native(Platform.Common.Paths.GetVarsRoot(exePath, productId));
            }

            string bbmVolume = FindVolume(bbmVolumeName);
            BbmRoot = bbmVolume != null ? Path.Combine(bbmVolume, "Bbm") : null;
        }

        /// <summary>
        /// The rules write Windows separators; where the system's separator differs (Mono on
        /// Linux), a root must not keep them, or a process started in it cannot find its folder.
        /// </summary>
        private static string Native(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The root of the first ready volume labelled volumeName, or null; drives that throw while
        /// being queried are skipped.
        /// </summary>
        private static string FindVolume(string volumeName)
        {
            if (string.IsNullOrEmpty(volumeName))
                return null;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.IsReady && drive.VolumeLabel == volumeName)
                        return drive.RootDirectory.ToString();
                }
                catch
                {
                }
            }
            return null;
        }
    }
}
