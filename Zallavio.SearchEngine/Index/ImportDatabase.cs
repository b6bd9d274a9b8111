using System;
using System.Data;
using System.Text;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index.IndexableSources;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Importing a database query through ADO.NET: one document per row, told apart by the unique column.
    /// </summary>
    public partial class DocumentIndex
    {
        private const string TitleColumn = "Title";
        private const string DescriptionColumn = "Description";

        private void ImportDatabase(DatabaseIndexableSourceRecord record, ImportedDocuments imported)
        {
            RunQuery(record, delegate(IDataReader reader)
            {
                int keyColumn = GetKeyColumn(record, reader);
                while (WaitWhilePaused() && reader.Read())
                {
                    string key = Convert.ToString(reader.GetValue(keyColumn));
                    Uri uri = record.GetResultUri(key);
                    currentAddingDocumentUrl = uri.AbsoluteUri;
                    imported.Seen[uri.AbsoluteUri] = true;
                    Document document = new Document(RowToDocumentRecord(reader, uri, key), Configuration);
                    StoreDocument(document, GetDocument(uri), record.ID);
                    imported.Documents.Add(document);
                }
            });
        }

        /// <summary>The first rows of the query, with their columns and the URL each row's document would get.</summary>
        private DataTable SampleDatabase(DatabaseIndexableSourceRecord record, int maxRows, LinkBasedImportSampler.InvokeMethod callback)
        {
            DataTable table = new DataTable("Sample");
            RunQuery(record, delegate(IDataReader reader)
            {
                int keyColumn = record.UniqueColumn.Length > 0 ? GetKeyColumn(record, reader) : -1;
                table.Columns.Add("URL");
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? reader.GetName(i) + " (" + i + ")" : reader.GetName(i), typeof(object));
                while (table.Rows.Count < maxRows && !cancelled && reader.Read())
                {
                    object[] values = new object[reader.FieldCount + 1];
                    values[0] = keyColumn >= 0 ? record.GetResultUri(Convert.ToString(reader.GetValue(keyColumn))).AbsoluteUri : "";
                    for (int i = 0; i < reader.FieldCount; i++)
                        values[i + 1] = reader.GetValue(i);
                    table.Rows.Add(values);
                    itemsImported++;
                    if (callback != null)
                        callback(table.Rows.Count + " of " + maxRows + ": " + values[0]);
                }
            });
            return table;
        }

        private delegate void ReaderAction(IDataReader reader);

        /// <summary>Runs the source's query; throws <see cref="ReaderException"/> when it cannot be run or read.</summary>
        private static void RunQuery(DatabaseIndexableSourceRecord record, ReaderAction action)
        {
            try
            {
                using (IDbConnection connection = record.CreateConnection())
                {
                    connection.Open();
                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = record.Query;
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            action(reader);
                        }
                    }
                }
            }
            catch (Exception e) when (!(e is ReaderException || e is CommunityIndexLimitExceededException || e is ZallavioFatalException))
            {
                throw new ReaderException(record.Query, "The query of the " + record.SourceType + " source cannot be run: " + e.Message, e);
            }
        }

        private static int GetKeyColumn(DatabaseIndexableSourceRecord record, IDataReader reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), record.UniqueColumn, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            throw new ReaderException(record.Query, "The query's result has no column " + record.UniqueColumn + ".");
        }

        /// <summary>The row as a document: its values as text; its Title and Description columns, if it has them, as title and description.</summary>
        private static DocumentRecord RowToDocumentRecord(IDataReader reader, Uri uri, string key)
        {
            DocumentRecord document = new DocumentRecord(uri);
            StringBuilder text = new StringBuilder();
            string title = null;
            string description = null;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i))
                    continue;
                string value = Convert.ToString(reader.GetValue(i)).Trim();
                if (string.Equals(reader.GetName(i), TitleColumn, StringComparison.OrdinalIgnoreCase))
                    title = value;
                else if (string.Equals(reader.GetName(i), DescriptionColumn, StringComparison.OrdinalIgnoreCase))
                    description = value;
                if (text.Length > 0)
                    text.Append(' ');
                text.Append(value);
            }
            document.Text = text.ToString();
            document.Title = title ?? key;
            document.Description = description ?? Document.Summary(document.Text);
            document.CustomData = key;
            document.Size = document.Text.Length;
            return document;
        }
    }
}
