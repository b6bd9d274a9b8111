namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// Stands for the documents that no source brought in (added one by one by URL).
    /// </summary>
    public class UnassignedDocuments : IndexableSourceRecord
    {
        /// <summary>The name of the default location category (ID 1) and of this entry in the sources list.</summary>
        public const string DefaultLocationName = "/Unassigned";

        public UnassignedDocuments()
            : base(SourceType.Keyword, DefaultLocationName, "", "", "", "")
        {
        }
    }
}
