using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
	/// <summary>
	/// A control for editing enum properties: a drop-down list of the enum's names.
	/// </summary>
	[ToolboxItem(false)]
	public class EnumValueEditor : UserControl, IValueEditor
	{
		#region Designer fields
		private Label descriptionTitleLabel;
		private HelpPopUp helpPopUp1;
		private Label noteLabel;
		private ComboBox valueComboBox;
		private Container components;
		#endregion

		private Type enumType;

		public EnumValueEditor(ConfigurationPropertyAttribute att)
		{
			InitializeComponent();
			this.helpPopUp1.HelpText = att.HelpText;
			if (att.Note != null)
				this.noteLabel.Text = att.Note;
		}

		public event EventHandler Changed;

		public string LabelText
		{
			get { return this.descriptionTitleLabel.Text; }
			set { this.descriptionTitleLabel.Text = value; }
		}

		public object Value
		{
			// Reading needs a prior set, because enumType and the list are filled only by the
			// setter.
			get { return Enum.Parse(this.enumType, (string)this.valueComboBox.SelectedItem); }
			set
			{
				// The enum type comes from the value itself, so value must be a non-null enum.
				// Refilling the list changes the selection, which can raise Changed while the
				// setter runs.
				this.enumType = value.GetType();
				this.valueComboBox.Items.Clear();
				this.valueComboBox.Items.AddRange(Enum.GetNames(this.enumType));
				// A value with no defined name, such as a flags combination, makes GetName return
				// null and leaves no item selected.
				this.valueComboBox.SelectedItem = Enum.GetName(this.enumType, value);
			}
		}

		public static bool IsEditorForType(Type t)
		{
			return t.IsEnum;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.descriptionTitleLabel = new Label();
			this.valueComboBox = new ComboBox();
			this.helpPopUp1 = new HelpPopUp();
			this.noteLabel = new Label();
			this.SuspendLayout();
			// 
			// descriptionTitleLabel
			// 
			this.descriptionTitleLabel.Location = new Point(16, 5);
			this.descriptionTitleLabel.Name = "descriptionTitleLabel";
			this.descriptionTitleLabel.Size = new Size(216, 23);
			this.descriptionTitleLabel.TabIndex = 1;
			this.descriptionTitleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// valueComboBox
			// 
			this.valueComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.valueComboBox.Location = new Point(232, 6);
			this.valueComboBox.Name = "valueComboBox";
			this.valueComboBox.Size = new Size(200, 21);
			this.valueComboBox.TabIndex = 2;
			this.valueComboBox.SelectedIndexChanged += new EventHandler(this.OnChanged);
			// 
			// helpPopUp1
			// 
			this.helpPopUp1.HelpText = null;
			this.helpPopUp1.Location = new Point(0, 8);
			this.helpPopUp1.Name = "helpPopUp1";
			this.helpPopUp1.Size = new Size(16, 16);
			this.helpPopUp1.TabIndex = 3;
			this.helpPopUp1.TabStop = false;
			// 
			// noteLabel
			// 
			this.noteLabel.Font = new Font("Microsoft Sans Serif", 7F);
			this.noteLabel.Location = new Point(16, 32);
			this.noteLabel.Name = "noteLabel";
			this.noteLabel.Size = new Size(232, 16);
			this.noteLabel.TabIndex = 4;
			// 
			// EnumValueEditor
			// 
			this.Controls.Add(this.noteLabel);
			this.Controls.Add(this.helpPopUp1);
			this.Controls.Add(this.valueComboBox);
			this.Controls.Add(this.descriptionTitleLabel);
			this.Font = new Font("Microsoft Sans Serif", 8.25F);
			this.Name = "EnumValueEditor";
			this.Size = new Size(496, 48);
			this.ResumeLayout(false);
		}

		private void OnChanged(object sender, EventArgs e)
		{
			if (this.Changed != null)
				this.Changed(this, EventArgs.Empty);
		}
	}
}
