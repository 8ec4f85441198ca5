using System;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Platform.Common;

namespace Bits
{
    /// <summary>
    /// Copies the vars data to the first ready removable drive as a password-protected zip named
    /// after the unit, retrying every minute until it succeeds.
    /// </summary>
    public class DumpVarsWorker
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

                    // A nonzero exit code, including the 1 set on success, ends the loop.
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
        /// Any failure, such as no removable drive, is caught here and leaves EditionInSync false,
        /// so Start retries after a minute.
        /// </summary>
        private void Process()
        {
            try
            {
                RaiseNotification("Starting worker.process");
                SetJobState(Job.StateSpecifier.Processing, "Running");

                string varsRoot = Global.VarsRoot;
                RaiseNotification("Local Vars Root: " + varsRoot);

                if (!Directory.Exists(varsRoot))
                    throw new Exception("Local vars root not found");

                // Takes the first ready removable drive in enumeration order; the output file is
                // overwritten by the zip step.
                string disk = null;
                foreach (System.IO.DriveInfo d in System.IO.DriveInfo.GetDrives())
                {
                    string s = null;
                    if (d.IsReady)
                        s = String.Format(" - {0}", d.VolumeLabel);
                    // Only writes the drive list to the console for diagnostics.
                    Console.WriteLine("{0} - {1}{2}", d.Name, d.DriveType, s);

                    if (d.DriveType == System.IO.DriveType.Removable && d.IsReady)
                    {
                        disk = System.IO.Path.Combine(d.RootDirectory.FullName, Global.UnitID + ".zip");
                        break;
                    }
                }

                if (disk == null)
                    throw new Exception("Cannot find suitable device to dump data to");

                // The staging folder is wiped and recreated each pass so leftovers from a failed
                // attempt never go into the archive.
                string dumpRoot = Path.Combine("c:\\", "dump");
                
                if (Directory.Exists(dumpRoot))
                    Directory.Delete(dumpRoot, true);
                
                Directory.CreateDirectory(dumpRoot);

                string tempZip = Path.Combine(dumpRoot, "data.zip");
                // Two steps: an unprotected zip of the vars root, then that staging folder zipped
                // again with a password onto the drive, so the inner archive is covered by the
                // outer password.
                ZipUtil.ZipFiles(varsRoot, tempZip, null);
                ZipUtil.ZipFiles(dumpRoot + "/", disk, "ZIP_PASSWORD_PLACEHOLDER");

                EditionInSync = true;

            }
            catch (Exception ex)
            {
                RaiseNotification("Exception in Process: " + ex.Message);
                SetJobStatus(-1, ex.Message);
            }
            RaiseNotification("Finished worker.process");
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

    }
}
