/*
 * Manages the location categories of an index on a WinForms content page. It fills a shared
 * attribute editor with location rows, with the default location first, and turns grid edits,
 * deletions and assigner-toolbar requests into calls on the index model, usually followed by
 * ReopenIndex. New or renamed rows are checked in OnItemPropertyChanged before being added or
 * updated in the model. Deleting a location still used by documents asks for confirmation and
 * calls ReassignLocation first. Auto-assign runs through a callback and blocks tab changes until
 * OnAutoAssignFinished. _ExitCalled carries a failed validation into Deactivate so that leaving
 * the page is cancelled.
 */
using CategoryEditing;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations
{
    public class Locations : ContentControl
    {
        /// <summary>
        /// Rebuilt by BindLocations each time the editor asks for its items; UserDeletingRow
        /// indexes it by grid row index, so row order is assumed to match list order.
        /// </summary>
        CustomBindingList<CategoryItem> locationList;
        AttributeAssignerControl assignerControl;
        /// <summary>
        /// Set from the name chosen in the editor; null when the model finds no category with that
        /// name.
        /// </summary>
        Zallavio.SearchEngine.DataAccess.LocationCategoryRecord selectedLocation;
        /// <summary>
        /// Becomes true when a property-change validation cancels an edit and false after a change
        /// passes; Deactivate reads it to refuse leaving the page.
        /// </summary>
        private bool _ExitCalled;

        public Locations()
        {
            InitializeComponent();
            locationsEditor.HeaderText = "Manage Locations";
            locationsEditor.SideBarText = "Manage locations";
            locationsEditor.SideImage = Zallavio.SearchEngine.Web.Properties.Resources.Locations_Main;
            locationsEditor.ItemListProvider = BindLocations;
            locationsEditor.ColumnProvider = LocationsColumns;
            locationsEditor.AttributeSelected += LocationsEditor_DocumentTypeSelected;
            locationsEditor.DeleteAttributeRequested += LocationsEditor_DeleteDocumentTypeRequested;
            locationsEditor.UserDeletingRow += LocationsEditor_UserDeletingRow;

            // The assigner is built around the default location's name, taken from a freshly
            // created default record.
            assignerControl = new AttributeAssignerControl(LocationCategoryRecord.CreateDefaultLocationCategoryRecord().Name);
            assignerControl.Dock = DockStyle.Fill;
            assignerControl.AssignRequested += assignerControl_AssignRequested;
            assignerControl.UnassignRequested += assignerControl_UnassignRequested;
            assignerControl.AutoAssignRequested += assignerControl_AutoAssignRequested;
            locationsEditor.ToolbarPanel.Controls.Add(assignerControl);
        }

        /// <summary>
        /// Shows the loading state, disables the assigner and blocks tab changes on both this page
        /// and the editor; the model calls OnAutoAssignFinished afterwards, which undoes all of
        /// these.
        /// </summary>
        void assignerControl_AutoAssignRequested(object sender, EventArgs e)
        {
            locationsEditor.ShowLoading();
            DisableAutoAssign();
            blockTabChange = true;
            locationsEditor.blockTabChange = true;
            model.AutoAssignLocations(assignerControl.OnlyUnassigned, OnAutoAssignFinished);
        }
        private void EnableAutoAssign()
        {
            // Can be reached from OnAutoAssignFinished, so when called off the UI thread it
            // re-invokes itself there and returns.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(EnableAutoAssign));
                return;
            }
            assignerControl.Enabled = true;
        }
        private void DisableAutoAssign()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DisableAutoAssign));
                return;
            }
            assignerControl.Enabled = false;
        }

        void LocationsEditor_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Only locations that documents still use trigger the prompt; an unused location is
            // deleted by the grid without asking. Choosing Cancel sets e.Cancel, which keeps the
            // row.
            if (model.IsLocationUsed(locationList[e.Row.Index].GetLocationCategoryRecord()))
            {
                DialogResult answer = MessageBox.Show(this, "This location is used in some documents. If you delete it, they will be approved for indexing. Are you sure you want to do this?", "Locations", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.OK)
                {
                    model.ReassignLocation(locationList[e.Row.Index].GetLocationCategoryRecord());
                    model.ReopenIndex();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Toolbar delete path: the location is removed from locationList only when it is unused or
        /// the user confirms. The removal then raises ItemDeleted in ListChanged, which deletes it
        /// from the model.
        /// </summary>
        void LocationsEditor_DeleteDocumentTypeRequested(object sender, EventArgs e)
        {
            bool canDelete = false;
            //do a pre-check if any are assigned
            if (model.IsLocationUsed(locationsEditor.SelectedAttribute.GetLocationCategoryRecord()))
            {
                DialogResult answer = MessageBox.Show(this, "Some Documents have this location assigned. If you delete it, they will be approved for indexing. Are you sure you want to delete this location?", "Locations", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.OK)
                {
                    canDelete = true;
                    model.ReassignLocation(locationsEditor.SelectedAttribute.GetLocationCategoryRecord());                   
                }
            }
            else
            {
                canDelete = true;
            }
            if (canDelete)
            {
                locationList.Remove(locationsEditor.SelectedAttribute);
                model.ReopenIndex();
            }
          
        }

        void assignerControl_UnassignRequested(object sender, EventArgs e)
        {           
            // Only documents whose location name equals the assigner's selected location are
            // reset, each to a new default record, and the document list is refreshed after every
            // update.
            foreach (string path in locationsEditor.GetDocumentPaths())
            {
                Zallavio.SearchEngine.Documents.Document document = model.GetDocument(path);
                if (document.LocationCategory.Name == assignerControl.GetSelectedAttribute().GetLocationCategoryRecord().Name)
                {
                    document.LocationCategory = Zallavio.SearchEngine.DataAccess.LocationCategoryRecord.CreateDefaultLocationCategoryRecord();
                    model.UpdateDocumentCategory(document);
                    locationsEditor.DocumentList.RefreshList(false, true);
                }
            }
            model.ReopenIndex();
        }

        void assignerControl_AssignRequested(object sender, EventArgs e)
        {           
            foreach (string path in locationsEditor.GetDocumentPaths())
            {
                Zallavio.SearchEngine.Documents.Document document = model.GetDocument(path);
                // Uses the combo box selection rather than the selected attribute, and skips
                // documents whose category already equals it.
                if (!document.LocationCategory.Equals(assignerControl.GetComboSelectedAttribute().GetLocationCategoryRecord()))
                {
                    document.LocationCategory = assignerControl.GetComboSelectedAttribute().GetLocationCategoryRecord();
                    model.UpdateDocumentCategory(document);
                    locationsEditor.DocumentList.RefreshList(false, true);
                }
            }
            model.ReopenIndex();
        }

        void LocationsEditor_DocumentTypeSelected(object sender, string e)
        {
            // e is the location name; the document list is filtered even when the lookup returns
            // null, but the assigner is only synced when a category was found.
            selectedLocation = model.GetLocationCategory(e);
            locationsEditor.DocumentList.Reset();
            locationsEditor.DocumentList.FilterByLocation(selectedLocation);
            if (selectedLocation != null)
                assignerControl.SelectAttribute(new CategoryItem(selectedLocation));
        }

        private Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.CustomBindingList<CategoryItem> BindLocations()
        {
            Zallavio.SearchEngine.DataAccess.LocationCategoryRecord[] categories = model.GetLocationCategories();
            string defaultName = LocationCategoryRecord.CreateDefaultLocationCategoryRecord().Name;
            // The default name sorts before everything else and the remaining names compare with
            // string.CompareTo; for example [W, D, E] with D the default becomes D, E, W.
            Array.Sort(categories,
            delegate(LocationCategoryRecord a, LocationCategoryRecord b)
            {
                if (a.Name == defaultName && b.Name != defaultName) return -1;
                else if (b.Name == defaultName && a.Name != defaultName) return 1;
                return a.Name.CompareTo(b.Name);
            });

            // A new list and a new ListChanged subscription are created on each call; the Allow
            // flags let the grid add, edit and remove rows.
            locationList = CategoryItem.CreateFromLocationCategories(categories, this);
            locationList.ListChanged += new ListChangedEventHandler(ListChanged);
            locationList.AllowNew = true;
            locationList.AllowEdit = true;
            locationList.AllowRemove = true;
            // The combo box shows each item's Name property.
            assignerControl.attributeComboBox.ComboBox.DisplayMember = "Name";
            assignerControl.SetAttributes(locationList);
            return locationList;
        }

        void ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // Rows added after binding get the validation handler so their first Name
                    // entry is checked and saved.
                    locationList[e.NewIndex].PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
                    break;
                case ListChangedType.ItemDeleted:
                    // Only the custom deleted-event args carry the removed item; deletions during
                    // editor loading are ignored.
                    if (e is ListChangedEventArgsItemDeleted<CategoryItem> && !locationsEditor.IsLoadingData)
                    {
                        // A negative ID marks an item that was never added to the model, so only
                        // stored locations are removed there.
                        if ((e as ListChangedEventArgsItemDeleted<CategoryItem>).Item.GetLocationCategoryRecord().ID >= 0)
                            model.RemoveLocation((e as ListChangedEventArgsItemDeleted<CategoryItem>).Item.GetLocationCategoryRecord().Name);
                        locationsEditor.DocumentList.RefreshList(false, true);
                    }

                    break;
                default:
                    break;
            }
        }

        internal void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes raised while the editor loads data are not validation or save
            // requests.
            if (locationsEditor.IsLoadingData) return;

            CategoryItem item = sender as CategoryItem;
            // A blank Name is rejected only for items whose isActive is false, while a Root change
            // always requires a non-blank name; each rejection cancels the change through the
            // cancellable args.
            if (!item.isActive && e.PropertyName == "Name")
            {
                if (item.Name == null || item.Name.Trim().Length == 0)
                {
                    DisplayEmptyNameError();
                    (e as CancellablePropertyChangedEventArgs).Cancelled = true;
                    _ExitCalled = true;
                    return;
                }
            }
            if (e.PropertyName == "Root")
            {
                if (item.Name == null || item.Name.Trim().Length == 0)
                {
                    DisplayEmptyNameError();
                    (e as CancellablePropertyChangedEventArgs).Cancelled = true;
                    _ExitCalled = true;
                    return;
                }
            }

            // Duplicate names are found by exact, case-sensitive comparison against every other
            // item.
            if (e.PropertyName == "Name" && LocationNameExists(item))
            {
                MessageBox.Show(this, "A location with this name already exists.", "Location Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                (e as CancellablePropertyChangedEventArgs).Cancelled = true;
                _ExitCalled = true;
                return;
            }

            // A negative ID means the row is new: it is added to the model only once it has a
            // non-blank name, EndNew commits the pending row, and reselecting it by name reloads
            // its documents.
            if (item.GetLocationCategoryRecord().ID < 0)
            {
                if (item.Name != null && item.Name.Trim().Length > 0)
                {
                    model.AddLocation(item.GetLocationCategoryRecord());
                    locationList.EndNew(locationList.IndexOf(item));
                    //do a full reload:
                    LocationsEditor_DocumentTypeSelected(this, item.GetLocationCategoryRecord().Name);
                }
            }
            else if (item.GetLocationCategoryRecord().ID >= 0)
            {
                // Existing locations are saved in place and the document list is refreshed.
                model.UpdateLocationCategory(item.GetLocationCategoryRecord());
                locationsEditor.DocumentList.RefreshList(false, false);
            }
            // Reached only when no check above cancelled the change.
            _ExitCalled = false;
        }

        private void DisplayEmptyNameError()
        {
            MessageBox.Show(this, "Please enter a name for the location.", "Location Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Uses reference inequality so an item does not match itself; linear scan over
        /// locationList.
        /// </summary>
        private bool LocationNameExists(CategoryItem value)
        {
            foreach (CategoryItem item in locationList)
                if (item.Name == value.Name && item != value)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns three columns: an icon, the editable Name column, and the Root property shown
        /// under the header "Include", which fills the remaining width.
        /// </summary>
        private System.Windows.Forms.DataGridViewColumn[] LocationsColumns()
        {
            DataGridViewImageColumn dataGridViewImageColumn2 = new DataGridViewImageColumn();
            dataGridViewImageColumn2.Image = Zallavio.SearchEngine.Web.Properties.Resources.Locations_Small;
            dataGridViewImageColumn2.Width = 30;

            DataGridViewTextBoxColumn dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            dataGridViewTextBoxColumn1.HeaderText = "Location";
            dataGridViewTextBoxColumn1.Name = "Name";
            dataGridViewTextBoxColumn1.Width = 200;

            DataGridViewTextBoxColumn enabledColumn = new DataGridViewTextBoxColumn();
            enabledColumn.DataPropertyName = "Root";
            enabledColumn.Name = "EnabledDataGridViewTextBoxColumn";
            enabledColumn.HeaderText = "Include";
            enabledColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            return new DataGridViewColumn[] {
                dataGridViewImageColumn2,
                dataGridViewTextBoxColumn1,
                enabledColumn
            };
        }

        public override void Activate()
        {
            base.Activate();
            locationsEditor.Activate();
        }
       
        /// <summary>
        /// The flag is cleared first so only a failure during this deactivation counts. If the base
        /// cancels, the editor is not deactivated; otherwise any validation failure raised while
        /// the editor deactivates turns into a cancel.
        /// </summary>
        public override void Deactivate(ref bool cancel)
        {
            _ExitCalled = false;
            base.Deactivate(ref cancel);
            if (cancel)
                return;

            locationsEditor.Deactivate(ref cancel);
            
            if (_ExitCalled)
                cancel = true;
        }
        /// <summary>
        /// The editor gets the same model so its document list and this page read the same index.
        /// </summary>
        public override void SetModel(IndexModel model)
        {
            base.SetModel(model);
            locationsEditor.SetModel(model);
        }
      
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.locationsEditor = new Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor();
            this.SuspendLayout();
            //
            // locationsEditor
            //
            this.locationsEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.locationsEditor.BackColor = System.Drawing.Color.Transparent;
            this.locationsEditor.ColumnProvider = null;
            this.locationsEditor.Location = new System.Drawing.Point(0, 0);
            this.locationsEditor.Name = "locationsEditor";
            this.locationsEditor.Size = new System.Drawing.Size(1152, 783);
            this.locationsEditor.TabIndex = 0;
            //
            // LocationsContent
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.locationsEditor);
            this.Name = "LocationsContent";
            this.Size = new System.Drawing.Size(1152, 786);
            this.ResumeLayout(false);
        }

        #endregion

        private Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor locationsEditor;
        private IContainer components;

        /// <summary>
        /// Callback for AutoAssignLocations. It restores tab changes and the assigner, refreshes
        /// documents, reopens the index, and shows the finished message through Invoke on the UI
        /// thread.
        /// </summary>
        private void OnAutoAssignFinished()
        {
            blockTabChange = false;
            locationsEditor.blockTabChange = false;
            locationsEditor.HideLoading();
            EnableAutoAssign();
            locationsEditor.DocumentList.RefreshList(false, true);
            model.ReopenIndex();
            Invoke(new MethodInvoker(ShowFinishedMessage));
        }

        void ShowFinishedMessage()
        {
            MessageBox.Show(this, "Finished applying locations to documents");
        }
    }
}
