using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zallavio.SearchEngine.Documents;

namespace SearchLogging
{
    /// <summary>
    /// Collects the documents that could not be read during an import and shows them in a window.
    /// </summary>
    internal class CrawlErrorLog
    {
        /// <summary>
        /// The collected lines: one per document that could not be read.
        /// </summary>
        internal StringBuilder logText = new StringBuilder();

        /// <summary>
        /// Handler for the model's ReaderExceptionOccurred event (raised on the import's thread).
        /// </summary>
        public void OnReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
        {
            // The lock serializes appends from the import's thread with ResetState and ShowLog.
            lock (logText)
            {
                logText.AppendLine(e.Url + " : " + e.Message);
            }
        }

        /// <summary>
        /// Forgets the lines of an earlier operation.
        /// </summary>
        public void ResetState()
        {
            lock (logText)
            {
                // Setting Length to zero empties the builder in place.
                logText.Length = 0;
            }
        }

        /// <summary>
        /// Shows the collected lines in a window owned by the given one.
        /// </summary>
        public void ShowLog(IWin32Window owner)
        {
            string text;
            lock (logText)
            {
                // The text is copied under the lock, so the window shows a snapshot while the
                // import keeps appending.
                text = logText.ToString();
            }
            // The using block disposes the form and its child controls once the modal window
            // closes.
            using (Form logForm = new Form())
            {
                TextBox logTextBox = new TextBox();
                Button closeButton = new Button();
                logForm.Text = "Documents that could not be read";
                logForm.ClientSize = new Size(640, 400);
                logForm.StartPosition = FormStartPosition.CenterParent;
                logForm.BackColor = Color.FromArgb(243, 246, 251);
                logTextBox.Multiline = true;
                logTextBox.ReadOnly = true;
                logTextBox.ScrollBars = ScrollBars.Both;
                logTextBox.WordWrap = false;
                logTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                logTextBox.Location = new Point(12, 12);
                logTextBox.Size = new Size(616, 346);
                // An empty log shows a placeholder instead of a blank box.
                logTextBox.Text = text.Length > 0 ? text : "No errors were logged.";
                closeButton.Text = "Close";
                // The Cancel result together with CancelButton lets Escape close the window as
                // well as the button.
                closeButton.DialogResult = DialogResult.Cancel;
                closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                closeButton.Location = new Point(553, 366);
                logForm.Controls.Add(logTextBox);
                logForm.Controls.Add(closeButton);
                logForm.CancelButton = closeButton;
                logForm.ShowDialog(owner);
            }
        }
    }
}
