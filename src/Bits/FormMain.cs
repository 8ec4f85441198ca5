/*
 * Hosts the window that reads command-line switches into shared Global settings, picks one of four
 * worker kinds by the mode switch, and runs that worker's Start method on a separate thread. The
 * worker raises its events on that thread, so each handler re-enters itself on the UI thread
 * through Invoke before it touches labels or the event list. Global.Closing, set when the form
 * closes, stops that marshalling so late events are dropped. When the worker reports Completed,
 * the application exits unless keepOpen was set. Minimizing hides the window, and double-clicking
 * the tray icon brings it back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Bits {
	/// <summary>
	/// Main window showing worker state, progress and events.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form {
		/// <summary>
		/// Runs the chosen worker's Start method; Init creates and starts a thread only while this
		/// is null.
		/// </summary>
		private System.Threading.Thread threadWorker;
		/// <summary>
		/// When false (the default), a Completed state closes the application; it is set only from
		/// a keepOpen switch that bool.TryParse accepts, such as "true" or "False".
		/// </summary>
		private bool keepOpen;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelUnitID;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelWorkerState;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelBitsRoot;
		private System.Windows.Forms.ListView listViewEvents;
		private System.Windows.Forms.ColumnHeader columnHeaderTimestamp;
		private System.Windows.Forms.ColumnHeader columnHeaderCategory;
		private System.Windows.Forms.ColumnHeader columnHeaderMessage;
		private System.Windows.Forms.Label labelPackageProgress;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label labelFileProgress;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label labelEditionProgress;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NotifyIcon notifyIcon;

		public FormMain() {
			InitializeComponent();
			Init();
		}

		public void Init() {
			Platform.Common.CommandLine.Arguments arguments = new Platform.Common.CommandLine.Arguments(Environment.GetCommandLineArgs());
			string mode = arguments["mode"];
			string jobid = arguments["jobid"];
			string show = arguments["show"];
			string maxkbps = arguments["maxKBps"];
			string touchfiles = arguments["touchFiles"];
			string keepopen = arguments["keepOpen"];

			// Only the exact value "yes" shows the window here; any other or missing value leaves
			// visibility as it is.
			if (show != null && show == "yes") {
				this.Show();
			}

			Global.EditionID = arguments["editionid"];

			int i;
			// maxKBps is taken as kilobytes per second and stored in bytes: maxKBps=50 gives 50 *
			// 1024 = 51200, while a missing or non-numeric value falls back to 10240, which is 10
			// * 1024.
			if (!String.IsNullOrEmpty(maxkbps)) {
				if (!int.TryParse(maxkbps, out i)) {
					Global.MaxBps = 10240;
				} else {
					Global.MaxBps = i * 1024;
				}
			} else {
				Global.MaxBps = 10240;
			}

			// touchFiles is true only for the exact value "yes"; anything else, including "true",
			// gives false.
			if (touchfiles != null && touchfiles == "yes") {
				Global.TouchFiles = true;
			} else {
				Global.TouchFiles = false;
			}

			bool b;
			// Unlike the yes-valued switches, keepOpen goes through bool.TryParse, so "yes" or any
			// unparseable value leaves the field unchanged.
			if (!String.IsNullOrEmpty(keepopen)) {
				if (bool.TryParse(keepopen, out b)) {
					this.keepOpen = b;
				}
			}

			// Both roots depend on which drive the executable runs from (see Paths). VarsRoot uses
			// whatever Global.UnitID holds at this point, and only BitsRoot is created on disk
			// here.
			Global.BitsRoot = Platform.Common.Paths.GetBitsRoot(Application.ExecutablePath);
			Global.VarsRoot = Platform.Common.Paths.GetVarsRoot(Application.ExecutablePath, Global.UnitID);

			System.IO.Directory.CreateDirectory(Global.BitsRoot);

			labelUnitID.Text = Global.UnitID;
			labelBitsRoot.Text = Global.BitsRoot;
			// These labels are cleared so their designer placeholder text is not shown before the
			// first event arrives.
			labelWorkerState.Text = String.Empty;
			labelEditionProgress.Text = String.Empty;
			labelPackageProgress.Text = String.Empty;
			labelFileProgress.Text = String.Empty;

			// A missing mode defaults to the bits worker, and an unrecognised mode starts no
			// worker at all. The worker kinds subscribe different sets of handlers: clean has no
			// file-progress handler, and dumpvars has neither progress handler.
			if (String.IsNullOrEmpty(mode) || mode == "bits") {
				Global.Worker = new Worker();
				Global.Worker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.Worker.Notification += new NotificationHandler(Worker_Notification);
				Global.Worker.PackageProgressNotification += new NotificationHandler(Worker_PackageProgressNotification);
				Global.Worker.FileProgressNotification += new NotificationHandler(Worker_FileProgressNotification);

				if (this.threadWorker == null) {
					this.threadWorker = new Thread(new ThreadStart(Global.Worker.Start));
					this.threadWorker.Start();
				}
			} else if (mode == "local") {
				Global.LocalWorker = new LocalWorker();
				Global.LocalWorker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.LocalWorker.Notification += new NotificationHandler(Worker_Notification);
				Global.LocalWorker.PackageProgressNotification += new NotificationHandler(Worker_PackageProgressNotification);
				Global.LocalWorker.FileProgressNotification += new NotificationHandler(Worker_FileProgressNotification);

				if (this.threadWorker == null) {
					this.threadWorker = new Thread(new ThreadStart(Global.LocalWorker.Start));
					this.threadWorker.Start();
				}
			} else if (mode == "clean") {
				Global.CleanWorker = new CleanWorker();
				Global.CleanWorker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.CleanWorker.Notification += new NotificationHandler(Worker_Notification);
				Global.CleanWorker.PackageProgressNotification += new NotificationHandler(Worker_PackageProgressNotification);

				if (this.threadWorker == null) {
					this.threadWorker = new Thread(new ThreadStart(Global.CleanWorker.Start));
					this.threadWorker.Start();
				}
			} else if (mode == "dumpvars") {
				Global.DumpVarsWorker = new DumpVarsWorker();
				Global.DumpVarsWorker.StateChanged += new WorkerStateChangedHandler(Worker_StateChanged);
				Global.DumpVarsWorker.Notification += new NotificationHandler(Worker_Notification);

				if (this.threadWorker == null) {
					this.threadWorker = new Thread(new ThreadStart(Global.DumpVarsWorker.Start));
					this.threadWorker.Start();
				}
			}
		}

		/// <summary>
		/// Runs first on the worker thread, where InvokeRequired is true, and re-invokes itself
		/// synchronously on the UI thread, so the worker waits until the row is added. Calls are
		/// skipped while the form is disposing or closing, and an InvalidOperationException is
		/// swallowed only when the window handle does not exist.
		/// </summary>
		protected void Worker_Notification(object sender, Notification args) {
			if (this.InvokeRequired) {
				if ((!this.Disposing) && (!Global.Closing)) {
					try { this.Invoke(new NotificationHandler(Worker_Notification), new object[] {sender, args}); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				}
			} else {
				DateTime ts = args.WhenOccurred;
				string timestamp = ts.ToString("yyyy-MM-dd HH:mm:ss");
				// The timestamp becomes the item text shown in the first column, then category and
				// message fill the next two columns in their declared order.
				ListViewItem lvi = this.listViewEvents.Items.Add(timestamp, null);
				lvi.SubItems.Add(args.Type.ToString());
				lvi.SubItems.Add(args.Message);
				// Scrolls to the newest row so the latest event stays in view.
				this.listViewEvents.EnsureVisible(this.listViewEvents.Items.Count - 1);
			}
		}

		/// <summary>
		/// Uses the same marshalling as Worker_Notification; each message replaces the label text
		/// rather than adding to it.
		/// </summary>
		private void Worker_PackageProgressNotification(object sender, Notification args) {
			if (this.InvokeRequired) {
				if ((!this.Disposing) && (!Global.Closing)) {
					try { this.Invoke(new NotificationHandler(Worker_PackageProgressNotification), new object[] {sender, args}); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				}
			} else {
				this.labelPackageProgress.Text = args.Message;
			}
		}

		/// <summary>
		/// Uses the same marshalling as Worker_Notification and shows only the latest file-progress
		/// message.
		/// </summary>
		private void Worker_FileProgressNotification(object sender, Notification args) {
			if (this.InvokeRequired) {
				if ((!this.Disposing) && (!Global.Closing)) {
					try { this.Invoke(new NotificationHandler(Worker_FileProgressNotification), new object[] {sender, args}); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				}
			} else {
				this.labelFileProgress.Text = args.Message;
			}
		}

		/// <summary>
		/// Uses the same marshalling as Worker_Notification. The exit runs on the UI thread, after
		/// the label already shows the final state.
		/// </summary>
		private void Worker_StateChanged(object sender, WorkerState args) {
			if (this.InvokeRequired) {
				if ((!this.Disposing) && (!Global.Closing)) {
					try { this.Invoke(new WorkerStateChangedHandler(Worker_StateChanged), new object[] {sender, args}); } catch (InvalidOperationException) when (!this.IsHandleCreated) { }
				}
			} else {
				this.labelWorkerState.Text = args.State.ToString();
				if (args.State == WorkerState.StateID.Completed) {
					if (!this.keepOpen) {
						Application.Exit();
					}
				}
			}
		}

		/// <summary>
		/// Disposing the tray icon removes it when the window closes, and the Closing flag stops
		/// the worker handlers from invoking onto a form that is going away.
		/// </summary>
		private void FormMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
			this.notifyIcon.Dispose();
			Global.Closing = true;
		}

		/// <summary>
		/// Minimizing hides the window entirely; the tray icon's double-click is the way to show it
		/// again.
		/// </summary>
		private void FormMain_Resize(object sender, System.EventArgs e) {
			if (this.WindowState == FormWindowState.Minimized) {
				this.Hide();
			}
		}

		/// <summary>
		/// Show alone would leave the window minimized, so the state is reset to Normal.
		/// </summary>
		private void notifyIcon_DoubleClick(object sender, System.EventArgs e) {
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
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
			// FormMain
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
			this.Resize += new System.EventHandler(this.FormMain_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
