namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// The Publish tab: copies the index to a folder or uploads it to an FTP folder, where the live site reads it,
    /// and keeps these settings (IndexModel.SavePublishCfgInfo) for the next time and for the republish task.
    /// </summary>
    public class Publisher : ContentControl
    {
        internal RadioButton localRadioButton;
        internal RadioButton ftpRadioButton;
        internal TextBox targetFolderTextBox;
        private Button browseButton;
        internal TextBox serverTextBox;
        internal NumericUpDown portNumericUpDown;
        internal TextBox remoteFolderTextBox;
        internal TextBox userTextBox;
        internal TextBox passwordTextBox;
        internal CheckBox sendEmailCheckBox;
        internal TextBox testUrlTextBox;
        private Button publishButton;
        private Button saveButton;
        internal TextBox progressTextBox;
        private GroupBox localGroupBox;
        private GroupBox ftpGroupBox;
        private bool loading;
        private bool publishing;

        public Publisher()
        {
            InitializeComponent();
            // The group boxes start out matching the radio button that is checked.
            UpdateEnabledControls();
        }

        public override void SetModel(IndexModel model)
        {
            base.SetModel(model);
            LoadSettings();
        }

        public override void Activate()
        {
            base.Activate();
            // Reloading only when nothing is unsaved keeps values that were typed but not saved
            // when the tab is shown again.
            if (!dirty)
            {
                LoadSettings();
            }
        }

        /// <summary>
        /// Fills the fields from the saved publish settings (the layout RepublishTask reads: the kind, then its fields).
        /// </summary>
        private void LoadSettings()
        {
            if (model == null)
                return;
            string[] settings = model.ReadPublishConfig();
            // While loading is set, setting_Changed does not mark the tab dirty as fields are
            // filled in from code.
            loading = true;
            if (settings != null && settings[0] == "FTP" && settings.Length >= 4)
            {
                localRadioButton.Checked = true;
                targetFolderTextBox.Text = settings[1];
                sendEmailCheckBox.Checked = settings[2] == "True";
                testUrlTextBox.Text = settings[3];
            }
            else if (settings != null && settings[0] == "FlexiApi" && settings.Length >= 8)
            {
                ftpRadioButton.Checked = true;
                serverTextBox.Text = settings[1];
                int port;
                // An unreadable port falls back to 21, the FTP default.
                portNumericUpDown.Value = int.TryParse(settings[2], out port) ? port : 21;
                remoteFolderTextBox.Text = settings[3];
                userTextBox.Text = settings[4];
                passwordTextBox.Text = settings[5];
                sendEmailCheckBox.Checked = settings[6] == "True";
                testUrlTextBox.Text = settings[7];
            }
            loading = false;
            dirty = false;
            UpdateEnabledControls();
        }

        protected override bool Save()
        {
            // When a required field is empty, this shows the error and saves nothing. The password
            // is stored as typed, not trimmed.
            string error = GetInputError();
            if (error != null)
            {
                MessageBox.Show(this, error, "Publish settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            if (localRadioButton.Checked)
            {
                model.SavePublishCfgInfo(targetFolderTextBox.Text.Trim(), sendEmailCheckBox.Checked, testUrlTextBox.Text.Trim());
            }
            else
            {
                model.SavePublishCfgInfo(serverTextBox.Text.Trim(), (int)portNumericUpDown.Value, remoteFolderTextBox.Text.Trim(),
                    userTextBox.Text.Trim(), passwordTextBox.Text, sendEmailCheckBox.Checked, testUrlTextBox.Text.Trim());
            }
            dirty = false;
            return true;
        }

        private string GetInputError()
        {
            if (localRadioButton.Checked && targetFolderTextBox.Text.Trim().Length == 0)
                return "Please enter the folder to publish the index to.";
            if (ftpRadioButton.Checked && serverTextBox.Text.Trim().Length == 0)
                return "Please enter the FTP server to publish the index to.";
            return null;
        }

        /// <summary>
        /// Saves the settings and publishes the index with them, writing the progress lines to the tab.
        /// Returns whether the index was published.
        /// </summary>
        internal bool PublishIndex()
        {
            try
            {
                // This runs on a worker thread, and Save may show a message box, so Save is called
                // on the UI thread through Invoke.
                if (!(InvokeRequired ? (bool)Invoke(new Func<bool>(Save)) : Save()))
                    return false;
                bool published;
                if (localRadioButton.Checked)
                {
                    // The folder is created first so that publishing to a new path works.
                    Directory.CreateDirectory(targetFolderTextBox.Text.Trim());
                    published = model.Publish(targetFolderTextBox.Text.Trim(), new IndexModel.OneStringDelegate(AddProgressLine), sendEmailCheckBox.Checked, null);
                }
                else
                {
                    published = model.Publish(serverTextBox.Text.Trim(), (int)portNumericUpDown.Value, remoteFolderTextBox.Text.Trim(), userTextBox.Text.Trim(),
                        passwordTextBox.Text, new IndexModel.OneStringDelegate(AddProgressLine), sendEmailCheckBox.Checked, null);
                }
                AddProgressLine(published ? "The index was published." : "The index was not published.");
                return published;
            }
            catch (Exception e)
            {
                // Any exception ends as a progress line and false, so the worker thread never
                // throws.
                AddProgressLine("The index could not be published: " + e.GetBaseException().Message);
                return false;
            }
        }

        private void AddProgressLine(string line)
        {
            // Called from the worker thread and from model callbacks. BeginInvoke queues the line
            // onto the UI thread without blocking the caller.
            if (InvokeRequired)
            {
                BeginInvoke(new IndexModel.OneStringDelegate(AddProgressLine), line);
                return;
            }
            lock (progressTextBox)
                progressTextBox.AppendText(line + Environment.NewLine);
        }

        private void publishButton_Click(object sender, EventArgs e)
        {
            // Clicks are ignored while a publish is running.
            if (publishing)
                return;
            progressTextBox.Clear();
            // With an input error, Save only shows the message and then nothing is published.
            if (GetInputError() != null)
            {
                Save();
                return;
            }
            // Tab changes stay blocked and the button stays disabled until the worker finishes.
            // The flags are reset on the UI thread through BeginInvoke.
            publishing = true;
            blockTabChange = true;
            publishButton.Enabled = false;
            new Thread(delegate()
            {
                PublishIndex();
                BeginInvoke(new MethodInvoker(delegate
                {
                    publishing = false;
                    blockTabChange = false;
                    publishButton.Enabled = true;
                }));
            }).Start();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (Save())
            {
                AddProgressLine("Settings saved.");
            }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = targetFolderTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    targetFolderTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        private void setting_Changed(object sender, EventArgs e)
        {
            if (!loading)
            {
                dirty = true;
            }
            UpdateEnabledControls();
        }

        private void UpdateEnabledControls()
        {
            localGroupBox.Enabled = localRadioButton.Checked;
            ftpGroupBox.Enabled = ftpRadioButton.Checked;
        }

        private static Label AddLabel(Control parent, string text, int x, int y)
        {
            Label label = new Label();
            label.Text = text;
            // Labels are placed 3 pixels below the given row y, beside the text box at that y.
            label.Location = new Point(x, y + 3);
            label.Size = new Size(110, 20);
            parent.Controls.Add(label);
            return label;
        }

        private void InitializeComponent()
        {
            this.localRadioButton = new RadioButton();
            this.ftpRadioButton = new RadioButton();
            this.localGroupBox = new GroupBox();
            this.ftpGroupBox = new GroupBox();
            this.targetFolderTextBox = new TextBox();
            this.browseButton = new Button();
            this.serverTextBox = new TextBox();
            this.portNumericUpDown = new NumericUpDown();
            this.remoteFolderTextBox = new TextBox();
            this.userTextBox = new TextBox();
            this.passwordTextBox = new TextBox();
            this.sendEmailCheckBox = new CheckBox();
            this.testUrlTextBox = new TextBox();
            this.publishButton = new Button();
            this.saveButton = new Button();
            this.progressTextBox = new TextBox();
            this.SuspendLayout();

            this.localRadioButton.Text = "Publish to a folder";
            this.localRadioButton.Location = new Point(20, 20);
            this.localRadioButton.Size = new Size(300, 20);
            this.localRadioButton.Checked = true;
            this.localRadioButton.CheckedChanged += new EventHandler(this.setting_Changed);
            this.localGroupBox.Text = "Folder";
            this.localGroupBox.Location = new Point(20, 44);
            this.localGroupBox.Size = new Size(600, 56);
            AddLabel(this.localGroupBox, "Folder:", 10, 22);
            this.targetFolderTextBox.Location = new Point(120, 22);
            this.targetFolderTextBox.Size = new Size(380, 20);
            this.targetFolderTextBox.TextChanged += new EventHandler(this.setting_Changed);
            this.browseButton.Text = "Browse...";
            this.browseButton.Location = new Point(506, 20);
            this.browseButton.Size = new Size(80, 23);
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            this.localGroupBox.Controls.Add(this.targetFolderTextBox);
            this.localGroupBox.Controls.Add(this.browseButton);

            this.ftpRadioButton.Text = "Publish to an FTP server";
            this.ftpRadioButton.Location = new Point(20, 110);
            this.ftpRadioButton.Size = new Size(300, 20);
            this.ftpRadioButton.CheckedChanged += new EventHandler(this.setting_Changed);
            this.ftpGroupBox.Text = "FTP";
            this.ftpGroupBox.Location = new Point(20, 134);
            this.ftpGroupBox.Size = new Size(600, 160);
            AddLabel(this.ftpGroupBox, "Server:", 10, 22);
            this.serverTextBox.Location = new Point(120, 22);
            this.serverTextBox.Size = new Size(300, 20);
            this.serverTextBox.TextChanged += new EventHandler(this.setting_Changed);
            AddLabel(this.ftpGroupBox, "Port:", 430, 22).Width = 45;
            this.portNumericUpDown.Location = new Point(480, 22);
            this.portNumericUpDown.Size = new Size(80, 20);
            this.portNumericUpDown.Minimum = 1;
            this.portNumericUpDown.Maximum = 65535;
            this.portNumericUpDown.Value = 21;
            this.portNumericUpDown.ValueChanged += new EventHandler(this.setting_Changed);
            AddLabel(this.ftpGroupBox, "Remote folder:", 10, 50);
            this.remoteFolderTextBox.Location = new Point(120, 50);
            this.remoteFolderTextBox.Size = new Size(440, 20);
            this.remoteFolderTextBox.TextChanged += new EventHandler(this.setting_Changed);
            AddLabel(this.ftpGroupBox, "User:", 10, 78);
            this.userTextBox.Location = new Point(120, 78);
            this.userTextBox.Size = new Size(200, 20);
            this.userTextBox.TextChanged += new EventHandler(this.setting_Changed);
            AddLabel(this.ftpGroupBox, "Password:", 10, 106);
            this.passwordTextBox.Location = new Point(120, 106);
            this.passwordTextBox.Size = new Size(200, 20);
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.TextChanged += new EventHandler(this.setting_Changed);
            this.ftpGroupBox.Controls.Add(this.serverTextBox);
            this.ftpGroupBox.Controls.Add(this.portNumericUpDown);
            this.ftpGroupBox.Controls.Add(this.remoteFolderTextBox);
            this.ftpGroupBox.Controls.Add(this.userTextBox);
            this.ftpGroupBox.Controls.Add(this.passwordTextBox);

            AddLabel(this, "Test URL:", 20, 306);
            this.testUrlTextBox.Location = new Point(140, 306);
            this.testUrlTextBox.Size = new Size(480, 20);
            this.testUrlTextBox.TextChanged += new EventHandler(this.setting_Changed);
            this.sendEmailCheckBox.Text = "E-mail the republish log (SMTP settings of the Windows service tab)";
            this.sendEmailCheckBox.Location = new Point(20, 334);
            this.sendEmailCheckBox.Size = new Size(600, 20);
            this.sendEmailCheckBox.CheckedChanged += new EventHandler(this.setting_Changed);
            this.publishButton.Text = "Publish";
            this.publishButton.Location = new Point(20, 364);
            this.publishButton.Size = new Size(90, 23);
            this.publishButton.Click += new EventHandler(this.publishButton_Click);
            this.saveButton.Text = "Save settings";
            this.saveButton.Location = new Point(116, 364);
            this.saveButton.Size = new Size(110, 23);
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            this.progressTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.progressTextBox.Location = new Point(20, 396);
            this.progressTextBox.Size = new Size(880, 370);
            this.progressTextBox.Multiline = true;
            this.progressTextBox.ReadOnly = true;
            this.progressTextBox.ScrollBars = ScrollBars.Vertical;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.Controls.Add(this.localRadioButton);
            this.Controls.Add(this.localGroupBox);
            this.Controls.Add(this.ftpRadioButton);
            this.Controls.Add(this.ftpGroupBox);
            this.Controls.Add(this.testUrlTextBox);
            this.Controls.Add(this.sendEmailCheckBox);
            this.Controls.Add(this.publishButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.progressTextBox);
            this.Name = "Publisher";
            this.Size = new Size(930, 786);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
