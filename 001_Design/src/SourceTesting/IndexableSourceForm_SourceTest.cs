using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SourceTesting
{
    /// <summary>
    /// Shows the sample rows that a test of a source reads, with a Stop button while it reads.
    /// </summary>
    internal class IndexableSourceForm_SourceTest : Form
    {
        /// <summary>
        /// Raised at most once per test: Stop is disabled before raising it, and closing checks
        /// Stop's state.
        /// </summary>
        public event EventHandler StopRequested;

        private DataGridView dataGrid1;
        private Label statusLabel;
        private Button stopButton;
        private Button closeButton;

        public IndexableSourceForm_SourceTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid of sample rows.
        /// </summary>
        public DataGridView DataGrid1
        {
            get { return dataGrid1; }
        }

        /// <summary>
        /// The status line; may be set from any thread.
        /// </summary>
        public string Status
        {
            get { return statusLabel.Text; }
            set
            {
                // Updates from the test thread are marshalled to the form's thread. If the form is
                // already disposed or has no window, the update is dropped.
                if (InvokeRequired)
                {
                    try
                    {
                        Invoke(new ThreadStart(delegate { statusLabel.Text = value; }));
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    return;
                }
                statusLabel.Text = value;
            }
        }

        /// <summary>
        /// Called when the test has ended: the Stop button is no longer needed.
        /// </summary>
        public void TestFinished()
        {
            if (InvokeRequired)
            {
                try
                {
                    // This re-enters the method on the form's thread.
                    Invoke(new ThreadStart(TestFinished));
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                return;
            }
            stopButton.Enabled = false;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // Disabled first, so that closing afterwards does not raise StopRequested again.
            stopButton.Enabled = false;
            if (StopRequested != null)
            {
                StopRequested(this, e);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // The test is stopped only while it is still reading and something listens.
            if (stopButton.Enabled && StopRequested != null)
            {
                stopButton_Click(sender, e);
            }
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // closed by its title bar while the test still reads: stop it, as the Close button does
            if (stopButton.Enabled && StopRequested != null)
            {
                stopButton_Click(this, e);
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.dataGrid1 = new DataGridView();
            this.statusLabel = new Label();
            this.stopButton = new Button();
            this.closeButton = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dataGrid1).BeginInit();
            this.SuspendLayout();
            this.dataGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGrid1.AllowUserToAddRows = false;
            this.dataGrid1.AllowUserToDeleteRows = false;
            this.dataGrid1.ReadOnly = true;
            this.dataGrid1.BackgroundColor = SystemColors.ControlLightLight;
            this.dataGrid1.Location = new Point(12, 12);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new Size(760, 440);
            this.dataGrid1.TabIndex = 0;
            this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.statusLabel.Location = new Point(12, 462);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(580, 23);
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.stopButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.stopButton.Location = new Point(616, 462);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new Size(75, 23);
            this.stopButton.TabIndex = 1;
            this.stopButton.Text = "Stop";
            this.stopButton.Click += new EventHandler(this.stopButton_Click);
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.Location = new Point(697, 462);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(784, 497);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.closeButton);
            this.Name = "IndexableSourceForm_SourceTest";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Test Source";
            ((System.ComponentModel.ISupportInitialize)this.dataGrid1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
