using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Plugin
{
    /// <summary>
    /// The Plugin page: chooses the event-handler plug-in assembly of the index and shows whether it loaded.
    /// </summary>
    [ToolboxItem(false)]
    public class Plugin : ContentControl
    {
        private Label lblDescription;
        private Label lblAssembly;
        private TextBox txtAssemblyPath;
        private Button btnBrowse;
        private Button btnSave;
        private Label lblStatus;
        private OpenFileDialog openFileDialog;

        public Plugin()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            if (model == null)
                return;
            txtAssemblyPath.Text = model.Configuration.EventHandlerAssemblyPath;
            ShowStatus();
            dirty = false;
        }

        private void ShowStatus()
        {
            if (string.IsNullOrEmpty(model.Configuration.EventHandlerAssemblyPath))
            {
                lblStatus.Text = "No plug-in is set.";
                return;
            }
            string message = "";
            if (model.TryGetInitializationStatus(ref message))
                lblStatus.Text = "The plug-in is loaded.";
            else
                lblStatus.Text = "The plug-in did not load: " + message;
        }

        protected override bool Save()
        {
            string path = txtAssemblyPath.Text.Trim();
            if (path.Length > 0 && !File.Exists(path))
            {
                MessageBox.Show(this, "The file " + path + " does not exist.", "Plugin", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            model.Configuration.EventHandlerAssemblyPath = path;
            model.ApplyConfiguration(model.Configuration);
            dirty = false;
            ShowStatus();
            return true;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                txtAssemblyPath.Text = openFileDialog.FileName;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (model != null)
                Save();
        }

        private void txtAssemblyPath_TextChanged(object sender, EventArgs e)
        {
            dirty = model != null && txtAssemblyPath.Text != model.Configuration.EventHandlerAssemblyPath;
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.lblAssembly = new Label();
            this.txtAssemblyPath = new TextBox();
            this.btnBrowse = new Button();
            this.btnSave = new Button();
            this.lblStatus = new Label();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblDescription.Location = new Point(3, 11);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(900, 40);
            this.lblDescription.Text = "A plug-in is an assembly whose event handlers the index calls while it imports and changes documents. "
                + "Choose its file and click Save.";
            // 
            // lblAssembly
            // 
            this.lblAssembly.Location = new Point(4, 64);
            this.lblAssembly.Name = "lblAssembly";
            this.lblAssembly.Size = new Size(130, 20);
            this.lblAssembly.Text = "Plug-in assembly:";
            // 
            // txtAssemblyPath
            // 
            this.txtAssemblyPath.Location = new Point(140, 61);
            this.txtAssemblyPath.Name = "txtAssemblyPath";
            this.txtAssemblyPath.Size = new Size(560, 20);
            this.txtAssemblyPath.TabIndex = 0;
            this.txtAssemblyPath.TextChanged += new EventHandler(this.txtAssemblyPath_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new Point(708, 60);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(90, 23);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(140, 92);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(90, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new Point(4, 128);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(900, 60);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Assemblies (*.dll)|*.dll|All files (*.*)|*.*";
            // 
            // Plugin
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtAssemblyPath);
            this.Controls.Add(this.lblAssembly);
            this.Controls.Add(this.lblDescription);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "Plugin";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
