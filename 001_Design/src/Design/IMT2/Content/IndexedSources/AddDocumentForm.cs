/*
 * Collects a document URL in a small always-on-top window. When Add is clicked it shows a progress
 * message, disables both buttons and raises the Add event, so a subscriber can read DocumentURL
 * and do the work. The subscriber then calls AddFinished, from any thread, to re-enable the
 * buttons and show success or the error text.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    public class AddDocumentForm : Form
    {
        #region Variables
        /// <summary>
        /// Event that is fired when the Add button is clicked
        /// </summary>
        public event EventHandler Add;

        private System.ComponentModel.IContainer components = null;
        private Label lbl_DocumentURL;
        private TextBox txt_DocumentURL;
        private Button btn_Add;
        private Button btn_Cancel;
        private Label lbl_Status;
        #endregion

        #region Constructors
        public AddDocumentForm()
        {
            InitializeComponent();
        }
        #endregion

        #region EventHandlers
        private void btn_Add_Click(object sender, EventArgs e)
        {
            lbl_Status.Text = "Adding Document...";
            // With both buttons disabled, no second Add or Cancel can happen until AddFinished
            // re-enables them.
            btn_Add.Enabled = false;
            btn_Cancel.Enabled = false;

            //Fire event
            if (Add != null)
                Add(this, EventArgs.Empty);
        }
        public void AddFinished(bool success, string error)
        {
            // When called from a worker thread, the method re-runs itself on the UI thread through
            // Invoke, which blocks the caller until the status is updated.
            if (InvokeRequired)
            {
                Invoke(new ThreadStart(delegate { AddFinished(success, error); }));
                return;
            }
            btn_Add.Enabled = true;
            btn_Cancel.Enabled = true;

            string urlToDisplay = txt_DocumentURL.Text;

            // Long URLs are shortened for the status label; a 55-character URL shows its first 40
            // characters followed by "...".
            if (urlToDisplay.Length > 40)
                urlToDisplay = urlToDisplay.Substring(0, 40) + "...";

            if (success)
            {
                lbl_Status.Text = "Added " + urlToDisplay + " to index.";
            }
            else
            {
                lbl_Status.Text = "Could not add " + urlToDisplay + " to index. Error: " + error;
            }
        }
        public string DocumentURL
        {
            get { return txt_DocumentURL.Text; }
        }

        /// <summary>
        /// Cancel handler, wired to btn_Cancel in InitializeComponent.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
            Dispose();
        }
        #endregion EventHandlers

        #region Designer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDocumentForm));
            this.lbl_DocumentURL = new Label();
            this.txt_DocumentURL = new TextBox();
            this.btn_Add = new Button();
            this.btn_Cancel = new Button();
            this.lbl_Status = new Label();
            this.SuspendLayout();
            // 
            // lbl_DocumentURL
            // 
            this.lbl_DocumentURL.AutoSize = true;
            this.lbl_DocumentURL.Font = new Font("Segoe UI", 8.25f);
            this.lbl_DocumentURL.Location = new Point(12, 23);
            this.lbl_DocumentURL.Name = "lbl_DocumentURL";
            this.lbl_DocumentURL.Size = new Size(129, 13);
            this.lbl_DocumentURL.TabIndex = 0;
            this.lbl_DocumentURL.Text = "Document URL:";
            // 
            // txt_DocumentURL
            // 
            this.txt_DocumentURL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txt_DocumentURL.Font = new Font("Segoe UI", 8.25f);
            this.txt_DocumentURL.Location = new Point(144, 20);
            this.txt_DocumentURL.Name = "txt_DocumentURL";
            this.txt_DocumentURL.Size = new Size(642, 22);
            this.txt_DocumentURL.TabIndex = 1;
            this.txt_DocumentURL.Text = string.Empty;
            // 
            // btn_Add
            // 
            this.btn_Add.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Add.Font = new Font("Segoe UI", 8.25f);
            this.btn_Add.Location = new Point(607, 79);
            this.btn_Add.Name = "btn_Add";
            this.btn_Add.Size = new Size(97, 23);
            this.btn_Add.TabIndex = 2;
            this.btn_Add.Text = "Add";
            this.btn_Add.UseVisualStyleBackColor = true;
            this.btn_Add.Click += new EventHandler(this.btn_Add_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Cancel.Font = new Font("Segoe UI", 8.25f);
            this.btn_Cancel.Location = new Point(710, 79);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(76, 23);
            this.btn_Cancel.TabIndex = 3;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new EventHandler(this.button1_Click);
            // 
            // lbl_Status
            // 
            this.lbl_Status.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbl_Status.Location = new Point(12, 60);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new Size(589, 54);
            this.lbl_Status.TabIndex = 4;
            // 
            // AddDocumentForm
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.ClientSize = new Size(798, 114);
            this.ControlBox = false;
            this.Controls.Add(this.lbl_Status);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Add);
            this.Controls.Add(this.txt_DocumentURL);
            this.Controls.Add(this.lbl_DocumentURL);
            this.Font = new Font("Segoe UI", 8.25f);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(700, 130);
            this.Name = "AddDocumentForm";
            this.Text = "Add Document";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
