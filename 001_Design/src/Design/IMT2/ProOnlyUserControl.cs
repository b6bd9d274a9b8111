using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Shown in place of a page that the installed licence does not cover.
    /// </summary>
    [ToolboxItem(false)]
    public class ProOnlyUserControl : UserControl
    {
        private Label messageLabel;

        /// <summary>
        /// Uses the same background colour as NagForm.
        /// </summary>
        public ProOnlyUserControl()
        {
            this.messageLabel = new Label();
            this.SuspendLayout();
            // The label fills the whole control, with 20 pixels of padding on every side, so the
            // message takes the place of the page it stands in for.
            this.messageLabel.Dock = DockStyle.Fill;
            this.messageLabel.Font = new Font("Microsoft Sans Serif", 12F);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Padding = new Padding(20);
            this.messageLabel.Text = "This page is available in the Professional edition of Zallavio Search only.";
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.messageLabel);
            this.Name = "ProOnlyUserControl";
            this.ResumeLayout(false);
        }
    }
}
