using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.ConfigurationEditor;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Configuration
{
    /// <summary>
    /// The Configuration page: one value editor for each setting of the index that carries a
    /// ConfigurationPropertyAttribute; Save writes them back to the index folder.
    /// </summary>
    [ToolboxItem(false)]
    public class ConfigurationEditor : ContentControl
    {
        // The editors in the order they are tried; the first whose IsEditorForType accepts the property's type edits it.
        private static readonly Type[] EditorTypes = new Type[]
        {
            typeof(BooleanValueEditor),
            typeof(HashtableValueEditor),
            typeof(TextValueEditor),
            typeof(ListValueEditor),
            typeof(EnumValueEditor)
        };

        // PropertyInfo of the configuration -> its IValueEditor, as ValueEditorConvertor reads it.
        private Hashtable valueEditorSet = new Hashtable();

        private Label titleLabel;
        private Button saveButton;
        private Label statusLabel;
        private FlowLayoutPanel editorsPanel;

        public ConfigurationEditor()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            editorsPanel.SuspendLayout();
            // Iterates over a copy, because disposing a child removes it from Controls while it is
            // being enumerated.
            foreach (Control old in new ArrayList(editorsPanel.Controls))
                old.Dispose();
            editorsPanel.Controls.Clear();
            valueEditorSet.Clear();
            statusLabel.Text = "";
            // With no model the page stays empty and is still marked clean.
            if (model != null)
            {
                foreach (PropertyInfo property in typeof(global::Zallavio.SearchEngine.Configuration).GetProperties())
                {
                    ConfigurationPropertyAttribute att = Attribute.GetCustomAttribute(property, typeof(ConfigurationPropertyAttribute)) as ConfigurationPropertyAttribute;
                    if (att == null)
                        continue;
                    Control editor = CreateEditor(property.PropertyType, att);
                    // Properties with no matching editor type are skipped and so are never saved.
                    if (editor == null)
                        continue;
                    IValueEditor valueEditor = (IValueEditor)editor;
                    valueEditor.LabelText = att.LabelText;
                    object value = property.GetValue(model.Configuration, null);
                    if (value is ICloneable && !(value is string))
                        value = ((ICloneable)value).Clone(); // edited in place: unsaved changes must not reach the model
                    valueEditor.Value = value;
                    // Subscribed after Value is set, so loading the values does not mark the page
                    // dirty.
                    valueEditor.Changed += new EventHandler(valueEditor_Changed);
                    editorsPanel.Controls.Add(editor);
                    valueEditorSet[property] = valueEditor;
                }
            }
            editorsPanel.ResumeLayout();
            dirty = false;
        }

        private static Control CreateEditor(Type propertyType, ConfigurationPropertyAttribute att)
        {
            foreach (Type editorType in EditorTypes)
            {
                // Each editor type needs a public static IsEditorForType(Type) returning bool and
                // a constructor taking the attribute; otherwise the reflection calls throw.
                MethodInfo isEditorForType = editorType.GetMethod("IsEditorForType", BindingFlags.Public | BindingFlags.Static);
                if ((bool)isEditorForType.Invoke(null, new object[] { propertyType }))
                    return (Control)Activator.CreateInstance(editorType, new object[] { att });
            }
            return null;
        }

        private void valueEditor_Changed(object sender, EventArgs e)
        {
            dirty = true;
            statusLabel.Text = "";
        }

        protected override bool Save()
        {
            // Every value is read first, so a FormatException from any editor stops the save
            // before any setting is written.
            foreach (DictionaryEntry entry in valueEditorSet)
            {
                try
                {
                    object value = ((IValueEditor)entry.Value).Value;
                }
                catch (FormatException ex)
                {
                    MessageBox.Show(this, ex.Message + " The settings were not saved.", "Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // Writes into model.Configuration itself, then applies it.
            ValueEditorConvertor.ConvertSetToConfiguration(valueEditorSet, model.Configuration);
            model.ApplyConfiguration(model.Configuration);
            dirty = false;
            statusLabel.Text = "The settings were saved.";
            return true;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Save reads model.Configuration, so it is not called without a model.
            if (model != null)
                Save();
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.saveButton = new Button();
            this.statusLabel = new Label();
            this.editorsPanel = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 10F);
            this.titleLabel.Location = new Point(4, 11);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new Size(600, 24);
            this.titleLabel.Text = "The settings of this index. Click Save to keep your changes.";
            // 
            // saveButton
            // 
            this.saveButton.Location = new Point(4, 40);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(100, 23);
            this.saveButton.TabIndex = 0;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new Point(112, 44);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(400, 20);
            // 
            // editorsPanel
            // 
            this.editorsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editorsPanel.AutoScroll = true;
            this.editorsPanel.FlowDirection = FlowDirection.TopDown;
            this.editorsPanel.Location = new Point(4, 72);
            this.editorsPanel.Name = "editorsPanel";
            this.editorsPanel.Size = new Size(1040, 648);
            this.editorsPanel.TabIndex = 1;
            this.editorsPanel.WrapContents = false;
            // 
            // ConfigurationEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.editorsPanel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.titleLabel);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "ConfigurationEditor";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
        }
    }
}
