using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;
using System.Drawing;
using CategoryEditing;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.DataAccess;
using System.Threading;
using Exception = System.Exception;
using ThreadStart = System.Threading.ThreadStart;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents
{
	/// <summary>
	/// Editor for Contents.
	/// </summary>
	public class ContentsEditor : ContentControl
	{
		#region Variables and Properties

			/// <summary>
			/// Null until Categories_Init runs. The grid and assigner handlers index into it, so
			/// they must not fire before the editor has loaded its item list.
			/// </summary>
			private CustomBindingList<CategoryItem> Categories = null;
			private Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor.AttributeAssignerControl AttributeAssigner;
			/// <summary>
			/// Set by AttributeEditor_AttributeSelected, and null when the selected id matches no
			/// content category in the model.
			/// </summary>
			private ContentCategoryRecord CurrentlySelectedCategory = null;
			/// <summary>
			/// Set when a name edit is rejected and cleared after an accepted one. Deactivate reads
			/// it to keep the user on this tab.
			/// </summary>
			private bool ValidationCancelled = false;

		#endregion

		#region Constructor and Controls
		
		private System.ComponentModel.IContainer components;
        private Editor AttributeEditorControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public ContentsEditor()
		{
			// Must run first, because AttributeEditorControl is only created inside
			// InitializeComponent.
			InitializeComponent();
			AttributeEditorControl.HeaderText = "Contents" ;
			AttributeEditorControl.SideBarText = "This part of the Index Assembler allows you to define content categories, which help the user to organize the site into sections, and also enables you to define splitter rules which will be applied to documents that match the specified content categories.";
			AttributeEditorControl.SideImage = Properties.Resources.Contents_Main;

			//Set the method for filling the grid
			AttributeEditorControl.ItemListProvider = new Editor.BindingListProvider(Categories_Init);

			//Pass the method for the grid columns
			AttributeEditorControl.ColumnProvider = new Editor.ColumnProviderDelegate(this.Categories_ColumnProvider);

			//Set the method that handles the selecting of attributes
			AttributeEditorControl.AttributeSelected += new Editor.AttributeSelectedEventArgs(AttributeEditor_AttributeSelected);

			//Have the delete method called when the user clicks the delete button
			AttributeEditorControl.DeleteAttributeRequested += new EventHandler(Attribute_Delete);

			//Have the row deleting method called when the user deletes a row
			AttributeEditorControl.UserDeletingRow += new DataGridViewRowCancelEventHandler(AttributeEditor_UserDeletingRow);

			//Add the Attribute Assigner
			AttributeAssigner = new Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor.AttributeAssignerControl(ContentCategoryRecord.CreateDefaultContentCategoryRecord().Name);
			AttributeAssigner.Dock = DockStyle.Fill;
			AttributeAssigner.AssignRequested += new EventHandler(Assign);
			AttributeAssigner.UnassignRequested +=new EventHandler(Unassign);
			AttributeAssigner.AutoAssignRequested += new EventHandler(AutoAssign);
			AttributeEditorControl.ToolbarPanel.Controls.Add(AttributeAssigner);
		}

		/// <summary>
		/// The prompt appears only for categories assigned to documents. Cancelling keeps the row.
		/// On OK the documents are detached first, and the category itself is removed from the
		/// model later by the ItemDeleted branch of Categories_ListChanged.
		/// </summary>
		private void AttributeEditor_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			if (model.IsContentUsed(Categories[e.Row.Index].GetContentCategoryRecord()))
			{
				if (MessageBox.Show(this,"This category cannot be deleted while it is assigned to web pages. Would you like to remove it from web pages and continue with deletion?", "Unassign Category", MessageBoxButtons.OKCancel,MessageBoxIcon.Question) == DialogResult.OK)
				{
					model.RemoveContentCategoryFromDocuments(Categories[e.Row.Index].GetContentCategoryRecord());
					model.ReopenIndex();
				}
				else e.Cancel = true;
			}
		}
	
		#region Attribute Assigner
		/// <summary>
		/// This is the same rule for the toolbar delete button. Removing the item from Categories
		/// raises ItemDeleted, which calls model.RemoveContent, so no model call is needed here.
		/// </summary>
		void Attribute_Delete(object sender, EventArgs e)
		{
			bool delete = false;
			if (!model.IsContentUsed(AttributeEditorControl.SelectedAttribute.GetContentCategoryRecord())) 
				delete = true;
			else if (MessageBox.Show(this,"This category cannot be deleted while it is assigned to web pages. Would you like to remove it from web pages and continue with deletion?", "Unassign Category", MessageBoxButtons.OKCancel,MessageBoxIcon.Question) == DialogResult.OK)
			{
				delete = true;
				model.RemoveContentCategoryFromDocuments(AttributeEditorControl.SelectedAttribute.GetContentCategoryRecord());
				model.ReopenIndex();
			}
			if (delete) {
				Categories.Remove(AttributeEditorControl.SelectedAttribute);
			}
		}
		/// <summary>
		/// The document list is refreshed after each changed document, but the index is reopened
		/// only once, after the whole loop.
		/// </summary>
		void Unassign(object sender, EventArgs e)
		{
			foreach(string doc in AttributeEditorControl.GetDocumentPaths())
			{
				Zallavio.SearchEngine.Documents.Document thisDoc = model.GetDocument(doc);
				if (DocumentHasCategory(thisDoc.ContentCategories, AttributeAssigner.GetSelectedAttribute().GetContentCategoryRecord()))
				{
					thisDoc.ContentCategories.Remove(CurrentlySelectedCategory);
					model.UpdateDocumentCategory(thisDoc);
					AttributeEditorControl.DocumentList.Populate(false,true);
				}
			}
			model.ReopenIndex();
		}

		/// <summary>
		/// Linear search using Equals, so it returns false for an empty list.
		/// </summary>
		private bool DocumentHasCategory(ArrayList categories, ContentCategoryRecord cat)
		{
			foreach(ContentCategoryRecord thisCat in categories)
				if(thisCat.Equals(cat)) return true;
			return false;
		}

		/// <summary>
		/// Documents that already carry the category are skipped, so assigning twice never adds a
		/// duplicate entry.
		/// </summary>
		void Assign(object sender, EventArgs e)
		{
			foreach(string doc in AttributeEditorControl.GetDocumentPaths())
			{
				Zallavio.SearchEngine.Documents.Document thisDoc = model.GetDocument(doc);
				if (!DocumentHasCategory(thisDoc.ContentCategories, AttributeAssigner.GetComboSelectedAttribute().GetContentCategoryRecord()))
				{
					thisDoc.ContentCategories.Add(AttributeAssigner.GetComboSelectedAttribute().GetContentCategoryRecord());
					model.UpdateDocumentCategory(thisDoc);
					AttributeEditorControl.DocumentList.Populate(false,true);
				}
			}
			model.ReopenIndex();
		}

		/// <summary>
		/// The assigner and tab changes stay blocked until the model calls Done when the run ends.
		/// </summary>
		void AutoAssign(object sender, EventArgs e)
		{
			//Show loading indicator and disable the assigner
			AttributeEditorControl.ShowLoading();
			SafeDisable();
			blockTabChange=true;
			AttributeEditorControl.blockTabChange = true;

			model.AutoAssignContent(AttributeAssigner.OnlyUnassigned, new ThreadStart(Done));
		}

		//thread-safe sub for enabling user controls
		private void SafeEnable()
		{
			// Called again on the UI thread when reached from another thread. Invoke waits until
			// that call has finished.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(SafeEnable));
				return;
			}
			AttributeAssigner.Enabled = true;
		}
		//thread-safe sub for disabling user controls
		private void SafeDisable()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(SafeDisable));
				return;
			}
			AttributeAssigner.Enabled = false;
		}

		#endregion

		#region Grid editing
		/// <summary>
		/// The document list is reset and refilled even when the lookup returns null. Only the
		/// assigner selection is skipped in that case.
		/// </summary>
		private void AttributeEditor_AttributeSelected(object sender, string id)
		{
			CurrentlySelectedCategory = model.GetContentCategory(id);
			AttributeEditorControl.DocumentList.Reset();
			AttributeEditorControl.DocumentList.AddDocuments(CurrentlySelectedCategory);

			if (CurrentlySelectedCategory != null) AttributeAssigner.SelectAttribute(new CategoryItem(CurrentlySelectedCategory));
		}	

		CustomBindingList<CategoryItem> Categories_Init()
		{
			ContentCategoryRecord[] data = model.GetContentCategories();

			string defaultName = ContentCategoryRecord.CreateDefaultContentCategoryRecord().Name;
			// The default category always sorts first and the rest sort by name. For example,
			// "Zeta", the default and "Alpha" become the default, "Alpha", "Zeta".
			Array.Sort(data, delegate(ContentCategoryRecord c1, ContentCategoryRecord c2)
			{
				//Ensure that the default content category is always first in list
				if (c1.Name == defaultName && c2.Name != defaultName)
					return -1;
				else if (c2.Name == defaultName && c1.Name != defaultName)
					return 1;
				else
					return c1.Name.CompareTo(c2.Name);  //sort the rest alphabetically
			});
			
			// A new list is built on every load, so the ListChanged handler below is attached only
			// to the current list.
			Categories = CategoryItem.CreateFromContentCategories(data, this);

			//Add event emitters for simplifying editing.  We handle list change events for: 
			Categories.ListChanged +=new ListChangedEventHandler(Categories_ListChanged);
			//Allow user to add new attributes to the grid
			Categories.AllowNew = true;		// Allow user to add new rows in grid
			Categories.AllowEdit = true;	// Allow user to edit existing rows in grid
			Categories.AllowRemove = true;	// Allow user to delete existing rows in grid

			//Add data bindings to the combo box for selecting attributes
			AttributeAssigner.attributeComboBox.ComboBox.DisplayMember = "Name";

			// The combo box shares this list with the grid, so rows added or removed in the grid
			// also change the combo choices.
			AttributeAssigner.SetAttributes(Categories);

			return Categories;
		}

		void Categories_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// New rows get the validation handler, so their name edits go through
					// OnCategoryPropertyChanged.
					Categories[e.NewIndex].PropertyChanged += new PropertyChangedEventHandler(OnCategoryPropertyChanged);
					break;
				case ListChangedType.ItemChanged:
					break;
				case ListChangedType.ItemDeleted:
					// Only the custom deleted-args type carries the removed item. Deletions that
					// happen while the editor is loading data are ignored, so refilling the grid
					// does not delete anything from the model.
					if(e is ListChangedEventArgsItemDeleted<CategoryItem> && !AttributeEditorControl.IsLoadingData)
					{
						// An ID below zero marks a row never added to the model, so there is
						// nothing to remove.
						if ((e as ListChangedEventArgsItemDeleted<CategoryItem>).Item.GetContentCategoryRecord().ID >= 0)	    //ensure it's not a new item
						{
							//handle deleting
							model.RemoveContent((e as ListChangedEventArgsItemDeleted<CategoryItem>).Item.GetContentCategoryRecord().Name);
						}
						AttributeEditorControl.DocumentList.Populate(false,true);
					}
					break;
			}
		}
		
		/// <summary>
		/// The checks run in a fixed order: blank name, then duplicate name, then add or update. A
		/// rejection sets Cancelled on the CancellablePropertyChangedEventArgs and returns before
		/// the model is touched.
		/// </summary>
		internal void OnCategoryPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (AttributeEditorControl.IsLoadingData) return;
			
			CategoryItem data = sender as CategoryItem;

			if (!data.isActive && e.PropertyName == "Name") //cancel change if no name specified
			{
				if (data.Name == null || data.Name.Trim().Length == 0)
				{
					MessageBox.Show(this, "Category name must not be empty!", "Invalid name", MessageBoxButtons.OK, MessageBoxIcon.Information);
					(e as CancellablePropertyChangedEventArgs).Cancelled = true;
					ValidationCancelled = true;
					return;
				}
			}

			//Validate changes:
			if (e.PropertyName == "Name")
			{
				if (data.Name == null || data.Name.Trim().Length == 0)
				{
					MessageBox.Show(this, "Category name must not be empty!", "Invalid name", MessageBoxButtons.OK, MessageBoxIcon.Information);
					(e as CancellablePropertyChangedEventArgs).Cancelled = true;
					ValidationCancelled = true;
					return;
				}
			}
			// Uses exact string equality, so "News" and "news" both count as unique names.
			if (e.PropertyName == "Name" && CategoryNameExists(data))
			{
				MessageBox.Show(this, "The specified name already exists, please select a unique category name.", "Invalid category name", MessageBoxButtons.OK, MessageBoxIcon.Information);
				(e as CancellablePropertyChangedEventArgs).Cancelled = true;
				ValidationCancelled = true;
				return;
			}

			// A new row is added to the model only once it has a name. After that, EndNew commits
			// the pending grid row and the new category is selected.
			if (data.GetContentCategoryRecord().ID < 0) //new item, add it to the model
			{
				if (data.Name != null && data.Name.Trim().Length > 0) //only add once a name has been provided
				{
					model.AddContent(data.GetContentCategoryRecord());
					Categories.EndNew(Categories.IndexOf(data));
					AttributeEditor_AttributeSelected(this, data.GetContentCategoryRecord().Name);
				}
			}
			else if (data.GetContentCategoryRecord().ID >= 0) //existing item, update it in the model
			{
				model.UpdateContentCategory(data.GetContentCategoryRecord());
				AttributeEditorControl.DocumentList.Populate(false,false);
			}

			// Clearing this flag lets a later Deactivate go ahead after an earlier rejection has
			// been corrected.
			ValidationCancelled = false;
		}

		//This method validates that the specified user value name doesnt already exist in the Categories
		bool CategoryNameExists(CategoryItem changedAttribute)
		{
			foreach (CategoryItem attrib in Categories)
				if (attrib.Name == changedAttribute.Name && attrib != changedAttribute) return true;
			return false;
		}

		//This method tell the editor what columns the grid should have, and their configuration
		private DataGridViewColumn[] Categories_ColumnProvider()
		{
			//Configure the image column
			DataGridViewImageColumn imageCol = new DataGridViewImageColumn();
			imageCol.Image = Properties.Resources.Locations_Small;
			imageCol.Width = 30;

			//Configure the name column
			DataGridViewTextBoxColumn nameCol = new DataGridViewTextBoxColumn();
			nameCol.DataPropertyName = "Name";
			nameCol.HeaderText = "Name";
			nameCol.Name = "Name";
			nameCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			return new DataGridViewColumn[] {imageCol, nameCol};
		}

		#endregion

		#endregion

		#region Dialog Overridden Functions - Activate, Deactivate, SetModel

		/// <summary>
		/// This method is called when a user clicks on, or otherwise activates a control, 
		/// Activates the attribute editor, which fills the grid using Categories_Init (see above).
		/// </summary>
		public override void Activate()
		{
			base.Activate();
			AttributeEditorControl.Activate();
		}

		/// <summary>
		/// Called when the user 'deactivates' (switches away from) the current dialog - cancels if validation failed.
		/// </summary>
		/// <param name="cancel"></param>
		public override void Deactivate(ref bool cancel)
		{
            // The flag is reset first, so only a rejection raised during the Deactivate calls
            // below cancels leaving this tab.
            ValidationCancelled = false;
			base.Deactivate(ref cancel);
			AttributeEditorControl.Deactivate(ref cancel);
			if (ValidationCancelled) cancel = true;
		}

		/// <summary>
		/// Initialize the editor with the opened project model.
		/// </summary>
		/// <param name="model"></param>
		public override void SetModel(IndexModel model)
		{
			base.SetModel(model);
			AttributeEditorControl.SetModel(model);
			// A null or empty event handler assembly path disables auto-assign.
			AttributeAssigner.AutoAssignEnabled = (model.Configuration.EventHandlerAssemblyPath != null && model.Configuration.EventHandlerAssemblyPath.Length > 0);	
		}

		/// <summary>
		/// Dispose of controls and components.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AttributeEditorControl = new Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor();
            this.SuspendLayout();
            // 
            // AttributeEditorControl
            // 
            this.AttributeEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AttributeEditorControl.BackColor = System.Drawing.Color.Transparent;
            this.AttributeEditorControl.ColumnProvider = null;
            this.AttributeEditorControl.HeaderText = "HelpSettings";
            this.AttributeEditorControl.Location = new System.Drawing.Point(0, 0);
            this.AttributeEditorControl.Name = "AttributeEditorControl";
            this.AttributeEditorControl.SideBarText = "This is a page summary...\nThis is a sample effect";
            this.AttributeEditorControl.SideImage = null;
            this.AttributeEditorControl.Size = new System.Drawing.Size(1152, 783);
            this.AttributeEditorControl.TabIndex = 0;
            // 
            // ContentsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.AttributeEditorControl);
            this.Name = "ContentsEditor";
            this.Size = new System.Drawing.Size(1152, 786);
            this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region Auto Assign

		/// <summary>
		/// Passed to the model as the finish callback for auto-assign. It undoes the blocking done
		/// in AutoAssign.
		/// </summary>
		void Done()
		{
			blockTabChange = false;
			AttributeEditorControl.blockTabChange = false;
			AttributeEditorControl.HideLoading();
			SafeEnable();

			AttributeEditorControl.DocumentList.Populate(false,true);

			model.ReopenIndex();

			// The message box is shown on the UI thread through Invoke.
			Invoke(new MethodInvoker(RunFinished));
		}

		void RunFinished()
		{
			MessageBox.Show(this,"Run Finished");
		}
		#endregion
	}
}
