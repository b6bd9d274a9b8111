using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// Edits a Hashtable or StringDictionary as "key=value" lines.
    /// </summary>
    public class HashtableValueEditor : ValueEditorBase
    {
        private readonly TextBox textBox = new TextBox();
        private bool isHashtable = true;

        public HashtableValueEditor(ConfigurationPropertyAttribute att) : base(att)
        {
            textBox.TextMode = TextBoxMode.MultiLine;
            textBox.Rows = 5;
            textBox.Columns = 50;
            textBox.TextChanged += OnChanged;
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(Hashtable) || t == typeof(StringDictionary);
        }

        protected override Control Input
        {
            get { return textBox; }
        }

        public override object Value
        {
            get
            {
                Hashtable table = new Hashtable();
                StringDictionary dictionary = new StringDictionary();
                foreach (string line in textBox.Text.Split('\n'))
                {
                    string pair = line.Trim();
                    if (pair.Length == 0)
                        continue;
                    int equals = pair.IndexOf('=');
                    if (equals < 1)
                        throw new UnableToParseException("The line '" + pair + "' of '" + LabelText + "' is not of the form key=value.", null);
                    string key = pair.Substring(0, equals).Trim();
                    string value = pair.Substring(equals + 1).Trim();
                    table[key] = value;
                    dictionary[key] = value;
                }
                return isHashtable ? (object)table : dictionary;
            }
            set
            {
                isHashtable = !(value is StringDictionary);
                textBox.Text = "";
                if (value == null)
                    return;
                foreach (DictionaryEntry entry in (IEnumerable)value)
                    textBox.Text += entry.Key + "=" + entry.Value + "\n";
            }
        }
    }
}
