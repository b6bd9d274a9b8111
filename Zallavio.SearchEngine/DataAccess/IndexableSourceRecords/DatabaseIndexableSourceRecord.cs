using System;
using System.Collections;
using System.Data;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// A database query (the query) over a connection (the location): one document per row, told apart by the
    /// unique column, shown at the result URL.
    /// </summary>
    public abstract class DatabaseIndexableSourceRecord : IndexableSourceRecord
    {
        protected DatabaseIndexableSourceRecord(SourceType sourceType, string location, string query, string uniqueColumn, string resultURL, string extensionData)
            : base(sourceType, location, query, uniqueColumn, resultURL, extensionData)
        {
        }

        /// <summary>A new, closed connection to the source's database.</summary>
        public abstract IDbConnection CreateConnection();

        /// <summary>
        /// The address of the row with the given unique value: the result URL with {0} the value, {1} the unique
        /// column and {2} the source ID; without a result URL, an <see cref="IndexableSourceUri"/>.
        /// </summary>
        public Uri GetResultUri(string key)
        {
            if (ResultURL.Trim().Length == 0)
                return IndexableSourceUri.Create(ID, UniqueColumn, key);
            return new Uri(string.Format(ResultURL, Uri.EscapeDataString(key), Uri.EscapeDataString(UniqueColumn), ID));
        }
    }

    public class SqlServerIndexableSourceRecord : DatabaseIndexableSourceRecord
    {
        public SqlServerIndexableSourceRecord(string connectionString, string query, string uniqueColumn, string resultURL, string extensionData)
            : base(SourceType.SqlServer, connectionString, query, uniqueColumn, resultURL, extensionData)
        {
        }

        public override IDbConnection CreateConnection()
        {
            return new System.Data.SqlClient.SqlConnection(Location);
        }
    }

    public class OleDbIndexableSourceRecord : DatabaseIndexableSourceRecord
    {
        public OleDbIndexableSourceRecord(string connectionString, string query, string uniqueColumn, string resultURL, string extensionData)
            : base(SourceType.OleDb, connectionString, query, uniqueColumn, resultURL, extensionData)
        {
        }

        public override IDbConnection CreateConnection()
        {
            return new System.Data.OleDb.OleDbConnection(Location);
        }
    }

    public class OdbcIndexableSourceRecord : DatabaseIndexableSourceRecord
    {
        public OdbcIndexableSourceRecord(string connectionString, string query, string uniqueColumn, string resultURL, string extensionData)
            : base(SourceType.Odbc, connectionString, query, uniqueColumn, resultURL, extensionData)
        {
        }

        public override IDbConnection CreateConnection()
        {
            return new System.Data.Odbc.OdbcConnection(Location);
        }
    }

    /// <summary>
    /// A query over any ADO.NET provider: the location names the connection class, the "more options" hold
    /// its connection string.
    /// </summary>
    public class CustomIndexableSourceRecord : DatabaseIndexableSourceRecord
    {
        public const string ConnectionStringOption = "Connection string";

        public CustomIndexableSourceRecord(string connectionClass, string query, string uniqueColumn, string resultURL, string extensionData)
            : base(SourceType.Custom, connectionClass, query, uniqueColumn, resultURL, extensionData)
        {
        }

        public override IDbConnection CreateConnection()
        {
            Type type = Type.GetType(Location, true);
            IDbConnection connection = (IDbConnection)Activator.CreateInstance(type);
            connection.ConnectionString = GetExtensionData()[ConnectionStringOption] as string ?? "";
            return connection;
        }

        protected override Hashtable GetDefaultExtensionData()
        {
            Hashtable data = new Hashtable();
            data[ConnectionStringOption] = "";
            return data;
        }
    }
}
