using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;

namespace Zallavio.Search.Tests
{
    /// <summary>
    /// Imports from a local web site, a folder and an ODBC database. Each test builds its index
    /// under its own temporary directory.
    /// </summary>
    public class CoreSourcesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "zs-sources-" + Guid.NewGuid().ToString("N"));
        private HttpListener site;

        private Configuration Config()
        {
            Configuration config = new Configuration();
            // The index lives in an "index" subfolder, which leaves dir free for the source folder
            // and the SQLite file.
            new ConfigurationManager(Path.Combine(dir, "index")).RetrieveConfiguration(config);
            // The crawler gets the proxy the platform would use for a request to 127.0.0.1.
            config.WebProxy = WebRequest.Create("http://127.0.0.1/").Proxy;
            return config;
        }

        /// <summary>Serves a small web site on 127.0.0.1 and returns its address.</summary>
        private string ServeSite(int delayMs = 0)
        {
            // The pages test each link rule: a.html#top points at a.html, /private/ is barred by
            // robots.txt, other.invalid is on another host, and missing.html answers 404.
            var pages = new Hashtable
            {
                { "/robots.txt", "User-agent: *\nDisallow: /private/\n" },
                { "/index.html", "<html><head><title>Home</title><meta name=\"description\" content=\"The home page\"></head><body>Welcome <a href=\"a.html#top\">A</a> <a href=\"/private/b.html\">B</a> <a href=\"http://other.invalid/x.html\">X</a> <a href=\"missing.html\">M</a></body></html>" },
                { "/a.html", "<html><head><title>Page A</title></head><body>alpha text <!--noindex-->secret menu<!--/noindex--> omega</body></html>" },
                { "/private/b.html", "<html><head><title>Private</title></head><body>hidden</body></html>" },
            };
            // Port 0 makes the system pick a free port, and the probe is stopped again so
            // HttpListener can bind to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            site = new HttpListener();
            site.Prefixes.Add("http://127.0.0.1:" + port + "/");
            site.Start();
            new Thread(() =>
            {
                while (site.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is closed, which ends the thread.
                    try { context = site.GetContext(); } catch (Exception) { return; }
                    Thread.Sleep(delayMs);
                    string page = pages[context.Request.Url.AbsolutePath] as string;
                    context.Response.StatusCode = page == null ? 404 : 200;
                    // robots.txt is served as text/plain and every other path as text/html.
                    context.Response.ContentType = context.Request.Url.AbsolutePath.EndsWith(".txt") ? "text/plain" : "text/html";
                    byte[] body = Encoding.UTF8.GetBytes(page ?? "not found");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port + "/";
        }

        private static string[] Urls(ICollection documents)
        {
            // Sorting makes the assertions independent of the order in which pages were imported.
            return documents.Cast<Document>().Select(d => d.Uri.AbsoluteUri).OrderBy(u => u).ToArray();
        }

        [Fact]
        public void WebSiteImportFollowsLinksOnTheHostHonoursRobotsAndLeavesOutTheIgnoreBlock()
        {
            string url = ServeSite();
            Configuration config = Config();
            config.IgnoreBlockBeginPattern = "<!--noindex-->";
            config.IgnoreBlockEndPattern = "<!--/noindex-->";
            config.Logging = true;
            DocumentIndex index = new DocumentIndex(config);
            var unreadable = new ArrayList();
            index.ReaderExceptionOccurred += (s, e) => unreadable.Add(e.Url);

            ArrayList imported = index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.WebSite, url + "index.html", "", "", "", ""));

            // Only these two pages count: the fragment link resolves to a.html, the private page
            // is barred, the foreign host is not followed and the missing page fails.
            Assert.Equal(new[] { url + "a.html", url + "index.html" }, Urls(imported));
            Document a = index.GetDocument(new Uri(url + "a.html"));
            Assert.Contains("alpha text", a.DocumentRecord.Text);
            Assert.DoesNotContain("secret", a.DocumentRecord.Text);
            Assert.Equal("The home page", index.GetDocument(new Uri(url + "index.html")).DocumentRecord.Description);
            // A page that cannot be read is reported through ReaderExceptionOccurred without
            // stopping the import.
            Assert.Equal(new object[] { url + "missing.html" }, unreadable.ToArray());
            // With Logging on, a single .txt log in the index directory records the page
            // robots.txt left out.
            Assert.Contains("Left out by robots.txt: " + url + "private/b.html", File.ReadAllText(Directory.GetFiles(config.IndexDirectory, "*.txt").Single()));

            // A site's credentials answer its own login, and never that of a host whose address merely begins the same way.
            config.WebsiteCredentials["http://127.0.0.1"] = new Zallavio.SearchEngine.Utils.ResourceCredentials("reader", "secret");
            var loggedIn = new ArrayList();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var guarded = new HttpListener();
            guarded.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // Both hosts share one listener and port, so only the host name differs between the
            // two imports.
            guarded.Prefixes.Add("http://127.0.0.10:" + port + "/");
            guarded.Start();
            new Thread(() =>
            {
                while (guarded.IsListening)
                {
                    HttpListenerContext context;
                    try { context = guarded.GetContext(); } catch (Exception) { return; }
                    string login = context.Request.Headers["Authorization"];
                    if (login != null)
                        lock (loggedIn) loggedIn.Add(context.Request.Url.Host);
                    // Every answer carries a Basic challenge, so a client sends credentials only
                    // after its first request gets 401.
                    context.Response.StatusCode = login == null ? 401 : 200;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"docs\"");
                    byte[] body = Encoding.UTF8.GetBytes("<html><body>members only</body></html>");
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            Assert.Single(index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.WebSite, "http://127.0.0.1:" + port + "/", "", "", "", "")));
            Assert.Throws<StartUrlCannotBeReadException>(() => index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.WebSite, "http://127.0.0.10:" + port + "/", "", "", "", "")));
            guarded.Close();
            Assert.Equal(new object[] { "127.0.0.1" }, loggedIn.ToArray());
            index.Close();
        }

        [Fact]
        public void FolderImportKeepsTheSourceAcrossReopeningSkipsUnchangedFilesAndDeletingTheSourceRemovesItsDocuments()
        {
            string folder = Path.Combine(dir, "docs");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "plain words");
            File.WriteAllText(Path.Combine(folder, "sub", "b c.html"), "<html><title>B</title><body>marked words</body></html>");
            DocumentIndex index = new DocumentIndex(Config());
            // The folder is mapped onto the base URL, so sub/b c.html becomes .../sub/b%20c.html.
            ArrayList imported = index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystem, folder, "http://example.com/docs", "", ""));
            Assert.Equal(new[] { "http://example.com/docs/a.txt", "http://example.com/docs/sub/b%20c.html" }, Urls(imported));
            index.Close();

            // The index is reopened to show that the source record was stored with it.
            index = new DocumentIndex(Config());
            IndexableSourceRecord source = (IndexableSourceRecord)index.GetIndexableSourceRecords().Cast<IndexableSourceRecord>().Single();
            Assert.Equal(folder, source.Location);
            Assert.Equal(2, index.GetNumberOfDocumentsFromIndexableSource(source));
            // Neither file changed, so importing the source again adds nothing.
            Assert.Empty(index.Import(source));
            var searcher = new Zallavio.SearchEngine.Search.SearcherIO(index.Configuration, index.DataAccess.XmlLocationTable, index.DataAccess.XmlContentTable, index.DataAccess.XmlSecurityGroupTable);
            int total;
            // The source itself works as a filter: skipping 1 of its 2 documents leaves 1 on the
            // page, and total is 2.
            ArrayList page = searcher.GetMatchingIndexedDocuments(1, 2, source, "", true, out total);
            Assert.Equal(new[] { 1, 2 }, new[] { page.Count, total });
            Assert.Empty(searcher.GetMatchingIndexedDocuments(0, 10, new UnassignedDocuments(), "", false, out total));
            searcher.Close();

            // Removing a source also removes every document it imported.
            index.RemoveSource(source);
            Assert.Empty(index.GetIndexedDocuments());
            Assert.Empty(index.GetIndexableSourceRecords());
            index.Close();
        }

        private IndexableSourceRecord OdbcSource()
        {
            Directory.CreateDirectory(dir);
            // This needs an ODBC driver registered as SQLite3. The database file is created in
            // dir.
            string connection = "Driver=SQLite3;Database=" + Path.Combine(dir, "data.sqlite");
            using (var db = new OdbcConnection(connection))
            {
                db.Open();
                foreach (string sql in new[] { "create table items (id integer primary key, title text, body text)",
                    "insert into items values (1, 'First', 'red apples')", "insert into items values (2, 'Second', 'green pears')", "insert into items values (3, 'Third', 'blue plums')" })
                {
                    using (var command = new OdbcCommand(sql, db))
                        command.ExecuteNonQuery();
                }
            }
            // Query, unique column and URL pattern: the id fills {0}, so row 2 becomes
            // item.aspx?id=2.
            return IndexableSourceRecordFactory.CreateRecord(SourceType.Odbc, connection, "select id, title, body from items", "id", "http://localhost/item.aspx?id={0}");
        }

        [Fact]
        public void OdbcImportMakesOneDocumentPerRow()
        {
            DocumentIndex index = new DocumentIndex(Config());
            ArrayList imported = index.Import(OdbcSource());
            Assert.Equal(new[] { "http://localhost/item.aspx?id=1", "http://localhost/item.aspx?id=2", "http://localhost/item.aspx?id=3" }, Urls(imported));
            Document second = index.GetDocument(new Uri("http://localhost/item.aspx?id=2"));
            Assert.Equal("Second", second.DocumentRecord.Title);
            Assert.Contains("green pears", second.DocumentRecord.Text);
            index.Close();
        }

        [Fact]
        public void ImportSampleGivesTheFirstRowsWithoutIndexing()
        {
            DocumentIndex index = new DocumentIndex(Config());
            bool finalized = false;
            index.ImportSampleDataTableColumnsFinalized += (s, e) => finalized = true;
            DataSet sample = new DataSet();
            // The limit of 2 gives only the first two rows and indexes nothing.
            index.GetImportSample(OdbcSource(), sample, 2, null);
            Assert.True(finalized);
            Assert.Equal(new object[] { "http://localhost/item.aspx?id=1", "http://localhost/item.aspx?id=2" }, sample.Tables[0].Rows.Cast<DataRow>().Select(r => r["URL"]).ToArray());
            Assert.Empty(index.GetIndexedDocuments());
            index.Close();
        }

        [Fact]
        public void ASourceThatCannotBeReadFailsTheImportAndKeepsNoSource()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            DocumentIndex index = new DocumentIndex(Config());
            // The probed port is free again, so nothing answers and the start URL cannot be read.
            Assert.Throws<StartUrlCannotBeReadException>(() => index.ImportWebsite("http://127.0.0.1:" + port + "/"));
            Assert.Empty(index.GetIndexableSourceRecords());
            string missingFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // A folder that does not exist fails the import, and no source record is kept.
            Assert.Throws<ReaderException>(() => index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystem, missingFolder, "http://example.com/docs", "", "")));
            Assert.Empty(index.GetIndexableSourceRecords());
            IndexableSourceRecord kept = OdbcSource();
            index.Import(kept);
            // The same database with a unique column missing from the result fails. The record
            // stored before keeps its "id" column.
            Assert.Throws<ReaderException>(() => index.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.Odbc, kept.Location, kept.Query, "no_such_col", kept.ResultURL)));
            Assert.Equal("id", ((IndexableSourceRecord)Assert.Single(index.GetIndexableSourceRecords())).UniqueColumn);
            index.Close();
        }

        [Fact]
        public void APausedImportWaitsAndCancelStopsIt()
        {
            string url = ServeSite();
            DocumentIndex index = new DocumentIndex(Config());
            // Pausing before the import starts makes it wait before fetching anything. The sleep
            // gives the thread time to reach that wait.
            index.Pause();
            ArrayList imported = null;
            Thread import = new Thread(() => imported = index.ImportWebsite(url + "index.html"));
            import.Start();
            Thread.Sleep(1000);
            Assert.True(index.IsPaused);
            Assert.Equal(0, index.ItemsImported);
            // Cancel also ends the paused wait. The 10-second join keeps the test from hanging,
            // and nothing has been imported.
            index.Cancel();
            Assert.True(import.Join(10000));
            Assert.True(index.Cancelled);
            Assert.Empty(imported);
            index.Close();
        }

        public void Dispose()
        {
            // Only tests that call ServeSite have a site to close.
            if (site != null)
                site.Close();
            // A file still held open would make the delete throw, and that must not fail the test.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
