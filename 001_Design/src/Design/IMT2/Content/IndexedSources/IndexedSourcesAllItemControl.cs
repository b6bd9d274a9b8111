/*
 * A Windows Forms user control showing a single "all sources" tile that reports selection and
 * context menu choices to its container. Selecting the tile paints it in system highlight colors
 * and raises SourceSelect with a new AllIndexableSourceRecords whose ID is -1. Right-clicking
 * opens a menu whose chosen item text goes out through OptionSelected. The container drives it
 * through FocusFirstItem, ResetItemColors and ClearSelection, which all address the one item the
 * constructor adds at index 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using System.Drawing;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
	[ToolboxItem(false)]
    public class IndexedSourcesAllItemControl : System.Windows.Forms.UserControl
    {
        
        //UserControl overrides dispose to clean up the component list.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }        
        
        #region EventsAndDelegates
        /// <summary>
        /// Backing delegate for OptionSelected; menuItem_Click invokes it directly instead of
        /// raising the event through a helper.
        /// </summary>
        private OptionsPanel.OptionSelectedEventHandler optionSelectedHandler;

        public event OptionsPanel.OptionSelectedEventHandler OptionSelected
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
            // handler while the delegate is being recombined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                optionSelectedHandler = (OptionsPanel.OptionSelectedEventHandler)System.Delegate.Combine(optionSelectedHandler, value);
            }
			[MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                optionSelectedHandler = (OptionsPanel.OptionSelectedEventHandler)System.Delegate.Remove(optionSelectedHandler, value);
            }
        }
        #endregion
        
        public event SourceSelectEventHandler SourceSelect = null;
        
        #region Constructor
        public IndexedSourcesAllItemControl()
		{
            InitializeComponent();

            // Tile view draws icons from LargeImageList; the "table" image becomes index 0, which
            // the single item below points at.
            listView1.LargeImageList = new ImageList();
            listView1.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
            listView1.LargeImageList.Images.Add(Zallavio.SearchEngine.Web.Properties.Resources.ResourceManager.GetObject("table") as Image);
            // This is the only item the control ever holds, so the other members index it as
            // Items[0].
            listView1.Items.Add(Strings.AllSources, 0);
            listView1.LargeImageList.ImageSize = new Size(45,50);
        }
        #endregion
        
        #region PrivateMethods
        /// <summary>
        /// When the listview selection changes
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Event args</param>
        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
			// SelectedIndexChanged also fires when the selection is cleared, for example by the
			// Leave handler; nothing is raised then.
			if (listView1.SelectedItems.Count>0)
			{
                // A fresh record is built on every selection; listeners receive ID -1 rather than
                // the ID of any loaded source.
                AllIndexableSourceRecords record = new AllIndexableSourceRecords();
                record.ID = -1;

                // Colors are painted onto the item itself, so the tile stays highlighted after
                // Leave clears the selection, until ResetItemColors is called.
                listView1.SelectedItems[0].BackColor = SystemColors.Highlight;
                listView1.SelectedItems[0].ForeColor = SystemColors.HighlightText;
				//show source info
				if (SourceSelect != null)
					SourceSelect(this, new SourceSelectEventArgs(record));
			}
		}
        #endregion
        /// <summary>
        /// Selecting item 0 fires listView1_SelectedIndexChanged, so this also raises SourceSelect.
        /// </summary>
        internal void FocusFirstItem()
        {
            listView1.Focus();

            listView1.Items[0].Selected = true;
        }
        #region PrivateMethods
		/// <summary>
		/// When the control loses focus
		/// </summary>
		/// <param name="sender">The sender object</param>
		/// <param name="e">Event args</param>
		private void IndexedSourcesAllItemControl_Leave(object sender, System.EventArgs e)
		{
			// Only the selection is cleared; the painted highlight colors remain.
			listView1.SelectedIndices.Clear();
		}
        #endregion
        internal void ResetItemColors()
        {
            // White on black matches the unhighlighted colors used by the containing list, so both
            // lists look alike when deselected.
            this.listView1.Items[0].BackColor = System.Drawing.Color.White;
            this.listView1.Items[0].ForeColor = System.Drawing.Color.Black;
        }
        internal void ClearSelection()
        {
            // Clears the selection without touching the painted colors or raising SourceSelect.
            listView1.SelectedItems.Clear();
        }
        #region PrivateMethods
		/// <summary>
		/// Shows the context menu when the listView is right clicked
		/// </summary>
		/// <param name="sender">The sender object</param>
		/// <param name="e">Event args</param>
		private void listView1_MouseDown(object sender, MouseEventArgs e)
		{
			// A new menu is built on each right click and shown at the click point, whether or not
			// the click landed on the tile.
			if (e.Button == MouseButtons.Right)
			{
				ContextMenuStrip conMenu;
				conMenu = new ContextMenuStrip();

                conMenu.Items.Add(Strings.SettingsTitle, null, menuItem_Click);
                conMenu.Items.Add(Strings.SourceAdvancedSettings, null, menuItem_Click);
                conMenu.Items.Add(Strings.ExportAll, null, menuItem_Click);

				conMenu.Show(listView1, e.X, e.Y);
			}
		}
        #endregion
        #region PrivateMethods
		/// <summary>
		/// A menu item is selected
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">EventArgs object</param>
		private void menuItem_Click(object sender, EventArgs e)
		{
			if (optionSelectedHandler != null)
			{
				// The option is identified only by the clicked item's text, so handlers must
				// compare it with the same Strings values.
				optionSelectedHandler(this, new OptionsPanel.OptionSelectedEventArgs((sender as ToolStripMenuItem).Text));
			}
		}
        #endregion
        
        #region WindowsFormDesigner generated code 
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(149, 100);
            this.panel2.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(143, 94);
            this.panel1.TabIndex = 3;
            // 
            // listView1
            // 
            this.listView1.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Location = new System.Drawing.Point(12, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(130, 90);
            this.listView1.TabIndex = 2;
            this.listView1.TileSize = new System.Drawing.Size(128, 80);
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Tile;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
            // 
            // IndexedSourcesAllItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel2);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "IndexedSourcesAllItemControl";
            this.Size = new System.Drawing.Size(148, 99);
            this.Leave += new System.EventHandler(this.IndexedSourcesAllItemControl_Leave);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        
        #region UserControlDesignerVariables
        /// <summary>
        /// Required designer variable.
        /// </summary>
		private IContainer components;
		/// <summary>
		/// panel2 is the colored outer panel, and panel1 sits inset 3 pixels inside it (143x94 in
		/// 149x100), so the color shows as a border around the white list.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private ListView listView1;
        #endregion

    }
}
