using System;
using System.Collections;
using System.Reflection;
using System.Web.UI;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// A table with one web value editor for each property of a <see cref="Configuration"/>
    /// that carries a <see cref="ConfigurationPropertyAttribute"/>.
    /// </summary>
    public class EditorControl : Control, INamingContainer
    {
        private readonly Hashtable editors = new Hashtable();
        private readonly ArrayList order = new ArrayList();
        private Configuration configuration;

        public EditorControl(Configuration configuration)
        {
            foreach (PropertyInfo pi in typeof(Configuration).GetProperties())
            {
                object[] atts = pi.GetCustomAttributes(typeof(ConfigurationPropertyAttribute), true);
                if (atts.Length == 0)
                    continue;
                ConfigurationPropertyAttribute att = (ConfigurationPropertyAttribute)atts[0];
                Control editor = CreateEditor(pi.PropertyType, att);
                if (editor == null)
                    continue;
                editor.ID = pi.Name;
                ((IValueEditor)editor).LabelText = att.LabelText;
                editors[pi] = editor;
                order.Add(pi);
                Controls.Add(editor);
            }
            Configuration = configuration;
        }

        private static Control CreateEditor(Type type, ConfigurationPropertyAttribute att)
        {
            if (TextValueEditor.IsEditorForType(type))
                return new TextValueEditor(att);
            if (BooleanValueEditor.IsEditorForType(type))
                return new BooleanValueEditor(att);
            if (ListValueEditor.IsEditorForType(type))
                return new ListValueEditor(att);
            if (HashtableValueEditor.IsEditorForType(type))
                return new HashtableValueEditor(att);
            if (EnumValueEditor.IsEditorForType(type))
                return new EnumValueEditor(Enum.GetNames(type), type, att);
            return null;
        }

        /// <summary>
        /// The configuration shown; setting it puts its values into the editors.
        /// </summary>
        public Configuration Configuration
        {
            get { return configuration; }
            set
            {
                configuration = value;
                foreach (PropertyInfo pi in order)
                    ((IValueEditor)editors[pi]).Value = pi.GetValue(configuration, null);
            }
        }

        /// <summary>
        /// The editors by the PropertyInfo of the property each edits.
        /// </summary>
        public Hashtable GetValueEditorSet()
        {
            return (Hashtable)editors.Clone();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table class=\"editor\">");
            foreach (PropertyInfo pi in order)
                ((Control)editors[pi]).RenderControl(writer);
            writer.Write("</table>");
        }
    }
}
