using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// Chooses one value of an enum from a drop-down list.
    /// </summary>
    public class EnumValueEditor : ValueEditorBase
    {
        private readonly DropDownList list = new DropDownList();
        private readonly Type enumType;

        public EnumValueEditor(string[] names, Type enumType, ConfigurationPropertyAttribute att) : base(att)
        {
            this.enumType = enumType;
            foreach (string name in names)
                list.Items.Add(name);
            list.SelectedIndexChanged += OnChanged;
        }

        public static bool IsEditorForType(Type t)
        {
            return t.IsEnum;
        }

        protected override Control Input
        {
            get { return list; }
        }

        public override object Value
        {
            get { return Enum.Parse(enumType, list.SelectedValue); }
            set { list.SelectedValue = value == null ? null : value.ToString(); }
        }
    }
}
