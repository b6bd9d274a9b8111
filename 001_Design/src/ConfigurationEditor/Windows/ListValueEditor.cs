using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
	/// <summary>
	/// A control for editing list properties (ArrayList or string[]): add and delete items.
	/// </summary>
	[ToolboxItem(false)]
	public class ListValueEditor : UserControl, IValueEditor
	{
		#region Designer fields
		private Label titleLabel;
		private HelpPopUp helpPopUp;
		private Label noteLabel;
		private ListBox itemsListBox;
		private TextBox itemTextBox;
		private Button addButton;
		private Button deleteButton;
		private Container components;
		#endregion

		private bool isArray;

		public ListValueEditor(ConfigurationPropertyAttribute att)
		{
			InitializeComponent();
			helpPopUp.HelpText = att.HelpText;
			if (att.Note != null)
				noteLabel.Text = att.Note;
		}

		public event EventHandler Changed;

		public string LabelText
		{
			get { return titleLabel.Text; }
			set { titleLabel.Text = value; }
		}

		public object Value
		{
			get
			{
				// A fresh copy on each call, so changing the returned list or array does not
				// change the box.
				ArrayList list = new ArrayList(itemsListBox.Items);
				if (isArray)
					return (string[])list.ToArray(typeof(string));
				return list;
			}
			set
			{
				// Decided again on each set: a null value yields an ArrayList from then on, even
				// after a string[].
				isArray = value is string[];
				itemsListBox.Items.Clear();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
						itemsListBox.Items.Add(item);
				}
			}
		}

		public static bool IsEditorForType(Type t)
		{
			return t == typeof(ArrayList) || t == typeof(string[]);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			titleLabel = new Label();
			itemsListBox = new ListBox();
			itemTextBox = new TextBox();
			addButton = new Button();
			deleteButton = new Button();
			helpPopUp = new HelpPopUp();
			noteLabel = new Label();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			titleLabel.Location = new Point(16, 0);
			titleLabel.Name = "titleLabel";
			titleLabel.Size = new Size(208, 23);
			titleLabel.TabIndex = 0;
			titleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// itemsListBox
			// 
			itemsListBox.Location = new Point(232, 0);
			itemsListBox.Name = "itemsListBox";
			itemsListBox.Size = new Size(360, 69);
			itemsListBox.TabIndex = 1;
			itemsListBox.SelectedIndexChanged += new EventHandler(ItemsListBox_SelectedIndexChanged);
			// 
			// itemTextBox
			// 
			itemTextBox.Location = new Point(232, 72);
			itemTextBox.Name = "itemTextBox";
			itemTextBox.Size = new Size(240, 20);
			itemTextBox.TabIndex = 2;
			// 
			// addButton
			// 
			addButton.FlatStyle = FlatStyle.System;
			addButton.Location = new Point(480, 71);
			addButton.Name = "addButton";
			addButton.Size = new Size(52, 23);
			addButton.TabIndex = 3;
			addButton.Text = "Add";
			addButton.Click += new EventHandler(AddButton_Click);
			// 
			// deleteButton
			// 
			deleteButton.Enabled = false;
			deleteButton.FlatStyle = FlatStyle.System;
			deleteButton.Location = new Point(540, 71);
			deleteButton.Name = "deleteButton";
			deleteButton.Size = new Size(52, 23);
			deleteButton.TabIndex = 4;
			deleteButton.Text = "Delete";
			deleteButton.Click += new EventHandler(DeleteButton_Click);
			// 
			// helpPopUp
			// 
			helpPopUp.HelpText = null;
			helpPopUp.Location = new Point(0, 4);
			helpPopUp.Name = "helpPopUp";
			helpPopUp.Size = new Size(16, 16);
			helpPopUp.TabStop = false;
			// 
			// noteLabel
			// 
			noteLabel.Font = new Font("Microsoft Sans Serif", 7f);
			noteLabel.Location = new Point(16, 24);
			noteLabel.Name = "noteLabel";
			noteLabel.Size = new Size(208, 56);
			// 
			// ListValueEditor
			// 
			this.Controls.Add(noteLabel);
			this.Controls.Add(helpPopUp);
			this.Controls.Add(deleteButton);
			this.Controls.Add(addButton);
			this.Controls.Add(itemTextBox);
			this.Controls.Add(itemsListBox);
			this.Controls.Add(titleLabel);
			this.Font = new Font("Microsoft Sans Serif", 8.25f);
			this.Name = "ListValueEditor";
			this.Size = new Size(600, 100);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void ItemsListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Delete stays disabled until an item is selected.
			deleteButton.Enabled = itemsListBox.SelectedItem != null;
		}

		private void AddButton_Click(object sender, EventArgs e)
		{
			// Blank or whitespace-only input is refused, and the stored item is the trimmed text.
			if (itemTextBox.Text.Trim().Length == 0)
			{
				MessageBox.Show(this, "Please enter an item.");
				return;
			}
			itemsListBox.Items.Add(itemTextBox.Text.Trim());
			itemTextBox.Text = "";
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			if (itemsListBox.SelectedItem == null)
				return;
			itemsListBox.Items.Remove(itemsListBox.SelectedItem);
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}
