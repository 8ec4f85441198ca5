using System;
using System.IO;
using System.Diagnostics;
using System.Timers;
using System.Xml;

namespace Bits
{
    /// <summary>
    /// Polls the service for this unit's jobs and takes the first one whose Action ends in ".BITS".
    /// It copies the catalogue's files into Global.BitsRoot and reports progress through a
    /// heartbeat timer. Start runs on its own thread until Global.Closing is set, the edition is in
    /// sync, or the job leaves Pending/Processing.
    /// </summary>
    public class ReverseWorker
    {
        public event WorkerStateChangedHandler StateChanged;
        public event NotificationHandler Notification;
        public event NotificationHandler PackageProgressNotification;
        public event NotificationHandler FileProgressNotification;

        public WorkerState.StateID workerStateID;

        /// <summary>
        /// A file whose creation time equals this marker is an unfinished download. SynchronizeFile
        /// resumes such a file if it is shorter than the catalogue length, and restarts it
        /// otherwise.
        /// </summary>
        DateTime MarkerTime = new DateTime(2000, 1, 1);

        private UIF UIF;
        private Downloader Downloader;
        private Jobs Jobs;
        private Timer UpdateServerTimer;

        private bool EditionInSync;
        private string EditionProgress;
        private string PackageProgress;
        private string FileProgress;
        private string TaskMessage;
        private string StateMessage;

        /// <summary>
        /// This is the main entry point of the worker class. This gets called automatically when the ThreadStart delegate points to this function.
        /// Do not call this function directly.
        /// </summary>
        public void Start()
        {
            workerStateID = WorkerState.StateID.Running;
            RaiseStateChanged();

            // 60000 ms between passes, reported as "1.00 minutes".
            int waitTime = 60000;

            this.UIF = new UIF("https://service.example:8443/OpenHubWS/UIF.asmx", Global.UnitID);
            this.UIF.Notification += new NotificationHandler(UIF_Notification);

            UpdateServerTimer = new Timer();
            // With AutoReset off, the handler restarts the timer after each send. Heartbeats
            // therefore never overlap, and the next one starts 10 s after the previous one
            // finishes.
            UpdateServerTimer.AutoReset = false;
            UpdateServerTimer.Interval = 10000d;
            UpdateServerTimer.Elapsed += UpdateServerTimer_Elapsed;
            UpdateServerTimer.Start();

            EditionInSync = false;
            EditionProgress = "0.00%";
            PackageProgress = "0.00%";
            FileProgress = string.Empty;
            TaskMessage = string.Empty;
            StateMessage = string.Empty;

            // Loop until worker thread is terminated.
            while (!Global.Closing)
            {
                try
                {
                    Process();

                    // Each pass reloads the job from the service, so these exit checks apply to
                    // that fresh copy.
                    if (Global.BitsJob != null)
                    {
                        if (EditionInSync)
                        {
                            SetJobState(Job.StateSpecifier.Processing, "Exiting");

                            break;
                        }

                        // The job state is whatever Process loaded from the service.
                        if (IsJobComplete())
                        {
                            break;
                        }

                        if (Global.Closing)
                        {
                            SetJobStatus(-1, "Application closed manually");
                            SetJobState(Job.StateSpecifier.Processing, "Exiting");

                            break;
                        }
                    }

                    // Reached when there is no BITS job or the edition is not yet in sync. The
                    // whole pass is retried after the wait.
                    RaiseNotification(string.Format("Will try again in {0:F2} minutes", waitTime / 60000d));
                    SetJobState(Job.StateSpecifier.Processing, "Waiting before reprocessing");

                    Wait(waitTime);
                }
                catch (Exception e)
                {
                    RaiseNotification("Exception: " + e.Message);
                    RaiseNotification(string.Format("Will try again in {0:F2} minutes", waitTime / 60000d));

                    SetJobState(Job.StateSpecifier.Processing, "Exception: " + e.Message);

                    Wait(waitTime);
                }
            }

            RaiseNotification("Exiting Worker Thread");

            // Timer heartbeats stop here; the send below is the final status report. A heartbeat
            // still running may restart the timer, which then calls nobody.
            UpdateServerTimer.Elapsed -= UpdateServerTimer_Elapsed;
            UpdateServerTimer.Enabled = false;

            try
            {
                SendBITSJob();
            }
            catch (Exception e)
            {
                RaiseNotification("Exception: " + e.Message);
            }

            workerStateID = WorkerState.StateID.Completed;
            RaiseStateChanged();
        }

        private void UpdateServerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                SendBITSJob();
            }
            catch (Exception ex)
            {
                RaiseNotification("Exception: " + ex.Message);
            }

            UpdateServerTimer.Start();
        }

        private void SendBITSJob()
        {
            if (this.UIF != null && Global.BitsJob != null)
            {
                this.UIF.UpdateJobStatus(Global.BitsJob);
            }
        }

        /// <summary>
        /// This function is to wait for a specified number of milliseconds in a interruptable manner.
        /// We do not use Thread.Sleep(ticks) directly because if the thread is aborted in Thread.Sleep, 
        /// the thread waits for the full sleep timer to come to an end and then throws the ThreadAbortException.
        /// This means that it can take quite a while to stop the thread.
        /// </summary>
        /// <param name="ticks"></param>
        private void Wait(int ticks)
        {
            // Example: TickCount 5000 and ticks 60000 give a target of 65000.
            int targetTicks = Environment.TickCount + ticks;

            // Sleeps in 100 ms slices, so setting Global.Closing ends the wait within about 0.1 s.
            while (Environment.TickCount - targetTicks < 0 && !Global.Closing)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        private void Process()
        {
            try
            {
                // Cleared on every pass so a job the service no longer lists is not reported.
                Global.BitsJob = null;

                RaiseNotification("Starting worker.process");

                // A new Downloader is created on each pass, picking up the current Global.MaxBps.
                this.Downloader = new Downloader(Global.MaxBps);
                this.Downloader.Notification += Downloader_Notification;
                this.Downloader.DownloadProgress += Downloader_DownloadProgress;

                // Recreates the service proxy on each pass.
                this.UIF.Start();

                RaiseNotification("Getting Jobs");

                System.Xml.XmlNode jobsNode = this.UIF.GetJobs();

                this.Jobs = new Jobs();
                this.Jobs.LoadFromXmlNode(jobsNode);

                RaiseNotification(string.Format("{0} pending jobs found", this.Jobs.JobItems.Count.ToString()));

                foreach (Job job in this.Jobs.JobItems)
                {
                    // ToUpper makes the ".BITS" match case-insensitive. The first match in list
                    // order wins.
                    if (job.Action.ToUpper().EndsWith(".BITS"))
                    {
                        Global.BitsJob = job;
                        break;
                    }
                }

                if (Global.BitsJob != null)
                {
                    RaiseNotification(String.Format("BITS job found - JobID {0}", Global.BitsJob.JobID.ToString()));
                }
                else
                {
                    RaiseNotification(String.Format("No BITS job found"));
                    // Returns without syncing. Start then waits and polls again.
                    return;
                }


                SetJobState(Job.StateSpecifier.Processing, "Running");


                // Synchronize package contents

                string remotePackageRoot;
                string localPackageRoot;

                remotePackageRoot = @"c:\OpenHub";

                RaiseNotification("Remote Package Root: " + remotePackageRoot);

                if (remotePackageRoot != null)
                {
                    localPackageRoot = Global.BitsRoot;

                    if (localPackageRoot != null)
                    {
                        RaiseNotification("Local Package Root: " + localPackageRoot);

                        Directory.CreateDirectory(localPackageRoot);

                        string remoteFile = @"c:\OpenHub\catalog.txt";
                        string localFile = Path.Combine(localPackageRoot, "catalog.txt");

                        // The catalogue is copied locally first, overwriting any earlier copy, and
                        // all sync decisions use that copy.
                        File.Copy(remoteFile, localFile, true);

                        Catalog catalog = new Catalog();
                        catalog.LoadFromFile(localFile);

                        SynchronizePackage(catalog, remotePackageRoot, localPackageRoot);

                        // ItemsSynced falls short when SynchronizePackage stops early on closing
                        // or throws. In that case the edition stays out of sync and the next pass
                        // continues.
                        if (catalog.ItemsSynced == catalog.TotalItems)
                        {
                            EditionInSync = true;
                            SetJobStatus(1, "Complete - Edition is ready for installation");
                        }
                    }
                    else
                    {
                        RaiseNotification("Invalid remote package root name " + remotePackageRoot);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in the pass is recorded on the job as status -1 with its message.
                // The loop in Start then waits and retries.
                RaiseNotification("Exception in Process: " + e.Message);
                SetJobStatus(-1, e.Message);
            }

            RaiseNotification("Tidying up");

            this.Downloader.Notification -= Downloader_Notification;
            this.Downloader = null;

            RaiseNotification("Finished worker.process");
        }

        /// <summary>
        /// Files are synced in catalogue order, and the first failure throws and ends the pass.
        /// Progress is by bytes: 250 of 1000 bytes synced gives "25.00%".
        /// </summary>
        private void SynchronizePackage(Catalog catalog, string remoteRoot, string localRoot)
        {
            double percentageComplete = 0d;

            RaiseNotification("Synchronizing folder " + localRoot);
            PackageProgress = string.Format("{0:F2}%", percentageComplete);

            foreach (CatalogSyncItem syncItem in catalog.SyncItems)
            {
                if (Global.Closing)
                {
                    return;
                }

                // The remote path is joined with a backslash, and the local path with
                // Path.Combine.
                string remoteFile = remoteRoot + "\\" + syncItem.FileName;
                string localFile = Path.Combine(localRoot, syncItem.FileName);

                // Rejects entries that resolve outside localRoot, such as "..\x" or a rooted name,
                // which Path.Combine would return unchanged.
                if (!IsWithinFolder(localFile, localRoot))
                {
                    throw new Exception("Catalog entry is outside the local package root: " + syncItem.FileName);
                }

                // FileName may contain subfolders, which must exist before the file is created.
                Directory.CreateDirectory(Path.GetDirectoryName(localFile));

                SynchronizeFile(remoteFile, localFile, syncItem);

                catalog.SetSynchronized(syncItem);

                // Guards against division by zero. If TotalBytes is 0 the percentage stays at its
                // last value.
                if (catalog.TotalBytes > 0)
                {
                    percentageComplete = catalog.BytesSynced * 100d / catalog.TotalBytes;
                }

                RaisePackageProgressNotification(
                    string.Format("{0:F2}% ({1}/{2} files, {3}/{4} bytes)",
                    percentageComplete, catalog.ItemsSynced, catalog.TotalItems, catalog.BytesSynced, catalog.TotalBytes));

                PackageProgress = string.Format("{0:F2}%", percentageComplete);
            }
        }

        /// <summary>
        /// True when path resolves inside folder, compared case-insensitively. A null or empty
        /// folder means the current directory.
        /// </summary>
        private static bool IsWithinFolder(string path, string folder)
        {
            string baseFolder = string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : folder;
            // The trailing separator stops "C:\Pkg2\a" from matching the folder "C:\Pkg".
            string fullFolder = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies a file when it is missing, when its timestamp differs from the catalogue's by
        /// more than 1 s, or when its length differs. A file with the marker creation time that is
        /// shorter than the catalogue length is resumed; any other copy starts from an empty file.
        /// </summary>
        private void SynchronizeFile(string remoteFile, string localFile, CatalogSyncItem item)
        {
            bool sync = false;
            bool resume = false;

            FileInfo localFileInfo = new FileInfo(localFile);

            if (!localFileInfo.Exists)
            {
                sync = true;
                resume = false;
            }
            else
            {
                // Write times within 1 s of the catalogue timestamp count as equal.
                if (Math.Abs((localFileInfo.LastWriteTime - item.TimeStamp).TotalSeconds) > 1)
                {
                    // A marked file that is as long as, or longer than, the catalogue length is
                    // copied again from scratch.
                    if (localFileInfo.CreationTime == MarkerTime)
                    {
                        if (localFileInfo.Length < item.FileLength)
                        {
                            sync = true;
                            resume = true;
                        }
                        else
                        {
                            sync = true;
                        }
                    }
                    else
                    {
                        sync = true;
                    }
                }
                else
                {
                    // The timestamp matches but the length differs, so the file is copied again in
                    // full.
                    if (localFileInfo.Length != item.FileLength)
                    {
                        sync = true;
                    }
                }
            }

            if (sync)
            {
                if (!resume)
                {
                    // The old file is replaced with an empty file carrying the marker before
                    // copying starts. An interrupted copy is then recognised as unfinished on the
                    // next pass.
                    if (File.Exists(localFile))
                    {
                        File.Delete(localFile);
                    }

                    // Create empty file and mark it as invalid (creation time = MarkerTime)
                    using (FileStream fs = File.Create(localFile))
                    {
                    }
                    File.SetCreationTime(localFile, MarkerTime);


                    RaiseNotification(string.Format("Downloading - {0}", item.FileName));
                    SetJobStatus(0, "Downloading: " + item.FileName);

                    if (CopyRemoteFile(remoteFile, localFile, false) < 0)
                    {
                        throw new Exception("Failed to download: " + remoteFile);
                    }

                    // Mark as valid by setting creation time equal to last write time
                    FileInfo fi = new FileInfo(localFile);
                    // Setting both times to the catalogue timestamp clears the marker and makes
                    // the next pass treat the file as current. This only happens after the copy
                    // succeeds.
                    fi.CreationTime = item.TimeStamp;
                    fi.LastWriteTime = item.TimeStamp;

                    SetJobStatus(0, "Downloaded: " + item.FileName);
                }
                else
                {
                    RaiseNotification(string.Format("Resuming from {0} - {1})", localFileInfo.Length, item.FileName));
                    SetJobStatus(0, "Resuming: " + item.FileName);

                    if (CopyRemoteFile(remoteFile, localFile, true) < 0)
                    {
                        throw new Exception("Failed to download: " + remoteFile);
                    }

                    // Mark as valid by setting creation time equal to last write time
                    FileInfo fi = new FileInfo(localFile);
                    fi.CreationTime = item.TimeStamp;
                    fi.LastWriteTime = item.TimeStamp;

                    SetJobStatus(0, "Downloaded: " + item.FileName);
                }
            }
        }

        /// <summary>
        /// Only sources starting with "http:" go through the Downloader and can resume. All other
        /// sources are copied whole with File.Copy, so resume has no effect and the result is
        /// always 1. A negative result means failure.
        /// </summary>
        private int CopyRemoteFile(string source, string dest, bool resume)
        {
            if (source.StartsWith("http:"))
            {
                return Downloader.DownloadFile(source, dest, resume);
            }
            else
            {
                File.Copy(source, dest, true);
                return 1;
            }
        }

        private void SetJobState(Job.StateSpecifier state)
        {
            if (Global.BitsJob != null)
            {
                Global.BitsJob.State = state;
            }
        }

        private void SetJobState(Job.StateSpecifier state, string stateMessage)
        {
            StateMessage = stateMessage;

            if (Global.BitsJob != null)
            {
                Global.BitsJob.State = state;
                Global.BitsJob.StatusText = CreateJobStatusInfo();
            }
        }

        private void SetJobState(Job.StateSpecifier state, int statusCode, string taskMessage)
        {
            TaskMessage = taskMessage;

            if (Global.BitsJob != null)
            {
                Global.BitsJob.State = state;
                Global.BitsJob.StatusCode = 0;
                Global.BitsJob.StatusText = this.CreateJobStatusInfo();
            }
        }

        private void SetJobStatus(int statusCode, string taskMessage)
        {
            TaskMessage = taskMessage;

            if (Global.BitsJob != null)
            {
                Global.BitsJob.StatusCode = statusCode;
                Global.BitsJob.StatusText = this.CreateJobStatusInfo();
            }
        }

        /// <summary>
        /// With no job this returns false. Any state other than Pending or Processing counts as
        /// complete.
        /// </summary>
        private bool IsJobComplete()
        {
            if (Global.BitsJob != null)
            {
                if (Global.BitsJob.State == Job.StateSpecifier.Pending || Global.BitsJob.State == Job.StateSpecifier.Processing)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        #region raise events

        private void RaiseStateChanged()
        {
            if (StateChanged != null)
            {
                WorkerState args = new WorkerState(workerStateID);
                StateChanged(this, args);
            }
        }

        private void RaiseNotification(string message)
        {
            if (Notification != null)
            {
                Notification args = new Notification(message);
                Notification(this, args);
            }
        }

        private void RaisePackageProgressNotification(string message)
        {
            if (PackageProgressNotification != null)
            {
                Notification args = new Notification(message);
                PackageProgressNotification(this, args);
            }
        }

        protected void Downloader_Notification(object sender, Notification args)
        {
            if (Notification != null)
            {
                Notification(this, args);
            }
        }

        private void Downloader_DownloadProgress(object sender, DownloaderProgress args)
        {
            double percentageComplete = 0;

            if (args.TotalSize > 0)
            {
                percentageComplete = (args.SoFar * 100d / args.TotalSize);
            }

            FileProgress = string.Format("{0:F2}% ({1} Bps)", percentageComplete, args.Bps);

            string filePath = args.FileName;

            // The BitsRoot prefix is stripped for a shorter status line. The comparison is
            // case-sensitive.
            if (args.FileName.StartsWith(Global.BitsRoot))
            {
                filePath = args.FileName.Substring(Global.BitsRoot.Length);
            }

            SetJobStatus(0, "Downloading " + filePath);

            if (FileProgressNotification != null)
            {
                Notification args2 = new Notification(FileProgress);
                FileProgressNotification(this, args2);
            }
        }

        private void UIF_Notification(object sender, Notification args)
        {
            if (Notification != null)
            {
                Notification(this, args);
            }
        }
        #endregion

        /// <summary>
        /// Comma-separated in this order: UTC time, edition progress, package progress, file
        /// progress, task message, state message.
        /// </summary>
        private string CreateJobStatusInfo()
        {
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}", DateTime.UtcNow.ToString(), EditionProgress, PackageProgress, FileProgress, TaskMessage, StateMessage);
        }

    }
}
