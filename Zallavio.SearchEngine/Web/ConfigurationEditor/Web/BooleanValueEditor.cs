using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// Edits a bool with a check box.
    /// </summary>
    public class BooleanValueEditor : ValueEditorBase
    {
        private readonly CheckBox checkBox = new CheckBox();

        public BooleanValueEditor(ConfigurationPropertyAttribute att) : base(att)
        {
            checkBox.CheckedChanged += OnChanged;
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(bool);
        }

        protected override Control Input
        {
            get { return checkBox; }
        }

        public override object Value
        {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value != null && value.Equals(true); }
        }
    }
}
