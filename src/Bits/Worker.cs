using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Timers;
using Platform.Common;

namespace Bits
{
	public class Worker
	{
		/// <summary>
		/// When true, a write-time difference of exactly 3600 seconds does not count as a change by
		/// itself, and an unchanged file has its creation and write times set to the catalog time
		/// stamp.
		/// </summary>
		private bool _OneHourFix = true;
		/// <summary>
		/// Creation time given to a file before its download starts. A file that still carries it
		/// was not finished, because a completed download overwrites both times with the catalog
		/// time stamp.
		/// </summary>
		private DateTime MarkerTimeUtc = new DateTime(2000,1,1); // Year 2000 date.

		public WorkerState.StateID workerStateID;
		public event WorkerStateChangedHandler StateChanged;
		public event NotificationHandler Notification;

		public event NotificationHandler PackageProgressNotification;
		public event NotificationHandler FileProgressNotification;

		private UIF UIF;
		private Downloader Downloader;
		private Jobs Jobs;

		private System.Timers.Timer UpdateServerTimer;

		private bool EditionInSync;
		private string EditionProgress;
		private string PackageProgress;
		private string FileProgress;
		private string TaskMessage;
		private string StateMessage;

		//--------------------------------------------------------------------

		public void Start()
		{
			//---------------------
			// Update worker state

			workerStateID = WorkerState.StateID.Running;
			RaiseStateChanged();

			//---------------------

			int waitTicks = 60000;

			//---------------------
			// Create services

			this.UIF = new UIF(System.Configuration.ConfigurationManager.AppSettings["UIFServiceUrl"] ?? @"https://uif.example:8443/OpenHubWS/UIF.asmx", Global.UnitID);
			this.UIF.Notification += new NotificationHandler(UIF_Notification);

			UpdateServerTimer = new System.Timers.Timer();
			// The Elapsed handler restarts the timer only after SendBITSJob returns, so two status
			// sends never overlap.
			UpdateServerTimer.AutoReset = false; // Makes the timer one time only. We Restart it manually.
			UpdateServerTimer.Interval = 30000; // Every 30 secs(300000=5mins)
			UpdateServerTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateServerTimer_Elapsed);
			UpdateServerTimer.Start();

			//---------------------
			// Initialise state

			EditionInSync = false;
			EditionProgress = "0.00%";
			PackageProgress = "0.00%";
			FileProgress = String.Empty;
			TaskMessage = String.Empty;
			StateMessage = String.Empty;

			//---------------------

			while (!Global.Closing)
			{
				try
				{
					// The loop ends when no BITS job is found, the edition is in sync, the job
					// leaves Pending/Processing, or Global.Closing is set. Otherwise it retries
					// after waitTicks (60000 ms prints as "1.00 minutes").
					Process();

					if (Global.BitsJob == null) { break; }

					if (EditionInSync) 
					{ 
						SetJobState(Job.StateSpecifier.Processing, "Exiting");
						break;
					}

					if (IsJobComplete()) { break; }

					if (Global.Closing == true)
					{
						SetJobStatus(-1, "Application closed manually");
						SetJobState(Job.StateSpecifier.Processing, "Exiting");
						break;
					}

					RaiseNotification(String.Format("Will try again in {0:F2} minutes", waitTicks / 60000.0 ));
					SetJobState(Job.StateSpecifier.Processing, "Waiting before reprocessing");
					// Wait returns early once Global.Closing is set, so the loop test then exits.
					Wait(waitTicks);
				}
				catch (Exception ex)
				{
					RaiseNotification("Exception: " + ex.Message);
					RaiseNotification(String.Format("Will try again in {0:F2} minutes", waitTicks / 60000.0 ));
					SetJobState(Job.StateSpecifier.Processing, "Exception: " + ex.Message);
					Wait(waitTicks);
				}
			}

			RaiseNotification("Exiting Worker Thread");

			// A heartbeat still running may restart the timer, which then calls nobody.
			UpdateServerTimer.Elapsed -= new System.Timers.ElapsedEventHandler(UpdateServerTimer_Elapsed);
			UpdateServerTimer.Enabled = false;
			// The timer is disabled first, so this final send is the last status update from this
			// worker.
			try { SendBITSJob(); } catch (Exception ex) { RaiseNotification("Exception: " + ex.Message); }
		
			//----------------------
			// Update worker state
		
			workerStateID = WorkerState.StateID.Completed;
			RaiseStateChanged();
		}

		private void UpdateServerTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Exceptions are caught here so that the timer is always restarted.
			try { SendBITSJob(); } catch (Exception ex) { RaiseNotification("Exception: " + ex.Message); }
			UpdateServerTimer.Start();
		}

		private void SendBITSJob()
		{
			if (this.UIF != null && Global.BitsJob != null) { this.UIF.UpdateJobStatus(Global.BitsJob); }
		}

		/// <summary>
		/// Wait for given time to elapse.
		/// </summary>
		private void Wait(int ticks)
		{
			// In an unchecked context the int subtraction stays correct when TickCount wraps, for
			// waits under about 24.9 days.
			int startTime = Environment.TickCount;
			while (Environment.TickCount - startTime < ticks &&  !Global.Closing )
			{
 				// Polling every 100 ms lets a close request cut the wait short within about that
 				// time.
 				Thread.Sleep(100);
			}

		}

		/// <summary>
		/// Finds the BITS job among the pending jobs and synchronises the edition it describes.
		/// </summary>
		private void Process()
		{
			try
			{
				// Cleared on every pass, so Start ends its loop if this pass finds no BITS job or
				// fails before finding one.
				Global.BitsJob = null;
				RaiseNotification("Starting worker.process");

				this.Downloader = new Downloader(Global.MaxBps);
				this.Downloader.Notification += new NotificationHandler(Downloader_Notification);
				this.Downloader.DownloadProgress += new DownloaderProgressHandler(Downloader_DownloadProgress);
				this.UIF.Start();

				//-------------------------------------------
				// Get jobs directly from UIF

				RaiseNotification("Getting Jobs");
				XmlNode jobsContainer = UIF.GetJobs();
				Jobs = new Jobs();
				Jobs.LoadFromXmlNode(jobsContainer);

				RaiseNotification((String.Format("{0} pending jobs found", Jobs.JobItems.Count.ToString())));

				foreach (Job job in Jobs.JobItems)
				{
					// Only the first job whose Action ends in ".BITS", in any letter case, is
					// taken. Later matches are ignored.
					if (job.Action.ToUpper().EndsWith(".BITS"))
					{
						Global.BitsJob = job;
						break;
					}
				}

				if (Global.BitsJob != null)
				{
					RaiseNotification((String.Format("BITS job found - JobID {0}", Global.BitsJob.JobID.ToString())));
				}
				else
				{
					RaiseNotification(String.Format("No BITS job found"));
					return;
				}

				SetJobState(Job.StateSpecifier.Processing, "Running");

				string localRoot = Global.BitsRoot;
				RaiseNotification("Local Bits Root: " + localRoot);
				System.IO.Directory.CreateDirectory(localRoot);

				string localEddFile = Path.Combine(localRoot, "edition.edd");
				string localEcdFile = Path.Combine(localRoot, "edition.ecd");

				// Delete from the Root for UI
				File.Delete(localEddFile);
				File.Delete(localEcdFile);
				//---------------------------------------------
				// Estabish whats been supplied by the server

				DateTime remoteFileTime;

				string remoteConfigUrl = this.UIF.GetBitsAndPiecesConfigurationUrl(Global.EditionID);
				Console.WriteLine("remoteConfigUrl: " + remoteConfigUrl);
				if (String.IsNullOrEmpty(remoteConfigUrl)) 
				{
					throw new Exception("ConfigurationUrl is missing");
				}

	            string localConfigFile = Path.Combine(localRoot, Path.GetFileName(remoteConfigUrl));

				// A negative length means the remote file could not be found.
				long fileLength = Library.GetRemoteFileDetailsUTC(remoteConfigUrl, out remoteFileTime);
				if (fileLength < 0) { throw new Exception("Cannot find remoteConfigUrl: " + remoteConfigUrl); }

				CatalogSyncItem remoteConfig = new CatalogSyncItem();
				remoteConfig.FileName = localConfigFile;
				remoteConfig.TimeStamp = remoteFileTime;
				remoteConfig.FileLength = fileLength;
				// The configuration file goes through the same time and length check as catalog
				// items, so an unchanged copy is not downloaded again.
				SynchronizeFile(remoteConfigUrl, localConfigFile, remoteConfig);

				if (!File.Exists(localConfigFile)) { throw new Exception("Could not open localConfig: " + localConfigFile); }

				Edd localConfig = new Edd();
	            localConfig.LoadFromFile(Path.GetFullPath(localConfigFile));

				Uri uri = new Uri(localConfig.RemoteRoot);
				localConfig.RemoteRepositoryRoot = new Uri(uri, localConfig.RemoteRepositoryRoot).ToString();
				// If LocalRepositoryRoot is rooted, Path.Combine returns it unchanged.
				localConfig.LocalRepositoryRoot = Path.Combine(localRoot, localConfig.LocalRepositoryRoot);
				localConfig.RemoteEditionCatalog = new Uri(uri, localConfig.RemoteEditionCatalog).ToString();

				RaiseNotification("Remote Repository Root: " + localConfig.RemoteRepositoryRoot);
				RaiseNotification("Local Repository Root: " + localConfig.LocalRepositoryRoot);
				RaiseNotification("Remote Edition Catalog: " + localConfig.RemoteEditionCatalog);

				if (localConfig.RemoteRepositoryRoot != null)
				{
					string localCatalogFile = Path.Combine(localRoot, Path.GetFileName(localConfig.RemoteEditionCatalog));

					fileLength = Library.GetRemoteFileDetailsUTC(localConfig.RemoteEditionCatalog, out remoteFileTime);
					if (fileLength < 0) { throw new Exception("Cannot find remote catalog: " + localConfig.RemoteEditionCatalog); }

					CatalogSyncItem remoteCatalog = new CatalogSyncItem();
					remoteCatalog.FileName = localCatalogFile;
					remoteCatalog.TimeStamp = remoteFileTime;
					remoteCatalog.FileLength = fileLength;
					SynchronizeFile(localConfig.RemoteEditionCatalog, localCatalogFile, remoteCatalog);
	 
					Catalog catalog = new Catalog();
					catalog.LoadFromFile(localCatalogFile);
					SynchronizeRepository(catalog, localConfig.RemoteRepositoryRoot, localConfig.LocalRepositoryRoot);

					// If Global.Closing stops SynchronizeRepository early, ItemsSynced falls short
					// of TotalItems and the edition is not published.
					if (catalog.ItemsSynced == catalog.TotalItems)
					{
						File.Copy(localConfigFile, localEddFile);
						File.Copy(localCatalogFile, localEcdFile);

						EditionInSync = true;

						SetJobStatus(1, "Complete - Edition is ready for installation");
					}
				}
				else
				{
					RaiseNotification("Invalid remote repository root " + localConfig.RemoteRepositoryRoot);
				}
			}
			catch (Exception ex)
			{
				RaiseNotification("Exception in Process: " + ex.Message);
				// Status codes used here: -1 is failure, 0 is in progress, 1 is complete.
				SetJobStatus(-1, ex.Message);
			}
			
			RaiseNotification("Tidying up");
	
			this.Downloader.Notification -= new NotificationHandler(Downloader_Notification);
			this.Downloader = null;

			RaiseNotification("Finished worker.process");
		}

		//--------------------------------------------------------------------------
		// Media downloading functions specific to this application.

		private void SynchronizeRepository(Catalog catalog, string remoteRoot, string localRoot)
		{
			double percentageComplete = 0.0;
			RaiseNotification("Synchronizing Repository: " + localRoot);
			PackageProgress = String.Format("{0:F2}%", percentageComplete);

			foreach (CatalogSyncItem item in catalog.SyncItems)
			{
				if (Global.Closing)
				{
					return;
				}

				string remoteFile;

				// Joins the two parts with exactly one "/".
				if (remoteRoot.EndsWith("/"))
				{
					remoteFile = remoteRoot + item.FileName;
				}
				else
				{
					remoteFile = remoteRoot + "/" + item.FileName;
				}

				string localFile = Path.Combine(localRoot, item.FileName);
				Directory.CreateDirectory(Path.GetDirectoryName(localFile));

				// With TouchFiles set, only the time stamps are set and nothing is downloaded.
				if (Global.TouchFiles) { TouchFile(remoteFile, localFile, item); } else { SynchronizeFile(remoteFile, localFile, item); }

				catalog.SetSynchronized(item);
				// Guards against division by zero. For example, 512 of 2048 bytes gives "25.00%".
				if (catalog.TotalBytes > 0) { percentageComplete = catalog.BytesSynced * 100.0 / catalog.TotalBytes; }

				RaisePackageProgressNotification(String.Format("{0:F2}% ({1}/{2} files, {3}/{4} bytes)", percentageComplete, catalog.ItemsSynced, catalog.TotalItems, catalog.BytesSynced, catalog.TotalBytes));
				PackageProgress = String.Format("{0:F2}%", percentageComplete);
			}
		}

		private void SynchronizeFile(string remoteFile, string localFile, CatalogSyncItem item)
		{
			//-------------------------
			// Check if file has changed

			string debugOutput = string.Empty;
			bool fileChanged = false;
			bool resume = false;

			FileInfo localFileInfo = new FileInfo(localFile);
			if (!localFileInfo.Exists)
			{
				debugOutput += "File Missing";
				fileChanged = true;
				resume = false;
			}
			else
			{
				// Differences of up to 2 seconds count as equal times.
				TimeSpan timeDiff = localFileInfo.LastWriteTimeUtc - item.TimeStamp;
				double absTimeDiffSeconds = Math.Abs(timeDiff.TotalSeconds);

				if (absTimeDiffSeconds > 2)
				{
					debugOutput += String.Format("Time Diff: {0}", absTimeDiffSeconds);

					// The marker creation time means an earlier download was cut off. A shorter
					// file is resumed.
					if (localFileInfo.CreationTimeUtc == MarkerTimeUtc)
					{
						if (localFileInfo.Length < item.FileLength)
						{
							fileChanged = true;
							resume = true;
						}
						else // Shouldn't happen but the current scene might still be downloading.
						{
							// Here resume stays false, so the file is deleted and downloaded again
							// from the start.
							fileChanged = true;
						}
					}
					else if (!_OneHourFix || absTimeDiffSeconds != 3600)
					{
						fileChanged = true;
					}
				}

				// A length mismatch always forces a download, whatever the times are. Only the
				// marker branch above sets resume.
				if (localFileInfo.Length != item.FileLength)
				{
					debugOutput += " Different FileLength";
					fileChanged = true;
				}
			}

			//-------------------------
			// Resync file if changed

			if (!fileChanged)
			{
				if (_OneHourFix)
				{
					// Setting both times to the catalog stamp makes the next comparison exact and
					// clears any leftover marker creation time.
					if (localFileInfo.CreationTimeUtc != item.TimeStamp)
					{
						debugOutput += " OneHourFixAApplied";
						localFileInfo.CreationTimeUtc = item.TimeStamp;
					}

					if (localFileInfo.LastWriteTimeUtc != item.TimeStamp)
					{
						debugOutput += " OneHourFixBApplied";
						localFileInfo.LastWriteTimeUtc = item.TimeStamp;
					}
				}
			}
			else
			{
				if (!resume)
				{
#pragma warning disable 0168
					// The file is emptied and given the marker creation time before the download.
					// If the download is interrupted, the next pass sees the marker.
					if (System.IO.File.Exists(localFile)) { System.IO.File.Delete(localFile); }

					using (FileStream fileStream = File.Create(localFile)) { };
					File.SetCreationTimeUtc(localFile, MarkerTimeUtc);

					RaiseNotification(String.Format("Downloading - {0}: {1}", item.FileName, debugOutput));
					SetJobStatus(0, "Downloading: " + item.FileName);

					// A negative result is a failure. The exception reaches Process, which sets
					// status -1.
					if (this.Downloader.FastDownload(remoteFile, localFile) < 0) { throw new Exception("Failed to download: " + remoteFile); }

					FileInfo downloadedFile = new FileInfo(localFile);
					// Setting the catalog time here also removes the marker, which marks the file
					// as complete.
					downloadedFile.CreationTimeUtc = item.TimeStamp;
					downloadedFile.LastWriteTimeUtc = item.TimeStamp;
					SetJobStatus(0, "Downloaded: " + item.FileName);
				}
				else
				{
					// The partly downloaded file is kept in place.
					RaiseNotification(String.Format("Resuming from {0} - {1}: {2}", localFileInfo.Length, item.FileName, debugOutput));
					SetJobStatus(0, "Resuming: " + item.FileName);

					if (this.Downloader.FastDownload(remoteFile, localFile) < 0) { throw new Exception("Failed to download: " + remoteFile); }

					FileInfo downloadedFile = new FileInfo(localFile);
					downloadedFile.CreationTimeUtc = item.TimeStamp;
					downloadedFile.LastWriteTimeUtc = item.TimeStamp;
					SetJobStatus(0, "Downloaded: " + item.FileName);
				}
			}
		}

		private void TouchFile(string remoteFile, string localFile, CatalogSyncItem item)
		{
			FileInfo downloadedFile = new FileInfo(localFile);
			downloadedFile.CreationTimeUtc = item.TimeStamp;
			downloadedFile.LastWriteTimeUtc = item.TimeStamp;
			SetJobStatus(0, "Touched: " + item.FileName);
		}

		private void SetJobState(Job.StateSpecifier state)
		{
			if (Global.BitsJob != null) { Global.BitsJob.State = state; }
		}

		/// <summary>
		/// Set the job state and the state message.
		/// </summary>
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
				Global.BitsJob.StatusCode = statusCode;
				Global.BitsJob.StatusText = CreateJobStatusInfo();
			}
		}
		
		private void SetJobStatus(int statusCode, string taskMessage)
		{
			TaskMessage = taskMessage;
			
			if (Global.BitsJob != null)
			{
				Global.BitsJob.StatusCode = statusCode;			
				Global.BitsJob.StatusText = CreateJobStatusInfo();
			}
		}

		private bool IsJobComplete()
		{
			// Any state other than Pending or Processing counts as complete. Without a job this
			// returns false.
			if (Global.BitsJob != null && Global.BitsJob.State != Job.StateSpecifier.Pending && Global.BitsJob.State != Job.StateSpecifier.Processing)
			{ return true;}
			return false;
		}

		//--------------------------------------------------------------------
		// Support for event mechanisms.

		/// <summary>
		/// Raised when a new thread state has been entered.
		/// </summary>
		private void RaiseStateChanged()
		{
			if (StateChanged != null)
			{
				WorkerState args = new WorkerState(this.workerStateID);
				StateChanged(this, args);
			}
		}

		/// <summary>
		/// Rasie a notification event.
		/// </summary>
		private void RaiseNotification(string message)
		{
			if (this.Notification != null)
			{
				Notification args = new Notification(message);
				this.Notification(this, args);
			}
		}

		/// <summary>
		/// Rasie a notification event.
		/// </summary>
		private void RaisePackageProgressNotification(string message)
		{
			if (this.PackageProgressNotification != null)
			{
				Notification args = new Notification(message);
				this.PackageProgressNotification(this, args);
			}
		}

		protected void Downloader_Notification(object sender, Notification args)
		{
			if (this.Notification != null) { this.Notification(this, args); }
		}

		private void Downloader_DownloadProgress(object sender, DownloaderProgress args)
		{
			double percentageComplete = 0.0;
			if (args.TotalSize > 0) { percentageComplete = args.SoFar * 100.0 / args.TotalSize; }

			FileProgress = String.Format("{0:F2}% ({1} Bps)", percentageComplete, args.Bps);

			string localFileName = args.FileName;
			// Strips the BitsRoot prefix to keep the status text short.
			if (args.FileName.StartsWith(Global.BitsRoot)) { localFileName = args.FileName.Substring(Global.BitsRoot.Length); }
			SetJobStatus(0, "Downloading " + localFileName);

			if (this.FileProgressNotification != null)
			{
				Notification x = new Notification(this.FileProgress);
				this.FileProgressNotification(this, x);
			}
		}

		/// <summary>
		/// Handle notifications from the UIF object.
		/// </summary>
		private void UIF_Notification(object sender, Notification args)
		{
			if (this.Notification != null) { this.Notification(this, args); }
		}

		//--------------------------------------------------------------------
		// Status Updates

		private string CreateJobStatusInfo() 
		{
			// The status text is six comma-separated fields: UTC time, edition, package, file
			// progress, task and state. Commas inside a message blur the field boundaries.
			return String.Format("{0}, {1}, {2}, {3}, {4}, {5}", DateTime.UtcNow.ToString(), EditionProgress, PackageProgress, FileProgress, TaskMessage, StateMessage); 
		}
	}
}
