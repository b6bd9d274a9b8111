using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Shows an indexed document: its fields, categories and the text the index holds for it.
    /// </summary>
    internal class ShowDocumentForm : Form
    {
        private TextBox fieldsTextBox;
        private TextBox indexedTextBox;
        private Label indexedTextLabel;
        private Button closeButton;

        /// <summary>
        /// A null document shows a message in the fields box and returns early. The window title
        /// stays "Document", the indexed text stays empty, and model is not used.
        /// </summary>
        public ShowDocumentForm(Document document, IndexModel model)
        {
            InitializeComponent();
            if (document == null)
            {
                fieldsTextBox.Text = "The document is no longer in the index.";
                return;
            }
            Text = "Document - " + document.Uri.AbsoluteUri;
            fieldsTextBox.Text = GetFields(document);
            indexedTextBox.Text = model.GetDocumentText(document);
        }

        private static string GetFields(Document document)
        {
            StringBuilder fields = new StringBuilder();
            fields.AppendLine("URL: " + document.Uri.AbsoluteUri);
            fields.AppendLine("Title: " + document.Title);
            fields.AppendLine("Description: " + document.Description);
            // The Location line is left out when the document has no location category.
            if (document.LocationCategory != null)
            {
                fields.AppendLine("Location: " + document.LocationCategory.Name);
            }
            StringBuilder contents = new StringBuilder();
            foreach (ContentCategoryRecord content in document.ContentCategories)
            {
                // "; " goes only between names, e.g. "News; Sports". An empty collection leaves
                // nothing after "Contents: ".
                contents.Append((contents.Length > 0 ? "; " : "") + content.Name);
            }
            fields.AppendLine("Contents: " + contents);
            StringBuilder groups = new StringBuilder();
            foreach (SecurityGroupRecord group in document.SecurityGroups)
            {
                groups.Append((groups.Length > 0 ? "; " : "") + group.Name);
            }
            fields.AppendLine("Security groups: " + groups);
            fields.AppendLine("Last indexed: " + document.LastDateIndexed);
            return fields.ToString();
        }

        /// <summary>
        /// closeButton is also the form's CancelButton, so Escape closes the form the same way.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.fieldsTextBox = new TextBox();
            this.indexedTextLabel = new Label();
            this.indexedTextBox = new TextBox();
            this.closeButton = new Button();
            this.SuspendLayout();
            this.fieldsTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fieldsTextBox.Location = new Point(12, 12);
            this.fieldsTextBox.Multiline = true;
            this.fieldsTextBox.Name = "fieldsTextBox";
            this.fieldsTextBox.ReadOnly = true;
            this.fieldsTextBox.ScrollBars = ScrollBars.Vertical;
            this.fieldsTextBox.Size = new Size(660, 130);
            this.fieldsTextBox.TabIndex = 0;
            this.indexedTextLabel.Location = new Point(12, 150);
            this.indexedTextLabel.Name = "indexedTextLabel";
            this.indexedTextLabel.Size = new Size(300, 18);
            this.indexedTextLabel.Text = "Indexed text:";
            this.indexedTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.indexedTextBox.Location = new Point(12, 170);
            this.indexedTextBox.Multiline = true;
            this.indexedTextBox.Name = "indexedTextBox";
            this.indexedTextBox.ReadOnly = true;
            this.indexedTextBox.ScrollBars = ScrollBars.Vertical;
            this.indexedTextBox.Size = new Size(660, 250);
            this.indexedTextBox.TabIndex = 1;
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Location = new Point(597, 428);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(684, 463);
            this.Controls.Add(this.fieldsTextBox);
            this.Controls.Add(this.indexedTextLabel);
            this.Controls.Add(this.indexedTextBox);
            this.Controls.Add(this.closeButton);
            this.Name = "ShowDocumentForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Document";
            this.ResumeLayout(false);
        }
    }
}
