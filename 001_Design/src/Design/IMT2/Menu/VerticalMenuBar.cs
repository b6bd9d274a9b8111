using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CursorGuard;
using ResourceDecoding;
using Zallavio.SearchEngine.Web.Properties;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Menu
{
    /// <summary>
    /// VerticalMenuBar creates a menu in the left column contains the icons of Index Manager and therefore to change switch between different pages of Index Manager.
    /// </summary>

    [ToolboxItem(false)]
    public class VerticalMenuBar : UserControl
    {
        // Filter the mouse wheel events to here.
        private CursorGuardFilter mouseWheelFilter;

        // Keep track of current selection.
        private TabLeftItem selectedItem;

        /// <summary>
        /// Custom event handler which would be called in the main frame to switch between different pages of Index Manager.
        /// </summary>
        public event MenuSelectEventHandler MenuSelect;

        private List<TabLeftItem> listTabItems;

        // Whether the scroll buttons currently show their deactivated graphics.
        private bool scrollDownDeactivated;
        private bool scrollUpDeactivated;

        private int scrollInterval;

        private Timer timerUp;
        private Timer timerDown;

        private IContainer components = null;
        private Panel menuPanel;
        private FlowLayoutPanel menu;
        private Panel scrollDownButton;
        private Panel scrollUpButton;
        private TabLeftItemTopBorder tabLeftItemTopBorder;

        /// <summary>
        /// Creates a new instance of VerticalMenuBar.
        /// </summary>
        public VerticalMenuBar()
        {
            listTabItems = new System.Collections.Generic.List<TabLeftItem>();
            scrollInterval = 10; // not specified in the original design, just set it relatively fast (the lower the value, the faster)
            InitializeComponent();

            // Runs after InitializeComponent because it reads the sizes of menu and menuPanel, and
            // hides both scroll buttons when the menu already fits.
            AnchorScrollButtons();

            Disposed += OnDisposed;
            // The wheel handler is attached to the inner menu panel, not to this control.
            menu.MouseWheel += VerticalMenuBar_MouseWheel;
        }

        private void VerticalMenuBar_MouseWheel(object sender, MouseEventArgs e)
        {
            // A standard wheel notch of 120 gives 24 pixels; integer division truncates toward
            // zero, so deltas between -4 and 4 give 0.
            int delta = e.Delta / 5;

            // Clamping keeps menu.Top at or below 0 and menu.Bottom at or below the panel height.
            delta = ClampScrollDelta(delta);

            // scroll up and down
            bool scrollUp = (menu.Top < 0) && (e.Delta > 0);
            // The direction comes from the sign of e.Delta, and the menu moves only when content
            // is hidden on that side.
            bool scrollDown = (menu.Bottom > this.menuPanel.Height) && (e.Delta < 0);

            if (scrollUp || scrollDown)
            {
                menu.Top += delta;
            }

            AnchorScrollButtons();
        }

        /// <summary>
        /// A positive delta moves the menu down to reveal its top, and a negative one moves it up.
        /// A delta is returned unchanged when no scrolling is possible in its direction, so callers
        /// check that themselves.
        /// </summary>
        private int ClampScrollDelta(int delta)
        {
            // scroll up and down
            bool scrollUp = (menu.Top < 0);
            bool scrollDown = (menu.Bottom > this.menuPanel.Height);

            // scroll up
            if (scrollUp && delta > 0)
            { // scroll up and scroll is leaving up nothing less then 0
                if ((delta > Math.Abs(menu.Top)))
                {
                    // With menu.Top = -10 and delta = 24, delta becomes 10, so Top lands exactly
                    // on 0.
                    delta = -menu.Top;
                }
            }

            // scroll down
            if (scrollDown && delta < 0)
            { // scroll down and scroll is leaving up nothing below 0
                if (Math.Abs(delta) > (menu.Bottom - this.menuPanel.Height))
                {
                    // With a panel height of 398, menu.Bottom = 410 and delta = -15, delta becomes
                    // -12, so Bottom lands exactly on 398.
                    delta = (this.menuPanel.Height - menu.Bottom);
                }
            }

            return delta;
        }

        // Clean up the mouse wheel filter.  This is essential.
        private void OnDisposed(object sender, System.EventArgs e)
        {
            // The filter is set only by RegisterMessageFilter. Application message filters stay
            // registered process-wide until removed.
            if (mouseWheelFilter != null)
            {
                  {
                    Application.RemoveMessageFilter(mouseWheelFilter);
                }
            }
        }


        // Anchor the scroll up and down buttons based on a changed value of our 'menu' top
        private void AnchorScrollButtons()
        {
            // dont anchor if the menu is fitting in without scrolling
            if (menu.Height <= this.menuPanel.Height)
            {
                // The menu fits, so neither button is shown and the arrow graphics are left as
                // they are.
                scrollUpButton.Visible = false;
                scrollDownButton.Visible = false;

                return;
            }
            else
            {
                scrollUpButton.Visible = true;
                scrollDownButton.Visible = true;
            }

            // here we change the scroll arrows based on the amount of scrolling we have
            // done and how much we can still scroll

            // see if we cant scroll up any further - we are displaying the menus 
            // all the way at the top
            if (menu.Top == 0)
            {
                scrollUpButton.BackgroundImage = Resources.scroll_up_deactivated;

                // The hover handlers read these flags, so they never swap in hover graphics on a
                // deactivated button.
                scrollUpDeactivated = true;
            }
            else
            {
                //Note: only need to change between the normal and deactivated 
                // button graphics if the graphics need to be switched. Simply setting the graphic 
                // again with each scroll event is slow and causes a lot of flickering. 
                if (scrollUpDeactivated)
                {
                    scrollUpDeactivated = false;

                    scrollUpButton.BackgroundImage = Resources.Scroll_Up;
                }
            }

            // here we check if we can still scroll down
            if (menu.Bottom <= menuPanel.Height)
            {
                scrollDownButton.BackgroundImage = Resources.scroll_down_deactivated;
                scrollDownDeactivated = true;
            }
            else
            {
                if (scrollDownDeactivated)
                {
                    scrollDownButton.BackgroundImage = Resources.Scroll_Down;
                    scrollDownDeactivated = false;
                }
            }
        }

        // Mouse down and up and holding down to scroll up..
        private void scrollUpButton_MouseDown(object sender, MouseEventArgs e)
        {
            // A new timer is created on every press and its Interval is in milliseconds, so the
            // menu moves 15 pixels about every 10 ms while the button is held.
            timerUp = new Timer();
            timerUp.Interval = scrollInterval;

            timerUp.Tick += TimerUp_Tick;
            timerUp.Start();
        }

        private void TimerUp_Tick(object sender, EventArgs e)
        { 
            // At the top nothing moves, but the arrows are still refreshed.
            if (menu.Top < 0)
                menu.Top += ClampScrollDelta(+15);
            AnchorScrollButtons();
        }

        private void scrollUpButton_MouseUp(object sender, MouseEventArgs e)
        {
            // The timer is released here and a new one is created on the next press.
            timerUp.Dispose();
        }

        // Mouse down and up and holding down to scroll down. Note we use different
        // timers for scrolling up and down.
        private void scrollDownButton_MouseDown(object sender, MouseEventArgs e)
        {
            timerDown = new Timer();
            timerDown.Interval = scrollInterval;

            timerDown.Tick += TimerDown_Tick;
            timerDown.Start();
        }

        private void TimerDown_Tick(object sender, EventArgs e)
        {
            if (menu.Bottom > menuPanel.Height)            
                menu.Top += ClampScrollDelta(-15);
            AnchorScrollButtons();
        }

        private void scrollDownButton_MouseUp(object sender, MouseEventArgs e)
        {
            timerDown.Dispose();
        }

        // Reset the scroll to the top of the menu when the control is resized
        private void VerticalMenuBar_Resize(object sender, EventArgs e)
        {
            // The new panel height may change how far the menu can scroll, so the scroll position
            // starts again at the top.
            menu.Top = 0;

            AnchorScrollButtons();
        }


        /// <summary>
        /// Called to add a menu item to the VerticalMenuBar.
        /// </summary>
        /// <param name="label">display text of the menu</param>
        /// <param name="imageResourceIdentifier">name of the image to display</param>
        /// <param name="selected">a bool shows whether this menu is selected or not</param>
        /// <param name="contentControl">the content control to be displayed.</param>
        public void AddMenuItem(
            string label,
            string imageResourceIdentifier,
            bool selected,
            IContentControl contentControl)
        {
            AddMenuItem(label, imageResourceIdentifier, selected, contentControl, false);
        }

        /// <summary>
        /// Called to add a menu item to the VerticalMenuBar.
        /// </summary>
        /// <param name="label">display text of the menu</param>
        /// <param name="imageResourceIdentifier">name of the image to display</param>
        /// <param name="selected">a bool shows whether this menu is selected or not</param>
        /// <param name="contentControl">the content control to be displayed.</param>
        /// <param name="disabledNonPro">if true, the menu item is shown as disabled.</param>
        public void AddMenuItem(
            string label,
            string imageResourceIdentifier,
            bool selected,
            IContentControl contentControl,
            bool disabledNonPro)
        {
            TabLeftItem newItem = new TabLeftItem(contentControl, disabledNonPro);
            newItem.Label = label;
            newItem.ImageResourceIdentifier = imageResourceIdentifier;
            newItem.Selected += new EventHandler(tabItem_Selected);
            // The item is activated and MenuSelect is raised before it is added to menu or
            // listTabItems.
            if (selected)
            {
                newItem.ActivateTab();
                ReceiveIncoming(newItem);
            } 

            if (disabledNonPro)
            {
                newItem.ForeColor = Color.FromArgb(100, 100, 100); //darker gray
            }


            // The FlowLayoutPanel lays out items in the order they are added.
            menu.Controls.Add(newItem);
            listTabItems.Add(newItem);
        }

        private void tabItem_Selected(object sender, EventArgs e)
        {
            // Every item is asked through DeselectTab. The first one that sets cancel stops the
            // switch, so the sender is not activated and MenuSelect is not raised. Items earlier
            // in the list have already been asked by then.
            bool cancel = false;
            foreach (TabLeftItem item in listTabItems)
            {
                item.DeselectTab(ref cancel);
                if (cancel)
                {
                    return;
                }
            }

            (sender as TabLeftItem).ActivateTab();
            // Records the new selection and notifies the main frame.
            ReceiveIncoming(sender);
        }

        private void ReceiveIncoming(object menuItem)
        {

            selectedItem = menuItem as TabLeftItem;

            // With no subscribers the selection is still recorded.
            if (MenuSelect != null)
            {
                MenuSelect(this, new MenuSelectEventArgs((menuItem as TabLeftItem).ContentControl, (menuItem as TabLeftItem).DisabledNonPro));
            }
        }

        /// <summary>
        /// Switch the content control of all menu items to the new model. The indexes in each content control are processed accordingly.
        /// </summary>
        /// <param name="model"></param>
        public void SwitchModel(IndexModel model)
        {
            // Items without a content control are skipped.
            foreach (TabLeftItem item in listTabItems)
            {
                if (item.ContentControl != null)
                {
                    item.ContentControl.SetModel(model);
                }
            }
        }

        // Gateway to check cancellation on the currently selected item.
        internal void CheckSelectedItem(ref bool value)
        {
            // With nothing selected, value is left as the caller passed it.
            if (selectedItem != null)
            {
                selectedItem.DeselectTab(ref value);
            }
        }
      

        #region Scroll button mouse events

        private void scrollUpButton_MouseEnter(object sender, EventArgs e)
        {
            // A deactivated button keeps its deactivated graphic while hovered.
            if (!scrollUpDeactivated)
            {
                scrollUpButton.BackgroundImage = Resources.Scroll_Up_Over;
            }
        }

        private void scrollUpButton_MouseLeave(object sender, EventArgs e)
        {
            if (!scrollUpDeactivated)
            {
                scrollUpButton.BackgroundImage = Resources.Scroll_Up;
            }
        }

        private void scrollDownButton_MouseEnter(object sender, EventArgs e)
        {
            if (!scrollDownDeactivated)
            {
                scrollDownButton.BackgroundImage = Resources.Scroll_Down_Over;
            }
        }

        private void scrollDownButton_MouseLeave(object sender, EventArgs e)
        {
            if (!scrollDownDeactivated)
            {
                scrollDownButton.BackgroundImage = Resources.Scroll_Down;
            }
        }

        #endregion


        // This message filter will capture the mouse wheel events, even if the mouse 
        // is hovering over a different control
        internal void RegisterMessageFilter()
        {
            // The filter is bound to menu and registered for the whole application; OnDisposed
            // removes it.
            mouseWheelFilter = new CursorGuardFilter(menu);
            Application.AddMessageFilter(mouseWheelFilter);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.menuPanel = new System.Windows.Forms.Panel();
            this.menu = new System.Windows.Forms.FlowLayoutPanel();
            this.scrollUpButton = new System.Windows.Forms.Panel();
            this.scrollDownButton = new System.Windows.Forms.Panel();
            this.tabLeftItemTopBorder = new TabLeftItemTopBorder();
            this.menuPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuPanel
            // 
            this.menuPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.menuPanel.Controls.Add(this.menu);
            this.menuPanel.Location = new System.Drawing.Point(0, 21);
            this.menuPanel.Margin = new System.Windows.Forms.Padding(0);
            this.menuPanel.Name = ResourceCipher.GetString(unchecked(1580671424 - 278745436) ^ 1301931448);
            this.menuPanel.Size = new System.Drawing.Size(179, 398);
            this.menuPanel.TabIndex = 1;
            // 
            // menu
            // 
            this.menu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.menu.AutoSize = true;
            this.menu.Location = new System.Drawing.Point(0, -8);
            this.menu.Margin = new System.Windows.Forms.Padding(0);
            this.menu.Name = ResourceCipher.GetString(unchecked(-108725641 + -860693763) ^ -969434910);
            this.menu.Size = new System.Drawing.Size(179, 808);
            this.menu.TabIndex = 0;
            // 
            // scrollUpButton
            // 
            this.scrollUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollUpButton.BackColor = System.Drawing.SystemColors.Control;
            this.scrollUpButton.BackgroundImage = Resources.Scroll_Up;
            this.scrollUpButton.Location = new System.Drawing.Point(0, 1);
            this.scrollUpButton.Margin = new System.Windows.Forms.Padding(0);
            this.scrollUpButton.Name = ResourceCipher.GetString(-1553667937 ^ -1553685211);
            this.scrollUpButton.Size = new System.Drawing.Size(179, 13);
            this.scrollUpButton.TabIndex = 2;
            this.scrollUpButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.scrollUpButton_MouseDown);
            this.scrollUpButton.MouseEnter += new System.EventHandler(this.scrollUpButton_MouseEnter);
            this.scrollUpButton.MouseLeave += new System.EventHandler(this.scrollUpButton_MouseLeave);
            this.scrollUpButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.scrollUpButton_MouseUp);
            // 
            // scrollDownButton
            // 
            this.scrollDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollDownButton.BackColor = System.Drawing.SystemColors.Control;
            this.scrollDownButton.BackgroundImage = Resources.Scroll_Down;
            this.scrollDownButton.Location = new System.Drawing.Point(0, 425);
            this.scrollDownButton.Margin = new System.Windows.Forms.Padding(0);
            this.scrollDownButton.Name = ResourceCipher.GetString(-453352983 ^ -453366733);
            this.scrollDownButton.Size = new System.Drawing.Size(179, 13);
            this.scrollDownButton.TabIndex = 1;
            this.scrollDownButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.scrollDownButton_MouseDown);
            this.scrollDownButton.MouseEnter += new System.EventHandler(this.scrollDownButton_MouseEnter);
            this.scrollDownButton.MouseLeave += new System.EventHandler(this.scrollDownButton_MouseLeave);
            this.scrollDownButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.scrollDownButton_MouseUp);
            // 
            // tabLeftItemTopBorder
            // 
            this.tabLeftItemTopBorder.Location = new System.Drawing.Point(0, 0);
            this.tabLeftItemTopBorder.Margin = new System.Windows.Forms.Padding(0);
            this.tabLeftItemTopBorder.Name = ResourceCipher.GetString(-972131571 ^ -972145395);
            this.tabLeftItemTopBorder.Size = new System.Drawing.Size(200, 1);
            this.tabLeftItemTopBorder.TabIndex = 3;
            // 
            // VerticalMenuBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabLeftItemTopBorder);
            this.Controls.Add(this.scrollUpButton);
            this.Controls.Add(this.scrollDownButton);
            this.Controls.Add(this.menuPanel);
            this.Name = ResourceCipher.GetString(132523770 ^ 132540628);
            this.Size = new System.Drawing.Size(179, 439);
            this.Resize += new System.EventHandler(this.VerticalMenuBar_Resize);
            this.menuPanel.ResumeLayout(false);
            this.menuPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Custom EventArgument to store the contentControl need to be changed to according to 
        /// which menu item has been clicked.
        /// </summary>
        public class MenuSelectEventArgs : System.EventArgs
        {
            /// <summary>
            /// Carries the selected item's content control and disabled flag to MenuSelect
            /// subscribers.
            /// </summary>
            private bool disabledNonPro;
            private IContentControl contentControl;

            /// <summary>
            /// A bool to shows whether this control should be distinguished as disabled.
            /// </summary>
            public bool DisabledNonPro
            {
                get { return disabledNonPro; }
                set { disabledNonPro = value; }
            }

            /// <summary>
            /// The content control to be displayed according to the menu item that was clicked.
            /// </summary>
            public IContentControl ContentControl
            {
                get { return contentControl; }
                set { contentControl = value; }
            }

            /// <summary>
            /// Create a new instance of MenuSelectEventArgs
            /// </summary>
            /// <param name="content"></param>
            /// <param name="disabledNonPro"></param>
            public MenuSelectEventArgs(IContentControl content, bool disabledNonPro)
            {
                ContentControl = content;
                DisabledNonPro = disabledNonPro;
            }
        }

        /// <summary>
        /// Custom EventHandler for MenuSelect event
        /// </summary>
        public delegate void MenuSelectEventHandler(object sender, MenuSelectEventArgs e);
    }
}
