/*
 * Keeps up to two backups of the VarsRoot folder under BbmRoot and can copy the latest one back.
 * Backup and Restore each copy into a ".temp" sibling folder first, then move any existing target
 * aside to a previous-generation folder and move the copy into place, so the target is replaced
 * only after the copy finishes. Both do nothing when BbmRoot is null.
 */
using System.IO;
using Telririx.Unit.Shell.Interfaces;

namespace Telririx.Unit.Library
{
    public class SystemMaintenanceService
    {
        public void Backup(IPaths paths)
        {
            if(paths.BbmRoot == null) return;
            
            string path = System.IO.Path.Combine(paths.BbmRoot, "Backup.Latest");
            string tempPath = path + ".temp";
            // A temp folder left over from an interrupted run is cleared so the copy starts from
            // an empty folder.
            if(Directory.Exists(tempPath)) Directory.Delete(tempPath, true);
            Util.CopyFolder(paths.VarsRoot, tempPath, false);

            if(Directory.Exists(path))
            {
                string prev = System.IO.Path.Combine(paths.BbmRoot, "Backup.Previous");
                if(Directory.Exists(prev)) Directory.Delete(prev, true);
                Directory.Move(path, prev);
            }
            
            Directory.Move(tempPath, path);
        }

        public void Restore(IPaths paths)
        {
            if(paths.BbmRoot == null) return;
            
            string path = System.IO.Path.Combine(paths.BbmRoot, "Backup.Latest");
            if(!Directory.Exists(path)) return;
            string tempPath = paths.VarsRoot + ".temp";
            if(Directory.Exists(tempPath)) Directory.Delete(tempPath, true);
            Util.CopyFolder(path, tempPath, false);

            if(Directory.Exists(paths.VarsRoot))
            {
                string prev = paths.VarsRoot + ".Previous";
                if(Directory.Exists(prev)) Directory.Delete(prev, true);
                Directory.Move(paths.VarsRoot, prev);
            }
            
            Directory.Move(tempPath, paths.VarsRoot);
        }
    }
}
