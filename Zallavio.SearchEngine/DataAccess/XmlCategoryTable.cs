using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A category table kept as an XML file in the index folder. It always holds its default record (ID 1);
    /// new records get the next free ID. The records handed out are copies: a change reaches the table
    /// through <see cref="Update"/>.
    /// </summary>
    [Serializable]
    public abstract class XmlCategoryTable<T> where T : CategoryRecord
    {
        private readonly string path;
        private readonly List<T> records = new List<T>();
        private int nextID;

        protected XmlCategoryTable(string indexDirectory, string fileName)
        {
            path = Path.Combine(indexDirectory, fileName);
            Load();
        }

        /// <summary>The file that holds the table.</summary>
        public string FilePath
        {
            get { return path; }
        }

        protected abstract T CreateDefaultRecord();

        protected abstract T CreateRecord();

        /// <summary>Reads the table from its file (a missing file gives a table with only the default record).</summary>
        public void Load()
        {
            lock (records)
                Read();
        }

        /// <summary>Reads the file into the table; each change reads it first, so that the changes of another reader of the same folder stay.</summary>
        private void Read()
        {
            records.Clear();
            // Without a file, nextID starts just after the default ID. The file's nextID can only
            // raise it, never lower it to the default ID or below.
            nextID = CategoryRecord.DefaultID + 1;
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                // int.Parse throws when an attribute is missing, because GetAttribute then returns
                // "".
                nextID = Math.Max(nextID, int.Parse(document.DocumentElement.GetAttribute("nextID")));
                foreach (XmlElement element in document.DocumentElement.ChildNodes)
                {
                    T record = CreateRecord();
                    record.ID = int.Parse(element.GetAttribute("id"));
                    record.Name = element.GetAttribute("name");
                    if (record is LocationCategoryRecord location)
                        location.Root = element.GetAttribute("root");
                    records.Add(record);
                }
            }
            // Keeps the invariant that the default record is always present, at the front when it
            // has to be added.
            if (records.Find(r => r.ID == CategoryRecord.DefaultID) == null)
                records.Insert(0, CreateDefaultRecord());
        }

        private void Save()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("table");
            root.SetAttribute("nextID", nextID.ToString());
            document.AppendChild(root);
            foreach (T record in records)
            {
                XmlElement element = document.CreateElement("record");
                element.SetAttribute("id", record.ID.ToString());
                element.SetAttribute("name", record.Name);
                if (record is LocationCategoryRecord location)
                    element.SetAttribute("root", location.Root);
                root.AppendChild(element);
            }
            // Creates the index folder if needed, so the first write into a new folder works.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            document.Save(path);
        }

        public T[] GetRecords()
        {
            lock (records)
                return records.ConvertAll(Copy).ToArray();
        }

        public T GetRecord(int id)
        {
            lock (records)
            {
                T record = records.Find(r => r.ID == id);
                return record == null ? null : Copy(record);
            }
        }

        /// <summary>The record of that name, or null.</summary>
        public T GetRecord(string name)
        {
            lock (records)
            {
                // Exact, case-sensitive name match.
                T record = records.Find(r => r.Name == name);
                return record == null ? null : Copy(record);
            }
        }

        /// <summary>The record of that ID, or the default record if there is none of that ID.</summary>
        public T GetRecordOrDefault(int id)
        {
            // Never null, because every read and every Clear leaves the default record in the
            // table.
            return GetRecord(id) ?? GetRecord(CategoryRecord.DefaultID);
        }

        /// <summary>Adds the record and writes its new ID into it.</summary>
        /// <exception cref="ArgumentException">A record of that name exists already.</exception>
        public void Add(T record)
        {
            lock (records)
            {
                // Re-reads the file first, so records written by another user of the same folder
                // are kept in the save.
                Read();
                if (records.Exists(r => r.Name == record.Name))
                    throw new ArgumentException("A category named '" + record.Name + "' exists already.");
                // The new ID is written into the caller's record as well. A copy is stored, so
                // later changes to that record do not reach the table.
                record.ID = nextID++;
                records.Add(Copy(record));
                Save();
            }
        }

        /// <summary>
        /// Writes the record's name (and root) into the table row of its ID. False when there is no such row
        /// or another record has that name.
        /// </summary>
        public bool Update(T record)
        {
            lock (records)
            {
                Read();
                int index = records.FindIndex(r => r.ID == record.ID);
                // Rejects an unknown ID, and a name already used by a record with a different ID.
                if (index < 0 || records.Exists(r => r.Name == record.Name && r.ID != record.ID))
                    return false;
                records[index] = Copy(record);
                Save();
                return true;
            }
        }

        /// <summary>Removes the record of that name. The default record stays: false for it or an unknown name.</summary>
        public bool Remove(string name)
        {
            lock (records)
            {
                Read();
                int index = records.FindIndex(r => r.Name == name);
                // The default record cannot be removed.
                if (index < 0 || records[index].ID == CategoryRecord.DefaultID)
                    return false;
                records.RemoveAt(index);
                Save();
                return true;
            }
        }

        /// <summary>Leaves only the default record.</summary>
        public void Clear()
        {
            lock (records)
            {
                // Does not re-read the file. The file ends up with only the default record, and
                // IDs start again just after the default ID.
                records.Clear();
                records.Add(CreateDefaultRecord());
                nextID = CategoryRecord.DefaultID + 1;
                Save();
            }
        }

        private static T Copy(T record)
        {
            return (T)record.Clone();
        }
    }

    /// <summary>The location categories, in <c>locations.xml</c>.</summary>
    [Serializable]
    public class XmlLocationTable : XmlCategoryTable<LocationCategoryRecord>
    {
        public const string FileName = "locations.xml";

        public XmlLocationTable(string indexDirectory) : base(indexDirectory, FileName) { }

        protected override LocationCategoryRecord CreateDefaultRecord()
        {
            return LocationCategoryRecord.CreateDefaultLocationCategoryRecord();
        }

        protected override LocationCategoryRecord CreateRecord()
        {
            return new LocationCategoryRecord();
        }
    }

    /// <summary>The content categories, in <c>contents.xml</c>.</summary>
    [Serializable]
    public class XmlContentTable : XmlCategoryTable<ContentCategoryRecord>
    {
        public const string FileName = "contents.xml";

        public XmlContentTable(string indexDirectory) : base(indexDirectory, FileName) { }

        protected override ContentCategoryRecord CreateDefaultRecord()
        {
            return ContentCategoryRecord.CreateDefaultContentCategoryRecord();
        }

        protected override ContentCategoryRecord CreateRecord()
        {
            return new ContentCategoryRecord();
        }
    }

    /// <summary>The security groups, in <c>securitygroups.xml</c>.</summary>
    [Serializable]
    public class XmlSecurityGroupTable : XmlCategoryTable<SecurityGroupRecord>
    {
        public const string FileName = "securitygroups.xml";

        public XmlSecurityGroupTable(string indexDirectory) : base(indexDirectory, FileName) { }

        protected override SecurityGroupRecord CreateDefaultRecord()
        {
            return SecurityGroupRecord.CreateDefaultSecurityGroupRecord();
        }

        protected override SecurityGroupRecord CreateRecord()
        {
            return new SecurityGroupRecord();
        }
    }
}
