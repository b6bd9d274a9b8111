/*
 * A user control that lists indexable source records as tiles beneath an embedded all-sources
 * control, keeping one selection across both and reporting it. LoadRecords stores the records and
 * adds one tile per record, labeled with its ToString text. Selection and menu code later match
 * tiles back to records by comparing that text. Selecting either a tile or the all-sources item
 * clears the other's highlight, stores the record in selectedSource and raises SourceSelect. Menu
 * choices from both are forwarded through OptionSelected. LoadRecords must run before a tile is
 * selected or right-clicked, since those handlers iterate the records field.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;
using System.Drawing;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
	[ToolboxItem(false)]
    public class IndexedSourcesListControl : System.Windows.Forms.UserControl
    {
        #region PublicMembersAndDelegeates
        /// <summary>
        /// Raised for tile selections here and forwarded from the embedded all-sources control,
        /// always with this control as sender.
        /// </summary>
        public event SourceSelectEventHandler SourceSelect = null;
        #endregion

        #region Events
        private OptionsPanel.OptionSelectedEventHandler optionSelectedHandler;

        public event OptionsPanel.OptionSelectedEventHandler OptionSelected
        {
            // Synchronized locks on the instance so concurrent subscriptions cannot drop a
            // handler.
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
        
        #region PrivateMembers
        /// <summary>
        /// The source records shown in the list
        /// </summary>
		private ArrayList records = null;

        /// <summary>
        /// Gets the source currently highlighted in the list.
        /// </summary>
		private Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord selectedSource = null;
        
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
        #endregion

        #region Constructor
        public IndexedSourcesListControl()
		{
            InitializeComponent();

            // Every tile uses image index 0, the single "table1" image.
            listViewLocations.LargeImageList = new ImageList();
            listViewLocations.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
            listViewLocations.LargeImageList.Images.Add(Zallavio.SearchEngine.Web.Properties.Resources.ResourceManager.GetObject("table1") as Image);
            listViewLocations.LargeImageList.ImageSize = new Size(35, 28);
            // Subscribing to the embedded control lets containers listen to this control alone for
            // both lists.
            indexedSourcesAllItemControl1.SourceSelect += new SourceSelectEventHandler(allItemControl_SourceSelect);
            indexedSourcesAllItemControl1.OptionSelected += new OptionsPanel.OptionSelectedEventHandler(allItemControl_OptionSelected);
        }
        #endregion
        
        #region PrivateMethods
        /// <summary>
        /// Clearing the tile colors and selection here leaves the all-sources item as the only one
        /// that looks selected.
        /// </summary>
        private void allItemControl_SourceSelect(object sender, SourceSelectEventArgs e)
        {
            UnhighlightAll();
            this.listViewLocations.SelectedIndices.Clear();
            // selectedSource now holds the record with ID -1 that came from the embedded control.
            selectedSource = e.Record;
            if (SourceSelect != null)
                SourceSelect(this, e);
        }
        #endregion
        #region PublicMethods
        /// <summary>
        /// Items are cleared first so reloading does not duplicate tiles; selectedSource is left as
        /// it was. Each element is cast to IndexableSourceRecord, so an element of another type
        /// throws InvalidCastException.
        /// </summary>
        internal void LoadRecords(System.Collections.ArrayList list)
        {
            records = list;
            this.listViewLocations.Items.Clear();
            //add to listView
            foreach (Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord x in list)
            {
                listViewLocations.Items.Add(x.ToString(), 0);
            }
        }
        #endregion
        #region PrivateMethods
        private void listViewLocations_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The event also fires on deselection; only a selected tile is acted on.
            if (listViewLocations.SelectedItems.Count > 0)
            {
                UnhighlightAll();
                // The embedded item's highlight is painted rather than selection-based, so it has
                // to be reset explicitly.
                indexedSourcesAllItemControl1.ResetItemColors();
                // The loop does not stop at the first match: if two records share the text "Docs",
                // each raises SourceSelect and the later one stays in selectedSource.
                foreach (IndexableSourceRecord rec in records)
                {
                    if (rec.ToString() == listViewLocations.SelectedItems[0].Text)
                    {
                        HighlightItem(listViewLocations.SelectedItems[0]);
                        selectedSource = rec;
                        //show source info
                        if (SourceSelect != null)
                            SourceSelect(this, new SourceSelectEventArgs(rec));
                    }
                }
            }
        }
        #endregion
        #region PrivateMethods
        /// <summary>
        /// Only repaints; the selection itself is unchanged.
        /// </summary>
        private void UnhighlightAll()
        {
            //deselectAll
            foreach (ListViewItem item in listViewLocations.Items)
            {
                item.BackColor = System.Drawing.Color.White;
                item.ForeColor = System.Drawing.Color.Black;
            }
        }
        #endregion
        /// <summary>
        /// Selecting the embedded item fires its SelectedIndexChanged, which returns here through
        /// allItemControl_SourceSelect and raises SourceSelect.
        /// </summary>
        internal void SelectAllSourcesItem()
        {
            UnhighlightAll();
            indexedSourcesAllItemControl1.FocusFirstItem();

        }
        /// <summary>
        /// Matching is by ToString text, as in the other handlers; every matching tile is selected
        /// and reported.
        /// </summary>
        internal void SelectRecord(IndexableSourceRecord source)
        {
            UnhighlightAll();
            foreach (ListViewItem item in listViewLocations.Items)
            {
                if (source.ToString() == item.Text)
                {
                    item.Selected = true;
                    item.EnsureVisible();

                    HighlightItem(listViewLocations.SelectedItems[0]);
                    selectedSource = source;
                    //show source info
                    if (SourceSelect != null)
                        SourceSelect(this, new SourceSelectEventArgs(selectedSource));
                }
            }
        }
        #region PrivateMethods
        /// <summary>
        /// Uses the same system highlight colors as the embedded control, so both lists show
        /// selection alike.
        /// </summary>
        private void HighlightItem(ListViewItem item)
        {
            item.BackColor = System.Drawing.SystemColors.Highlight;
            item.ForeColor = System.Drawing.SystemColors.HighlightText;
        }
        #endregion
        /// <summary>
        /// Gets the source currently highlighted in the list.
        /// </summary>
        public Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord SelectedSource
        {
            // Null until something is selected or right-clicked; it may also be the ID -1 record
            // from the all-sources item.
            get { return selectedSource; }
        }
        /// <summary>
        /// Colors and selection are set on the last tile, but selectedSource is not assigned here.
        /// With no tiles, the all-sources item is selected instead.
        /// </summary>
        internal void SelectLastItem()
        {
            if (listViewLocations.Items.Count > 0)
            {
                this.listViewLocations.Items[this.listViewLocations.Items.Count - 1].Selected = true;
                this.listViewLocations.Items[this.listViewLocations.Items.Count - 1].EnsureVisible();

                HighlightItem(listViewLocations.Items[listViewLocations.Items.Count - 1]);


            }
            else
            {
                SelectAllSourcesItem();
            }
        }

        /// <summary>
        /// Clears the selection in both lists but leaves the painted colors and selectedSource
        /// untouched.
        /// </summary>
        internal void ClearAllSelections()
        {
            listViewLocations.SelectedItems.Clear();
            indexedSourcesAllItemControl1.ClearSelection();
        }

        #region PrivateMethods
		/// <summary>
		/// Shows the context menu when the listView is right clicked
		/// </summary>
		/// <param name="sender">The sender object</param>
		/// <param name="e">Event args</param>
		private void listViewLocations_MouseDown(object sender, MouseEventArgs e)
		{
			// The menu starts with the advanced-settings entry. It is shown only when the click
			// lands on a tile.
			if (e.Button == MouseButtons.Right)
			{
				ContextMenuStrip conMenu;
				conMenu = new ContextMenuStrip();

                conMenu.Items.Add(Strings.SourceAdvancedSettings, null, menuItem_Click);
                ListViewItem item = listViewLocations.GetItemAt(e.X, e.Y);

                if (item != null)
                {
                    // The right-clicked tile's record becomes selectedSource even though the
                    // selection does not change. If no record text matches, the previous
                    // selectedSource decides which entries are added.
                    foreach (IndexableSourceRecord rec in records)
                    {
                        if (rec.ToString() == item.Text)
                        {
                            this.selectedSource = rec;
                        }
                    }

                    // An UnassignedDocuments record gets the export-all entry; any other record
                    // gets the settings, advanced-settings and export-source entries.
                    if (!(selectedSource is UnassignedDocuments))
                    {
                        
                        conMenu.Items.Add(Strings.SettingsTitle, null, menuItem_Click);
                        conMenu.Items.Add(Strings.SourceAdvancedSettings, null, menuItem_Click);
                        conMenu.Items.Add(Strings.ExportSource, null, menuItem_Click);
                    }
                    else if (selectedSource is UnassignedDocuments)
                    {
                        conMenu.Items.Add(Strings.ExportAll, null, menuItem_Click);
                    }

                    conMenu.Show(listViewLocations, e.X, e.Y);
                }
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
				// The option is passed on as the clicked menu item's text.
				optionSelectedHandler(this, new OptionsPanel.OptionSelectedEventArgs((sender as ToolStripMenuItem).Text));
			}
		}
        #endregion
        #region PrivateMethods
		/// <summary>
		/// A menu item is selected in the all sources item
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">EventArgs object</param>
		private void allItemControl_OptionSelected(object sender, OptionsPanel.OptionSelectedEventArgs e)
		{
			// Forwards the embedded control's event args unchanged, but with this control as
			// sender.
			if (optionSelectedHandler != null)
			{
				optionSelectedHandler(this, e);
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
            this.listViewLocations = new System.Windows.Forms.ListView();
            this.listPanel = new System.Windows.Forms.Panel();
            this.borderPanel = new System.Windows.Forms.Panel();
            this.indexedSourcesAllItemControl1 = new Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.IndexedSourcesAllItemControl();
            this.listPanel.SuspendLayout();
            this.borderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewLocations
            // 
            this.listViewLocations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewLocations.BackColor = System.Drawing.Color.White;
            this.listViewLocations.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewLocations.Cursor = System.Windows.Forms.Cursors.Default;
            this.listViewLocations.Location = new System.Drawing.Point(22, 52);
            this.listViewLocations.Name = "listViewLocations";
            this.listViewLocations.Size = new System.Drawing.Size(741, 388);
            this.listViewLocations.TabIndex = 0;
            this.listViewLocations.TileSize = new System.Drawing.Size(600, 100);
            this.listViewLocations.UseCompatibleStateImageBehavior = false;
            this.listViewLocations.View = System.Windows.Forms.View.Tile;
            this.listViewLocations.SelectedIndexChanged += new System.EventHandler(this.listViewLocations_SelectedIndexChanged);
            this.listViewLocations.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewLocations_MouseDown);
            // 
            // listPanel
            // 
            this.listPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listPanel.BackColor = System.Drawing.Color.White;
            this.listPanel.Controls.Add(this.listViewLocations);
            this.listPanel.Font = new System.Drawing.Font("Verdana", 8F);
            this.listPanel.Location = new System.Drawing.Point(3, 3);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(777, 458);
            this.listPanel.TabIndex = 1;
            // 
            // borderPanel
            // 
            this.borderPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.borderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(195)))), ((int)(((byte)(223)))));
            this.borderPanel.Controls.Add(this.listPanel);
            this.borderPanel.Location = new System.Drawing.Point(17, 57);
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Size = new System.Drawing.Size(784, 464);
            this.borderPanel.TabIndex = 2;
            // 
            // indexedSourcesAllItemControl1
            // 
            this.indexedSourcesAllItemControl1.BackColor = System.Drawing.Color.Transparent;
            this.indexedSourcesAllItemControl1.Location = new System.Drawing.Point(33, 10);
            this.indexedSourcesAllItemControl1.Margin = new System.Windows.Forms.Padding(0);
            this.indexedSourcesAllItemControl1.Name = "indexedSourcesAllItemControl1";
            this.indexedSourcesAllItemControl1.Size = new System.Drawing.Size(148, 99);
            this.indexedSourcesAllItemControl1.TabIndex = 1;
            // 
            // IndexedSourcesListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.indexedSourcesAllItemControl1);
            this.Controls.Add(this.borderPanel);
            this.Name = "IndexedSourcesListControl";
            this.Size = new System.Drawing.Size(818, 542);
            this.listPanel.ResumeLayout(false);
            this.borderPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        
        #region UserControlDesignerVariables
        /// <summary>
        /// Required designer variable.
        /// </summary>
		private IContainer components;
		private ListView listViewLocations;
		private System.Windows.Forms.Panel listPanel;
        private System.Windows.Forms.Panel borderPanel;
        /// <summary>
        /// The embedded control spans y 10 to 109 and so overlaps the bordered list starting at y
        /// 57. It is added to Controls before borderPanel, which puts it in front.
        /// </summary>
        private IndexedSourcesAllItemControl indexedSourcesAllItemControl1;
        #endregion

    }
}
