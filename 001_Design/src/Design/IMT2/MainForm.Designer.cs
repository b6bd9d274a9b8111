namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.verticalMenuBar1 = new Zallavio.SearchEngine.Web.Design.IMT2.Menu.VerticalMenuBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSelectIndexDirectory = new System.Windows.Forms.Button();
            this.btnOpenIndex = new System.Windows.Forms.Button();
            this.cmbIndexPath = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(1, 56);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(205)))));
            this.splitContainer1.Panel1.BackgroundImage = global::Zallavio.SearchEngine.Web.Properties.Resources.Menu_Gradient;
            this.splitContainer1.Panel1.Controls.Add(this.verticalMenuBar1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.Size = new System.Drawing.Size(1223, 698);
            this.splitContainer1.SplitterDistance = 175;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.Resize += new System.EventHandler(this.splitContainer1_Resize);
            // 
            // verticalMenuBar1
            // 
            this.verticalMenuBar1.BackColor = System.Drawing.Color.Transparent;
            this.verticalMenuBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.verticalMenuBar1.Enabled = false;
            this.verticalMenuBar1.Location = new System.Drawing.Point(0, 0);
            this.verticalMenuBar1.Margin = new System.Windows.Forms.Padding(0);
            this.verticalMenuBar1.Name = "verticalMenuBar1";
            this.verticalMenuBar1.Size = new System.Drawing.Size(175, 698);
            this.verticalMenuBar1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
            this.panel1.Controls.Add(this.btnSelectIndexDirectory);
            this.panel1.Controls.Add(this.btnOpenIndex);
            this.panel1.Controls.Add(this.cmbIndexPath);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1223, 51);
            this.panel1.TabIndex = 1;
            // 
            // btnSelectIndexDirectory
            // 
            this.btnSelectIndexDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectIndexDirectory.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.btnSelectIndexDirectory.Location = new System.Drawing.Point(991, 11);
            this.btnSelectIndexDirectory.Name = "btnSelectIndexDirectory";
            this.btnSelectIndexDirectory.Size = new System.Drawing.Size(107, 33);
            this.btnSelectIndexDirectory.TabIndex = 2;
            this.btnSelectIndexDirectory.Text = "Browse";
            this.btnSelectIndexDirectory.UseVisualStyleBackColor = true;
            this.btnSelectIndexDirectory.Click += new System.EventHandler(this.btnSelectIndexDirectory_Click);
            // 
            // btnOpenIndex
            // 
            this.btnOpenIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.btnOpenIndex.Location = new System.Drawing.Point(1104, 11);
            this.btnOpenIndex.Name = "btnOpenIndex";
            this.btnOpenIndex.Size = new System.Drawing.Size(107, 33);
            this.btnOpenIndex.TabIndex = 3;
            this.btnOpenIndex.Text = "Open";
            this.btnOpenIndex.UseVisualStyleBackColor = true;
            this.btnOpenIndex.Click += new System.EventHandler(this.btnOpenIndex_Click);
            // 
            // cmbIndexPath
            // 
            this.cmbIndexPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbIndexPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbIndexPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.cmbIndexPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbIndexPath.FormattingEnabled = true;
            this.cmbIndexPath.Location = new System.Drawing.Point(166, 12);
            this.cmbIndexPath.Name = "cmbIndexPath";
            this.cmbIndexPath.Size = new System.Drawing.Size(819, 33);
            this.cmbIndexPath.TabIndex = 1;
            this.cmbIndexPath.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbIndexPath_KeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(156, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Index location:";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "Select directory:";
            this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
            this.ClientSize = new System.Drawing.Size(1224, 752);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1200, 780);
            this.Name = "MainForm";
            this.Text = "Index Manager Tool";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOpenIndex;
        private System.Windows.Forms.ComboBox cmbIndexPath;
        private Menu.VerticalMenuBar verticalMenuBar1;
        private System.Windows.Forms.Button btnSelectIndexDirectory;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    }
}
