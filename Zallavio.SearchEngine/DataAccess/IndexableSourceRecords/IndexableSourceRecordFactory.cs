namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// Makes the record of a source kind from the editors' fields.
    /// </summary>
    public static class IndexableSourceRecordFactory
    {
        public static IndexableSourceRecord CreateRecord(SourceType type, string location, string query, string uniqueColumn, string resultURL, string extensionData = "")
        {
            switch (type)
            {
                case SourceType.WebSite:
                    return new WebsiteBasedIndexableSourceRecord(location, extensionData);
                case SourceType.FileSystem:
                    return new FileSystemFolderBasedSourceRecord(location, query, extensionData);
                case SourceType.SqlServer:
                    return new SqlServerIndexableSourceRecord(location, query, uniqueColumn, resultURL, extensionData);
                case SourceType.OleDb:
                    return new OleDbIndexableSourceRecord(location, query, uniqueColumn, resultURL, extensionData);
                case SourceType.Odbc:
                    return new OdbcIndexableSourceRecord(location, query, uniqueColumn, resultURL, extensionData);
                case SourceType.Custom:
                    return new CustomIndexableSourceRecord(location, query, uniqueColumn, resultURL, extensionData);
                default:
                    return new KeywordIndexableSourceRecord(location);
            }
        }
    }
}
