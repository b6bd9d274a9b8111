using System;
using System.Collections;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// A document of the index: a <see cref="DataAccess.DocumentRecord"/> together with the configuration
    /// of the index it belongs to.
    /// </summary>
    public partial class Document
    {
        public Document(DocumentRecord record, Configuration config)
        {
            DocumentRecord = record;
            Configuration = config;
        }

        public DocumentRecord DocumentRecord { get; private set; }

        public Configuration Configuration { get; private set; }

        public Uri Uri
        {
            get { return DocumentRecord.Uri; }
        }

        public string Title
        {
            get { return DocumentRecord.Title; }
            set { DocumentRecord.Title = value; }
        }

        public string Description
        {
            get { return DocumentRecord.Description; }
            set { DocumentRecord.Description = value; }
        }

        /// <summary>The indexed text.</summary>
        public string Text
        {
            get { return DocumentRecord.Text; }
            set { DocumentRecord.Text = value; }
        }

        public string CustomData
        {
            get { return DocumentRecord.CustomData; }
            set { DocumentRecord.CustomData = value; }
        }

        public DateTime LastDateIndexed
        {
            get { return DocumentRecord.LastDateIndexed; }
            set { DocumentRecord.LastDateIndexed = value; }
        }

        public DateTime LastModified
        {
            get { return DocumentRecord.LastModified; }
            set { DocumentRecord.LastModified = value; }
        }

        public long Size
        {
            get { return DocumentRecord.Size; }
            set { DocumentRecord.Size = value; }
        }

        public int SourceID
        {
            get { return DocumentRecord.SourceID; }
            set { DocumentRecord.SourceID = value; }
        }

        /// <summary>When set, searches do not find the document.</summary>
        public bool DontIndex
        {
            get { return DocumentRecord.DontIndex; }
            set { DocumentRecord.DontIndex = value; }
        }

        public LocationCategoryRecord LocationCategory
        {
            get { return DocumentRecord.LocationCategory; }
            set { DocumentRecord.LocationCategory = value; }
        }

        /// <summary>The document's <see cref="ContentCategoryRecord"/>s.</summary>
        public ArrayList ContentCategories
        {
            get { return DocumentRecord.ContentCategories; }
        }

        public SecurityGroupRecordList SecurityGroups
        {
            get { return DocumentRecord.SecurityGroups; }
        }
    }
}
