using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Shown at start when the evaluation licence has expired.
    /// </summary>
    public class NagForm : Form
    {
        private Label titleLabel;
        private Label messageLabel;
        private Button continueButton;

        public NagForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Continue is both AcceptButton and CancelButton, so Enter, Esc and the button all close
        /// the form with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.messageLabel = new Label();
            this.continueButton = new Button();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.BackColor = Color.Transparent;
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            this.titleLabel.Location = new Point(20, 20);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new Size(440, 30);
            this.titleLabel.Text = "Your evaluation has expired";
            // 
            // messageLabel
            // 
            this.messageLabel.BackColor = Color.Transparent;
            this.messageLabel.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.messageLabel.Location = new Point(20, 60);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(440, 80);
            this.messageLabel.Text = "The evaluation period of Zallavio Search has ended. "
                + "The Locations, Contents, Document Security Groups and Windows Service pages need a Professional licence.";
            // 
            // continueButton
            // 
            this.continueButton.DialogResult = DialogResult.OK;
            this.continueButton.Location = new Point(360, 150);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new Size(100, 28);
            this.continueButton.TabIndex = 0;
            this.continueButton.Text = "Continue";
            this.continueButton.UseVisualStyleBackColor = true;
            // 
            // NagForm
            // 
            this.AcceptButton = this.continueButton;
            this.BackgroundImage = Resources.nag_back;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.CancelButton = this.continueButton;
            this.ClientSize = new Size(480, 195);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.titleLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NagForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Zallavio Search";
            this.ResumeLayout(false);
        }
    }
}
