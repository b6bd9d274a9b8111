// STAND-IN for an OLE DB provider, which these machines do not have: Mono's System.Data.OleDb.OleDbConnection
// throws NotImplementedException from its constructor and again from its finalizer, which ends the process.
// This type, compiled into the core under the same name, takes the place of the framework's for the OLE DB
// source. It does what the OLE DB provider for ODBC drivers does: for Provider=MSDASQL it hands the rest of the
// connection string to System.Data.Odbc. Any other provider is refused with the error that OLE DB gives for a
// provider that is not registered.
using System.Data.Common;
using System.Data.Odbc;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : IDbConnection
	{
		private readonly string provider;
		private readonly OdbcConnection odbc;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			object value;
			provider = builder.TryGetValue("Provider", out value) ? Convert.ToString(value) : "";
			builder.Remove("Provider");
			if (provider.Split('.')[0].Equals("MSDASQL", StringComparison.OrdinalIgnoreCase))
				odbc = new OdbcConnection(builder.ConnectionString);
		}

		public void Open()
		{
			if (odbc == null)
				throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
			odbc.Open();
		}

		public IDbCommand CreateCommand()
		{
			return odbc.CreateCommand();
		}

		public void Dispose()
		{
			if (odbc != null)
				odbc.Dispose();
		}

		public string ConnectionString { get { return odbc.ConnectionString; } set { throw new NotSupportedException(); } }
		public int ConnectionTimeout { get { return odbc.ConnectionTimeout; } }
		public string Database { get { return odbc.Database; } }
		public ConnectionState State { get { return odbc == null ? ConnectionState.Closed : odbc.State; } }
		public IDbTransaction BeginTransaction() { return odbc.BeginTransaction(); }
		public IDbTransaction BeginTransaction(IsolationLevel il) { return odbc.BeginTransaction(il); }
		public void ChangeDatabase(string databaseName) { odbc.ChangeDatabase(databaseName); }
		public void Close() { odbc.Close(); }
	}
}
