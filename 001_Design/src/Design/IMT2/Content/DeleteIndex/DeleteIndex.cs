/*
 * A panel that lets the user wipe search data in one of two ways: the index together with the
 * crawl database, or the index alone. Each button asks for Yes/No confirmation, then calls
 * model.DeleteIndex with a flag that picks the scope. A status label reports the result and is
 * cleared each time the panel is activated.
 */
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DeleteIndex
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    public class DeleteIndex : ContentControl
    {
        private IContainer components;
        private Label lblDescription;
        private Button btnDeleteIndex;
        private Button btnDeleteIndexOnly;
        private Label lbl_status;

        public DeleteIndex()
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            base.Activate();
            // Clear the status so a message from an earlier deletion is not shown when the panel
            // is opened again.
            lbl_status.Text = "";
        }

        private void btnDeleteIndex_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this,"This will delete both the Search Index AND your crawl database, and this cannot be undone.\r\n\r\nAre you sure you wish to delete everything?", "Delete Index", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Passing true widens the deletion to include the crawl database.
                model.DeleteIndex(true);
                // The status is set only after DeleteIndex returns, so if the call throws, the
                // label is not updated.
                lbl_status.Text = "Index and Content Database deleted successfully.";
            }
        }

        private void btnDeleteIndexOnly_Click(object sender, EventArgs e)
        {
            // Answering No returns without touching the index or the database.
            if (MessageBox.Show(this,"This will delete the Search Index, but not the database.\r\n\r\nAre you sure you wish to delete the index?", "Delete Index Only", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                model.DeleteIndex(false);//false, indicating index only
                lbl_status.Text = "Index deleted successfully.";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeleteIndex));
            this.lbl_status = new Label();
            this.btnDeleteIndexOnly = new Button();
            this.btnDeleteIndex = new Button();
            this.lblDescription = new Label();
            this.SuspendLayout();
            // 
            // lbl_status
            // 
            this.lbl_status.Location = new Point(4, 76);
            this.lbl_status.Name = "lbl_status";
            this.lbl_status.Size = new Size(479, 33);
            this.lbl_status.TabIndex = 5;
            // 
            // btnDeleteIndexOnly
            // 
            this.btnDeleteIndexOnly.Location = new Point(206, 112);
            this.btnDeleteIndexOnly.Name = "btnDeleteIndexOnly";
            this.btnDeleteIndexOnly.Size = new Size(277, 23);
            this.btnDeleteIndexOnly.TabIndex = 4;
            this.btnDeleteIndexOnly.Text = "Delete Index Only";
            this.btnDeleteIndexOnly.UseVisualStyleBackColor = true;
            this.btnDeleteIndexOnly.Click += new EventHandler(this.btnDeleteIndexOnly_Click);
            // 
            // btnDeleteIndex
            // 
            this.btnDeleteIndex.Location = new Point(4, 112);
            this.btnDeleteIndex.Name = "btnDeleteIndex";
            this.btnDeleteIndex.Size = new Size(196, 23);
            this.btnDeleteIndex.TabIndex = 3;
            this.btnDeleteIndex.Text = "Delete Index";
            this.btnDeleteIndex.UseVisualStyleBackColor = true;
            this.btnDeleteIndex.Click += new EventHandler(this.btnDeleteIndex_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblDescription.Location = new Point(3, 11);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(1036, 50);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // DeleteIndex
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.lbl_status);
            this.Controls.Add(this.btnDeleteIndexOnly);
            this.Controls.Add(this.btnDeleteIndex);
            this.Controls.Add(this.lblDescription);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "DeleteIndex";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
        }
    }
}
