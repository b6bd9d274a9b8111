/*
 * Shows category items in a grid above a document list and turns grid gestures into events for the
 * owning code. The owner supplies columns through ColumnProvider and rows through
 * ItemListProvider; RefreshView adds the columns once, then RefreshControls binds the provided
 * list and resets the document list. The context menu and the Delete key both take
 * SelectedAttribute from the bound list and raise DeleteAttributeRequested, so the owner removes
 * the item and the grid then moves its current cell to a nearby row. Row 0 is kept from user
 * deletion, and the name cell of row 0 from editing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;
using System.ComponentModel;
using System.Resources;
using CategoryEditing;

namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    public partial class Editor : Zallavio.SearchEngine.Web.Design.IMT2.Content.ContentControl
    {
        /// <summary>
        /// Handler type for AttributeSelected; it receives the sender and the text of cell 1 of the
        /// selected row.
        /// </summary>
        public delegate void AttributeSelectedEventArgs(object s, string selectedItemName);

        public delegate DataGridViewColumn[] ColumnProviderDelegate();

        /// <summary>
        /// Called by RefreshControls on each refresh that rebinds rows; whatever list it returns
        /// becomes the grid's data source and _attributeEditorRows.
        /// </summary>
        internal delegate BindingList<CategoryItem> BindingListProvider();

        BindingListProvider _getAttributeEditorRowsDelegate;

        /// <summary>
        /// Backs the AttributeSelected event; it is null while no handler is attached, so callers
        /// check it first.
        /// </summary>
        AttributeSelectedEventArgs _attributeSelectedEventHandlers;

        private DocumentList _documentList;

        private Label labelHeader;


        private DataGridView dataGridViewAttributes;
    
        private ContextMenuStrip contextMenuStripAttributeRow;
        private ToolStripMenuItem deleteAttributeMenuItem;
        internal Panel ToolbarPanel;
        /// <summary>
        /// Item the delete command acts on, set from the bound list by the context menu opening or
        /// the Delete key and read by toolStripMenuItem1_Click.
        /// </summary>
        internal CategoryItem SelectedAttribute;
        private PictureBox pictureBoxSideBar;
        private Label labelSideBarText;
        private GroupBox groupBoxSideBarText;

        /// <summary>
        /// True only while BindItems assigns the data source, so code that checks it from events
        /// raised by that assignment can tell a load from a user edit.
        /// </summary>
        internal bool IsLoadingData;

        public event AttributeSelectedEventArgs AttributeSelected
        {
            add { _attributeSelectedEventHandlers += value; }
            remove { _attributeSelectedEventHandlers -= value; }
        }

        internal BindingListProvider ItemListProvider
        {
            get { return _getAttributeEditorRowsDelegate; }
            set { _getAttributeEditorRowsDelegate = value; }
        }

        /// <summary>
        /// Must be set before the first RefreshView, which calls it without a null check, and only
        /// while the grid has no columns.
        /// </summary>
        public ColumnProviderDelegate ColumnProvider { get; set; }

        public Editor()
        {
            InitializeComponent();
            this.splitContainer1.Dock = DockStyle.Fill;           
            // Without this, binding a CategoryItem list would add a column per public property;
            // here the columns come only from ColumnProvider.
            this.dataGridViewAttributes.AutoGenerateColumns = false;       
        }

        public override void Deactivate(ref bool cancel)
        {
            // Commits a pending cell edit to the bound item before deactivation, so a value typed
            // but not yet committed is kept.
            this.dataGridViewAttributes.EndEdit(); 
            base.Deactivate(ref cancel);
        }

        ///<summary>
        /// Gets the document list.
        ///</summary>
        public DocumentList DocumentList { get { return _documentList; } }

        /// <summary>
        /// Grid row indexes are used directly as indexes into this list, by the context menu, the
        /// Delete key and row validation.
        /// </summary>
        private BindingList<CategoryItem> _attributeEditorRows;

        ///<summary>
        /// Sets the source of the attributes.
        ///</summary>
        internal void BindItems(BindingList<CategoryItem> attributeEditorRows)
        {
            IsLoadingData = true;
            _attributeEditorRows = attributeEditorRows;
            this.dataGridViewAttributes.DataSource = attributeEditorRows;
            IsLoadingData = false;
        }

        public override void Activate()
        {
            base.Activate();
        }

        protected override bool ControlNeedsToUpdateSelf()
        {
            // The control asks for its own update only when the document list reports itself
            // dirty.
            return _documentList.DocumentListIsDirty;
        }

        protected override void RefreshView()
        {
            // Columns are added on the first refresh only; later refreshes keep them and just
            // rebind rows.
            if (this.dataGridViewAttributes.Columns.Count == 0)
            {
                this.dataGridViewAttributes.Columns.AddRange(this.ColumnProvider());
            }
            RefreshControls(true, true, false);
        }

        private void RefreshControls(bool redisplayAttributes, bool redisplayTest, bool retest)
        {
            // With no model set, nothing is rebound and the document list is left as it was.
            if (this.model != null)
            {
                this._documentList.Enabled = true;

                //rebuild tag rows if requested by flag
                if (redisplayAttributes)
                {
                    BindingList<CategoryItem> tagRows = _getAttributeEditorRowsDelegate();
                    BindItems(tagRows);
                }

                if (redisplayTest)
                    _documentList.Reset();
            }
        }

        public override void SetModel(IndexModel model)
        {
            base.SetModel(model);
            _documentList.SetModel(model);
        }

        
        private void dataGridViewAttributes_SelectionChanged(object sender, EventArgs e)
        {
            // Fires only while the control is active and one non-new row with a value in cell 1 is
            // selected; with MultiSelect off, at most one row is ever selected.
            if (this.IsActive && dataGridViewAttributes.SelectedRows.Count == 1 && !dataGridViewAttributes.SelectedRows[0].IsNewRow && dataGridViewAttributes.SelectedRows[0].Cells[1].Value != null)
            {
                string selectedItemName = dataGridViewAttributes.SelectedRows[0].Cells[1].Value.ToString();
                if (_attributeSelectedEventHandlers != null)
                {
                    _attributeSelectedEventHandlers(this, selectedItemName);
                }
            }
        }

        private void contextMenuStripAttributeRow_Opening(object sender, CancelEventArgs e)
        {
            // Enabled only with one selected row and the pointer over a real row above index 0;
            // header cells report RowIndex -1, so they fail the test as well.
            contextMenuStripAttributeRow.Items[0].Enabled = dataGridViewAttributes.SelectedRows.Count == 1 
                && _mouseOverEventArgs!=null && _mouseOverEventArgs.RowIndex>0 
                && !dataGridViewAttributes.Rows[_mouseOverEventArgs.RowIndex].IsNewRow;
            // The 'owning' rows should be pulled through from the binding list (source of datagridview),
            // and not from the DataGridViewRows (displayed in the DataGridView) as we want to use information
            // in the backbind's private properties, not just what is mapped to the display of the cell.
            if (contextMenuStripAttributeRow.Items[0].Enabled)
            {
                SelectedAttribute = _attributeEditorRows[_mouseOverEventArgs.RowIndex];
            }
        }

        private void dataGridViewAttributes_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Remembers the cell under the pointer so the menu can act on the row that was
            // right-clicked rather than only the selected one.
            _mouseOverEventArgs = e;
        }

        private void dataGridViewAttributes_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Opening the menu while the pointer is over no cell leaves the delete item disabled.
            _mouseOverEventArgs = null;
        }

        public event EventHandler DeleteAttributeRequested;

        /// <summary>
        /// Commits any edit, notes the item's index, clears the current cell, lets the owner remove
        /// the item, then puts the current cell on the name cell at the same index or on the last
        /// row. Example: three items, deleting index 2 leaves Count 2, so Math.Min(2, 1) selects
        /// row 1.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (SelectedAttribute != null && DeleteAttributeRequested!=null)
            {
                this.dataGridViewAttributes.EndEdit();
                // No current cell while the item goes: Mono's grid would move it off a deleted last row into the new row.
                int row = _attributeEditorRows.IndexOf(SelectedAttribute);
                this.dataGridViewAttributes.CurrentCell = null;
                DeleteAttributeRequested(this, EventArgs.Empty);
                this.dataGridViewAttributes.CurrentCell = this.dataGridViewAttributes.Rows[Math.Min(row, _attributeEditorRows.Count - 1)].Cells[ATTR_NAME];
            }
        }

        /// <summary>
        /// Returns the ids the document list reports as selected.
        /// </summary>
        internal List<string> GetDocumentPaths()
        {
            return _documentList.GetSelectedDocumentIds();
        }

        private void dataGridViewAttributes_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Prevent editing of first two (non-deletable) cells in this row
            if (e.RowIndex == 0 && dataGridViewAttributes.Columns[e.ColumnIndex].Name==ATTR_NAME)
            {
                e.Cancel = true;
            }
        }

        private void dataGridViewAttributes_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Every row shows the column's single image in place of its bound value; column 0 from
            // ColumnProvider is taken to be a DataGridViewImageColumn, and `as` yields null
            // otherwise.
            if (e.ColumnIndex == 0)
            {
                e.Value = (dataGridViewAttributes.Columns[0] as DataGridViewImageColumn).Image;
            }
        }

        public event DataGridViewRowCancelEventHandler UserDeletingRow;

        private void dataGridViewAttributes_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Row 0 is never deleted by the user; other rows go to UserDeletingRow subscribers
            // with the same arguments, so a subscriber can still set Cancel.
            if (e.Row.Index == 0)
            {
                e.Cancel = true;
            }
            else if (UserDeletingRow != null)
            {
                UserDeletingRow(this, e);
            }
        }

        // The Delete key takes the path of the "Delete attribute" item, which asks first: Mono's grid deletes without raising UserDeletingRow.
        private void dataGridViewAttributes_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the same row rules as the context menu; Handled stops the grid's own deletion
            // so only the owner's path runs.
            if (e.KeyCode == Keys.Delete && dataGridViewAttributes.SelectedRows.Count == 1 && dataGridViewAttributes.SelectedRows[0].Index > 0 && !dataGridViewAttributes.SelectedRows[0].IsNewRow)
            {
                SelectedAttribute = _attributeEditorRows[dataGridViewAttributes.SelectedRows[0].Index];
                toolStripMenuItem1_Click(sender, e);
                e.Handled = true;
            }
        }

        // Only Mono's grid raises this, when it drops an untouched new row; once it has left that row its rows are astray, so they are built again from the list.
        private void dataGridViewAttributes_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Deferred so the grid finishes dropping the row and settles its current cell first;
            // the rebuild runs only when that cell is on a real row.
            BeginInvoke(new MethodInvoker(delegate
            {
                if (dataGridViewAttributes.CurrentCell != null && dataGridViewAttributes.CurrentCell.RowIndex != dataGridViewAttributes.NewRowIndex)
                    _attributeEditorRows.ResetBindings();
            }));
        }

        private void dataGridViewAttributes_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // A name of only spaces removes the item; a null name, as on an untouched new row, is
            // left alone.
            string item_name = dataGridViewAttributes.Rows[e.RowIndex].Cells[ATTR_NAME].Value as string;

            if (item_name != null && item_name.Trim().Length == 0)
            {
                dataGridViewAttributes.EndEdit();
                // The new row's index equals Count and has no item in the list. Example: with 4
                // items the new row is index 4, and 4 < 4 is false.
                if (e.RowIndex < _attributeEditorRows.Count)
                {
                    _attributeEditorRows.RemoveAt(e.RowIndex);
                }
            }
        }

        private void dataGridViewAttributes_RowValidated(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void dataGridViewAttributes_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Remove any error icon that might have been there...
            this.dataGridViewAttributes.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        private void dataGridViewAttributes_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Last cell entered by the pointer; null after CellMouseLeave.
        /// </summary>
        private DataGridViewCellEventArgs _mouseOverEventArgs;
        public Image SideImage
        {
            get { return pictureBoxSideBar.Image; }
            set { pictureBoxSideBar.Image = value; }
        }

        public string SideBarText
        {
            get { return labelSideBarText.Text; }
            set { labelSideBarText.Text = value; }
        }

        public string HeaderText
        {
            get { return labelHeader.Text; }
            set { labelHeader.Text = value; }
        }

        internal void ShowLoading()
        {
            // Drives the overlay that starts hidden over the grid.
            _loadingControl.ShowAfterDelay();
        }

        internal void HideLoading()
        {
            _loadingControl.HideLoading();
        }
    }
}
