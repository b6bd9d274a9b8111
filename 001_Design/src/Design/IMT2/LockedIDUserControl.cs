using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Shown in place of the pages when the index folder is locked (another program writes to it,
    /// or one stopped while writing). Its Unlock button raises UnlockRequest.
    /// </summary>
    [ToolboxItem(false)]
    public class LockedIDUserControl : UserControl
    {
        private string lockedDirectory;
        private PictureBox lockedPictureBox;
        private Label messageLabel;
        private Button unlockButton;

        public event EventHandler UnlockRequest;

        public LockedIDUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The index folder that is locked.
        /// </summary>
        public string LockedDirectory
        {
            get { return lockedDirectory; }
            set
            {
                lockedDirectory = value;
                // The text is rebuilt on every set, so the message always names the folder last
                // assigned.
                messageLabel.Text = "The index in " + value + " is locked. Another program may be writing to it, "
                    + "or a program stopped while writing to it.\r\n\r\n"
                    + "Unlock it only if no other program is using this index.";
            }
        }

        private void unlockButton_Click(object sender, EventArgs e)
        {
            // With no handler attached, clicking Unlock does nothing. The owner must subscribe and
            // do the unlock itself.
            if (UnlockRequest != null)
                UnlockRequest(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.lockedPictureBox = new PictureBox();
            this.messageLabel = new Label();
            this.unlockButton = new Button();
            ((ISupportInitialize)this.lockedPictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // lockedPictureBox
            // 
            this.lockedPictureBox.Image = Resources.locked;
            this.lockedPictureBox.Location = new Point(20, 20);
            this.lockedPictureBox.Name = "lockedPictureBox";
            this.lockedPictureBox.Size = new Size(48, 48);
            this.lockedPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.lockedPictureBox.TabStop = false;
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.messageLabel.Font = new Font("Microsoft Sans Serif", 10F);
            this.messageLabel.Location = new Point(80, 20);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(600, 80);
            this.messageLabel.TabIndex = 0;
            // 
            // unlockButton
            // 
            this.unlockButton.Location = new Point(80, 110);
            this.unlockButton.Name = "unlockButton";
            this.unlockButton.Size = new Size(120, 28);
            this.unlockButton.TabIndex = 1;
            this.unlockButton.Text = "Unlock";
            this.unlockButton.UseVisualStyleBackColor = true;
            this.unlockButton.Click += new EventHandler(this.unlockButton_Click);
            // 
            // LockedIDUserControl
            // 
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.unlockButton);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.lockedPictureBox);
            this.Name = "LockedIDUserControl";
            this.Size = new Size(700, 200);
            ((ISupportInitialize)this.lockedPictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }
}
