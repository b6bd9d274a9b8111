/*
 * Provides a toolbar for assigning pages to an attribute picked from a combo box, unassigning
 * them, or auto-assigning them. The combo box shows a filtered copy of the caller's attribute list
 * that leaves out the default attribute name. The copy is kept in step through the list's
 * ListChanged events. The buttons raise events that carry no data. Handlers read the choice back
 * through GetComboSelectedAttribute, GetSelectedAttribute and OnlyUnassigned. SetAttributes fills
 * the combo box, and SelectAttribute sets the current attribute shown on the unassign button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CategoryEditing;
using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor
{
	[ToolboxItem(false)]
	public class AttributeAssignerControl : UserControl
	{
		#region Private Variables

		/// <summary>
		/// Holds the unassign button's designer text, which SelectAttribute uses as the prefix of
		/// that button's label.
		/// </summary>
		private string _titleMessageText;

		/// <summary>
		/// The default attribute's name: entries with it are kept out of the combo box, and
		/// selecting it disables unassigning.
		/// </summary>
		private string _titleMessageTextSmall;

		/// <summary>
		/// Backing delegate for AssignRequested, updated only through compare-and-swap in the
		/// accessors.
		/// </summary>
		private EventHandler _onAssignRequested;

		private EventHandler _onUnassignRequested;

		private EventHandler _onAutoAssignRequested;

		/// <summary>
		/// Filtered copy bound to the combo box; it holds every attribute except the default one.
		/// </summary>
		private BindingList<CategoryItem>
			_assignableAttributes;

		/// <summary>
		/// The list passed to SetAttributes, which raises the ListChanged events handled in
		/// OnListChanged.
		/// </summary>
		private BindingList<CategoryItem>
			_underlyingAttributeList;

		private CategoryItem _currentAttribute;

		/// <summary>
		/// Set by the two auto-assign handlers just before they raise AutoAssignRequested, so
		/// handlers can read which mode was chosen.
		/// </summary>
		private bool _onlyUnassigned;

		private IContainer components;

		private ToolStrip _toolStrip;

		private ToolStripButton _assignButton;

		private ToolStripLabel _toLabel;

		private ToolStripSeparator _separator1;

		private ToolStripSeparator _separator2;

		private ToolStripButton _openAttributeButton;

		internal ToolStripComboBox attributeComboBox;

		private ToolStripSplitButton _assignToUnassignedPagesButton;

		private ToolStripMenuItem assignToAllPagesToolStripMenuItem;

		#endregion

		#region Constructor

		public AttributeAssignerControl(
			string defaultAttributeName)
		{
			InitializeComponent();
			// Must follow InitializeComponent, which sets the button text read here.
			this._titleMessageText = this._openAttributeButton.Text;
			this._titleMessageTextSmall = defaultAttributeName;
		}

		#endregion

		#region Events

		public event EventHandler AssignRequested
		{
			add
			{
				// The loop builds the new delegate from the value it read. It stores it only if
				// the field still holds that value; otherwise it retries with the value
				// CompareExchange returned. This way a concurrent subscription is never lost.
				var handler = this._onAssignRequested;
				var assumed = default(EventHandler);
				do
				{
					assumed = handler;
					var combined =
						(EventHandler)Delegate.Combine(
							assumed,
							value);
					handler =
						System.Threading.Interlocked.CompareExchange<
							EventHandler>(
								ref this._onAssignRequested,
								combined,
								assumed);
				} while (handler != assumed);
			}
			remove
			{
				var handler = this._onAssignRequested;
				var assumed = default(EventHandler);
				do
				{
					assumed = handler;
					var removed =
						(EventHandler)Delegate.Remove(
							assumed,
							value);
					handler =
						System.Threading.Interlocked.CompareExchange<
							EventHandler>(
							ref this._onAssignRequested,
							removed,
							assumed);
				} while (handler != assumed);
			}
		}

		/// <summary>
		/// Uses the same compare-and-swap loop as AssignRequested, on its own backing field.
		/// </summary>
		public event EventHandler UnassignRequested
		{
			add
			{
				var handler =
					this._onUnassignRequested;
				var assumed = default(EventHandler);
				do
				{
					assumed = handler;
					var combined =
						(EventHandler)Delegate.Combine(
							assumed,
							value);
					handler =
						System.Threading.Interlocked.CompareExchange<
							EventHandler>(
								ref this._onUnassignRequested,
								combined,
								assumed);
				} while (handler != assumed);
			}
			remove
			{
				var handler =
					this._onUnassignRequested;
				var assumed = default(EventHandler);
				do
				{
					assumed = handler;
					var removed =
						(EventHandler)Delegate.Remove(
							assumed,
							value);
					handler =
						System.Threading.Interlocked.CompareExchange<
							EventHandler>(
							ref this._onUnassignRequested,
							removed,
							assumed);
				} while (handler != assumed);
			}
		}

		/// <summary>
		/// Uses the same compare-and-swap loop, on the auto-assign field.
		/// </summary>
		public event EventHandler AutoAssignRequested
		{
			add
			{
				var handler =
					this._onAutoAssignRequested;
				var assumed = default(EventHandler);
				do
				{
					assumed = handler;
					var combined =
						(EventHandler)Delegate.Combine(
							assumed,
							value);
					handler =
						System.Threading.Interlocked.CompareExchange<
							EventHandler>(
								ref this._onAutoAssignRequested,
								combined,
								assumed);
				} while (handler != assumed);
			}
			remove
			{
				var handler =
					this._onAutoAssignRequested;
				var assumed = default(EventHandler);
				do
				{
					assumed = handler;
					var removed =
						(EventHandler)Delegate.Remove(
							assumed,
							value);
					handler =
						System.Threading.Interlocked.CompareExchange<
							EventHandler>(
							ref this._onAutoAssignRequested,
							removed,
							assumed);
				} while (handler != assumed);
			}
		}

		#endregion

		#region Event Handlers

		private void OnAssignClick(
			object sender,
			EventArgs e)
		{
			// The field is null when nothing has subscribed.
			if (this._onAssignRequested != null)
				this._onAssignRequested(
					this,
					EventArgs.Empty);
		}

		#endregion

		#region Internal Methods

		internal CategoryItem GetComboSelectedAttribute()
		{
			// Yields null when nothing is selected or the selected value isn't a CategoryItem.
			return this.attributeComboBox
				.ComboBox.SelectedValue as
				CategoryItem;
		}

		internal CategoryItem GetSelectedAttribute()
		{
			return this._currentAttribute;
		}

		internal void SetAttributes(
			BindingList<CategoryItem>
				attributes)
		{
			this._assignableAttributes =
				new BindingList<CategoryItem>();
			foreach (CategoryItem att
				in attributes)
			{
				// For example, with default name "None", the list [None, Red, Blue] shows [Red,
				// Blue] in the combo box.
				if (att.Name != this._titleMessageTextSmall)
					this._assignableAttributes.Add(att);
			}
			this._underlyingAttributeList =
				attributes;
			attributes.ListChanged +=
				new ListChangedEventHandler(
					this.OnListChanged);

			this.attributeComboBox
				.ComboBox.DataSource =
				this._assignableAttributes;

			// Assigning is disabled when only the default attribute, or nothing, is available.
			this._assignButton.Enabled =
				this._assignableAttributes.Count !=
				0;
		}

		private void OnListChanged(
			object sender,
			ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// NewIndex refers to the underlying list, not the filtered copy, so the item
					// is looked up there.
					if (this._underlyingAttributeList[
						e.NewIndex].Name !=
						this._titleMessageTextSmall)
						this._assignableAttributes.Add(
							this._underlyingAttributeList[
								e.NewIndex]);
					break;
				case ListChangedType.ItemDeleted:
					// Only deletion args of this subtype carry the removed item. Other deletion
					// notices leave the filtered copy unchanged, since the index no longer leads
					// to the item.
					if (e is ListChangedEventArgsItemDeleted
						<CategoryItem>)
						this._assignableAttributes.Remove(
							((ListChangedEventArgsItemDeleted
								<CategoryItem>)e).Item);
					break;
				case ListChangedType.ItemChanged:
				default:
					break;
			}
			this._assignButton.Enabled =
				this._assignableAttributes.Count !=
				0;
		}

		internal void SelectAttribute(
			CategoryItem value)
		{
			this._currentAttribute = value;
			// The label is the designer text, then the resource text, then the attribute name. A
			// null value throws here.
			this._openAttributeButton.Text =
				this._titleMessageText +
				Resources.CONTENT_ASSSIGNERTITLEMSG1 +
				value.Name;
			// Unassigning from the default attribute is not offered.
			this._openAttributeButton.Enabled =
				value.Name !=
					this._titleMessageTextSmall;
		}

		#endregion

		private void _unassignButton_Click(
			object sender,
			EventArgs e)
		{
			if (this._onUnassignRequested != null)
				this._onUnassignRequested(
					this,
					EventArgs.Empty);
		}

		public bool OnlyUnassigned
		{
			set { this._onlyUnassigned = value; }
			get { return this._onlyUnassigned; }
		}

		private void assignToAllPagesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Set before raising the event, so handlers see the mode.
			this.OnlyUnassigned = false;
			if (this._onAutoAssignRequested != null)
				this._onAutoAssignRequested(
					this, EventArgs.Empty);
		}

		private void _assignToUnassignedPagesButton_Click(object sender, EventArgs e)
		{
			this.OnlyUnassigned = true;
			if (this._onAutoAssignRequested != null)
				this._onAutoAssignRequested(
					this, EventArgs.Empty);
		}

		public bool AutoAssignEnabled
		{
			set
			{
				// Only the split button is toggled, and the property has no getter.
				_assignToUnassignedPagesButton.Enabled = value;
			}
		}

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer method. The order of the Items array sets the toolbar order from left to right.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeAssignerControl));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._assignButton = new System.Windows.Forms.ToolStripButton();
			this._toLabel = new System.Windows.Forms.ToolStripLabel();
			this.attributeComboBox = new System.Windows.Forms.ToolStripComboBox();
			this._separator1 = new System.Windows.Forms.ToolStripSeparator();
			this._assignToUnassignedPagesButton = new System.Windows.Forms.ToolStripSplitButton();
			this.assignToAllPagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._separator2 = new System.Windows.Forms.ToolStripSeparator();
			this._openAttributeButton = new System.Windows.Forms.ToolStripButton();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._assignButton,
				this._toLabel,
				this.attributeComboBox,
				this._separator1,
				this._assignToUnassignedPagesButton,
				this._separator2,
				this._openAttributeButton});
			this._toolStrip.Location = new System.Drawing.Point(0, 0);
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.Size = new System.Drawing.Size(876, 25);
			this._toolStrip.Stretch = true;
			this._toolStrip.TabIndex = 11;
			this._toolStrip.Text = "toolStrip";
			// 
			// _assignButton
			// 
			this._assignButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this._assignButton.Image = ((System.Drawing.Image)(resources.GetObject("_assignButton.Image")));
			this._assignButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._assignButton.Name = "_assignButton";
			this._assignButton.Size = new System.Drawing.Size(157, 22);
			this._assignButton.Text = "Assign selected pages";
			this._assignButton.ToolTipText = "Assign the selected pages to the attribute";
			this._assignButton.Click += new System.EventHandler(this.OnAssignClick);
			// 
			// _toLabel
			// 
			this._toLabel.Name = "_toLabel";
			this._toLabel.Size = new System.Drawing.Size(18, 22);
			this._toLabel.Text = "to";
			// 
			// attributeComboBox
			// 
			this.attributeComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
			this.attributeComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.attributeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.attributeComboBox.DropDownWidth = 160;
			this.attributeComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.attributeComboBox.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.attributeComboBox.Name = "attributeComboBox";
			this.attributeComboBox.Size = new System.Drawing.Size(160, 25);
			// 
			// _separator1
			// 
			this._separator1.Name = "_separator1";
			this._separator1.Size = new System.Drawing.Size(6, 25);
			// 
			// _assignToUnassignedPagesButton
			// 
			this._assignToUnassignedPagesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this._assignToUnassignedPagesButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.assignToAllPagesToolStripMenuItem});
			this._assignToUnassignedPagesButton.Image = ((System.Drawing.Image)(resources.GetObject("_assignToUnassignedPagesButton.Image")));
			this._assignToUnassignedPagesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._assignToUnassignedPagesButton.Name = "_assignToUnassignedPagesButton";
			this._assignToUnassignedPagesButton.Size = new System.Drawing.Size(151, 22);
			this._assignToUnassignedPagesButton.Text = "Auto assign unassigned";
			this._assignToUnassignedPagesButton.ToolTipText = "Automatically assign unassigned pages";
			this._assignToUnassignedPagesButton.ButtonClick += new System.EventHandler(this._assignToUnassignedPagesButton_Click);
			// 
			// assignToAllPagesToolStripMenuItem
			// 
			this.assignToAllPagesToolStripMenuItem.Name = "assignToAllPagesToolStripMenuItem";
			this.assignToAllPagesToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
			this.assignToAllPagesToolStripMenuItem.Text = "Auto assign all pages";
			this.assignToAllPagesToolStripMenuItem.ToolTipText = "Automatically assign all pages";
			this.assignToAllPagesToolStripMenuItem.Click += new System.EventHandler(this.assignToAllPagesToolStripMenuItem_Click);
			// 
			// _separator2
			// 
			this._separator2.Name = "_separator2";
			this._separator2.Size = new System.Drawing.Size(6, 25);
			// 
			// _openAttributeButton
			// 
			this._openAttributeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this._openAttributeButton.Image = ((System.Drawing.Image)(resources.GetObject("_openAttributeButton.Image")));
			this._openAttributeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._openAttributeButton.Name = "_openAttributeButton";
			this._openAttributeButton.Size = new System.Drawing.Size(170, 22);
			this._openAttributeButton.Text = "Unassign selected pages";
			this._openAttributeButton.ToolTipText = "Unassign the selected pages from the attribute";
			this._openAttributeButton.Click += new System.EventHandler(this._unassignButton_Click);
			// 
			// AttributeAssignerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._toolStrip);
			this.Name = "AttributeAssignerControl";
			this.Size = new System.Drawing.Size(876, 24);
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
