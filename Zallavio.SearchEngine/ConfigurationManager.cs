using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Zallavio.SearchEngine
{
    /// <summary>
    /// Keeps the <see cref="Configuration"/> of an index in the index folder, so that it survives a restart.
    /// </summary>
    public class ConfigurationManager
    {
        public const string SettingsFileName = "settings.xml";

        private readonly string indexDirectory;

        public ConfigurationManager(string indexDirectory)
        {
            this.indexDirectory = indexDirectory;
        }

        private string SettingsPath
        {
            get { return Path.Combine(indexDirectory, SettingsFileName); }
        }

        /// <summary>
        /// Fills the given configuration with the saved settings (defaults where none are saved)
        /// and points it at this index folder.
        /// </summary>
        public void RetrieveConfiguration(Configuration configuration)
        {
            configuration.IndexDirectory = indexDirectory;
            if (!File.Exists(SettingsPath))
                return;

            XmlDocument document = new XmlDocument();
            document.Load(SettingsPath);
            foreach (XmlElement element in document.DocumentElement.ChildNodes)
            {
                PropertyInfo property = typeof(Configuration).GetProperty(element.GetAttribute("name"));
                if (property == null || !IsSaved(property))
                    continue;
                property.SetValue(configuration, FromText(property.PropertyType, element), null);
            }
        }

        /// <summary>
        /// Writes the settings of the given configuration into this index folder.
        /// </summary>
        public void SaveSettings(Configuration configuration)
        {
            Directory.CreateDirectory(indexDirectory);
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("configuration");
            document.AppendChild(root);
            foreach (PropertyInfo property in typeof(Configuration).GetProperties())
            {
                if (!IsSaved(property))
                    continue;
                XmlElement element = document.CreateElement("setting");
                element.SetAttribute("name", property.Name);
                ToText(property.GetValue(configuration, null), element);
                root.AppendChild(element);
            }
            document.Save(SettingsPath);
        }

        private static bool IsSaved(PropertyInfo property)
        {
            Type t = property.PropertyType;
            return property.CanWrite && property.GetSetMethod() != null && property.Name != "IndexDirectory"
                && (t == typeof(string) || t.IsPrimitive || t.IsEnum || t == typeof(Hashtable) || t == typeof(ArrayList));
        }

        private static void ToText(object value, XmlElement element)
        {
            if (value is Hashtable)
            {
                foreach (DictionaryEntry entry in (Hashtable)value)
                {
                    XmlElement item = element.OwnerDocument.CreateElement("item");
                    item.SetAttribute("key", entry.Key.ToString());
                    item.InnerText = Convert.ToString(entry.Value);
                    element.AppendChild(item);
                }
            }
            else if (value is ArrayList)
            {
                foreach (object o in (ArrayList)value)
                {
                    XmlElement item = element.OwnerDocument.CreateElement("item");
                    item.InnerText = Convert.ToString(o);
                    element.AppendChild(item);
                }
            }
            else
            {
                element.InnerText = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private static object FromText(Type type, XmlElement element)
        {
            if (type == typeof(Hashtable))
            {
                Hashtable table = new Hashtable();
                foreach (XmlElement item in element.ChildNodes)
                    table[item.GetAttribute("key")] = item.InnerText;
                return table;
            }
            if (type == typeof(ArrayList))
            {
                ArrayList list = new ArrayList();
                foreach (XmlElement item in element.ChildNodes)
                    list.Add(item.InnerText);
                return list;
            }
            if (type.IsEnum)
                return Enum.Parse(type, element.InnerText);
            return Convert.ChangeType(element.InnerText, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
