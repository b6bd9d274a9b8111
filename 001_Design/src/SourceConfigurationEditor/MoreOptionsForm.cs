using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.ConfigurationEditor;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;

namespace SourceConfigurationEditor
{
    /// <summary>
    /// Edits a source's extension data (the options beyond the editor's fields, as name/value pairs)
    /// with the configuration's hashtable value editor.
    /// </summary>
    internal class MoreOptionsForm : Form
    {
        private HashtableValueEditor optionsEditor;
        private Button okButton;
        private Hashtable options;

        public MoreOptionsForm(Hashtable extensionData)
        {
            // The copy keeps edits off the caller's hashtable until the caller reads them back; a
            // null argument starts an empty set.
            options = extensionData != null ? new Hashtable(extensionData) : new Hashtable();
            InitializeComponent();
            optionsEditor.Value = options;
        }

        /// <summary>
        /// The options as edited.
        /// </summary>
        public Hashtable GetValueEditorSet()
        {
            // This is the editor's current value, so it includes any edits made before the form
            // closed.
            return (Hashtable)optionsEditor.Value;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.optionsEditor = new HashtableValueEditor(new ConfigurationPropertyAttribute("Options", null,
                "Options of the source as name and value pairs, e.g. a connection string for a custom connection class.",
                ConfigurationPropertyAttribute.DataType.HASHTABLE, null, "Name", "Value", typeof(string)));
            this.okButton = new Button();
            this.SuspendLayout();
            this.optionsEditor.LabelText = "Options";
            this.optionsEditor.Location = new Point(12, 12);
            this.optionsEditor.Size = new Size(740, 220);
            this.optionsEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(677, 240);
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(764, 275);
            this.Controls.Add(this.optionsEditor);
            this.Controls.Add(this.okButton);
            this.Name = "MoreOptionsForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "More Options";
            this.ResumeLayout(false);
        }
    }
}
