/*
 * Provides a page for managing security groups and assigning them to documents, built around a
 * grid editor and an assigner bar in its toolbar. The editor gets its rows from GetModel, which
 * wraps the model's security group records in attributeList and gives the same list to the
 * assigner's combo box. Edits to the list are written back to the model through
 * attributeList_ListChanged and OnGroupPropertyChanged. Assign, unassign and delete handlers
 * change documents or groups and then call model.ReopenIndex. Auto assign blocks tab changes until
 * its completion callback clears them, and isCancelled passes a rejected name edit on to
 * Deactivate so the page is not left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Utils;
using System.ComponentModel;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using System.Threading;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor;
using CategoryEditing;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups
{
    public class DocumentSecurityGroups : ContentControl
    {
        /// <summary>
        /// Created by GetModel; editor_UserDeletingRow reads it by grid row index, and the handlers
        /// below add to and remove from it.
        /// </summary>
        CustomBindingList<CategoryItem> attributeList;
        AttributeAssignerControl attributeAssignerControl;
        /// <summary>
        /// Group last looked up by editor_AttributeSelected; it can be null, and that is checked
        /// before it is selected in the assigner.
        /// </summary>
        SecurityGroupRecord email;
        /// <summary>
        /// Set when OnGroupPropertyChanged rejects an edit and cleared when an edit is accepted;
        /// Deactivate resets it first and reads it after both deactivations, so a rejection raised
        /// in between cancels leaving the page.
        /// </summary>
        bool isCancelled = false;

        public DocumentSecurityGroups()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The editor calls GetModel when it needs its rows and GetDataGridViewColumns when it
            // needs its columns.
            editor.ItemListProvider = new Editor.BindingListProvider(GetModel);
            editor.ColumnProvider = GetDataGridViewColumns;
            editor.AttributeSelected += new Editor.AttributeSelectedEventArgs(editor_AttributeSelected);
            editor.DeleteAttributeRequested += new EventHandler(editor_DeleteAttributeRequested);
            editor.UserDeletingRow += new DataGridViewRowCancelEventHandler(editor_UserDeletingRow);

            editor.HeaderText = Strings.TAB_DOCUMENT_SECURITY_GROUPS;
            editor.SideBarText = Strings.TAB_DOCUMENT_SECURITY_GROUPS;
            editor.SideImage = Zallavio.SearchEngine.Web.Properties.Resources.Permissions_Faded;

            attributeAssignerControl = new AttributeAssignerControl(Strings.ASSIGNER_ITEM);
            attributeAssignerControl.Dock = DockStyle.Bottom;
            attributeAssignerControl.AssignRequested += new EventHandler(attributeAssignerControl_AssignRequested);
            attributeAssignerControl.UnassignRequested += new EventHandler(attributeAssignerControl_UnassignRequested);
            attributeAssignerControl.AutoAssignRequested += new EventHandler(attributeAssignerControl_AutoAssignRequested);
            // The assigner is docked at the bottom of the editor's toolbar panel, not added to
            // this control.
            editor.ToolbarPanel.Controls.Add(attributeAssignerControl);
        }

        void attributeAssignerControl_AutoAssignRequested(object sender, EventArgs e)
        {
            // The assigner is disabled and tab changes are blocked on both this control and the
            // editor; OnFinishedAutoAssign undoes all of this once the model calls it back.
            editor.ShowLoading();
            HideAssignerBar();

            base.blockTabChange = true;
            editor.blockTabChange = true;

            // OnlyUnassigned is passed straight to the model, which decides which documents it
            // touches.
            model.AutoAssignSecurityGroups(attributeAssignerControl.OnlyUnassigned, new ThreadStart(OnFinishedAutoAssign));
        }

        private void ShowAssignerBar()
        {
            // When called from another thread, the call is repeated on the UI thread and this call
            // returns, so Enabled is only set on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowAssignerBar));
                return;
            }
            attributeAssignerControl.Enabled = true;
        }

        private void HideAssignerBar()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(HideAssignerBar));
                return;
            }
            attributeAssignerControl.Enabled = false;
        }

        void editor_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Only groups still used by documents ask for confirmation; an unused group gets no
            // prompt and the row deletion goes ahead without any change here.
            if (model.IsSecurityGroupUsed(attributeList[e.Row.Index].GetSecurityGroupRecord()))
            {
                if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(this, Strings.SECURITY_GROUP_DELETE_MESSAGE, 
                    Strings.SECURITY_GROUP_DELETE_MESSAGE_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    model.RemoveSecurityGroupFromDocuments(attributeList[e.Row.Index].GetSecurityGroupRecord());
                    model.ReopenIndex();
                }
                else
                {
                    // Answering No cancels the grid's row deletion, so the row and the group stay.
                    e.Cancel = true;
                }
            }
        }

        void editor_DeleteAttributeRequested(object sender, EventArgs e)
        {
            // Unlike the row-delete path, this handler removes the item itself; the group is
            // stripped from documents before it leaves attributeList.
            bool doDelete = false;
            if (model.IsSecurityGroupUsed(editor.SelectedAttribute.GetSecurityGroupRecord()))
            {
                if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(this, Strings.SECURITY_GROUP_DELETE_MESSAGE, 
                    Strings.SECURITY_GROUP_DELETE_MESSAGE_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    doDelete = true;
                    model.RemoveSecurityGroupFromDocuments(editor.SelectedAttribute.GetSecurityGroupRecord());
                }
            }
            else
                doDelete = true;

            if (doDelete)
            {
                // Removing from attributeList can raise ItemDeleted, where
                // attributeList_ListChanged removes a saved group from the model.
                attributeList.Remove(editor.SelectedAttribute);
                model.ReopenIndex();
            }
        }

        void attributeAssignerControl_UnassignRequested(object sender, EventArgs e)
        {
            // For each document path the editor returns, the assigner's selected group is removed
            // if present; each changed document is saved and the list repopulated, and the index
            // is reopened once after the loop.
            foreach (string url in editor.GetDocumentPaths())
            {
                Document doc = model.GetDocument(url);
                if (containsAttribute(doc.SecurityGroups, attributeAssignerControl.GetSelectedAttribute().GetSecurityGroupRecord()))
                {
                    doc.SecurityGroups.Remove(attributeAssignerControl.GetSelectedAttribute().GetSecurityGroupRecord());
                    model.UpdateDocumentSecurityGroups(doc);
                    editor.DocumentList.Populate(false, true);
                }
            }
            model.ReopenIndex();
        }

        void attributeAssignerControl_AssignRequested(object sender, EventArgs e)
        {
            foreach (string url in editor.GetDocumentPaths())
            {
                Document doc = model.GetDocument(url);
                // Documents that already hold the combo's group are skipped, so assigning twice
                // adds no duplicate.
                if (! containsAttribute(doc.SecurityGroups, this.attributeAssignerControl.GetComboSelectedAttribute().GetSecurityGroupRecord()))
                {
                    try 
                    {
                        doc.SecurityGroups.Add(this.attributeAssignerControl.GetComboSelectedAttribute().GetSecurityGroupRecord());
                        model.UpdateDocumentSecurityGroups(doc);
                        editor.DocumentList.Populate(false, true);
                    }
                    catch(CannotAddToListException) 
                    {
                        // The message is shown for each document whose add fails, and that
                        // document is not saved; the loop goes on with the next path.
                        MessageBox.Show(this, Strings.SECURITY_GROUP_INACTIVE_MESSAGE, Strings.SECURITY_GROUP_INACTIVE_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);   
                        //don't add
                    }
                }
                
            }
            model.ReopenIndex();
        }

        /// <summary>
        /// Linear search using Equals; an empty list returns false.
        /// </summary>
        bool containsAttribute(SecurityGroupRecordList attrs, SecurityGroupRecord category)
        {
            foreach (SecurityGroupRecord with1 in attrs)
            {
                if (with1.Equals(category))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A security group is selected, this method shows the documents that have this
        /// group and selects it in the assigner.
        /// </summary>
        void editor_AttributeSelected(object sender, string FullTagPath)
        {
            // The path is resolved to a group, and the document list is reset and filtered by it,
            // even before the null check below.
            email = model.GetSecurityGroup(FullTagPath);
            editor.DocumentList.Reset();
            editor.DocumentList.AddFilter(email); //need to add the attribute filter
            
            if (email != null)
            {
                attributeAssignerControl.SelectAttribute(new CategoryItem(email));
            }
        }

        private CustomBindingList<CategoryItem> GetModel()
        {
            // The records are sorted before being wrapped, so rows and combo entries follow the
            // list's sort order.
            SecurityGroupRecordList attrCats = model.GetSecurityGroupRecords();
            attrCats.Sort();
            this.attributeList = CategoryItem.CreateFromSecurityGroups(attrCats, this);
            attributeList.ListChanged += new ListChangedEventHandler(attributeList_ListChanged);
            attributeList.AllowNew = true;
            attributeList.AllowEdit = true;
            attributeList.AllowRemove = true;
            // The combo shows each item's Name property.
            attributeAssignerControl.attributeComboBox.ComboBox.DisplayMember = "Name";
            attributeAssignerControl.SetAttributes(attributeList);
            return attributeList;
        }

        private void attributeList_ListChanged(object sender, ListChangedEventArgs aa)
        {
            switch (aa.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // New rows get a PropertyChanged handler so that naming a new group reaches
                    // OnGroupPropertyChanged.
                    attributeList[aa.NewIndex].PropertyChanged += new PropertyChangedEventHandler(OnGroupPropertyChanged);
                    break;
                case ListChangedType.ItemDeleted:
                    // Deletions are acted on only when the args carry the deleted item and the
                    // editor is not loading data, so deletions during a reload do not remove
                    // groups from the model.
                    if (aa is ListChangedEventArgsItemDeleted<CategoryItem> && !editor.IsLoadingData)
                    {
                        // A negative ID marks a group that was never added to the model, so there
                        // is nothing to remove there.
                        if(((ListChangedEventArgsItemDeleted<CategoryItem>)aa).Item.GetSecurityGroupRecord().ID >= 0)                            
                            model.RemoveSecurityGroup(((ListChangedEventArgsItemDeleted<CategoryItem>)aa).Item.GetSecurityGroupRecord());
                        editor.DocumentList.Populate(false, true);
                    }
                    break;


            }
        }

        internal void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes raised while the editor loads data are ignored, so nothing is written back
            // during a reload.
            if (editor.IsLoadingData)
                return;
            CategoryItem changedAttributeCategory = sender as CategoryItem;
            //check name not blank
            if (!changedAttributeCategory.isActive && e.PropertyName == "Name")
            {
                if (changedAttributeCategory.Name == null || changedAttributeCategory.Name.Trim().Length == 0)
                {
                    MessageBox.Show(this, Strings.BLANK_SECURITY_GROUP_FULL_NAME_DIALOG_TEXT, Strings.BLANK_SECURITY_GROUP_FULL_NAME_DIALOG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ((CancellablePropertyChangedEventArgs)e).Cancelled = true;
                    isCancelled = true;
                    return;
                }
            }
            // The same blank-name rejection applies to every item, whatever its isActive value.
            if (e.PropertyName == "Name")
            {
                if (changedAttributeCategory.Name == null || changedAttributeCategory.Name.Trim().Length == 0)
                {
                    MessageBox.Show(this, Strings.BLANK_SECURITY_GROUP_FULL_NAME_DIALOG_TEXT, Strings.BLANK_SECURITY_GROUP_FULL_NAME_DIALOG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ((CancellablePropertyChangedEventArgs)e).Cancelled = true;
                    isCancelled = true;
                    return;
                }
            }
            // A name already used by another item is rejected in the same way; the comparison is
            // exact, so "Sales" and "sales" both pass.
            if (e.PropertyName == "Name" && CategoryNameExists(changedAttributeCategory))
            {
                MessageBox.Show(this, Strings.TAG_EXISTS_DIALOG_TEXT, Strings.TAG_EXISTS_DIALOG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ((CancellablePropertyChangedEventArgs)e).Cancelled = true;
                isCancelled = true;
                return;
            }

            // A negative ID means a new, unsaved group. It is added to the model only once it has
            // a non-blank name, then EndNew commits the new row and the group is selected so the
            // document list filters to it.
            if (changedAttributeCategory.GetSecurityGroupRecord().ID < 0)
            {
                if(changedAttributeCategory.Name != null && changedAttributeCategory.Name.Trim().Length > 0)
                {
                    model.AddSecurityGroup(changedAttributeCategory.GetSecurityGroupRecord());
                    attributeList.EndNew(attributeList.IndexOf(changedAttributeCategory));
                    // The group's Name is passed as the path that editor_AttributeSelected looks
                    // up.
                    editor_AttributeSelected(this, changedAttributeCategory.GetSecurityGroupRecord().Name);                    
                }
            }
            else if(changedAttributeCategory.GetSecurityGroupRecord().ID >= 0)
            {
                // A saved group is updated in the model and the document list repopulated so it
                // shows the change.
                model.UpdateSecurityGroup(changedAttributeCategory.GetSecurityGroupRecord());
                editor.DocumentList.Populate(false, false); 
            }
            isCancelled = false;
        }

        /// <summary>
        /// Checks if another security group with the same name already exists.
        /// </summary>
        /// <param name="changedAttributeCategory"></param>
        /// <returns></returns>
        private bool CategoryNameExists(CategoryItem changedAttributeCategory)
        {
            foreach (CategoryItem attCat in attributeList)
            {
                // String == is ordinal and case-sensitive; the reference check skips the item
                // being edited, so an item never matches itself.
                if (attCat.Name == changedAttributeCategory.Name &&
                    attCat != changedAttributeCategory)
                {
                    return true;
                }
            }
            return false;
        }

        private DataGridViewColumn[] GetDataGridViewColumns()
        {
            // Three columns: a fixed 30-pixel icon, Name bound at 200 pixels, and Root under the
            // column name "Tag" filling the remaining width.
            DataGridViewImageColumn imagecol = new DataGridViewImageColumn();
            imagecol.Image = Zallavio.SearchEngine.Web.Properties.Resources.Permissions_Small;
            imagecol.Width = 30;

            DataGridViewTextBoxColumn nameCol = new DataGridViewTextBoxColumn();
            nameCol.DataPropertyName = "Name";
            nameCol.HeaderText = Strings.SECURITY_GROUP_NAME_HEADER;
            nameCol.Name = "Name";
            nameCol.Width = 200; 

            DataGridViewTextBoxColumn rootCol = new DataGridViewTextBoxColumn();
            rootCol.DataPropertyName = "Root";
            rootCol.Name = "Tag";
            rootCol.HeaderText = Strings.SECURITY_GROUP_TAG_HEADER;    
            rootCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            return new DataGridViewColumn[] { imagecol,  nameCol, rootCol };
            
        }

        public override void Activate()
        {
            base.Activate();
            editor.Activate();
        }

        public override void Deactivate(ref bool cancel)
        {
            // Reset before deactivating so only a rejection raised during this call can cancel.
            isCancelled = false;
            base.Deactivate(ref cancel);
            editor.Deactivate(ref cancel);
            // A validation rejection turns into a cancel even if the base and the editor allowed
            // leaving.
            if (isCancelled)
                cancel = true;
        }

        public override void SetModel(IndexModel model)
        {
            // The editor gets the same model, so both work on one index.
            base.SetModel(model);
            editor.SetModel(model);
        }

        #region Designer code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base handles the rest.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editor = new Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor();
            this.SuspendLayout();
            // 
            // editor
            // 
            this.editor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.editor.BackColor = System.Drawing.Color.Transparent;
            this.editor.ColumnProvider = null;
            this.editor.Location = new System.Drawing.Point(0, 0);
            this.editor.Name = "editor";
            this.editor.Size = new System.Drawing.Size(1152, 783);
            this.editor.TabIndex = 0;
            // 
            // AttributeResultsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editor);
            this.Name = "AttributeResultsPanel";
            this.Size = new System.Drawing.Size(1152, 786);
            this.ResumeLayout(false);

        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Grid editor created in InitializeComponent; it holds the group rows, the document list
        /// and the toolbar that carries the assigner.
        /// </summary>
        private Editor editor;
        #endregion

        private void OnFinishedAutoAssign()
        {
            // Both tab-change blocks set in attributeAssignerControl_AutoAssignRequested are
            // cleared here before the UI is restored.
            base.blockTabChange = false;
            editor.blockTabChange = false;
            editor.HideLoading();
            // ShowAssignerBar moves to the UI thread itself when needed.
            ShowAssignerBar();
            editor.DocumentList.Populate(false, true);
            model.ReopenIndex();
            // The finished dialog is shown through Invoke so it runs on the UI thread.
            this.Invoke(new MethodInvoker(showFinishedDialog));    
    
        }

        private void showFinishedDialog()
        {
            // Shown with this control as owner and only a text, so it gets the default caption and
            // an OK button.
            MessageBox.Show(this, Strings.AUTO_ASSIGN_FINISHED);
        }
    }
}
