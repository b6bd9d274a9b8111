using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// Edits a string or a number in a text box; a password property gets a password box.
    /// The value comes back as the type of the value it was given.
    /// </summary>
    public class TextValueEditor : ValueEditorBase
    {
        private readonly TextBox textBox = new TextBox();
        private Type valueType = typeof(string);

        public TextValueEditor(ConfigurationPropertyAttribute att) : base(att)
        {
            textBox.Columns = 50;
            if (att != null && att.IsPassword)
                textBox.TextMode = TextBoxMode.Password;
            textBox.TextChanged += OnChanged;
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(string) || t == typeof(int) || t == typeof(long) || t == typeof(short)
                || t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(uint);
        }

        protected override Control Input
        {
            get { return textBox; }
        }

        public override object Value
        {
            get
            {
                if (valueType == typeof(string))
                    return textBox.Text;
                try
                {
                    return Convert.ChangeType(textBox.Text.Trim(), valueType, CultureInfo.InvariantCulture);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    throw ParseError(textBox.Text, valueType, ex);
                }
            }
            set
            {
                valueType = value == null ? typeof(string) : value.GetType();
                textBox.Text = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
