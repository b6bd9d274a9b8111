using System;
using System.Collections;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// Edits a list, one item a line; the items come back as the attribute's child type.
    /// </summary>
    public class ListValueEditor : ValueEditorBase
    {
        private readonly TextBox textBox = new TextBox();
        private readonly Type childType = typeof(string);

        public ListValueEditor(ConfigurationPropertyAttribute att) : base(att)
        {
            if (att != null && att.ChildType != null)
                childType = att.ChildType;
            textBox.TextMode = TextBoxMode.MultiLine;
            textBox.Rows = 5;
            textBox.Columns = 50;
            textBox.TextChanged += OnChanged;
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(ArrayList);
        }

        protected override Control Input
        {
            get { return textBox; }
        }

        public override object Value
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (string line in textBox.Text.Split('\n'))
                {
                    string item = line.Trim();
                    if (item.Length == 0)
                        continue;
                    try
                    {
                        list.Add(Convert.ChangeType(item, childType, CultureInfo.InvariantCulture));
                    }
                    catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
                    {
                        throw ParseError(item, childType, ex);
                    }
                }
                return list;
            }
            set
            {
                textBox.Text = "";
                if (value == null)
                    return;
                foreach (object item in (IEnumerable)value)
                    textBox.Text += Convert.ToString(item, CultureInfo.InvariantCulture) + "\n";
            }
        }
    }
}
