using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Logs
{
    /// <summary>
    /// The Logs page: lists the log files of the index folder, shows the chosen one and deletes it.
    /// </summary>
    [ToolboxItem(false)]
    public class LogViewer : ContentControl
    {
        private Label lblDescription;
        private ListBox lstLogs;
        private TextBox txtLog;
        private Button btnRefresh;
        private Button btnDelete;

        public LogViewer()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            lstLogs.Items.Clear();
            txtLog.Text = "";
            btnDelete.Enabled = false;
            if (model == null)
                return;
            foreach (string name in model.GetIndexFileNames())
                lstLogs.Items.Add(name);
        }

        protected override bool ControlNeedsToUpdateSelf()
        {
            return true; // crawls and services write logs while other pages are shown
        }

        private void lstLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnDelete.Enabled = lstLogs.SelectedItem != null;
            txtLog.Text = lstLogs.SelectedItem == null ? "" : model.ReadIndexFile((string)lstLogs.SelectedItem).Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            string name = lstLogs.SelectedItem as string;
            if (name == null)
                return;
            if (MessageBox.Show(this, "Delete the log " + name + "?", "Delete Log", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                model.DeleteIndexFile(name);
                RefreshView();
            }
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.lstLogs = new ListBox();
            this.txtLog = new TextBox();
            this.btnRefresh = new Button();
            this.btnDelete = new Button();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblDescription.Location = new Point(3, 11);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(900, 24);
            this.lblDescription.Text = "The logs that imports, the republisher and the Windows service wrote into the index folder.";
            // 
            // lstLogs
            // 
            this.lstLogs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lstLogs.IntegralHeight = false;
            this.lstLogs.Location = new Point(4, 44);
            this.lstLogs.Name = "lstLogs";
            this.lstLogs.Size = new Size(260, 640);
            this.lstLogs.TabIndex = 0;
            this.lstLogs.SelectedIndexChanged += new EventHandler(this.lstLogs_SelectedIndexChanged);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtLog.Location = new Point(272, 44);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Both;
            this.txtLog.Size = new Size(770, 640);
            this.txtLog.TabIndex = 1;
            this.txtLog.WordWrap = false;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnRefresh.Location = new Point(4, 692);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(126, 23);
            this.btnRefresh.TabIndex = 2;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new Point(138, 692);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(126, 23);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete Log";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // LogViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.lstLogs);
            this.Controls.Add(this.lblDescription);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "LogViewer";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
