namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// Stands for every document of the index; importing it re-imports every source.
    /// </summary>
    public class AllIndexableSourceRecords : IndexableSourceRecord
    {
        public const string DefaultLocationName = "All Locations";

        public AllIndexableSourceRecords()
            : this(DefaultLocationName)
        {
        }

        protected AllIndexableSourceRecords(string location)
            : base(SourceType.Keyword, location, "", "", "", "")
        {
        }
    }

    /// <summary>
    /// The record the web pages make for their "All" entry: every document of the index.
    /// </summary>
    public class KeywordIndexableSourceRecord : AllIndexableSourceRecords
    {
        public new const SourceType SourceType = IndexableSourceRecords.SourceType.Keyword;

        public KeywordIndexableSourceRecord(string keyword)
            : base(keyword)
        {
        }
    }
}
