using System;
using System.Data;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// The sample of a web site or folder source: the first documents that an import would reach
    /// by following links (or reading files), one row each.
    /// </summary>
    public class LinkBasedImportSampler
    {
        /// <summary>Told the progress of a sample after each row.</summary>
        public delegate void InvokeMethod(string status);

        private readonly InvokeMethod callback;

        internal LinkBasedImportSampler(int maxRows, InvokeMethod callback)
        {
            MaxRows = maxRows;
            this.callback = callback;
            Table = new DataTable("Sample");
            Table.Columns.Add("URL");
            Table.Columns.Add("Title");
            Table.Columns.Add("Description");
            Table.Columns.Add("Last modified", typeof(DateTime));
            Table.Columns.Add("Size", typeof(long));
        }

        internal DataTable Table { get; private set; }

        internal int MaxRows { get; private set; }

        internal bool IsFull
        {
            get { return Table.Rows.Count >= MaxRows; }
        }

        internal void Add(Document document)
        {
            DataAccess.DocumentRecord record = document.DocumentRecord;
            Table.Rows.Add(record.Uri.AbsoluteUri, record.Title, record.Description,
                record.LastModified == DateTime.MinValue ? (object)DBNull.Value : record.LastModified, record.Size);
            if (callback != null)
                callback(Table.Rows.Count + " of " + MaxRows + ": " + record.Uri.AbsoluteUri);
        }
    }
}
