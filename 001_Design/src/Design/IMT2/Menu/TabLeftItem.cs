/*
 * A left-hand menu tab that shows an icon and a label and hands its selection to an owner. A click
 * on the control, its label or its icon raises Selected, but only while the tab is not selected.
 * The owner then calls ActivateTab or DeselectTab. Those methods swap between the small and large
 * images, toggle a bold label and a tinted background, and pass the change on to the attached
 * IContentControl. That control's Deactivate can veto a deselection.
 */
namespace Zallavio.SearchEngine.Web.Design.IMT2.Menu
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Zallavio.SearchEngine.Web.Design.IMT2.Content;
    using Zallavio.SearchEngine.Web.Properties;

    [global::System.ComponentModel.ToolboxItem(false)]
    public class TabLeftItem : UserControl
    {
        #region Fields

        private Image _smallImage;
        private Image _largeImage;
        /// <summary>
        /// Backing delegate for Selected; the add and remove accessors swap it without locking.
        /// </summary>
        private EventHandler mSelected;
        private bool mIsSelected;
        private string _imageResourceIdentifier;
        private IContentControl _contentControl;
        private bool _disabledNonPro;

        private global::System.ComponentModel.IContainer components;
        private Label lblText;
        private Panel panelRightBorder;
        private PictureBox pbIcon;
        private PictureBox panelBorder;
        private Panel panelFade;

        #endregion

        #region Properties

        public Image SmallImage
        {
            get { return _smallImage; }
            set 
            { 
                _smallImage = value;
                this.pbIcon.Image = _smallImage;
            }
        }

        public Image LargeImage
        {
            get { return _largeImage; }
            set { _largeImage = value; }

        }

        public event EventHandler Selected {
            add
            {
                EventHandler current = this.mSelected;
                EventHandler previous;
                // Compare-and-swap loop: if another thread changed mSelected between the read and
                // the exchange, the loop retries with the newer value, so a concurrent add or
                // remove is not lost.
                do
                {
                    previous = current;
                    EventHandler updated = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.mSelected, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = this.mSelected;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler updated = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.mSelected, updated, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// The setter only shows or hides the corner image; the colour, font and icon changes are
        /// made by ActivateTab and DeselectTab.
        /// </summary>
        public bool IsSelected
        {
            get { return mIsSelected; }
            set { 
                mIsSelected = value;
                panelBorder.Visible = mIsSelected;
            }
        }

        public string Label
        {
            get { return this.lblText.Text; }

            set { this.lblText.Text = value; }
        }

        public IContentControl ContentControl
        {
            get { return _contentControl; }
            set { _contentControl = value; }
        }

        public bool DisabledNonPro
        {
            get { return _disabledNonPro; }
            set { _disabledNonPro = value; }
        }
        #endregion

        #region Constructors

        public TabLeftItem(IContentControl contentControl, bool disabledNonPro)
        {
            this.InitializeComponent();
            this.ContentControl = contentControl;
            this.DisabledNonPro = disabledNonPro;
            // mIsSelected is still false here, so the corner image starts hidden.
            this.panelBorder.Visible = mIsSelected;

            this.Click += new EventHandler(ControlClick);
        }
        #endregion

        #region Methods

        private void ControlClick(object sender, EventArgs e)
        {
            // Clicking the tab that is already active raises nothing; the handler decides whether
            // to call ActivateTab.
            if (this.mSelected != null && !this.IsSelected)
            {
                this.mSelected(this, e);
            }
        }

        private void lblText_Click(object sender, EventArgs e)
        {
            if (this.mSelected != null && !this.IsSelected)
            {
                this.mSelected(this, e);
            }
        }

        private void pbIcon_Click(object sender, EventArgs e)
        {
            if (this.mSelected != null && !this.IsSelected)
            {
                this.mSelected(this, e);
            }
        }

        /// <summary>
        /// Does nothing when already selected, so ContentControl.Activate is not called twice for
        /// one activation.
        /// </summary>
        internal void ActivateTab()
        {
            if (!this.IsSelected)
            {
                this.BackColor = Color.FromArgb(0xE6, 0xE5, 180);
                this.IsSelected = true;

                this.pbIcon.Image = LargeImage;

                // Building from the current font keeps its family and size and changes only the
                // style.
                lblText.Font = new Font(this.lblText.Font, FontStyle.Bold);

                this.ContentControl.Activate();
            }
        }

        /// <summary>
        /// The content control is asked first; if it sets cancel to true, the tab keeps its
        /// selected look. The caller sees cancel through the ref parameter. When the tab is not
        /// selected, cancel is left as the caller passed it.
        /// </summary>
        internal void DeselectTab(ref bool cancel)
        {
            if (IsSelected)
            {
                this.ContentControl.Deactivate(ref cancel);
                if(cancel) return;

                this.BackColor = Color.Transparent;
                this.IsSelected = false;

                this.pbIcon.Image = SmallImage;

                lblText.Font = new Font(this.lblText.Font, FontStyle.Regular);            
            }
        }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                // The label is a child control, so the colour is copied to it explicitly.
                lblText.ForeColor = value;
            }
        }

        public string ImageResourceIdentifier
        {
            get { return _imageResourceIdentifier; }
            set 
            { 
                _imageResourceIdentifier = value;
                // Each key is the identifier plus a suffix, with spaces turned into underscores;
                // for example, "Search Results" gives "Search_Results_Small". A missing key or a
                // resource that is not an Image yields null. Setting SmallImage also updates the
                // icon at once.
                this.SmallImage = Resources.ResourceManager.GetObject((_imageResourceIdentifier + "_Small").Replace(' ', '_')) as Image;
                this.LargeImage = Resources.ResourceManager.GetObject((_imageResourceIdentifier + "_Large").Replace(' ', '_')) as Image;
            }
        }

        private void TabLeftItem_EnabledChanged(object sender, EventArgs e)
        {            
            // The large image shows only when the tab is both selected and enabled; disabling a
            // selected tab falls back to the small image.
            this.pbIcon.Image = IsSelected && Enabled ? this.LargeImage : this.SmallImage;
        }

        private void TabLeftItem_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout runs left to right: icon at x 3, label at x 39, corner image at x 159, right
        /// border at x 175 (4 px wide). A 1 px fade line sits at y 41 along the bottom of the
        /// 179×42 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblText = new Label();
            this.panelRightBorder = new Panel();
            this.pbIcon = new PictureBox();
            this.panelBorder = new PictureBox();
            this.panelFade = new Panel();
            ((global::System.ComponentModel.ISupportInitialize)this.pbIcon).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)this.panelBorder).BeginInit();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Font = new Font(Control.DefaultFont.FontFamily, 9f);
            this.lblText.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblText.Location = new Point(39, 1);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(117, 36);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "Label";
            this.lblText.TextAlign = ContentAlignment.MiddleLeft;
            this.lblText.Click += new EventHandler(this.lblText_Click);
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
            // pbIcon
            // 
            this.pbIcon.Location = new Point(3, 1);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new Size(35, 39);
            this.pbIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pbIcon.TabIndex = 3;
            this.pbIcon.TabStop = false;
            this.pbIcon.Click += new EventHandler(this.pbIcon_Click);
            // 
            // panelBorder
            // 
            this.panelBorder.Image = Resources.cornerTab;
            this.panelBorder.Location = new Point(159, 12);
            this.panelBorder.Margin = new Padding(0);
            this.panelBorder.Name = "panelBorder";
            this.panelBorder.Size = new Size(16, 16);
            this.panelBorder.TabIndex = 4;
            this.panelBorder.TabStop = false;
            // 
            // panelFade
            // 
            this.panelFade.BackColor = Color.Transparent;
            this.panelFade.BackgroundImage = Resources.Horizontal_Fade;
            this.panelFade.BackgroundImageLayout = ImageLayout.None;
            this.panelFade.Location = new Point(0, 41);
            this.panelFade.Margin = new Padding(0);
            this.panelFade.Name = "panelFade";
            this.panelFade.Size = new Size(175, 1);
            this.panelFade.TabIndex = 5;
            // 
            // TabLeftItem
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelFade);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.panelBorder);
            this.Controls.Add(this.panelRightBorder);
            this.Controls.Add(this.lblText);
            this.Cursor = Cursors.Hand;
            this.Margin = new Padding(0);
            this.Name = "TabLeftItem";
            this.Size = new Size(179, 42);
            this.Load += new EventHandler(this.TabLeftItem_Load);
            this.EnabledChanged += new EventHandler(this.TabLeftItem_EnabledChanged);
            ((global::System.ComponentModel.ISupportInitialize)this.pbIcon).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)this.panelBorder).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
