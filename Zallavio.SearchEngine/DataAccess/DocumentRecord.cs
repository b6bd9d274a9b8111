using System;
using System.Collections;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// What the index holds about one document: its text and properties, the source that brought it in,
    /// and its location, content categories and security groups.
    /// </summary>
    [Serializable]
    public class DocumentRecord
    {
        public DocumentRecord(Uri uri)
        {
            Uri = uri;
            Title = "";
            Description = "";
            Text = "";
            CustomData = "";
            ContentCategories = new ArrayList();
            SecurityGroups = new SecurityGroupRecordList();
        }

        /// <param name="dontIndex">When set, the index keeps the document but searches do not find it.</param>
        public DocumentRecord(Uri uri, bool dontIndex) : this(uri)
        {
            DontIndex = dontIndex;
        }

        public Uri Uri { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>The indexed text.</summary>
        public string Text { get; set; }

        public string CustomData { get; set; }

        public DateTime LastDateIndexed { get; set; }

        public DateTime LastModified { get; set; }

        public long Size { get; set; }

        /// <summary>The ID of the indexable source that brought the document in; 0 or less for none.</summary>
        public int SourceID { get; set; }

        /// <summary>When set, searches do not find the document.</summary>
        public bool DontIndex { get; set; }

        public LocationCategoryRecord LocationCategory { get; set; }

        /// <summary>The document's <see cref="ContentCategoryRecord"/>s.</summary>
        public ArrayList ContentCategories { get; set; }

        public SecurityGroupRecordList SecurityGroups { get; set; }
    }
}
