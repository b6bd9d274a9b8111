/*
 * A settings page for a Windows Service that rebuilds search indexes: it shows the service's
 * state, starts or stops it, and edits the rebuild schedule, the index folders and the e-mail log
 * options. The index folders are read from and written to a separate Configuration object created
 * in the constructor, while every other setting goes through the model's Configuration supplied by
 * SetModel. RefreshSettings and OnLoad fill the controls while the loading flag is raised, so the
 * change handlers don't mark the page dirty. Save validates the form, copies the controls back and
 * applies them. A one-second timer keeps the status label and the Start, Stop and Rebuild now
 * buttons in step with the service.
 */
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;
using System;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Timers;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService
{
	public class WindowsService : ContentControl
	{
		/// <summary>
		/// Controller for the service this page manages; its name is set in the constructor, and
		/// every status query, Start and Stop goes through it.
		/// </summary>
		internal ServiceController service;
		/// <summary>
		/// Raised while code fills the controls, so the change handlers can tell programmatic
		/// changes from user edits and leave the inherited dirty flag alone.
		/// </summary>
		private bool loading;
		/// <summary>
		/// Holds only the list of index directories; the other service settings live on
		/// model.Configuration.
		/// </summary>
		private Zallavio.SearchEngine.WindowsService.Configuration configuration;

		private System.ComponentModel.IContainer components;

		private GroupBox indexesGroupBox;

		private TextBox txtIndexDirectories;

		private Button btnSave;

		private Label label3;

		private Button btnStop;

		private Button btnStart;

		private Label statusLabel;

		/// <summary>
		/// Fires every 1000 ms, and because its SynchronizingObject is this control, the handler
		/// runs on the UI thread.
		/// </summary>
		private System.Timers.Timer timer1;

		private Label label5;

		private Label label1;

		private NumericUpDown rebuildFrequency;

		private Label label4;

		private CheckBox checkBox1;

		private HelpPopUp helpTip3;

		private Label label2;

		private HelpPopUp helpTip4;

		private NumericUpDown numericUpDown1;

		private Label label6;

		private HelpPopUp helpTip2;

		private GroupBox groupBox2;

		private Label label7;

		private Button button1;

		private GroupBox optionsGroupBox;

		private HelpPopUp helpTip1;

		private Button button7;

		private TextBox txtEmailFrom;

		private HelpPopUp helpTip10;

		private Label label11;

		private CheckBox chkSendEmail;

		private HelpPopUp helpTip9;

		private Label label10;

		private TextBox txtUsername;

		private HelpPopUp helpTip8;

		private Label label9;

		private TextBox txtMailServer;

		private HelpPopUp helpTip7;

		private Label label8;

		private TextBox txtEmailTo;

		private HelpPopUp helpTip6;

		private Label label12;

		private TextBox txtPassword;

		private HelpPopUp helpTip5;

		private Label label13;

		private Label label14;

		private NumericUpDown numericUpDown3;

		public WindowsService()
		{
			InitializeComponent();
			configuration = new Zallavio.SearchEngine.WindowsService.Configuration();
			this.service = new System.ServiceProcess.ServiceController();
			// The service name is the fixed text with the number appended as text, and it must
			// match the installed service, or status queries throw InvalidOperationException.
			this.service.ServiceName = "Zallavio Index Manager Service " + 2021;
			// Without admin rights the Start and Stop buttons get the shield look, since
			// controlling a service needs elevation.
			if (!IndexLogic.IsRunningAsAdmin())
			{
				IndexLogic.ApplyShieldStyle(this.btnStart);
				IndexLogic.ApplyShieldStyle(this.btnStop);
			}
		}

		public override void SetModel(IndexModel model)
		{
			base.SetModel(model);
			// The group caption shows the model's index directory, so it needs a model and is set
			// here rather than in InitializeComponent.
			this.optionsGroupBox.Text = "Local Windows Service folder: " + model.Configuration.IndexDirectory;
			RefreshSettings();
		}

		public override void Activate()
		{
			// Reloads the controls from the model on each activation, which replaces any unsaved
			// edits in them; the index-folder box is not reloaded here, only in OnLoad.
			RefreshSettings();
			base.Activate();
		}

		private void RefreshSettings()
		{
			this.loading = true;
			this.rebuildFrequency.Value = model.Configuration.ServiceRebuildFrequency;
			this.numericUpDown1.Value = model.Configuration.ServiceRebuildHour;
			this.checkBox1.Checked = model.Configuration.ServiceWillOptimizeIndex;
			this.chkSendEmail.Checked = model.Configuration.ServiceWillSendEmailLog;
			this.txtEmailFrom.Text = model.Configuration.SmtpEmailFrom;
			this.txtEmailTo.Text = model.Configuration.SmtpEmailTo;
			this.txtMailServer.Text = model.Configuration.SmtpMailServer;
			// An empty or null stored password is shown as empty, because only a non-empty value
			// is decrypted; Save writes "" for a blank password, and this is the value read back.
			if (model.Configuration.SmtpPassword != null && model.Configuration.SmtpPassword.Length > 0)
			{
				this.txtPassword.Text = SSTCryptographer.Decrypt(model.Configuration.SmtpPassword);
			}
			else
			{
				this.txtPassword.Text = "";
			}
			this.numericUpDown3.Text = model.Configuration.SmtpServerPort.ToString() ?? "";
			this.txtUsername.Text = model.Configuration.SmtpUsername;
			// Runs while loading is still true, so the enabled state follows the stored checkbox
			// value without dirtying the page.
			EnableEmailControls();
			this.loading = false;
		}

		/// <summary>
		/// Only the six SMTP fields follow the Send e-mail checkbox; the checkbox itself stays
		/// enabled so the user can turn them back on.
		/// </summary>
		private void EnableEmailControls()
		{
			this.txtEmailFrom.Enabled = this.chkSendEmail.Checked;
			this.txtEmailTo.Enabled = this.chkSendEmail.Checked;
			this.txtMailServer.Enabled = this.chkSendEmail.Checked;
			this.numericUpDown3.Enabled = this.chkSendEmail.Checked;
			this.txtPassword.Enabled = this.chkSendEmail.Checked;
			this.txtUsername.Enabled = this.chkSendEmail.Checked;
		}

		private bool ValidateForm()
		{
			// Fields are only required when e-mail logging is on, and only sender, recipient and
			// server are checked; username, password and port may stay blank.
			if (this.chkSendEmail.Checked)
			{
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
				if (this.txtEmailFrom.Text.Trim().Length == 0)
				{
					sb.Append("Email from\n");
				}
				if (txtEmailTo.Text.Trim().Length == 0)
				{
					sb.Append("Email to\n");
				}
				if (txtMailServer.Text.Trim().Length == 0)
				{
					sb.Append("Mail server\n");
				}

                // Each blank field adds one line, e.g. a blank sender and server give "Email
                // from\nMail server\n", and any non-empty result blocks the save.
                string missingFields = sb.ToString();
				if (missingFields.Length > 0)
				{
					MessageBox.Show(this, "You need to enter a value for the following fields before saving: \n" + missingFields, "More details required", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
			}

			return true;
		}

		internal static bool IsAdministratorUser()
		{
			// Lower-casing makes the check case-insensitive, so an account such as
			// HOST\Administrator matches while HOST\Admin does not.
			return new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).Identity.Name.ToLower().EndsWith("\\administrator");
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateLabelOfStatus();
			// The handler is attached here, so the per-second status refresh starts only once the
			// control has loaded.
			this.timer1.Elapsed += new ElapsedEventHandler(Timer1_Elapsed);
			this.timer1.Start();
			this.loading = true;
			// A null result leaves the box empty; otherwise each directory gets its own line,
			// matching the Lines array that Save writes back.
			string[] directories = this.configuration.GetIndexDirectories();
			if (directories != null)
			{
				this.txtIndexDirectories.Text = string.Join(Environment.NewLine, directories);
			}
			// Puts the caret after the last character instead of leaving the whole text selected.
			this.txtIndexDirectories.Select(this.txtIndexDirectories.Text.Length, 0);
			this.loading = false;
		}

		private void UpdateLabelOfStatus()
		{
			try
			{
				// Refresh is needed because ServiceController caches Status; without it the label
				// would keep showing the first value read.
				service.Refresh();
				ServiceControllerStatus status = service.Status;
				// Running allows Stop, StartPending blocks both Start and Stop, and any other
				// state allows only Start; Rebuild now is enabled for Running and StartPending.
				if (status == ServiceControllerStatus.Running)
				{
					this.btnStart.Enabled = false;
					this.btnStop.Enabled = true;
					this.button7.Enabled = true;
				}
				else if (status == ServiceControllerStatus.StartPending)
				{
					this.btnStart.Enabled = false;
					this.btnStop.Enabled = false;
					this.button7.Enabled = true;
				}
				else
				{
					this.btnStart.Enabled = true;
					this.btnStop.Enabled = false;
					this.button7.Enabled = false;
				}
				this.statusLabel.Text = "The Windows Service is " + service.Status.ToString();
				this.button1.Text = "Edit settings...";
				this.button1.Font = new Font(this.button1.Font, FontStyle.Regular);
			}
			catch (InvalidOperationException)
			{
				this.statusLabel.Text = "The Windows Service is not installed.";
				this.button1.Text = "Install the service...";
				this.button1.Font = new Font(this.button1.Font, FontStyle.Bold);
				this.statusLabel.BackColor = Color.FromArgb(224, 233, 246);
				this.statusLabel.Font = new Font(this.statusLabel.Font, FontStyle.Bold);
				this.button7.Enabled = false;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			try
			{
				// The button text doubles as the not-installed marker set by UpdateLabelOfStatus,
				// so a running service is only checked when it is installed.
				if (this.button1.Text != "Install the service..." && service.Status == ServiceControllerStatus.Running)
				{
					MessageBox.Show(this, "Please stop the Windows Service before attempting to change its settings. It is recommended to first choose the edit button to make the desired changes, then choose this button to save them.", "Service is running", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					// Takes the character just before the first '.' of the assembly's full name,
					// so a name like "Abc2.Tool, ..." gives '2'; an 'i' there is mapped to '1',
					// and the result picks both the folder and the executable name.
					int firstDot = System.Reflection.Assembly.GetExecutingAssembly().FullName.IndexOf('.');

                    char suffix = System.Reflection.Assembly.GetExecutingAssembly().FullName[firstDot - 1];
					if (suffix == 'i')
					{
						suffix = '1';
					}
					System.Diagnostics.Process.Start(Path.Combine(Zallavio.SearchEngine.Configuration.ReadGlobalConfigKey("InstallDir"), "ServiceFiles" + suffix + "\\Zallavio.Manage.Index.Service" + suffix + ".exe"));
				}
			}
			catch (Exception)
			{
				MessageBox.Show(this, "Sorry, something went wrong while trying to launch the editor app. Please ask on our support forum for help.", "An unknown error occurred");
			}
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(base.ParentForm, "Your changes will be lost if you don't Save first, are you sure you want to continue?", "Confirm discard", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The parent form is closed before the model is asked to create the index file.
				base.ParentForm.Close();
				model.CreateIndexFile();
			}
		}

		private void rebuildFrequency_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void chkSendEmail_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
			EnableEmailControls();
		}

		private void numericUpDown1_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void BtnStart_Click(object sender, EventArgs e)
		{
			// A true return means the application was restarted through IndexLogic, so the service
			// is left alone.
			if (!StopPreparingTheIndex())
			{
				try
				{
					service.Start();
				}
				catch (InvalidOperationException ex)
				{
					MessageBox.Show(this, ex.Message);
					statusLabel.Text = ex.Message;
				}
				// Runs after both success and failure, so the buttons reflect the state the
				// service actually reached.
				UpdateLabelOfStatus();
			}
		}

		private bool StopPreparingTheIndex()
		{
			bool restarted = false;
			// The dialog is shown only when both checks pass, because && stops at the first false;
			// the method returns true only if the user then answers Yes.
			if (ServiceStatusChecker.Checks.IsSupported() && !ServiceStatusChecker.Checks.IsElevated() && MessageBox.Show(this, "Sorry, not possible while preparing the Index. Do you want to cancel preparing the Index now?", "Cancel preparing the Index?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
			{
				IndexLogic.RestartApplication(true, this, model.Configuration.IndexDirectory);
				restarted = true;
			}

			return restarted;
		}

		private void BtnStop_Click(object sender, EventArgs e)
		{
			if (!StopPreparingTheIndex())
			{
				try
				{
					service.Stop();
				}
				catch (InvalidOperationException ex)
				{
					MessageBox.Show(this, ex.Message);
					statusLabel.Text = ex.Message;
				}
				UpdateLabelOfStatus();
			}
		}

		private void Timer1_Elapsed(object sender, ElapsedEventArgs e)
		{
			UpdateLabelOfStatus();
		}

		private void BtnSave_Click(object sender, EventArgs e)
		{
			Save();
		}

		/// <summary>
		/// Validation runs first, so a failed check leaves both configurations and the dirty flag
		/// unchanged.
		/// </summary>
		protected override bool Save()
		{
			if (!ValidateForm())
			{
				return false;
			}

			this.configuration.SetIndexDirectories(this.txtIndexDirectories.Lines);
			model.Configuration.ServiceRebuildFrequency = (int)this.rebuildFrequency.Value;
			model.Configuration.ServiceRebuildHour = (int)this.numericUpDown1.Value;
			model.Configuration.ServiceWillOptimizeIndex = this.checkBox1.Checked;
			model.Configuration.ServiceWillSendEmailLog = this.chkSendEmail.Checked;
			model.Configuration.SmtpEmailFrom = this.txtEmailFrom.Text;
			model.Configuration.SmtpEmailTo = this.txtEmailTo.Text;
			model.Configuration.SmtpMailServer = this.txtMailServer.Text;
			// The password is trimmed before it is encrypted, so leading or trailing spaces are
			// never stored.
			if (this.txtPassword.Text.Trim().Length > 0)
			{
				model.Configuration.SmtpPassword = SSTCryptographer.Encrypt(this.txtPassword.Text.Trim());
			}
			else
			{
				model.Configuration.SmtpPassword = "";
			}
			// The port's text is converted to an int; it is read back as the stored int in
			// RefreshSettings.
			model.Configuration.SmtpServerPort = Convert.ToInt32(this.numericUpDown3.Text);
			model.Configuration.SmtpUsername = this.txtUsername.Text.Trim();
			model.ApplyConfiguration(model.Configuration);
			this.label7.Text = "Saved";
			// The "Saved" label is cleared on a pool thread so the UI is not blocked for the
			// two-second delay.
			System.Threading.ThreadPool.QueueUserWorkItem(ClearSaveLabel);
			dirty = false;
			return base.Save();
		}

		private void ClearSaveLabel(object state)
		{
			// If the handle doesn't exist, Invoke could not reach the UI thread, so the label is
			// left as is.
			if (this.label7.IsHandleCreated)
			{
				try
				{
					System.Threading.Thread.Sleep(2000);
					// Invoke marshals the change to the UI thread; an InvalidOperationException
					// from it, such as when the handle is gone by then, is ignored.
					label7.Invoke(new System.Threading.ThreadStart(ClearSaveLabelInUIThread));
				}
				catch (InvalidOperationException)
				{
				}
			}
		}

		private void ClearSaveLabelInUIThread()
		{
			this.label7.Text = "";
		}

		private void txtIndexDirectories_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void txtEmailFrom_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void txtEmailTo_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void txtMailServer_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void txtPassword_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void txtUsername_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		private void numericUpDown3_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				dirty = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
			{
				// The timer is disposed separately because it is not added to components, which
				// would stop its per-second callbacks after disposal.
				timer1.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WindowsService));
			this.groupBox2 = new GroupBox();
			this.button1 = new Button();
			this.statusLabel = new Label();
			this.btnStop = new Button();
			this.btnStart = new Button();
			this.label1 = new Label();
			this.indexesGroupBox = new GroupBox();
			this.optionsGroupBox = new GroupBox();
			this.label14 = new Label();
			this.numericUpDown3 = new NumericUpDown();
			this.txtPassword = new TextBox();
			this.helpTip5 = new HelpPopUp();
			this.label13 = new Label();
			this.txtUsername = new TextBox();
			this.helpTip8 = new HelpPopUp();
			this.label9 = new Label();
			this.txtMailServer = new TextBox();
			this.helpTip7 = new HelpPopUp();
			this.label8 = new Label();
			this.txtEmailTo = new TextBox();
			this.helpTip6 = new HelpPopUp();
			this.label12 = new Label();
			this.txtEmailFrom = new TextBox();
			this.helpTip10 = new HelpPopUp();
			this.label11 = new Label();
			this.chkSendEmail = new CheckBox();
			this.helpTip9 = new HelpPopUp();
			this.label10 = new Label();
			this.helpTip1 = new HelpPopUp();
			this.label4 = new Label();
			this.button7 = new Button();
			this.rebuildFrequency = new NumericUpDown();
			this.checkBox1 = new CheckBox();
			this.helpTip2 = new HelpPopUp();
			this.helpTip3 = new HelpPopUp();
			this.label6 = new Label();
			this.label2 = new Label();
			this.numericUpDown1 = new NumericUpDown();
			this.helpTip4 = new HelpPopUp();
			this.label7 = new Label();
			this.label5 = new Label();
			this.label3 = new Label();
			this.btnSave = new Button();
			this.txtIndexDirectories = new TextBox();
			this.timer1 = new System.Timers.Timer();
			this.groupBox2.SuspendLayout();
			this.indexesGroupBox.SuspendLayout();
			this.optionsGroupBox.SuspendLayout();
			this.numericUpDown3.BeginInit();
			this.rebuildFrequency.BeginInit();
			this.numericUpDown1.BeginInit();
			this.timer1.BeginInit();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox2.Controls.Add(this.button1);
			this.groupBox2.Controls.Add(this.statusLabel);
			this.groupBox2.Controls.Add(this.btnStop);
			this.groupBox2.Controls.Add(this.btnStart);
			this.groupBox2.Font = new Font("", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.groupBox2.Location = new Point(11, 515);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(886, 80);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Windows Service";
			// 
			// button1
			// 
			this.button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.button1.FlatStyle = FlatStyle.System;
			this.button1.Font = new Font("", 8.25f);
			this.button1.Location = new Point(758, 20);
			this.button1.Name = "button1";
			this.button1.Size = new Size(112, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "Edit settings...";
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.statusLabel.FlatStyle = FlatStyle.System;
			this.statusLabel.Font = new Font("", 8.25f);
			this.statusLabel.Location = new Point(10, 20);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new Size(554, 57);
			this.statusLabel.TabIndex = 4;
			this.statusLabel.Text = "";
			// 
			// btnStop
			// 
			this.btnStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnStop.FlatStyle = FlatStyle.System;
			this.btnStop.Font = new Font("", 8.25f);
			this.btnStop.Location = new Point(758, 51);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new Size(114, 23);
			this.btnStop.TabIndex = 2;
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new EventHandler(this.BtnStop_Click);
			// 
			// btnStart
			// 
			this.btnStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnStart.FlatStyle = FlatStyle.System;
			this.btnStart.Font = new Font("", 8.25f);
			this.btnStart.Location = new Point(637, 51);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new Size(113, 23);
			this.btnStart.TabIndex = 1;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new EventHandler(this.BtnStart_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("", 10f);
			this.label1.Location = new Point(3, 11);
			this.label1.Name = "label1";
			this.label1.Size = new Size(798, 38);
			this.label1.TabIndex = 5;
			this.label1.Text = "Windows Service";
			// 
			// indexesGroupBox
			// 
			this.indexesGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.indexesGroupBox.Controls.Add(this.optionsGroupBox);
			this.indexesGroupBox.Controls.Add(this.label7);
			this.indexesGroupBox.Controls.Add(this.label5);
			this.indexesGroupBox.Controls.Add(this.label3);
			this.indexesGroupBox.Controls.Add(this.btnSave);
			this.indexesGroupBox.Controls.Add(this.txtIndexDirectories);
			this.indexesGroupBox.FlatStyle = FlatStyle.System;
			this.indexesGroupBox.Font = new Font("", 8.25f, FontStyle.Bold);
			this.indexesGroupBox.Location = new Point(11, 79);
			this.indexesGroupBox.Name = "indexesGroupBox";
			this.indexesGroupBox.Size = new Size(886, 419);
			this.indexesGroupBox.TabIndex = 0;
			this.indexesGroupBox.TabStop = false;
			this.indexesGroupBox.Text = "Indexes the service rebuilds";
			// 
			// optionsGroupBox
			// 
			this.optionsGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.optionsGroupBox.Controls.Add(this.label14);
			this.optionsGroupBox.Controls.Add(this.numericUpDown3);
			this.optionsGroupBox.Controls.Add(this.txtPassword);
			this.optionsGroupBox.Controls.Add(this.helpTip5);
			this.optionsGroupBox.Controls.Add(this.label13);
			this.optionsGroupBox.Controls.Add(this.txtUsername);
			this.optionsGroupBox.Controls.Add(this.helpTip8);
			this.optionsGroupBox.Controls.Add(this.label9);
			this.optionsGroupBox.Controls.Add(this.txtMailServer);
			this.optionsGroupBox.Controls.Add(this.helpTip7);
			this.optionsGroupBox.Controls.Add(this.label8);
			this.optionsGroupBox.Controls.Add(this.txtEmailTo);
			this.optionsGroupBox.Controls.Add(this.helpTip6);
			this.optionsGroupBox.Controls.Add(this.label12);
			this.optionsGroupBox.Controls.Add(this.txtEmailFrom);
			this.optionsGroupBox.Controls.Add(this.helpTip10);
			this.optionsGroupBox.Controls.Add(this.label11);
			this.optionsGroupBox.Controls.Add(this.chkSendEmail);
			this.optionsGroupBox.Controls.Add(this.helpTip9);
			this.optionsGroupBox.Controls.Add(this.label10);
			this.optionsGroupBox.Controls.Add(this.helpTip1);
			this.optionsGroupBox.Controls.Add(this.label4);
			this.optionsGroupBox.Controls.Add(this.button7);
			this.optionsGroupBox.Controls.Add(this.rebuildFrequency);
			this.optionsGroupBox.Controls.Add(this.checkBox1);
			this.optionsGroupBox.Controls.Add(this.helpTip2);
			this.optionsGroupBox.Controls.Add(this.helpTip3);
			this.optionsGroupBox.Controls.Add(this.label6);
			this.optionsGroupBox.Controls.Add(this.label2);
			this.optionsGroupBox.Controls.Add(this.numericUpDown1);
			this.optionsGroupBox.Controls.Add(this.helpTip4);
			this.optionsGroupBox.Location = new Point(8, 164);
			this.optionsGroupBox.Name = "optionsGroupBox";
			this.optionsGroupBox.Size = new Size(870, 217);
			this.optionsGroupBox.TabIndex = 1;
			this.optionsGroupBox.TabStop = false;
			this.optionsGroupBox.Text = "Local Windows Service folder";
			// 
			// label14
			// 
			this.label14.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label14.AutoSize = true;
			this.label14.Location = new Point(634, 89);
			this.label14.Name = "label14";
			this.label14.Size = new Size(10, 13);
			this.label14.TabIndex = 67;
			this.label14.Text = ":";
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.numericUpDown3.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.numericUpDown3.Location = new Point(649, 84);
			this.numericUpDown3.Maximum = new decimal(999999);
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new Size(58, 22);
			this.numericUpDown3.TabIndex = 9;
			this.numericUpDown3.TextChanged += new EventHandler(this.numericUpDown3_TextChanged);
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.txtPassword.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtPassword.Location = new Point(528, 143);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new Size(100, 22);
			this.txtPassword.TabIndex = 11;
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.TextChanged += new EventHandler(this.txtPassword_TextChanged);
			// 
			// helpTip5
			// 
			this.helpTip5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip5.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip5.HelpText = "The password of the user name on the mail server. It is kept encrypted.";
			this.helpTip5.Location = new Point(334, 146);
			this.helpTip5.Name = "helpTip5";
			this.helpTip5.Size = new Size(16, 16);
			this.helpTip5.TabIndex = 64;
			this.helpTip5.TabStop = false;
			// 
			// label13
			// 
			this.label13.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label13.AutoSize = true;
			this.label13.Font = new Font("", 8.25f);
			this.label13.Location = new Point(356, 148);
			this.label13.Name = "label13";
			this.label13.Size = new Size(119, 13);
			this.label13.TabIndex = 63;
			this.label13.Text = "Password:";
			// 
			// txtUsername
			// 
			this.txtUsername.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.txtUsername.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtUsername.Location = new Point(528, 115);
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.Size = new Size(100, 22);
			this.txtUsername.TabIndex = 10;
			this.txtUsername.TextChanged += new EventHandler(this.txtUsername_TextChanged);
			// 
			// helpTip8
			// 
			this.helpTip8.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip8.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip8.HelpText = "The user name on the mail server, if it asks for one.";
			this.helpTip8.Location = new Point(334, 118);
			this.helpTip8.Name = "helpTip8";
			this.helpTip8.Size = new Size(16, 16);
			this.helpTip8.TabIndex = 61;
			this.helpTip8.TabStop = false;
			// 
			// label9
			// 
			this.label9.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label9.AutoSize = true;
			this.label9.Font = new Font("", 8.25f);
			this.label9.Location = new Point(356, 120);
			this.label9.Name = "label9";
			this.label9.Size = new Size(121, 13);
			this.label9.TabIndex = 60;
			this.label9.Text = "User name:";
			// 
			// txtMailServer
			// 
			this.txtMailServer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.txtMailServer.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtMailServer.Location = new Point(528, 84);
			this.txtMailServer.Name = "txtMailServer";
			this.txtMailServer.Size = new Size(100, 22);
			this.txtMailServer.TabIndex = 8;
			this.txtMailServer.TextChanged += new EventHandler(this.txtMailServer_TextChanged);
			// 
			// helpTip7
			// 
			this.helpTip7.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip7.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip7.HelpText = "The SMTP server that sends the e-mail, and its port (usually 25 or 587).";
			this.helpTip7.Location = new Point(334, 87);
			this.helpTip7.Name = "helpTip7";
			this.helpTip7.Size = new Size(16, 16);
			this.helpTip7.TabIndex = 58;
			this.helpTip7.TabStop = false;
			// 
			// label8
			// 
			this.label8.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label8.AutoSize = true;
			this.label8.Font = new Font("", 8.25f);
			this.label8.Location = new Point(356, 89);
			this.label8.Name = "label8";
			this.label8.Size = new Size(142, 13);
			this.label8.TabIndex = 57;
			this.label8.Text = "Mail server and port:";
			// 
			// txtEmailTo
			// 
			this.txtEmailTo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.txtEmailTo.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtEmailTo.Location = new Point(200, 143);
			this.txtEmailTo.Name = "txtEmailTo";
			this.txtEmailTo.Size = new Size(100, 22);
			this.txtEmailTo.TabIndex = 7;
			this.txtEmailTo.TextChanged += new EventHandler(this.txtEmailTo_TextChanged);
			// 
			// helpTip6
			// 
			this.helpTip6.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip6.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip6.HelpText = "The address the log is sent to; separate several addresses with commas.";
			this.helpTip6.Location = new Point(6, 146);
			this.helpTip6.Name = "helpTip6";
			this.helpTip6.Size = new Size(16, 16);
			this.helpTip6.TabIndex = 55;
			this.helpTip6.TabStop = false;
			// 
			// label12
			// 
			this.label12.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label12.AutoSize = true;
			this.label12.Font = new Font("", 8.25f);
			this.label12.Location = new Point(28, 148);
			this.label12.Name = "label12";
			this.label12.Size = new Size(109, 13);
			this.label12.TabIndex = 54;
			this.label12.Text = "E-mail to:";
			// 
			// txtEmailFrom
			// 
			this.txtEmailFrom.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.txtEmailFrom.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.txtEmailFrom.Location = new Point(200, 115);
			this.txtEmailFrom.Name = "txtEmailFrom";
			this.txtEmailFrom.Size = new Size(100, 22);
			this.txtEmailFrom.TabIndex = 6;
			this.txtEmailFrom.TextChanged += new EventHandler(this.txtEmailFrom_TextChanged);
			// 
			// helpTip10
			// 
			this.helpTip10.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip10.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip10.HelpText = "The address the e-mail is sent from.";
			this.helpTip10.Location = new Point(6, 118);
			this.helpTip10.Name = "helpTip10";
			this.helpTip10.Size = new Size(16, 16);
			this.helpTip10.TabIndex = 52;
			this.helpTip10.TabStop = false;
			// 
			// label11
			// 
			this.label11.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label11.AutoSize = true;
			this.label11.Font = new Font("", 8.25f);
			this.label11.Location = new Point(28, 120);
			this.label11.Name = "label11";
			this.label11.Size = new Size(123, 13);
			this.label11.TabIndex = 51;
			this.label11.Text = "E-mail from:";
			// 
			// chkSendEmail
			// 
			this.chkSendEmail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.chkSendEmail.AutoSize = true;
			this.chkSendEmail.Location = new Point(200, 88);
			this.chkSendEmail.Name = "chkSendEmail";
			this.chkSendEmail.Size = new Size(15, 14);
			this.chkSendEmail.TabIndex = 5;
			this.chkSendEmail.UseVisualStyleBackColor = true;
			this.chkSendEmail.CheckedChanged += new EventHandler(this.chkSendEmail_CheckedChanged);
			// 
			// helpTip9
			// 
			this.helpTip9.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip9.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip9.HelpText = "Sends the log of each rebuild by e-mail.";
			this.helpTip9.Location = new Point(6, 87);
			this.helpTip9.Name = "helpTip9";
			this.helpTip9.Size = new Size(16, 16);
			this.helpTip9.TabIndex = 49;
			this.helpTip9.TabStop = false;
			// 
			// label10
			// 
			this.label10.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label10.AutoSize = true;
			this.label10.Font = new Font("", 8.25f);
			this.label10.Location = new Point(28, 89);
			this.label10.Name = "label10";
			this.label10.Size = new Size(146, 13);
			this.label10.TabIndex = 48;
			this.label10.Text = "E-mail the log:";
			// 
			// helpTip1
			// 
			this.helpTip1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.helpTip1.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip1.HelpText = "Closes the tool and has the running service rebuild this index now.";
			this.helpTip1.Location = new Point(714, 191);
			this.helpTip1.Name = "helpTip1";
			this.helpTip1.Size = new Size(16, 16);
			this.helpTip1.TabIndex = 45;
			this.helpTip1.TabStop = false;
			// 
			// label4
			// 
			this.label4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label4.AutoSize = true;
			this.label4.Font = new Font("", 8.25f);
			this.label4.Location = new Point(28, 24);
			this.label4.Name = "label4";
			this.label4.Size = new Size(166, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Rebuild every (days):";
			// 
			// button7
			// 
			this.button7.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.button7.FlatStyle = FlatStyle.System;
			this.button7.Font = new Font("", 8.25f);
			this.button7.Location = new Point(736, 188);
			this.button7.Name = "button7";
			this.button7.Size = new Size(128, 23);
			this.button7.TabIndex = 12;
			this.button7.Text = "Rebuild now";
			this.button7.Click += new EventHandler(this.btnRefresh_Click);
			// 
			// rebuildFrequency
			// 
			this.rebuildFrequency.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.rebuildFrequency.Font = new Font("", 8.25f);
			this.rebuildFrequency.Location = new Point(200, 21);
			this.rebuildFrequency.Maximum = new decimal(99999);
			this.rebuildFrequency.Minimum = new decimal(1);
			this.rebuildFrequency.Name = "rebuildFrequency";
			this.rebuildFrequency.Size = new Size(48, 22);
			this.rebuildFrequency.TabIndex = 2;
			this.rebuildFrequency.ThousandsSeparator = true;
			this.rebuildFrequency.Value = new decimal(1);
			this.rebuildFrequency.TextChanged += new EventHandler(this.rebuildFrequency_TextChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new Point(200, 56);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new Size(15, 14);
			this.checkBox1.TabIndex = 4;
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
			// 
			// helpTip2
			// 
			this.helpTip2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip2.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip2.HelpText = resources.GetString("helpTip2.HelpText");
			this.helpTip2.Location = new Point(6, 21);
			this.helpTip2.Name = "helpTip2";
			this.helpTip2.Size = new Size(16, 16);
			this.helpTip2.TabIndex = 37;
			this.helpTip2.TabStop = false;
			// 
			// helpTip3
			// 
			this.helpTip3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip3.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip3.HelpText = "Optimizes the index after each rebuild, which makes searching faster.";
			this.helpTip3.Location = new Point(6, 54);
			this.helpTip3.Name = "helpTip3";
			this.helpTip3.Size = new Size(16, 16);
			this.helpTip3.TabIndex = 43;
			this.helpTip3.TabStop = false;
			// 
			// label6
			// 
			this.label6.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label6.AutoSize = true;
			this.label6.Font = new Font("", 8.25f);
			this.label6.Location = new Point(356, 24);
			this.label6.Name = "label6";
			this.label6.Size = new Size(172, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "At hour (0-23):";
			// 
			// label2
			// 
			this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label2.AutoSize = true;
			this.label2.Font = new Font("", 8.25f);
			this.label2.Location = new Point(28, 57);
			this.label2.Name = "label2";
			this.label2.Size = new Size(145, 13);
			this.label2.TabIndex = 41;
			this.label2.Text = "Optimize the index:";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.numericUpDown1.Font = new Font("", 8.25f);
			this.numericUpDown1.Location = new Point(528, 21);
			this.numericUpDown1.Maximum = new decimal(23);
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new Size(48, 22);
			this.numericUpDown1.TabIndex = 3;
			this.numericUpDown1.TextChanged += new EventHandler(this.numericUpDown1_TextChanged);
			// 
			// helpTip4
			// 
			this.helpTip4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.helpTip4.Font = new Font("", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.helpTip4.HelpText = resources.GetString("helpTip4.HelpText");
			this.helpTip4.Location = new Point(334, 21);
			this.helpTip4.Name = "helpTip4";
			this.helpTip4.Size = new Size(16, 16);
			this.helpTip4.TabIndex = 40;
			this.helpTip4.TabStop = false;
			// 
			// label7
			// 
			this.label7.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.label7.Location = new Point(634, 387);
			this.label7.Name = "label7";
			this.label7.Size = new Size(134, 23);
			this.label7.TabIndex = 45;
			// 
			// label5
			// 
			this.label5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label5.FlatStyle = FlatStyle.System;
			this.label5.Font = new Font("", 8.25f);
			this.label5.Location = new Point(16, 16);
			this.label5.Name = "label5";
			this.label5.Size = new Size(862, 40);
			this.label5.TabIndex = 3;
			this.label5.Text = "The index folders, one per line:";
			// 
			// label3
			// 
			this.label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label3.Font = new Font("", 8.25f);
			this.label3.Location = new Point(8, 387);
			this.label3.Name = "label3";
			this.label3.Size = new Size(612, 24);
			this.label3.TabIndex = 2;
			this.label3.Text = "The service reads these settings when it next rebuilds the indexes.";
			// 
			// btnSave
			// 
			this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnSave.FlatStyle = FlatStyle.System;
			this.btnSave.Font = new Font("", 8.25f);
			this.btnSave.Location = new Point(782, 387);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new Size(88, 23);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new EventHandler(this.BtnSave_Click);
			// 
			// txtIndexDirectories
			// 
			this.txtIndexDirectories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.txtIndexDirectories.Location = new Point(8, 56);
			this.txtIndexDirectories.Multiline = true;
			this.txtIndexDirectories.Name = "txtIndexDirectories";
			this.txtIndexDirectories.Size = new Size(870, 102);
			this.txtIndexDirectories.TabIndex = 0;
			this.txtIndexDirectories.TextChanged += new EventHandler(this.txtIndexDirectories_TextChanged);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000d;
			this.timer1.SynchronizingObject = this;
			// 
			// WindowsService
			// 
			this.BackColor = Color.FromArgb(243, 246, 251);
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.indexesGroupBox);
			this.Font = new Font("", 8.25f);
			this.Name = "WindowsService";
			this.Size = new Size(913, 608);
			this.groupBox2.ResumeLayout(false);
			this.indexesGroupBox.ResumeLayout(false);
			this.indexesGroupBox.PerformLayout();
			this.optionsGroupBox.ResumeLayout(false);
			this.optionsGroupBox.PerformLayout();
			this.numericUpDown3.EndInit();
			this.rebuildFrequency.EndInit();
			this.numericUpDown1.EndInit();
			this.timer1.EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
