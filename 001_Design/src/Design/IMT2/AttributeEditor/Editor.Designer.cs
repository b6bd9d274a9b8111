namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    partial class Editor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.SplitContainer splitContainer1;
        private Zallavio.SearchEngine.Web.Design.IMT2.Content.LoadingControl _loadingControl;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStripAttributeRow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteAttributeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._loadingControl = new Zallavio.SearchEngine.Web.Design.IMT2.Content.LoadingControl();
            this.groupBoxSideBarText = new System.Windows.Forms.GroupBox();
            this.pictureBoxSideBar = new System.Windows.Forms.PictureBox();
            this.labelSideBarText = new System.Windows.Forms.Label();
            this.dataGridViewAttributes = new System.Windows.Forms.DataGridView();
            this.labelHeader = new System.Windows.Forms.Label();
            this.ToolbarPanel = new System.Windows.Forms.Panel();
            this._documentList = new Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.DocumentList();
            this.contextMenuStripAttributeRow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxSideBarText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSideBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAttributes)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStripAttributeRow
            // 
            this.contextMenuStripAttributeRow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteAttributeMenuItem});
            this.contextMenuStripAttributeRow.Name = "contextMenuStripAttributeRow";
            this.contextMenuStripAttributeRow.Size = new System.Drawing.Size(135, 26);
            this.contextMenuStripAttributeRow.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripAttributeRow_Opening);
            // 
            // deleteAttributeMenuItem
            // 
            this.deleteAttributeMenuItem.Name = "deleteAttributeMenuItem";
            this.deleteAttributeMenuItem.Size = new System.Drawing.Size(134, 22);
            this.deleteAttributeMenuItem.Text = "Delete attribute";
            this.deleteAttributeMenuItem.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
            this.splitContainer1.Panel1.Controls.Add(this._loadingControl);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxSideBarText);
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewAttributes);
            this.splitContainer1.Panel1.Controls.Add(this.labelHeader);
            this.splitContainer1.Panel1.Controls.Add(this.ToolbarPanel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer1.Panel2.Controls.Add(this._documentList);
            this.splitContainer1.Size = new System.Drawing.Size(1152, 781);
            this.splitContainer1.SplitterDistance = 340;
            this.splitContainer1.TabIndex = 6;
            // 
            // _loadingControl
            // 
            this._loadingControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._loadingControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
            this._loadingControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._loadingControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._loadingControl.LabelText = "";
            this._loadingControl.Location = new System.Drawing.Point(357, 99);
            this._loadingControl.Name = "_loadingControl";
            this._loadingControl.Size = new System.Drawing.Size(436, 121);
            this._loadingControl.TabIndex = 9;
            this._loadingControl.Visible = false;
            // 
            // groupBoxSideBarText
            // 
            this.groupBoxSideBarText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSideBarText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(251)))));
            this.groupBoxSideBarText.Controls.Add(this.pictureBoxSideBar);
            this.groupBoxSideBarText.Controls.Add(this.labelSideBarText);
            this.groupBoxSideBarText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxSideBarText.Location = new System.Drawing.Point(854, 3);
            this.groupBoxSideBarText.Name = "groupBoxSideBarText";
            this.groupBoxSideBarText.Size = new System.Drawing.Size(280, 303);
            this.groupBoxSideBarText.TabIndex = 8;
            this.groupBoxSideBarText.TabStop = false;
            // 
            // pictureBoxSideBar
            // 
            this.pictureBoxSideBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxSideBar.Location = new System.Drawing.Point(16, 8);
            this.pictureBoxSideBar.Name = "pictureBoxSideBar";
            this.pictureBoxSideBar.Size = new System.Drawing.Size(245, 113);
            this.pictureBoxSideBar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxSideBar.TabIndex = 7;
            this.pictureBoxSideBar.TabStop = false;
            // 
            // labelSideBarText
            // 
            this.labelSideBarText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSideBarText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.labelSideBarText.Location = new System.Drawing.Point(16, 124);
            this.labelSideBarText.Name = "labelSideBarText";
            this.labelSideBarText.Size = new System.Drawing.Size(245, 166);
            this.labelSideBarText.TabIndex = 6;
            this.labelSideBarText.Text = "labelSideBarText";
            // 
            // dataGridViewAttributes
            // 
            this.dataGridViewAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewAttributes.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridViewAttributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAttributes.ContextMenuStrip = this.contextMenuStripAttributeRow;
            this.dataGridViewAttributes.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewAttributes.MultiSelect = false;
            this.dataGridViewAttributes.AllowUserToDeleteRows = false;
            this.dataGridViewAttributes.Name = "dataGridViewAttributes";
            this.dataGridViewAttributes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAttributes.Size = new System.Drawing.Size(836, 303);
            this.dataGridViewAttributes.TabIndex = 4;
            this.dataGridViewAttributes.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewAttributes_CellBeginEdit);
            this.dataGridViewAttributes.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAttributes_CellEndEdit);
            this.dataGridViewAttributes.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewAttributes_CellFormatting);
            this.dataGridViewAttributes.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAttributes_CellLeave);
            this.dataGridViewAttributes.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAttributes_CellMouseEnter);
            this.dataGridViewAttributes.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAttributes_CellMouseLeave);
            this.dataGridViewAttributes.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridViewAttributes_RowsAdded);
            this.dataGridViewAttributes.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewAttributes_RowValidated);
            this.dataGridViewAttributes.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewAttributes_RowValidating);
            this.dataGridViewAttributes.SelectionChanged += new System.EventHandler(this.dataGridViewAttributes_SelectionChanged);
            this.dataGridViewAttributes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewAttributes_KeyDown);
            this.dataGridViewAttributes.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridViewAttributes_UserDeletedRow);
            this.dataGridViewAttributes.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewAttributes_UserDeletingRow);
            // 
            // labelHeader
            // 
            this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.labelHeader.Location = new System.Drawing.Point(3, 11);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(805, 21);
            this.labelHeader.TabIndex = 2;
            this.labelHeader.Text = "Attributes";
            this.labelHeader.Visible = false;
            // 
            // ToolbarPanel
            // 
            this.ToolbarPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ToolbarPanel.BackColor = System.Drawing.Color.Transparent;
            this.ToolbarPanel.Location = new System.Drawing.Point(3, 312);
            this.ToolbarPanel.Name = "ToolbarPanel";
            this.ToolbarPanel.Size = new System.Drawing.Size(1144, 26);
            this.ToolbarPanel.TabIndex = 5;
            // 
            // _documentList
            // 
            this._documentList.BackColor = System.Drawing.Color.Transparent;
            this._documentList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._documentList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._documentList.Location = new System.Drawing.Point(0, 0);
            this._documentList.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._documentList.Name = "_documentList";
            this._documentList.Size = new System.Drawing.Size(1150, 435);
            this._documentList.TabIndex = 1;
            // 
            // Editor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.Controls.Add(this.splitContainer1);
            this.Name = "AttributeControl";
            this.Size = new System.Drawing.Size(1152, 781);
            this.contextMenuStripAttributeRow.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxSideBarText.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSideBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAttributes)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
