using System;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A location category: a document belongs to one location, and auto-assign gives a document
    /// the location with the longest <see cref="Root"/> that begins its URL.
    /// </summary>
    [Serializable]
    public class LocationCategoryRecord : CategoryRecord
    {
        public LocationCategoryRecord()
        {
            Root = "";
        }

        /// <summary>The start of the URLs of the documents that auto-assign puts here.</summary>
        public string Root { get; set; }

        public static LocationCategoryRecord CreateLocationCategoryRecord(string name, string root)
        {
            LocationCategoryRecord record = new LocationCategoryRecord();
            record.Name = name;
            record.Root = root ?? "";
            return record;
        }

        /// <summary>The default location (ID 1), which holds every document that has no other.</summary>
        public static LocationCategoryRecord CreateDefaultLocationCategoryRecord()
        {
            LocationCategoryRecord record = CreateLocationCategoryRecord(IndexableSourceRecords.UnassignedDocuments.DefaultLocationName, "");
            record.ID = DefaultID;
            return record;
        }
    }
}
