using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.ConfigurationEditor;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
    /// <summary>
    /// This is a control for editing bool properties.
    /// </summary>
    [ToolboxItem(false)]
    public class BooleanValueEditor : UserControl, IValueEditor
    {
		#region Designer fields
        private Label descriptionTitleLabel;

		private HelpPopUp helpPopUp1;
		private Label label3;
		private CheckBox valueCheckBox;
        private Container components;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor that calls InitializeComponent() and applies the help text
		/// and note of the given property attribute.
		/// </summary>
		public BooleanValueEditor(ConfigurationPropertyAttribute att)
		{
            // This must run first, because helpPopUp1 and label3 are created inside
            // InitializeComponent.
            InitializeComponent();
			this.helpPopUp1.HelpText =
				att.HelpText;
			// Without a note, label3 keeps its empty text.
			if (att.Note != null)
				this.label3.Text = att.Note;
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised on every check box change, including changes made by setting Value in code.
		/// </summary>
		public event EventHandler Changed;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the title that will be displayed on the left-hand side
		/// of the editor.
		/// </summary>
		public string LabelText
		{
			get { return this.descriptionTitleLabel.Text; }
			set { this.descriptionTitleLabel.Text = value; }
		}

		/// <summary>
		/// Gets or sets the value of the check box on the editor.
		/// </summary>
		public object Value
		{
			get { return this.valueCheckBox.Checked; }
			set
			{
				// Null clears the box. So does any value other than a boxed true, for example the
				// string "true".
				if (value == null)
				{
					this.valueCheckBox.Checked = false;
					return;
				}
				this.valueCheckBox.Checked = value.Equals(true);
			}
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Static method returns a bool indicating if this class should be used
		/// as the editor for the given type. BooleanValueEditor is the editor
		/// for bool type objects only.
		/// </summary>
		/// <param name="t">Type being queried.</param>
		/// <returns>True if this editor should be used for a type, false if not.</returns>
		public static bool IsEditorForType(Type t)
		{
			// Only bool itself matches; bool? does not.
			return t == typeof(bool);
		}
		#endregion

		#region Private Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer method.
		/// </summary>
		private void InitializeComponent()
		{
            this.descriptionTitleLabel = new System.Windows.Forms.Label();
            this.valueCheckBox = new System.Windows.Forms.CheckBox();
            this.helpPopUp1 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // descriptionTitleLabel
            // 
            this.descriptionTitleLabel.Location = new System.Drawing.Point(16, 5);
            this.descriptionTitleLabel.Name = "descriptionTitleLabel";
            this.descriptionTitleLabel.Size = new System.Drawing.Size(216, 23);
            this.descriptionTitleLabel.TabIndex = 1;
            this.descriptionTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // valueCheckBox
            // 
            this.valueCheckBox.Location = new System.Drawing.Point(232, 8);
            this.valueCheckBox.Name = "valueCheckBox";
            this.valueCheckBox.Size = new System.Drawing.Size(104, 24);
            this.valueCheckBox.TabIndex = 2;
            this.valueCheckBox.CheckedChanged += new System.EventHandler(this.OnChanged);
            // 
            // helpPopUp1
            // 
            this.helpPopUp1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpPopUp1.HelpText = null;
            this.helpPopUp1.Location = new System.Drawing.Point(0, 8);
            this.helpPopUp1.Name = "helpPopUp1";
            this.helpPopUp1.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp1.TabIndex = 3;
            this.helpPopUp1.TabStop = false;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(16, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(232, 16);
            this.label3.TabIndex = 4;
            // 
            // BooleanValueEditor
            // 
            this.Controls.Add(this.label3);
            this.Controls.Add(this.helpPopUp1);
            this.Controls.Add(this.valueCheckBox);
            this.Controls.Add(this.descriptionTitleLabel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BooleanValueEditor";
            this.Size = new System.Drawing.Size(496, 48);
            this.ResumeLayout(false);

		}

		private void OnChanged(object sender, EventArgs e)
		{
			if (this.Changed != null)
				this.Changed(this, EventArgs.Empty);
		}
		#endregion
	}
}
