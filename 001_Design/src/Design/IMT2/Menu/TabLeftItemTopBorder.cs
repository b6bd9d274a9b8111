/*
 * Draws a fixed 179×206 block that holds only a 1 px top line and a 4 px right line. The right
 * line uses the same colour and the same x = 175 as the tab items' right border.
 */
namespace Zallavio.SearchEngine.Web.Design.IMT2.Menu
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Zallavio.SearchEngine.Web.Design.IMT2.Content;

    [global::System.ComponentModel.ToolboxItem(false)]
    public class TabLeftItemTopBorder : UserControl
    {
        #region Fields

        private IContainer components;
        private Panel panelRightBorder;
        private Panel panelTopBorder;

        #endregion

        #region Constructors

        public TabLeftItemTopBorder()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The top line spans x 0 to 175 and stops where the right border begins.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelRightBorder = new Panel();
            this.panelTopBorder = new Panel();
            this.SuspendLayout();
            // 
            // panelRightBorder
            // 
            this.panelRightBorder.BackColor = Color.FromArgb(165, 195, 223);
            this.panelRightBorder.Location = new Point(175, 0);
            this.panelRightBorder.Margin = new Padding(0);
            this.panelRightBorder.Name = "panelRightBorder";
            this.panelRightBorder.Size = new Size(4, 150);
            this.panelRightBorder.TabIndex = 2;
            // 
            // panelTopBorder
            // 
            this.panelTopBorder.BackColor = Color.FromArgb(165, 195, 223);
            this.panelTopBorder.Location = new Point(0, 0);
            this.panelTopBorder.Margin = new Padding(0);
            this.panelTopBorder.Name = "panelTopBorder";
            this.panelTopBorder.Size = new Size(175, 1);
            this.panelTopBorder.TabIndex = 3;
            // 
            // TabLeftItemTopBorder
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelTopBorder);
            this.Controls.Add(this.panelRightBorder);
            this.Margin = new Padding(0);
            this.Name = "TabLeftItemTopBorder";
            this.Size = new Size(179, 206);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
