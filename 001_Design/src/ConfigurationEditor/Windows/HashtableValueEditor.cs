/*
 * Edits a Hashtable or StringDictionary in place and shows its entries in a list box as
 * "key=>value" lines. The Value setter records which of the two kinds it got and rebuilds the
 * list. Picking a line copies its key and value into the two text boxes. Add, Update and Delete
 * change the collection directly, raise Changed first and then rebuild the list. Hashtable values
 * are stored as plain text unless a non-string child type is set; in that case they are converted
 * through that type's static Parse, found by reflection.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
	/// <summary>
	/// A Control designed to edit object of type Hashtable AND StringDictionary.
	/// </summary>
	[ToolboxItem(false)]
	public class HashtableValueEditor : System.Windows.Forms.UserControl, IValueEditor
	{
		#region Fields
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.ListBox keysListBox;
		private System.Windows.Forms.Panel editPanel;
		private System.Windows.Forms.Button updateButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.TextBox valueTextBox;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.Label valueLabel;
		private System.ComponentModel.Container components = null;
		private string keyName = null;
		private string valueName = null;
		private System.Windows.Forms.TextBox keyTextBox;
		/// <summary>
		/// When null or string, Hashtable values are stored as the entered text; any other type
		/// sends them through AddParsedValue.
		/// </summary>
		private System.Type childType = null;
		private object editedValue = null;
		private HelpPopUp helpPopUp;
		private System.Windows.Forms.Label noteLabel;


		#endregion

		public event EventHandler Changed;

		#region Properties

		/// <summary>
		/// Every cast in the handlers picks Hashtable or StringDictionary from this flag, so
		/// anything that is not a Hashtable is treated as a StringDictionary.
		/// </summary>
		private bool isHashtable = true;
		public string LabelText
		{
			get
			{
				return titleLabel.Text;
			}
			set
			{
				titleLabel.Text = value;
			}
		}

		/// <summary>
		/// Value of the item being edited. 
		/// Type needs to be either Hashtable or StringDictionary.
		/// </summary>
		public object Value
		{
			get
			{
				return editedValue;
			}
			set
			{
				// The flag has to be set before RefreshList, because RefreshList uses it to choose
				// the cast.
				isHashtable = value is Hashtable;
				editedValue = value;
				RefreshList();
			}
		}
		#endregion

		public static bool IsEditorForType(Type t)
		{
			return	t == typeof(Hashtable) ||
					t == typeof(StringDictionary);
		}
		#region Constructors
		/// <summary>
		/// Creates the editor for the given configuration property.
		/// </summary>
		public HashtableValueEditor(ConfigurationPropertyAttribute att)
		{
			isHashtable = true;
			InitializeComponent();

			childType = att.ChildType;
			// The key and value names become the text-box labels on Load and also appear in the
			// "Please enter a ..." prompts.
			keyName = att.KeyAttributeName;
			valueName = att.ValueAttributeName;

			helpPopUp.HelpText = att.HelpText;
			if(att.Note != null)
			{
				noteLabel.Text = att.Note;
			}

			Load += new EventHandler(HashtableValueEditor_Load);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			titleLabel = new Label();
			keysListBox = new ListBox();
			editPanel = new Panel();
			valueLabel = new Label();
			valueTextBox = new TextBox();
			updateButton = new Button();
			deleteButton = new Button();
			addButton = new Button();
			keyLabel = new Label();
			keyTextBox = new TextBox();
			helpPopUp = new HelpPopUp();
			noteLabel = new Label();
			editPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			titleLabel.Location = new Point(16, 0);
			titleLabel.Name = "_Label1";
			titleLabel.Size = new Size(208, 23);
			titleLabel.TabIndex = 3;
			titleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// keysListBox
			// 
			keysListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			keysListBox.Location = new Point(232, 0);
			keysListBox.Name = "_lstKeys";
			keysListBox.Size = new Size(480, 69);
			keysListBox.TabIndex = 5;
			keysListBox.SelectedIndexChanged += new EventHandler(KeysListBox_SelectedIndexChanged);
			// 
			// editPanel
			// 
			editPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			editPanel.Controls.Add(valueLabel);
			editPanel.Controls.Add(valueTextBox);
			editPanel.Controls.Add(updateButton);
			editPanel.Controls.Add(deleteButton);
			editPanel.Controls.Add(addButton);
			editPanel.Controls.Add(keyLabel);
			editPanel.Controls.Add(keyTextBox);
			editPanel.Location = new Point(232, 64);
			editPanel.Name = "panel2";
			editPanel.Size = new Size(488, 32);
			editPanel.TabIndex = 4;
			// 
			// valueLabel
			// 
			valueLabel.Location = new Point(128, 8);
			valueLabel.Name = "_Label2";
			valueLabel.Size = new Size(64, 23);
			valueLabel.TabIndex = 5;
			valueLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// valueTextBox
			// 
			valueTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			valueTextBox.Location = new Point(192, 8);
			valueTextBox.Name = "_txtHashValue";
			valueTextBox.Size = new Size(104, 22);
			valueTextBox.TabIndex = 4;
			// 
			// updateButton
			// 
			updateButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			updateButton.Enabled = false;
			updateButton.FlatStyle = FlatStyle.System;
			updateButton.Location = new Point(360, 8);
			updateButton.Name = "btnUpdate";
			updateButton.Size = new Size(56, 23);
			updateButton.TabIndex = 3;
			updateButton.Text = "Update";
			updateButton.Click += new EventHandler(UpdateButton_Click);
			// 
			// deleteButton
			// 
			deleteButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			deleteButton.Enabled = false;
			deleteButton.FlatStyle = FlatStyle.System;
			deleteButton.Location = new Point(424, 8);
			deleteButton.Name = "btnDelete";
			deleteButton.Size = new Size(56, 23);
			deleteButton.TabIndex = 2;
			deleteButton.Text = "Delete";
			deleteButton.Click += new EventHandler(DeleteButton_Click);
			// 
			// addButton
			// 
			addButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			addButton.FlatStyle = FlatStyle.System;
			addButton.Location = new Point(304, 8);
			addButton.Name = "btnAdd";
			addButton.Size = new Size(48, 23);
			addButton.TabIndex = 1;
			addButton.Text = "Add";
			addButton.Click += new EventHandler(AddButton_Click);
			// 
			// keyLabel
			// 
			keyLabel.Location = new Point(8, 8);
			keyLabel.Name = "_Label1";
			keyLabel.Size = new Size(64, 23);
			keyLabel.TabIndex = 6;
			keyLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// keyTextBox
			// 
			keyTextBox.Location = new Point(72, 8);
			keyTextBox.Name = "_txtHashKey";
			keyTextBox.Size = new Size(56, 22);
			keyTextBox.TabIndex = 0;
			// 
			// helpPopUp
			// 
			helpPopUp.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			helpPopUp.HelpText = null;
			helpPopUp.Location = new Point(0, 0);
			helpPopUp.Name = "_HelpPopUp1";
			helpPopUp.Size = new Size(16, 16);
			helpPopUp.TabIndex = 6;
			helpPopUp.TabStop = false;
			// 
			// noteLabel
			// 
			noteLabel.Font = new Font("Microsoft Sans Serif", 7f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			noteLabel.Location = new Point(16, 24);
			noteLabel.Name = "_lblNote";
			noteLabel.Size = new Size(216, 56);
			noteLabel.TabIndex = 7;
			// 
			// HashtableValueEditor
			// 
			this.Controls.Add(noteLabel);
			this.Controls.Add(helpPopUp);
			this.Controls.Add(keysListBox);
			this.Controls.Add(editPanel);
			this.Controls.Add(titleLabel);
			this.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.Name = "HashtableValueEditor";
			this.Size = new Size(720, 96);
			editPanel.ResumeLayout(false);
			editPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion



		#region Overridden Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Implementation Methods

		#region Generic Methods
		private void HashtableValueEditor_Load(object sender, EventArgs e)
		{
			keyLabel.Text = keyName;
			valueLabel.Text = valueName;
		}
		
		private void RefreshList()
		{
			keysListBox.Items.Clear();
			if (isHashtable)
			{
				foreach(string key in ((Hashtable)editedValue).Keys)
				{
					// A null Hashtable value turns into null through ?., so the line reads
					// "key=>"; for example, key "port" with value 80 gives "port=>80".
					keysListBox.Items.Add(key + "=>" + ((Hashtable)editedValue)[key]?.ToString());
				}
			}
			else
			{
				// StringDictionary keeps its keys in lower case, so the lines show lower-case keys
				// whatever case was typed.
				ICollection keys = ((StringDictionary)editedValue).Keys;
				foreach (string key in keys)
				{
					keysListBox.Items.Add(key + "=>" + ((StringDictionary)editedValue)[key]);
				}
			}
		}

		private string GetKeyFromItem(string item)
		{
			// Takes the text before the first "=>"; for example, "port=>80" gives "port". Every
			// item RefreshList adds contains "=>".
			return item.Substring(0, item.IndexOf("=>", StringComparison.Ordinal));
		}

		#endregion

		#region Control Event Handling
		private void KeysListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (keysListBox.SelectedItem != null)
			{
				string key = GetKeyFromItem(keysListBox.SelectedItem.ToString());
				keyTextBox.Text = key;
                // Reads the value again from the collection rather than from the list text; a null
                // Hashtable value leaves the text box empty.
                valueTextBox.Text = isHashtable ? ((Hashtable)editedValue)[key]?.ToString() : ((StringDictionary)editedValue)[key];

				updateButton.Enabled = true;
				deleteButton.Enabled = true;
			}
			else
			{
				updateButton.Enabled = false;
				deleteButton.Enabled = false;
			}
		}

		private void AddButton_Click(object sender, EventArgs e)
		{
			if (keyTextBox.Text == "")
			{
				MessageBox.Show(this, "Please enter a " + keyName);
			} 
			else if (valueTextBox.Text == "")
			{
				MessageBox.Show(this, "Please enter a " + valueName);
			}
			else
			{
				// Listeners are told before the collection is changed.
				if(Changed != null)
				{
					Changed(this, EventArgs.Empty);
				}
				if(isHashtable)
				{
					if (childType == null || childType == typeof(string))
					{
						((Hashtable)editedValue)[keyTextBox.Text] = valueTextBox.Text;
					}
					else
						AddParsedValue((Hashtable)editedValue);
					
				}
				else
				{
					((StringDictionary)editedValue)[keyTextBox.Text] = valueTextBox.Text;		
				}
				RefreshList();
				keyTextBox.Text = "";
				valueTextBox.Text = "";
			}
		}

		private bool AddParsedValue(Hashtable table)
		{
			try
			{
				// Calls the child type's static Parse with the entered text and stores the result
				// under the entered key. An exception thrown inside Parse reaches this code
				// wrapped in TargetInvocationException.
				table[keyTextBox.Text] = childType.GetMethod("Parse").Invoke(null, new object[] { valueTextBox.Text });
				return true;
			}
			catch (TargetInvocationException)
			{
				// Looks for the getter of a static InvalidValue property on the child type and, if
				// there is one, shows its text as the list of valid values.
				MethodInfo invalidValueGetter = childType.GetMethod("get_InvalidValue");
				if (invalidValueGetter != null)
					MessageBox.Show(this, "The value that was entered is not valid. Valid values are: " + invalidValueGetter.Invoke(null, null).ToString());
				else
					MessageBox.Show(this, "The value that was entered is not valid.");
				// A false result tells UpdateButton_Click to keep the old entry.
				return false;
			}
		}

		private void UpdateButton_Click(object sender, EventArgs e)
		{
			// The index is captured before RefreshList rebuilds the items, so the position can be
			// selected again afterwards.
			int selectedIndex = keysListBox.SelectedIndex;
			if (keysListBox.SelectedItem != null)
			{
				string oldKey = GetKeyFromItem(keysListBox.SelectedItem.ToString());
				if (keyTextBox.Text == "")
				{
					MessageBox.Show(this, "Please enter a " + keyName);
				}
				else if (valueTextBox.Text == "")
				{
					MessageBox.Show(this, "Please enter a " + valueName);
				}
				else
				{
					if (Changed != null)
					{
						Changed(this, EventArgs.Empty);
					}
					if (isHashtable)
					{
						// For text values the old key is removed before the new one is set, so a
						// renamed key moves the entry. For parsed values the old key is removed
						// only if parsing succeeded and the key changed, so a failed parse leaves
						// the entry as it was.
						if (childType == null || childType == typeof(string))
						{
							((Hashtable)editedValue).Remove(oldKey);
							((Hashtable)editedValue)[keyTextBox.Text] = valueTextBox.Text;
						}
						else if (AddParsedValue((Hashtable)editedValue) && oldKey != keyTextBox.Text)
							((Hashtable)editedValue).Remove(oldKey);
					}
					else
					{
						((StringDictionary)editedValue).Remove(oldKey);
						((StringDictionary)editedValue)[keyTextBox.Text] = valueTextBox.Text;
					}
					RefreshList();
				}
			}
			// Setting SelectedIndex raises SelectedIndexChanged, which refills the text boxes and
			// enables the buttons again.
			if(selectedIndex >= keysListBox.Items.Count)
				selectedIndex = keysListBox.Items.Count -1;

			if(keysListBox.Items.Count > 0)
				keysListBox.SelectedIndex = selectedIndex;
		}

		private void DeleteButton_Click(object sender, EventArgs e)
		{
			int selectedIndex = keysListBox.SelectedIndex;
			if(keysListBox.SelectedItem != null)
			{
				if(Changed != null)
				{
					Changed(this, EventArgs.Empty);
				}
				string key = GetKeyFromItem(keysListBox.SelectedItem.ToString());
				if(isHashtable)
					((Hashtable)editedValue).Remove(key);
				else
					((StringDictionary)editedValue).Remove(key);
				RefreshList();
			}
			// Clamps the old position to the shortened list; for example, deleting index 2 of
			// three entries leaves two, and index 1 is selected. An empty list gets no selection,
			// so Update and Delete stay disabled.
			if(selectedIndex >= keysListBox.Items.Count)
				selectedIndex = keysListBox.Items.Count -1;

			if(keysListBox.Items.Count > 0)
				keysListBox.SelectedIndex = selectedIndex;
		}
		#endregion

		#endregion
	}
}
