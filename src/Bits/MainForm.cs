/*
 * Reads the command-line arguments when the form loads and works out the product id, the paths and
 * the unit id, storing them in Global. It then starts one worker, chosen by the "mode" argument,
 * on its own thread. Worker events arrive on that thread and are marshalled to the UI thread with
 * Invoke, where they fill the event list and the progress labels. Global.Closing, set when the
 * form closes, stops further marshalling. When the worker reports Completed, the application exits
 * unless keepOpen parsed as true, in which case the window is brought on-screen.
 */
using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using Platform.Common.CommandLine;

namespace Bits
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private Label labelUnitID;
		private Label label2;
		private Label labelWorkerState;
		private Label label3;
		private Label labelBitsRoot;
		private ListView listViewEvents;
		private ColumnHeader columnHeaderTimestamp;
		private ColumnHeader columnHeaderCategory;
		private ColumnHeader columnHeaderMessage;
		/// <summary>
		/// Holds the single worker thread; the null checks in Start keep a repeated call from
		/// starting a second thread.
		/// </summary>
		private Thread threadWorker = null;
		private Label labelPackageProgress;
		private Label label5;
		private Label labelFileProgress;
		private Label label6;
		private Label labelEditionProgress;
		private Label label7;
		private NotifyIcon notifyIcon;

		/// <summary>
		/// Set only when the keepOpen argument parses as a bool; otherwise it stays false and
		/// completion exits the application.
		/// </summary>
		private bool keepOpen = false;
		private bool _canShow = false;

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Moves the window instead of changing Visible, so the form stays shown; false places it
		/// at x=2000, which is off-screen only on desktops narrower than that.
		/// </summary>
		void SetWindowVisibility(bool show)
		{
			if (show)
				this.Location = new Point(0, 0);
			else
				this.Location = new Point(2000, 0);
		}
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			Start();
		}
		private void Start()
		{
			// The form starts off-screen; only an exact, case-sensitive show=yes brings it back.
			SetWindowVisibility(false);
			string[] args = Environment.GetCommandLineArgs();
			foreach (string a in args)
			{
				// Null arguments are logged as empty strings.
				Global.Logger.Write(a??"");
			}
			Arguments arguments = new Arguments(args);
			string unitId = arguments["unitGuid"];
			string mode = arguments["mode"];
			string jobId = arguments["jobid"];
			string show = arguments["show"];
			string maxKBps = arguments["maxKBps"];
			string touchFiles = arguments["touchFiles"];
			string keepOpenString = arguments["keepOpen"];
			string editionid = arguments["editionid"];
			string varsVolumeName = arguments["varsVolumeName"];
			string bbmVolumeName = arguments["bbmVolumeName"];
            string productid = null;

			if (show == "yes")
			{
				SetWindowVisibility(true);
			}

			// An edition id is required; the exception leaves the Load handler before any worker
			// is started.
			if (string.IsNullOrEmpty(editionid))
			{
				throw new Exception("Software edition not supplied");
			}

			// The product id is the text before the first dot, for example "12.3.4" gives "12",
			// and "12" with no dot is used whole.
			int index = editionid.IndexOf('.');
            if (index < 0)
            {
                productid = editionid;
            }
            else
            {
                productid = editionid.Substring(0, index);
            }

			Telririx.Unit.Library.Paths paths = new Telririx.Unit.Library.Paths();
            paths.Init(Application.ExecutablePath, null, productid, varsVolumeName, bbmVolumeName);
			Global.Logger.Write("paths.bbmRoot: " + paths.BbmRoot);
			Global.Logger.Write("paths.varsRoot: " + paths.VarsRoot);
			Global.Logger.Write("paths.bitsRoot: " + paths.BitsRoot);
			
			// With no unitGuid argument, the id is built from the volume serial of the drive root
			// of BbmRoot, or of VarsRoot when BbmRoot is null. A serial "ABCD" gives "HW1-ABCD",
			// and an empty serial gives "HW1-0"; any failure is rethrown wrapped.
			if (string.IsNullOrEmpty(unitId))
			{
				try
				{
					string root = paths.BbmRoot != null ? Path.GetPathRoot(paths.BbmRoot) : Path.GetPathRoot(paths.VarsRoot);
					Telririx.Unit.Library.Computer comp = new Telririx.Unit.Library.Computer();
					string unitSerial = comp.GetVolumeSerialNumber(root);
					if (string.IsNullOrEmpty(unitSerial))
						unitSerial = "0";
					unitId = "HW1-" + unitSerial;
				}
				catch (Exception getError)
				{
					throw new Exception("Failed to get unitGuid from disk: ", getError);
				}
			}
			Global.Logger.Write("unitGuid: " + unitId);

			Global.UnitID = unitId;
			Global.EditionID = editionid;

			// maxKBps is in kilobytes and MaxBps is in bytes: "64" gives 65536, while a missing or
			// unparsable value gives 10240.
			if (!string.IsNullOrEmpty(maxKBps))
			{
				int intResult = 0;
				if (!Int32.TryParse(maxKBps, out intResult))
				{
					Global.MaxBps = 10 * 1024;
				}
				else
				{
					Global.MaxBps = intResult * 1024;
				}
			}
			else
			{
				Global.MaxBps = 10 * 1024;
			}

			// Only the exact string "yes" turns file touching on.
			if (touchFiles == "yes")
			{
				Global.TouchFiles = true;
			}
			else
			{
				Global.TouchFiles = false;
			}

			if (!string.IsNullOrEmpty(keepOpenString))
			{
				bool keepOpenBool = false;
				// bool.TryParse accepts "true" or "false" in any case; values such as "yes" leave
				// keepOpen false.
				if (bool.TryParse(keepOpenString, out keepOpenBool))
				{
					keepOpen = keepOpenBool;
				}
			}

			Global.BitsRoot = paths.BitsRoot;
			Global.VarsRoot = paths.VarsRoot;
	
			// The bits root is created before any worker runs; nothing happens if it already
			// exists.
			System.IO.Directory.CreateDirectory(Global.BitsRoot);
			labelUnitID.Text = Global.UnitID;
			labelBitsRoot.Text = Global.BitsRoot;
			// Clears the designer placeholder text such as "{labelWorkerState}".
			labelWorkerState.Text = string.Empty;
			labelEditionProgress.Text = string.Empty;
			labelPackageProgress.Text = string.Empty;
			labelFileProgress.Text = string.Empty;

			// An empty mode or "bits" selects the default worker. An unrecognised mode starts
			// nothing, so no Completed event ever closes the application. The clean worker has no
			// file-progress subscription, and dumpvars has only state and message subscriptions.
			if (string.IsNullOrEmpty(mode) || mode == "bits")
			{
				Global.Worker = new Worker();
				Global.Worker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.Worker.Notification += new NotificationHandler(Worker_Notification);
				Global.Worker.PackageProgressNotification += new NotificationHandler(Worker_PackageProgressNotification);
				Global.Worker.FileProgressNotification += new NotificationHandler(Worker_FileProgressNotification);
				if (threadWorker == null)
				{
					threadWorker = new Thread(new ThreadStart(Global.Worker.Start));
					threadWorker.Start();
				}
			}
			else if (mode == "local")
			{
				Global.LocalWorker = new LocalWorker();
				Global.LocalWorker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.LocalWorker.Notification += new NotificationHandler(Worker_Notification);
				Global.LocalWorker.PackageProgressNotification += new NotificationHandler(Worker_PackageProgressNotification);
				Global.LocalWorker.FileProgressNotification += new NotificationHandler(Worker_FileProgressNotification);
				if (threadWorker == null)
				{
					threadWorker = new Thread(new ThreadStart(Global.LocalWorker.Start));
					threadWorker.Start();
				}
			}
			else if (mode == "clean")
			{
				Global.CleanWorker = new CleanWorker();
				Global.CleanWorker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.CleanWorker.Notification += new NotificationHandler(Worker_Notification);
				Global.CleanWorker.PackageProgressNotification += new NotificationHandler(Worker_PackageProgressNotification);
				if (threadWorker == null)
				{
					threadWorker = new Thread(new ThreadStart(Global.CleanWorker.Start));
					threadWorker.Start();
				}
			}
			else if (mode == "dumpvars")
			{
				Global.DumpVarsWorker = new DumpVarsWorker();
				Global.DumpVarsWorker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.DumpVarsWorker.Notification += new NotificationHandler(Worker_Notification);
				if (threadWorker == null)
				{
					threadWorker = new Thread(new ThreadStart(Global.DumpVarsWorker.Start));
					threadWorker.Start();
				}
			}
		}
		/// <summary>
		/// Worker events arrive on the worker thread. Invoke re-enters this method on the UI thread
		/// and blocks the worker until the row is added. The InvalidOperationException is swallowed
		/// only when the window handle no longer exists.
		/// </summary>
		protected void Worker_Notification(object sender, Notification args)
		{
			if (this.InvokeRequired)
			{
				if (this.Disposing || Global.Closing)
					return;
				try { this.Invoke(new NotificationHandler(Worker_Notification), new object[] { sender, args }); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				return;
			}

			// Adds a row of timestamp, type and message, logs the message, and scrolls to the
			// newest row.
			DateTime when = args.WhenOccurred;
			string timestamp = when.ToString("yyyy-MM-dd HH:mm:ss");
			ListViewItem lvItem = listViewEvents.Items.Add(timestamp, null);
			lvItem.SubItems.Add(args.Type.ToString());
			lvItem.SubItems.Add(args.Message);
			Global.Logger.Write(args.Message);
			listViewEvents.EnsureVisible(listViewEvents.Items.Count - 1);		
		}
		private void Worker_PackageProgressNotification(object sender, Notification args)
		{
			if (this.InvokeRequired)
			{
				if (this.Disposing || Global.Closing)
					return;
				try { this.Invoke(new NotificationHandler(Worker_PackageProgressNotification), new object[] { sender, args }); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				return;
			}
			
			// Each package message replaces the previous one, so the label shows only the latest.
			labelPackageProgress.Text = args.Message;
		}
		private void Worker_FileProgressNotification(object sender, Notification args)
		{
			if (this.InvokeRequired)
			{
				if (this.Disposing || Global.Closing)
					return;
				try { this.Invoke(new NotificationHandler(Worker_FileProgressNotification), new object[] { sender, args }); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				return;
			}
			
			labelFileProgress.Text = args.Message;
		}
		/// <summary>
		/// Uses the same marshalling pattern as Worker_Notification, then shows the state name.
		/// </summary>
		private void Worker_StateChanged(object sender, WorkerState args)
		{
			if (this.InvokeRequired)
			{
				if (this.Disposing || Global.Closing)
					return;
				try { this.Invoke(new WorkerStateChangedHandler(Worker_StateChanged), new object[] { sender, args }); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				return;
			}
			
			labelWorkerState.Text = args.State.ToString();
            // Completed is the only state that closes the application or reveals the window.
            if (args.State == WorkerState.StateID.Completed)
			{
				if (!keepOpen) 
				{
					Application.Exit();
				}
				else
				{
					SetWindowVisibility(true);
				}
			}
		}
		/// <summary>
		/// Disposing the tray icon removes it from the notification area. Setting Global.Closing
		/// makes the handlers stop invoking onto the closing form. The worker thread itself is not
		/// stopped here.
		/// </summary>
		private void FormMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			notifyIcon.Dispose();
			Global.Closing = true;
		}
		/// <summary>
		/// Minimising hides the form; double-clicking the tray icon shows it again and restores the
		/// normal window state.
		/// </summary>
		private void FormMain_Resize(object sender, EventArgs e)
		{
			if (this.WindowState == FormWindowState.Minimized)
				Hide();
		}
		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			Show();
			this.WindowState = FormWindowState.Normal;
		}
		/// <summary>
		/// The embedded DLL must be extracted before Library.DiskId is called. Each step wraps its
		/// failure with its own message, and the returned id has its whitespace trimmed.
		/// </summary>
		private string DetermineUnitGuid()
		{
			try
			{
				Library.ExtractResourceToFile("Bits.Telririx.Unit.Tid.dll", "Telririx.Unit.Tid.dll");
			}
			catch (Exception tidError1)
			{
				throw new Exception("Failed to extract tid.dll", tidError1);
			}

			try
			{
				return Library.DiskId().Trim();
			}
			catch (Exception tidError2)
			{
				throw new Exception("Failed to get UnitGuid", tidError2);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components holds the tray icon created in InitializeComponent, so disposing it
			// releases the icon with the form.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.label1 = new System.Windows.Forms.Label();
			this.labelUnitID = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelWorkerState = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelBitsRoot = new System.Windows.Forms.Label();
			this.listViewEvents = new System.Windows.Forms.ListView();
			this.columnHeaderTimestamp = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMessage = new System.Windows.Forms.ColumnHeader();
			this.labelPackageProgress = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelFileProgress = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.labelEditionProgress = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(19, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(37, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "UnitID";
			// 
			// labelUnitID
			// 
			this.labelUnitID.AutoSize = true;
			this.labelUnitID.Location = new System.Drawing.Point(114, 12);
			this.labelUnitID.Name = "labelUnitID";
			this.labelUnitID.Size = new System.Drawing.Size(69, 13);
			this.labelUnitID.TabIndex = 1;
			this.labelUnitID.Text = "{labelUnitID}";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(19, 54);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(71, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Worker State";
			// 
			// labelWorkerState
			// 
			this.labelWorkerState.AutoSize = true;
			this.labelWorkerState.Location = new System.Drawing.Point(114, 54);
			this.labelWorkerState.Name = "labelWorkerState";
			this.labelWorkerState.Size = new System.Drawing.Size(100, 13);
			this.labelWorkerState.TabIndex = 3;
			this.labelWorkerState.Text = "{labelWorkerState}";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(19, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(50, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Bits Root";
			// 
			// labelBitsRoot
			// 
			this.labelBitsRoot.AutoSize = true;
			this.labelBitsRoot.Location = new System.Drawing.Point(114, 33);
			this.labelBitsRoot.Name = "labelBitsRoot";
			this.labelBitsRoot.Size = new System.Drawing.Size(91, 13);
			this.labelBitsRoot.TabIndex = 5;
			this.labelBitsRoot.Text = "{labelRepository}";
			// 
			// listViewEvents
			// 
			this.listViewEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTimestamp,
            this.columnHeaderCategory,
            this.columnHeaderMessage});
			this.listViewEvents.FullRowSelect = true;
			this.listViewEvents.HideSelection = false;
			this.listViewEvents.Location = new System.Drawing.Point(0, 152);
			this.listViewEvents.Name = "listViewEvents";
			this.listViewEvents.Size = new System.Drawing.Size(855, 335);
			this.listViewEvents.TabIndex = 54;
			this.listViewEvents.UseCompatibleStateImageBehavior = false;
			this.listViewEvents.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderTimestamp
			// 
			this.columnHeaderTimestamp.Text = "Timestamp";
			this.columnHeaderTimestamp.Width = 131;
			// 
			// columnHeaderCategory
			// 
			this.columnHeaderCategory.Text = "Category";
			this.columnHeaderCategory.Width = 97;
			// 
			// columnHeaderMessage
			// 
			this.columnHeaderMessage.Text = "Message";
			this.columnHeaderMessage.Width = 600;
			// 
			// labelPackageProgress
			// 
			this.labelPackageProgress.AutoSize = true;
			this.labelPackageProgress.Location = new System.Drawing.Point(114, 96);
			this.labelPackageProgress.Name = "labelPackageProgress";
			this.labelPackageProgress.Size = new System.Drawing.Size(121, 13);
			this.labelPackageProgress.TabIndex = 56;
			this.labelPackageProgress.Text = "{labelPackageProgress}";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(19, 96);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(92, 13);
			this.label5.TabIndex = 55;
			this.label5.Text = "Package Progress";
			// 
			// labelFileProgress
			// 
			this.labelFileProgress.AutoSize = true;
			this.labelFileProgress.Location = new System.Drawing.Point(114, 117);
			this.labelFileProgress.Name = "labelFileProgress";
			this.labelFileProgress.Size = new System.Drawing.Size(97, 13);
			this.labelFileProgress.TabIndex = 58;
			this.labelFileProgress.Text = "{labelFileProgress}";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(19, 117);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(68, 13);
			this.label6.TabIndex = 57;
			this.label6.Text = "File Progress";
			// 
			// labelEditionProgress
			// 
			this.labelEditionProgress.AutoSize = true;
			this.labelEditionProgress.Location = new System.Drawing.Point(114, 75);
			this.labelEditionProgress.Name = "labelEditionProgress";
			this.labelEditionProgress.Size = new System.Drawing.Size(113, 13);
			this.labelEditionProgress.TabIndex = 60;
			this.labelEditionProgress.Text = "{labelEditionProgress}";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(19, 75);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(84, 13);
			this.label7.TabIndex = 59;
			this.label7.Text = "Edition Progress";
			// 
			// notifyIcon
			// 
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "Bits";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(855, 487);
			this.Controls.Add(this.labelEditionProgress);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.labelFileProgress);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.labelPackageProgress);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.listViewEvents);
			this.Controls.Add(this.labelBitsRoot);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelWorkerState);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelUnitID);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormMain";
			this.Text = "Bits";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Resize += new System.EventHandler(this.FormMain_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
