using System;
using System.Collections;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// The category tables of an index (locations, content categories, security groups), kept as XML
    /// files in the index folder.
    /// </summary>
    [Serializable]
    public class XmlDataAccess
    {
        private readonly string indexDirectory;
        private XmlLocationTable locations;
        private XmlContentTable contents;
        private XmlSecurityGroupTable securityGroups;

        public XmlDataAccess(Configuration configuration) : this(configuration.IndexDirectory) { }

        public XmlDataAccess(string indexDirectory)
        {
            this.indexDirectory = indexDirectory;
            Open();
        }

        public XmlLocationTable XmlLocationTable
        {
            get { return locations; }
        }

        public XmlContentTable XmlContentTable
        {
            get { return contents; }
        }

        public XmlSecurityGroupTable XmlSecurityGroupTable
        {
            get { return securityGroups; }
        }

        /// <summary>Reads the tables from the index folder (again), so that changes made elsewhere are seen.</summary>
        public void Open()
        {
            locations = new XmlLocationTable(indexDirectory);
            contents = new XmlContentTable(indexDirectory);
            securityGroups = new XmlSecurityGroupTable(indexDirectory);
        }

        /// <summary>The tables are written at each change; nothing is left to write when closing.</summary>
        public void Close()
        {
        }

        /// <summary>The <see cref="LocationCategoryRecord"/>s.</summary>
        public ArrayList GetLocationCategories()
        {
            return new ArrayList(locations.GetRecords());
        }

        /// <summary>The <see cref="ContentCategoryRecord"/>s.</summary>
        public ArrayList GetContentCategories()
        {
            return new ArrayList(contents.GetRecords());
        }

        public SecurityGroupRecordList GetSecurityGroups()
        {
            SecurityGroupRecordList list = new SecurityGroupRecordList();
            foreach (SecurityGroupRecord record in securityGroups.GetRecords())
                list.Add(record);
            return list;
        }

        /// <summary>The location of that name, or null.</summary>
        public LocationCategoryRecord GetLocationCategoryRecord(string name)
        {
            return locations.GetRecord(name);
        }

        public ContentCategoryRecord GetContentCategoryRecord(string name)
        {
            return contents.GetRecord(name);
        }

        public SecurityGroupRecord GetSecurityGroupRecord(string name)
        {
            return securityGroups.GetRecord(name);
        }

        /// <summary>Adds the location and writes its new ID into it.</summary>
        public void AddLocation(LocationCategoryRecord record)
        {
            locations.Add(record);
        }

        public void AddContent(ContentCategoryRecord record)
        {
            contents.Add(record);
        }

        public void AddSecurityGroup(SecurityGroupRecord record)
        {
            securityGroups.Add(record);
        }

        /// <summary>Renames (and re-roots) the location of the record's ID; false if another location has the name.</summary>
        public bool UpdateLocationCategory(LocationCategoryRecord record)
        {
            return locations.Update(record);
        }

        public bool UpdateContentCategory(ContentCategoryRecord record)
        {
            return contents.Update(record);
        }

        public bool UpdateSecurityGroup(SecurityGroupRecord record)
        {
            return securityGroups.Update(record);
        }
    }
}
