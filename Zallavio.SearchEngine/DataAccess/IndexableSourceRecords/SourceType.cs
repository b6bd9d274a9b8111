namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// The kinds of source that documents are imported from. The attributes give the editors'
    /// field labels, help texts and default location, whether "more options" apply and whether the kind is offered.
    /// </summary>
    public enum SourceType
    {
        [IndexableSourceFields("Start URL", null, null, null, true, "http://")]
        [IndexableSourceFieldHelp("The address of the page that the crawl starts from, e.g. http://www.example.com/.\nThe crawler follows the links to pages on the same host.", null, null, null)]
        [IndexableSourceRecordPersistence(true)]
        WebSite,

        [IndexableSourceFields("Folder", "Virtual path (URL)", null, null, true, "")]
        [IndexableSourceFieldHelp("The folder whose files are imported, with its sub-folders.", "The URL under which the folder is served, e.g. http://www.example.com/docs/. Each file is indexed under this URL followed by its path in the folder.", null, null)]
        [IndexableSourceRecordPersistence(true)]
        FileSystem,

        [IndexableSourceFields("Connection string", "SQL query", "Unique column", "Result URL", false, "")]
        [IndexableSourceFieldHelp("The SQL Server connection string, e.g. Data Source=server;Initial Catalog=db;Integrated Security=SSPI.", "The query whose rows are imported, one document per row.", "The column whose value tells the rows apart.", "The address each row is shown at: {0} is replaced by the unique value, {1} by the unique column and {2} by the source ID.")]
        [IndexableSourceRecordPersistence(true)]
        SqlServer,

        [IndexableSourceFields("Connection string", "SQL query", "Unique column", "Result URL", false, "")]
        [IndexableSourceFieldHelp("The OLE DB connection string, e.g. Provider=Microsoft.Jet.OLEDB.4.0;Data Source=c:\\data\\db.mdb.", "The query whose rows are imported, one document per row.", "The column whose value tells the rows apart.", "The address each row is shown at: {0} is replaced by the unique value, {1} by the unique column and {2} by the source ID.")]
        [IndexableSourceRecordPersistence(true)]
        OleDb,

        [IndexableSourceFields("Connection string", "SQL query", "Unique column", "Result URL", false, "")]
        [IndexableSourceFieldHelp("The ODBC connection string, e.g. DSN=mydata or Driver=SQLite3;Database=/data/db.sqlite.", "The query whose rows are imported, one document per row.", "The column whose value tells the rows apart.", "The address each row is shown at: {0} is replaced by the unique value, {1} by the unique column and {2} by the source ID.")]
        [IndexableSourceRecordPersistence(true)]
        Odbc,

        [IndexableSourceFields("Connection class", "Query", "Unique column", "Result URL", true, "")]
        [IndexableSourceFieldHelp("The assembly-qualified name of an ADO.NET connection class (one that implements System.Data.IDbConnection). Give its connection string under More Options.", "The query whose rows are imported, one document per row.", "The column whose value tells the rows apart.", "The address each row is shown at: {0} is replaced by the unique value, {1} by the unique column and {2} by the source ID.")]
        [IndexableSourceRecordPersistence(true)]
        Custom,

        /// <summary>Stands for the documents of the whole index ("All"); not a source that is kept or offered.</summary>
        [IndexableSourceRecordPersistence(false)]
        Keyword
    }
}
