using System;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Platform.Common;
using System.IO;

namespace Bits
{
    /// <summary>
    /// Installs an edition from data.zip in the current directory, following the catalog inside it,
    /// and retries every minute until every catalog item is synced.
    /// </summary>
    public class LocalWorker
    {
        /// <summary>
        /// When true, a timestamp that differs from the catalog by exactly one hour counts as
        /// unchanged and is corrected in place instead of re-extracted.
        /// </summary>
        private bool _OneHourFix = true;
        public WorkerState.StateID workerStateID;
        private bool EditionInSync;
        private string EditionProgress;
        private string PackageProgress;
        private string FileProgress;
        private string TaskMessage;
        private string StateMessage;

        public event WorkerStateChangedHandler StateChanged;
        public event NotificationHandler Notification;
        public event NotificationHandler PackageProgressNotification;
        public event NotificationHandler FileProgressNotification;

        public void Start()
        {
            workerStateID = WorkerState.StateID.Running;
            RaiseStateChanged();

            int iWaitTicks = 1000 * 60;
            
            EditionInSync = false;
            EditionProgress = "0.00%";
            PackageProgress = "0.00%";

            FileProgress = string.Empty;

            TaskMessage = string.Empty;
            StateMessage = string.Empty;

            while (!Global.Closing)
            {
                try
                {
                    Process();

                    // A missing archive or entry sets the exit code to -1, and success sets it to
                    // 1; either ends the loop.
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

        private void Wait(int ticks)
        {
            int iTicks = Environment.TickCount + ticks;
            while (Environment.TickCount - iTicks < 0 && !Global.Closing)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The live edition config and catalog are deleted first and copied back only after all
        /// items sync, so a partly installed edition is never marked as complete.
        /// </summary>
        private void Process()
        {
            ZipFile zf = null;
            try
            {
                RaiseNotification("Starting worker.process");
                SetJobState(Job.StateSpecifier.Processing, "Running");

                // Missing data.zip is fatal: the exit code -1 stops the retry loop instead of
                // waiting.
                string srcArchive = Path.Combine(Environment.CurrentDirectory, "data.zip");
                if (!File.Exists(srcArchive))
                {
                    Environment.ExitCode = -1;
                    throw new Exception("data.zip not found");
                }
                RaiseNotification("Source archive: " + srcArchive);

                System.Collections.ArrayList fileList = ZipUtil.GetFileList(srcArchive);
                // The archive stream is opened on every pass and closed when the pass ends.
                zf = new ZipFile(new FileStream(srcArchive, FileMode.Open, FileAccess.Read));

                string bitsRoot = Global.BitsRoot;
                RaiseNotification("Local Bits Root: " + bitsRoot);

                Directory.CreateDirectory(bitsRoot);

                string localEditionConfig = Path.Combine(bitsRoot, "edition.edd");
                string localEditionCatalog = Path.Combine(bitsRoot, "edition.ecd");
                File.Delete(localEditionConfig);
                File.Delete(localEditionCatalog);

                string patchEddSource = Path.Combine(Environment.CurrentDirectory, "patch.edd");
                string localPatchEdd = Path.Combine(bitsRoot, "patch.edd");
                File.Copy(patchEddSource, localPatchEdd, true);

                Edd patchEdd = new Edd();
                patchEdd.LoadFromFile(localPatchEdd);
                // The repository root from patch.edd is taken relative to the bits root.
                patchEdd.LocalRepositoryRoot = Path.Combine(bitsRoot, patchEdd.LocalRepositoryRoot);

                // Catalog entries sit under "data" inside the archive; config and catalog names
                // come from patch.edd.
                string remoteEditionRoot = "data";
                string remoteEditionConfig = System.IO.Path.Combine(remoteEditionRoot, patchEdd.RemoteEditionConfig);
                string remoteEditionCatalog = System.IO.Path.Combine(remoteEditionRoot, patchEdd.RemoteEditionCatalog);
                string tempConfig = Path.Combine(bitsRoot, patchEdd.RemoteEditionConfig);
                string tempCatalog = Path.Combine(bitsRoot, patchEdd.RemoteEditionCatalog);
                File.Delete(tempConfig);
                File.Delete(tempCatalog);
                int iRes = ExtractFile(zf, remoteEditionConfig, tempConfig);
                if (iRes < 0)
                {
                    Environment.ExitCode = -1;
                    throw new Exception("Cannot extract edition config");
                }
                iRes = ExtractFile(zf, remoteEditionCatalog, tempCatalog);
                if (iRes < 0)
                {
                    Environment.ExitCode = -1;
                    throw new Exception("Cannot extract edition catalog");
                }

                Catalog srcCatalog = new Catalog();
                srcCatalog.LoadFromFile(tempCatalog);

                SynchronizePackage(fileList, srcCatalog, zf, remoteEditionRoot, patchEdd.LocalRepositoryRoot);
                
                // Items absent from the archive are still marked synced, so this compares counts
                // only and is normally true once the loop finishes without closing.
                if (srcCatalog.ItemsSynced == srcCatalog.TotalItems)
                {
                    File.Copy(tempConfig, localEditionConfig, true);
                    File.Copy(tempCatalog, localEditionCatalog, true);
                    EditionInSync = true;
                    SetJobStatus(1, "Complete - Edition is ready for installation");
                }
                else
                {
                    RaiseNotification("Invalid archive edition root: " + remoteEditionRoot);
                }
            }
            catch (Exception ex)
            {
                RaiseNotification("Exception in Process: " + ex.Message);
                SetJobStatus(-1, ex.Message);
            }
            finally
            {
                if (zf != null)
                    zf.Close();
            }
            RaiseNotification("Finished worker.process");
        }

        /// <summary>
        /// Walks the catalog in order. Returning on close leaves ItemsSynced short, which keeps
        /// Process from marking the edition complete.
        /// </summary>
        private void SynchronizePackage(System.Collections.ArrayList fileList, Catalog catalog, ZipFile zf, string remoteRoot, string localRoot)
        {
            double progress = 0.00;
            RaiseNotification("Synchronizing folder " + localRoot);
            PackageProgress = string.Format("{0:F2}%", progress);
            foreach (CatalogSyncItem item in catalog.SyncItems)
            {
                if (Global.Closing)
                    return;

                string remote = remoteRoot + "\\" + item.FileName;
                // Zip entry names use forward slashes, so the catalog's backslash path is
                // converted before lookup.
                string remote2 = remote.Replace("\\", "/");
                if (fileList.Contains(remote2))
                {
                    string local = Path.Combine(localRoot, item.FileName);
                    // Rejects catalog names such as "..\\x" that would resolve outside the
                    // repository root.
                    if (!IsUnderRoot(localRoot, local))
                    {
                        RaiseNotification(string.Format("Skipping - {0} is outside the local repository root", item.FileName));
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(local));

                    remote = remote.Replace('\\', '/');
                    SynchronizeFile(zf, remote, local, item);
                }
                catalog.SetSynchronized(item);
                if (catalog.TotalBytes > 0)
                {
                    // Progress is by bytes, not items; for example 250 of 1000 bytes gives 25.00%.
                    // The zero check avoids dividing by zero on an empty or zero-length catalog.
                    progress = (catalog.BytesSynced * 100.0) / catalog.TotalBytes;
                }
                RaisePackageProgressNotification(string.Format("{0:F2}% ({1}/{2} files, {3}/{4} bytes)", progress, catalog.ItemsSynced, catalog.TotalItems, catalog.BytesSynced, catalog.TotalBytes));
                PackageProgress = string.Format("{0:F2}%", progress);
            }
        }

        /// <summary>
        /// The root gets a trailing separator so "C:\\rootX" does not count as under "C:\\root".
        /// </summary>
        private static bool IsUnderRoot(string root, string path)
        {
            string fullRoot = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Extracts when the file is missing, its size differs, or its write time differs from the
        /// catalog by more than one second; then stamps both times with the catalog time so the
        /// next pass sees it as unchanged.
        /// </summary>
        private void SynchronizeFile(ZipFile zf, string remoteFile, string localFile, CatalogSyncItem item)
        {
            bool _synch = false;

            FileInfo fi = new FileInfo(localFile);
            if (!fi.Exists)
            {
                _synch = true;
            }
            else
            {
                TimeSpan tsTimeDiff = fi.LastWriteTimeUtc - item.TimeStamp;
                double td = Math.Abs(tsTimeDiff.TotalSeconds);
                if (td > 1)
                {
                    // Exactly 3600 seconds is treated as a daylight-saving shift, not a change.
                    if (_OneHourFix && td == 3600)
                        ; //do nothing
                    else
                        _synch = true;
                }

                if (fi.Length != item.FileLength)
                    _synch = true;
            }

            if (_synch)
            {
                // delete target file before decompressing new one
                if (File.Exists(localFile))
                    File.Delete(localFile);

                RaiseNotification(string.Format("Downloading - {0}", item.FileName));
                SetJobStatus(0, "Downloading: " + item.FileName);

                // A missing entry returns -1 and leaves the file absent; the item is still counted
                // as synced.
                if (ExtractFile(zf, remoteFile, localFile) >= 0)
                {
                    FileInfo fii = new FileInfo(localFile);
                    fii.CreationTimeUtc = item.TimeStamp;
                    fii.LastWriteTimeUtc = item.TimeStamp;

                    SetJobStatus(0, "Downloaded: " + item.FileName);
                }
            }
            else
            {
                if (_OneHourFix)
                {
                    // now make sure the timestamp is correct
                    if (fi.CreationTimeUtc != item.TimeStamp)
                        fi.CreationTimeUtc = item.TimeStamp;
                    if (fi.LastWriteTimeUtc != item.TimeStamp)
                    {
                        fi.LastWriteTimeUtc = item.TimeStamp;
                    }
                }
            }

            return;
        }

        private void SetJobState(Job.StateSpecifier state)
        {
            if (Global.BitsJob != null)
                Global.BitsJob.State = state;
        }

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

        /// <summary>
        /// Returns -1 when the entry is missing and 1 after copying it in 2048-byte blocks; an
        /// existing destination is overwritten. Separators are normalised to match zip entry names.
        /// </summary>
        private int ExtractFile(ZipFile zf, string fileName, string dest)
        {
            fileName = fileName.Replace("\\", "/");
            
            ZipEntry entry = zf.GetEntry(fileName);
            if (entry == null)
                return -1;
            using (System.IO.Stream zipStream = zf.GetInputStream(entry))
            using (System.IO.FileStream fsOut = System.IO.File.Create(dest))
            {
                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    size = zipStream.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        fsOut.Write(data, 0, size);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return 1;
        }

    }
}
