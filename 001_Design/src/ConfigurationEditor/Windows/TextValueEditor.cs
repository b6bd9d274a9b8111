using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
	/// <summary>
	/// A control for editing text and number properties. A number that does not parse
	/// makes Value throw a FormatException. A password is shown empty and, left empty, keeps the saved one.
	/// </summary>
	[ToolboxItem(false)]
	public class TextValueEditor : UserControl, IValueEditor
	{
		#region Designer fields
		private Label descriptionTitleLabel;
		private HelpPopUp helpPopUp1;
		private Label noteLabel;
		private TextBox valueTextBox;
		private Container components;
		#endregion

		private Type valueType = typeof(string);
		private bool isPassword;
		private object savedPassword;

		public TextValueEditor(ConfigurationPropertyAttribute att)
		{
			InitializeComponent();
			this.helpPopUp1.HelpText = att.HelpText;
			if (att.Note != null)
				this.noteLabel.Text = att.Note;
			this.isPassword = att.IsPassword;
			this.valueTextBox.UseSystemPasswordChar = this.isPassword;
		}

		public event EventHandler Changed;

		public string LabelText
		{
			get { return this.descriptionTitleLabel.Text; }
			set { this.descriptionTitleLabel.Text = value; }
		}

		public object Value
		{
			get
			{
				string text = this.valueTextBox.Text;
				if (this.isPassword)
					return text.Length == 0 ? this.savedPassword : SSTCryptographer.Encrypt(text);
				if (this.valueType == typeof(string))
					return text;
				try
				{
					// The text is trimmed and parsed with the invariant culture, so " 42 " becomes
					// 42 for an int setting whatever the machine's culture.
					return Convert.ChangeType(text.Trim(), this.valueType, CultureInfo.InvariantCulture);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
				{
					throw new FormatException("\"" + text + "\" is not a valid value for " + this.LabelText + ".", e);
				}
			}
			set
			{
				// A null keeps the last type, string by default, so later text is still converted
				// to it.
				if (value != null)
					this.valueType = value.GetType();
				if (this.isPassword)
				{
					this.savedPassword = value;
					// The stored password is never shown. Changing Text raises TextChanged, so
					// Changed can fire from this setter.
					this.valueTextBox.Text = "";
					return;
				}
				this.valueTextBox.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		public static bool IsEditorForType(Type t)
		{
			// Any primitive but bool, such as int, double or char.
			return t == typeof(string) || (t.IsPrimitive && t != typeof(bool));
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
			this.valueTextBox = new TextBox();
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
			// valueTextBox
			// 
			this.valueTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.valueTextBox.Location = new Point(232, 6);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.Size = new Size(256, 20);
			this.valueTextBox.TabIndex = 2;
			this.valueTextBox.TextChanged += new EventHandler(this.OnChanged);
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
			// TextValueEditor
			// 
			this.Controls.Add(this.noteLabel);
			this.Controls.Add(this.helpPopUp1);
			this.Controls.Add(this.valueTextBox);
			this.Controls.Add(this.descriptionTitleLabel);
			this.Font = new Font("Microsoft Sans Serif", 8.25F);
			this.Name = "TextValueEditor";
			this.Size = new Size(496, 48);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void OnChanged(object sender, EventArgs e)
		{
			if (this.Changed != null)
				this.Changed(this, EventArgs.Empty);
		}
	}
}
