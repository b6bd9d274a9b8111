using System;
using System.Collections;
using System.Xml;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// A source that documents are imported from: a web site, a folder, or a database query.
    /// The index keeps its sources (DocumentIndex.GetIndexableSourceRecords); each imported document
    /// carries the ID of the source that brought it in.
    /// </summary>
    public abstract class IndexableSourceRecord
    {
        private readonly SourceType sourceType;

        protected IndexableSourceRecord(SourceType sourceType, string location, string query, string uniqueColumn, string resultURL, string extensionData)
        {
            this.sourceType = sourceType;
            Location = location ?? "";
            Query = query ?? "";
            UniqueColumn = uniqueColumn ?? "";
            ResultURL = resultURL ?? "";
            ExtensionData = extensionData ?? "";
        }

        /// <summary>The ID under which the index keeps the source; 0 until it is first imported.</summary>
        public int ID { get; set; }

        public SourceType SourceType
        {
            get { return sourceType; }
        }

        /// <summary>The start URL, the folder, or the connection string.</summary>
        public string Location { get; set; }

        /// <summary>The virtual path of a folder, or the query of a database.</summary>
        public string Query { get; set; }

        public string UniqueColumn { get; set; }

        public string ResultURL { get; set; }

        /// <summary>The "more options" of the source, as kept (see <see cref="GetExtensionData"/>).</summary>
        public string ExtensionData { get; set; }

        /// <summary>The options of this kind of source that the "More Options" editors show, with their defaults.</summary>
        protected virtual Hashtable GetDefaultExtensionData()
        {
            return new Hashtable();
        }

        /// <summary>
        /// The "more options" by name: the kind's defaults overlaid with the values kept in <see cref="ExtensionData"/>.
        /// Values are strings, booleans or lists of strings.
        /// </summary>
        public Hashtable GetExtensionData()
        {
            Hashtable data = GetDefaultExtensionData();
            if (ExtensionData.Length == 0)
                return data;
            XmlDocument document = new XmlDocument();
            document.LoadXml(ExtensionData);
            foreach (XmlElement item in document.DocumentElement.ChildNodes)
            {
                string key = item.GetAttribute("key");
                switch (item.GetAttribute("type"))
                {
                    case "bool":
                        data[key] = item.InnerText == "true";
                        break;
                    case "list":
                        ArrayList list = new ArrayList();
                        foreach (XmlElement value in item.ChildNodes)
                            list.Add(value.InnerText);
                        data[key] = list;
                        break;
                    default:
                        data[key] = item.InnerText;
                        break;
                }
            }
            return data;
        }

        /// <summary>Keeps the given "more options" in <see cref="ExtensionData"/>; null clears them.</summary>
        public void SetExtensionData(Hashtable data)
        {
            if (data == null || data.Count == 0)
            {
                ExtensionData = "";
                return;
            }
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("extension");
            document.AppendChild(root);
            ArrayList keys = new ArrayList(data.Keys);
            keys.Sort();
            foreach (string key in keys)
            {
                object value = data[key];
                XmlElement item = document.CreateElement("item");
                item.SetAttribute("key", key);
                if (value is bool)
                {
                    item.SetAttribute("type", "bool");
                    item.InnerText = (bool)value ? "true" : "false";
                }
                else if (value is ICollection)
                {
                    item.SetAttribute("type", "list");
                    foreach (object o in (ICollection)value)
                    {
                        XmlElement element = document.CreateElement("value");
                        element.InnerText = Convert.ToString(o);
                        item.AppendChild(element);
                    }
                }
                else
                {
                    item.InnerText = Convert.ToString(value);
                }
                root.AppendChild(item);
            }
            ExtensionData = root.OuterXml;
        }

        /// <summary>Takes the settings of the given record (not its ID).</summary>
        public void CopyFrom(IndexableSourceRecord record)
        {
            Location = record.Location;
            Query = record.Query;
            UniqueColumn = record.UniqueColumn;
            ResultURL = record.ResultURL;
            ExtensionData = record.ExtensionData;
        }

        /// <summary>Whether the given record names the same source (kind, location and query).</summary>
        internal bool IsSameSource(IndexableSourceRecord record)
        {
            return record.SourceType == SourceType && record.Location == Location && record.Query == Query;
        }

        /// <summary>The name the source is listed under.</summary>
        public override string ToString()
        {
            return Query.Length > 0 ? Location + " " + Query : Location;
        }
    }
}
