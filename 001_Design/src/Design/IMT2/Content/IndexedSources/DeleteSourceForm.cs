using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Asks whether to delete a source with its documents, then shows the deletion's progress and messages.
    /// </summary>
    internal class DeleteSourceForm : Form
    {
        /// <summary>
        /// Raised when the user confirms the deletion.
        /// </summary>
        public event EventHandler Delete;

        private Label questionLabel;
        private ProgressBar progressBar;
        private Label statusLabel;
        private Button deleteButton;
        private Button closeButton;
        private bool deleting;

        public DeleteSourceForm(string sourceName)
        {
            InitializeComponent();
            questionLabel.Text = "Delete the source " + sourceName + "?\nIts documents are removed from the index.";
        }

        /// <summary>
        /// Progress of the deletion (percent); -1 when it has ended. May be called from any thread.
        /// </summary>
        public void UpdateDelete(int percent, int total, string progress)
        {
            // BeginInvoke queues the call on the form's thread and returns at once, so a worker
            // thread reporting progress never waits for the UI.
            if (InvokeRequired)
            {
                BeginInvoke(new ThreadStart(delegate { UpdateDelete(percent, total, progress); }));
                return;
            }
            if (percent >= 0)
            {
                // The value is capped at 100 because setting ProgressBar.Value above Maximum (100
                // by default) throws. Negative values never reach this line.
                progressBar.Value = Math.Min(percent, 100);
            }
            else
            {
                // Any negative percent ends the deletion. The form can be closed again, but the
                // Delete button stays disabled.
                deleting = false;
                closeButton.Enabled = true;
            }
        }

        /// <summary>
        /// A message of the deletion. May be called from any thread.
        /// </summary>
        public void UpdateDelete(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ThreadStart(delegate { UpdateDelete(message); }));
                return;
            }
            statusLabel.Text = message;
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            // While this flag is set, FormClosing cancels every close, including the title-bar
            // button and Alt+F4. Only UpdateDelete with a negative percent clears it.
            deleting = true;
            deleteButton.Enabled = false;
            closeButton.Enabled = false;
            statusLabel.Text = "Deleting...";
            if (Delete != null)
            {
                Delete(this, e);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void DeleteSourceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The form cannot be dismissed while the deletion is still reporting progress.
            if (deleting)
            {
                e.Cancel = true;
            }
        }

        private void InitializeComponent()
        {
            this.questionLabel = new Label();
            this.progressBar = new ProgressBar();
            this.statusLabel = new Label();
            this.deleteButton = new Button();
            this.closeButton = new Button();
            this.SuspendLayout();
            this.questionLabel.Location = new Point(12, 12);
            this.questionLabel.Name = "questionLabel";
            this.questionLabel.Size = new Size(420, 48);
            this.progressBar.Location = new Point(12, 66);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(420, 20);
            this.statusLabel.Location = new Point(12, 92);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(420, 40);
            this.deleteButton.Location = new Point(276, 140);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(75, 23);
            this.deleteButton.TabIndex = 0;
            this.deleteButton.Text = "Delete";
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            this.closeButton.Location = new Point(357, 140);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.ClientSize = new Size(444, 175);
            this.Controls.Add(this.questionLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteSourceForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Delete Source";
            this.FormClosing += new FormClosingEventHandler(this.DeleteSourceForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
