using System;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor
{
    /// <summary>
    /// Marks a <see cref="Configuration"/> property that the options editors show,
    /// with its label, note and help text and the kind of editor it needs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigurationPropertyAttribute : Attribute
    {
        public enum DataType { LITERAL, PASSWORD, BOOLEAN, NUMBER, LIST, HASHTABLE, ENUM }

        public ConfigurationPropertyAttribute(string labelText, string note, string helpText, DataType type,
            string category, string keyAttributeName, string valueAttributeName, Type childType)
        {
            LabelText = labelText;
            Note = note;
            HelpText = helpText;
            Type = type;
            Category = category;
            KeyAttributeName = keyAttributeName;
            ValueAttributeName = valueAttributeName;
            ChildType = childType;
        }

        public ConfigurationPropertyAttribute(string labelText, string helpText, DataType type)
            : this(labelText, null, helpText, type, null, null, null, null)
        {
        }

        public string LabelText { get; private set; }
        public string Note { get; private set; }
        public string HelpText { get; private set; }
        public DataType Type { get; private set; }
        public string Category { get; private set; }
        public string KeyAttributeName { get; private set; }
        public string ValueAttributeName { get; private set; }
        public Type ChildType { get; private set; }

        public bool IsPassword
        {
            get { return Type == DataType.PASSWORD; }
        }
    }
}
