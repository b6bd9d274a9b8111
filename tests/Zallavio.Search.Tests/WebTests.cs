using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;

namespace Zallavio.Search.Tests
{
    /// <summary>
    /// A copy of the Search Admin site (with a login and its own index folder) served by the host in stubs/WebHost.
    /// </summary>
    public class AdminSite : IDisposable
    {
        /// <summary>
        /// Set before the constructor body runs, so IndexFolder and every copy below sit inside it
        /// and Dispose removes them together.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zs-site-" + Guid.NewGuid().ToString("N"));
        public readonly string IndexFolder;
        public readonly string BaseUrl;
        private readonly Process host;

        public AdminSite()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string site = bin;
            // Walks up from the test binaries to the first folder holding 002_AdminHome/site. Past
            // the root, GetDirectoryName returns null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(site, "002_AdminHome", "site")))
                site = Path.GetDirectoryName(site);
            site = Path.Combine(site, "002_AdminHome", "site");

            // File.Copy creates no folders, so bin and Images are made before their files are
            // copied.
            Directory.CreateDirectory(Path.Combine(Folder, "bin"));
            foreach (string file in Directory.GetFiles(site))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(Folder, "Images"));
            foreach (string file in Directory.GetFiles(Path.Combine(site, "Images")))
                File.Copy(file, Path.Combine(Folder, "Images", Path.GetFileName(file)));
            // the site's assemblies, as the Admin project's build puts them into site/bin
            foreach (string file in Directory.GetFiles(Path.Combine(site, "bin"), "*.dll"))
                File.Copy(file, Path.Combine(Folder, "bin", Path.GetFileName(file)));

            IndexFolder = Path.Combine(Folder, "index");
            Directory.CreateDirectory(IndexFolder);
            // Filling the empty username and password lets Open log in as admin/secret, and the
            // index directory placeholder is pointed at IndexFolder. A Replace whose text is not
            // found changes nothing and raises no error.
            string config = File.ReadAllText(Path.Combine(site, "web.config"))
                .Replace("username\" value=\"\"", "username\" value=\"admin\"")
                .Replace("password\" value=\"\"", "password\" value=\"secret\"")
                .Replace("~/IndexDirectory", IndexFolder);
            File.WriteAllText(Path.Combine(Folder, "web.config"), config);

            // Port 0 lets the OS pick a free port. The probe is stopped again so the host can bind
            // that number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            // WebHost.exe runs under mono with the port and the site folder. Both paths are quoted
            // in case they hold spaces.
            host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "WebHost.exe") + "\" " + port + " \"" + Folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Redirected output must be read, or the host can block once a pipe fills. The empty
            // handlers read it and discard it.
            host.OutputDataReceived += delegate { };
            host.ErrorDataReceived += delegate { };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            // Waits until the host accepts a connection: up to 100 tries 200 ms apart, about 20 s.
            // If it never answers, the constructor still returns and the tests fail on their first
            // request.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // using closes the probe connection before break leaves the loop.
                    using (TcpClient c = new TcpClient("127.0.0.1", port)) break;
                }
                catch (SocketException) { Thread.Sleep(200); }
            }
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException once the process has exited. Ignoring that
            // lets the folder still be deleted.
            try { host.Kill(); host.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// A browser's part: cookies, following redirects, posting a page's form back with its hidden fields.
    /// </summary>
    public class Browser
    {
        private readonly string baseUrl;
        /// <summary>
        /// One container for every request keeps the login's session cookie, so later pages are
        /// served to the logged-in user.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Address of the last page actually returned, after redirects. PostBack resolves a form's
        /// action against it, so an earlier request must have set it.
        /// </summary>
        public string Url;

        public Browser(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        public string Get(string page)
        {
            return Send(new Uri(new Uri(baseUrl), page), null);
        }

        /// <summary>Gets the page, then posts its form with its hidden fields and the given fields.</summary>
        public string Post(string page, params string[] fields)
        {
            string body = Get(page);
            return PostBack(body, fields);
        }

        /// <summary>Posts the form of a page already fetched.</summary>
        public string PostBack(string body, params string[] fields)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Takes only hidden inputs whose attributes come in the order type, name, id, value,
            // as ASP.NET renders __VIEWSTATE and its kin. Values are HTML-decoded because the page
            // holds them encoded.
            foreach (Match m in Regex.Matches(body, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                data[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // fields are name/value pairs, e.g. ("TBUserName", "admin"), and override a hidden
            // field of the same name. An odd count throws IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2)
                data[fields[i]] = fields[i + 1];
            StringBuilder form = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in data)
                form.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value)).Append('&');
            // The action is HTML-decoded, since &amp; may appear in it. With no matching form it
            // is empty, which resolves to Url itself.
            string action = WebUtility.HtmlDecode(Regex.Match(body, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value);
            return Send(new Uri(new Uri(Url), action), form.ToString());
        }

        private string Send(Uri uri, string form)
        {
            // At most five requests per call; a longer chain of redirects throws below.
            for (int hops = 0; hops < 5; hops++)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.CookieContainer = cookies;
                // Redirects are followed here, so the form goes only to the first address and Url
                // ends at the final one.
                request.AllowAutoRedirect = false;
                if (form != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    byte[] bytes = Encoding.UTF8.GetBytes(form);
                    using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response;
                // Error statuses arrive as WebException. Their response is read like any page, so
                // a test can assert on the error page. With no response at all, as when nothing
                // listens, the exception propagates.
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
                using (response)
                {
                    // Only 302 is followed; the body of any other status is returned as it is.
                    if ((int)response.StatusCode == 302)
                    {
                        // Location may be relative, so it is resolved against the address just
                        // requested.
                        uri = new Uri(uri, response.Headers["Location"]);
                        // The next hop is a GET, as a browser does after a post answered with 302.
                        form = null;
                        continue;
                    }
                    // Set only for the final, non-redirect response.
                    Url = uri.AbsoluteUri;
                    using (StreamReader r = new StreamReader(response.GetResponseStream()))
                        return r.ReadToEnd();
                }
            }
            throw new InvalidOperationException("too many redirects");
        }
    }

    /// <summary>
    /// One AdminSite, and so one host process, serves every test in this class. Each test works on
    /// its own index folder from MakeIndex, so tests don't see each other's documents.
    /// </summary>
    public class WebTests : IClassFixture<AdminSite>
    {
        private readonly AdminSite site;

        public WebTests(AdminSite site)
        {
            this.site = site;
        }

        /// <summary>A folder of its own for a test, holding an index of the given documents.</summary>
        private string MakeIndex(params string[] urls)
        {
            // Kept under the site folder, so it is removed along with the site.
            string folder = Path.Combine(site.Folder, "idx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Settings are read through a ConfigurationManager on this folder, which reports the
            // folder as IndexDirectory.
            Configuration config = Config(folder);
            DocumentIndex index = new DocumentIndex(config);
            foreach (string url in urls)
            {
                DocumentRecord record = new DocumentRecord(new Uri(url));
                record.Title = url;
                record.Text = "text of " + url;
                record.LastDateIndexed = DateTime.Now;
                index.AddDocument(new Document(record, config));
            }
            // Closed before returning, because while a DocumentIndex is open the site reports the
            // index locked, as SourcesPageCountsTheRecordsOfASource shows.
            index.Close();
            return folder;
        }

        private static Configuration Config(string folder)
        {
            Configuration config = new Configuration();
            new ConfigurationManager(folder).RetrieveConfiguration(config);
            return config;
        }

        private static T WithIndex<T>(string folder, Func<DocumentIndex, T> read)
        {
            // Closed in finally even if read throws, so a failing read does not leave the index
            // open for the site.
            DocumentIndex index = new DocumentIndex(Config(folder));
            try { return read(index); }
            finally { index.Close(); }
        }

        /// <summary>Logs in and makes the given folder the session's index directory on the home page.</summary>
        private Browser Open(string folder)
        {
            Browser browser = new Browser(site.BaseUrl);
            browser.Post("loginForm.aspx", "TBUserName", "admin", "TBUserPassword", "secret", "BSubmit", "Log in");
            browser.Post("default.aspx", "Chooser$indexDirectoryTB", folder, "Chooser$changeIndDirBT", "Change");
            return browser;
        }

        [Fact]
        public void LoginRefusesWrongDetailsAndLetsTheRightOnesIn()
        {
            Browser browser = new Browser(site.BaseUrl);
            browser.Get("FramesHost.aspx");
            Assert.EndsWith("loginForm.aspx", browser.Url);

            string refused = browser.Post("loginForm.aspx", "TBUserName", "admin", "TBUserPassword", "wrong", "BSubmit", "Log in");
            Assert.Contains("Invalid login details", refused);

            browser.Post("loginForm.aspx", "TBUserName", "admin", "TBUserPassword", "secret", "BSubmit", "Log in");
            Assert.EndsWith("default.aspx", browser.Url);
            Assert.Contains("<frame name=\"left\"", browser.Get("FramesHost.aspx"));
        }

        [Fact]
        public void HomePageShowsTheDocumentCountAndTheTestSearchFindsADocument()
        {
            // Three documents plus eight more make 11. That is more than one page of hits, which
            // the Next link asserted below needs.
            string[] more = Enumerable.Range(1, 8).Select(i => "http://example.test/more/" + i + ".html").ToArray();
            string folder = MakeIndex(new[] { "http://example.test/docs/a.html", "http://example.test/docs/b.html", "http://example.test/c.html" }.Concat(more).ToArray());
            Browser browser = Open(folder);
            string home = browser.Get("default.aspx");
            Assert.Contains("The number of documents known to the index is 11.", home);

            string results = browser.PostBack(home, "ctl00$query", "b.html", "ctl00$search", "Search");
            Assert.Contains("1 document(s) match", results);
            Assert.Contains("href=\"http://example.test/docs/b.html\"", results);

            // more than a page of hits: the page's own path, path info and all, stays one attribute in the Next link
            results = browser.Get("TestSearchResults.aspx/a\"b?query=text");
            Assert.Contains("11 document(s) match", results);
            // The quote in the path info comes back as &quot; and the added page parameter joins
            // with &amp;, so the href stays one attribute.
            Assert.Contains("<a href=\"/TestSearchResults.aspx/a&quot;b?query=text&amp;page=2\">Next</a>", results);
        }

        [Fact]
        public void DirectoriesListsTheDirectoriesOfTheDocuments()
        {
            Browser browser = Open(MakeIndex("http://example.test/docs/a.html", "http://example.test/other/b.html", "http://example.test/a&b/c.html"));
            string page = browser.Get("Directories.aspx");
            // The directory is URL-encoded in the query with lower-case hex, e.g. :// as
            // %3a%2f%2f.
            Assert.Contains("href=\"ManageURIList.aspx?directory=http%3a%2f%2fexample.test%2fdocs\"", page);
            Assert.Contains("href=\"ManageURIList.aspx?directory=http%3a%2f%2fexample.test%2fother\"", page);
            // a directory whose name holds an ampersand: its link lists its document
            string link = Regex.Match(page, "href=\"([^\"]+)\" target=\"right2\">/a&amp;b<").Groups[1].Value;
            // The link is HTML-encoded in the page, so it is decoded before being requested. The
            // listed URL shows & as &amp;.
            Assert.Contains("http://example.test/a&amp;b/c.html", browser.Get(WebUtility.HtmlDecode(link)));
        }

        [Fact]
        public void SavingADirectoryKeepsANewLocationAndRemovesAMarkedDocument()
        {
            string folder = MakeIndex("http://example.test/docs/a.html", "http://example.test/docs/b.html");
            Browser browser = Open(folder);
            browser.Post("ManageLocationCategories.aspx", "TBLocationName", "Docs", "TBLocationRoot", "http://example.test/docs", "BAddLocation", "Add");

            // Rows are numbered from ctl01 in list order. ctl01 (a.html) moves to Docs, and ctl02
            // (b.html) goes to /Unassigned and is marked for removal, as the assertions below
            // check.
            string saved = browser.Post("ManageURIList.aspx?directory=http://example.test/docs",
                "DocList$ctl01$dataRow$DDlocations", "Docs", "DocList$ctl01$dataRow$LBcontent", "Unassigned", "DocList$ctl01$dataRow$LBsecurity", "Everyone",
                "DocList$ctl02$dataRow$DDlocations", "/Unassigned", "DocList$ctl02$dataRow$CBremoveUndo", "on", "Bsave", "Save");
            Assert.Contains("Saved.", saved);

            // Read through a fresh DocumentIndex after the save, so the changes checked are the
            // ones stored in the folder.
            Assert.Equal("Docs", WithIndex(folder, i => i.GetDocument(new Uri("http://example.test/docs/a.html")).LocationCategory.Name));
            Assert.Null(WithIndex(folder, i => i.GetDocument(new Uri("http://example.test/docs/b.html"))));
            Assert.Contains("<option selected=\"selected\" value=\"Docs\">", browser.Get("ManageURIList.aspx?directory=http://example.test/docs"));

            // the directory's list holds the documents of its host with "www." in front
            Browser other = Open(MakeIndex("http://www.example.test/docs/c.html"));
            Assert.Contains("http://www.example.test/docs/c.html", other.Get("ManageURIList.aspx?directory=http://example.test/docs"));
        }

        [Fact]
        public void AddUrlAddsADocumentAndRefusesAMalformedOne()
        {
            string folder = MakeIndex();
            Browser browser = Open(folder);
            // Text that is not a URL is refused with a message on the same page.
            Assert.Contains("does not appear valid", browser.Post("AddADummyRecord.aspx", "AddUrlTB", "not a url", "AddUrlB", "Add"));

            string added = browser.Post("AddADummyRecord.aspx", "AddUrlTB", "http://example.test/new/page.html", "AddUrlB", "Add");
            // After an add, the page links to the new document's directory.
            Assert.Contains("ManageURIList.aspx?directory=http%3a%2f%2fexample.test%2fnew", added);
            Assert.NotNull(WithIndex(folder, i => i.GetDocument(new Uri("http://example.test/new/page.html"))));
        }

        [Fact]
        public void LocationPageAddsALocationAndKeepsTheDefault()
        {
            Browser browser = Open(MakeIndex("http://example.test/docs/a.html"));
            string added = browser.Post("ManageLocationCategories.aspx", "TBLocationName", "Docs", "TBLocationRoot", "http://example.test/docs", "BAddLocation", "Add");
            Assert.Contains("value=\"Docs -> http://example.test/docs\"", added);
            // An edit with an empty name is refused, and the existing entry stays in the list.
            string unnamed = browser.Post("ManageLocationCategories.aspx", "LBUri", "Docs -> http://example.test/docs", "TBLocationName", "", "TBLocationRoot", "http://example.test/docs", "BEditLocation", "Edit");
            Assert.Contains("value=\"Docs -> http://example.test/docs\"", unnamed);
            Assert.Contains("The edited location name is empty", WebUtility.HtmlDecode(unnamed));

            // /Unassigned is the list value of the default location.
            string refused = browser.Post("ManageLocationCategories.aspx", "LBUri", "/Unassigned", "BRemoveLocation", "Remove");
            Assert.Contains("The 'Default' location can't be removed", WebUtility.HtmlDecode(refused));
            Assert.Contains("value=\"/Unassigned\"", refused);
        }

        [Fact]
        public void ContentPageRenamesACategory()
        {
            string folder = MakeIndex();
            Browser browser = Open(folder);
            browser.Post("ManageContentCategories.aspx", "TBNewCategory", "News", "BAddCategory", "Add");
            string unnamed = browser.Post("ManageContentCategories.aspx", "LBContentCategories", "News", "TBNewCategory", "", "BEditCategory", "Edit");
            Assert.Contains("value=\"News\"", unnamed);
            Assert.Contains("The edited category name is empty", WebUtility.HtmlDecode(unnamed));
            string renamed = browser.Post("ManageContentCategories.aspx", "LBContentCategories", "News", "TBNewCategory", "Press", "BEditCategory", "Edit");
            Assert.Contains("value=\"Press\"", renamed);
            Assert.DoesNotContain("value=\"News\"", renamed);
        }

        [Fact]
        public void SecurityGroupPageKeepsAGroupInUse()
        {
            Browser browser = Open(MakeIndex("http://example.test/docs/a.html"));
            browser.Post("ManageSecurityGroups.aspx", "TBSecurityName", "Staff", "TBSecurityRoot", "http://example.test/docs", "BAddSecurity", "Add");
            string unnamed = browser.Post("ManageSecurityGroups.aspx", "LBUri", "Staff -> http://example.test/docs", "TBSecurityName", "", "TBSecurityRoot", "http://example.test/docs", "BEditSecurity", "Edit");
            Assert.Contains("value=\"Staff -> http://example.test/docs\"", unnamed);
            Assert.Contains("The edited security group name is empty", WebUtility.HtmlDecode(unnamed));
            // Auto assign over all documents gives Staff a document before its removal is tried.
            browser.Post("ManageSecurityGroups.aspx", "CategoryAutoSet1$AutoAllCB", "on", "CategoryAutoSet1$AutoAssignBT", "Auto assign");

            string kept = browser.Post("ManageSecurityGroups.aspx", "LBUri", "Staff -> http://example.test/docs", "BRemoveSecurity", "Remove");
            Assert.Contains("'Staff' can only be removed after documents assigned to them are reassigned", WebUtility.HtmlDecode(kept));
        }

        [Fact]
        public void ConfigurationPageRefusesABadNumberAndSavesAGoodOne()
        {
            string folder = MakeIndex();
            Browser browser = Open(folder);
            // A settings field posts as ctl00$<name>$value. A non-number for the port is refused,
            // and the message names the field's caption.
            string refused = browser.Post("ConfigurationSettingsPage.aspx", "ctl00$SmtpServerPort$value", "abc", "okButton", "Save");
            Assert.Contains("'abc' of 'SMTP port' is not a valid", WebUtility.HtmlDecode(refused));

            // A checkbox that isn't posted reads as unchecked, so this save also turns
            // RespectsRobotsTXT off, which is asserted below.
            browser.Post("ConfigurationSettingsPage.aspx", "ctl00$SmtpServerPort$value", "2525", "ctl00$Logging$value", "on", "okButton", "Save");
            Configuration saved = Config(folder);
            Assert.Equal(2525, saved.SmtpServerPort);
            Assert.True(saved.Logging);
            Assert.False(saved.RespectsRobotsTXT);
        }

        [Fact]
        public void DeletingTheIndexKeepsTheCategoriesWhenAsked()
        {
            string folder = MakeIndex("http://example.test/docs/a.html");
            Browser browser = Open(folder);
            browser.Post("ManageLocationCategories.aspx", "TBLocationName", "Docs", "TBLocationRoot", "http://example.test/docs", "BAddLocation", "Add");

            // Button2 is the delete that keeps the categories: the index is emptied, but the Docs
            // location is still listed afterwards.
            string home = browser.Post("DeleteIndex.aspx", "Button2", "Delete");
            Assert.Contains("The number of documents known to the index is 0.", home);
            Assert.Contains("value=\"Docs -> http://example.test/docs\"", browser.Get("ManageLocationCategories.aspx"));
        }

        [Fact]
        public void LogsPageShowsAndDeletesALog()
        {
            string folder = MakeIndex();
            // Written into the index folder, where the logs page finds it.
            File.WriteAllText(Path.Combine(folder, "crawl.txt"), "line of the crawl log");
            Browser browser = Open(folder);
            string list = browser.Get("ViewLogs.aspx");
            // Each log is a postback link. Its event target is taken from __doPostBack, whose
            // quotes the page encodes as &#39;.
            string target = Regex.Match(list, "__doPostBack\\(&#39;([^&]+)&#39;").Groups[1].Value;

            // Posting __EVENTTARGET with an empty __EVENTARGUMENT does what clicking the link
            // would.
            string shown = browser.PostBack(list, "__EVENTTARGET", target, "__EVENTARGUMENT", "");
            Assert.Contains("line of the crawl log", shown);
            browser.PostBack(shown, "DeleteBT", "Delete");
            Assert.False(File.Exists(Path.Combine(folder, "crawl.txt")));
        }

        [Fact]
        public void SourcesPageCountsTheRecordsOfASource()
        {
            string docs = Path.Combine(site.Folder, "docs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(docs);
            File.WriteAllText(Path.Combine(docs, "a.html"), "<html><head><title>A</title></head><body>alpha</body></html>");
            File.WriteAllText(Path.Combine(docs, "b.html"), "<html><head><title>B</title></head><body>beta</body></html>");
            string folder = MakeIndex("http://example.test/c.html");
            IndexableSourceRecord source = IndexableSourceRecordFactory.CreateRecord(SourceType.FileSystem, docs, "http://files.test/docs/", "", "");
            WithIndex(folder, i => i.Import(source));

            Browser browser = Open(folder);
            string page = browser.Get("Import2.aspx");
            Assert.Contains("<option value=\"FileSystem\">", page);
            // Setting __EVENTTARGET to the list posts the selection as a change of selection
            // would.
            string counted = browser.PostBack(page, "SourcesLB", source.ToString(), "__EVENTTARGET", "SourcesLB");
            Assert.Contains("Number of records: 2", counted);

            // while another program holds the index, a selection shows the page in its locked mode
            DocumentIndex holder = new DocumentIndex(Config(folder));
            // holder keeps the index open for the request and is closed in finally even when the
            // assertion fails.
            try
            {
                string locked = browser.PostBack(counted, "SourcesLB", "All", "__EVENTTARGET", "SourcesLB");
                Assert.Contains("The index is locked", locked);
            }
            finally { holder.Close(); }
        }

        [Fact]
        public void SourceTestPageShowsSampleRowsWhenTheBackgroundRunEnds()
        {
            string docs = Path.Combine(site.Folder, "docs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(docs);
            File.WriteAllText(Path.Combine(docs, "a.html"), "<html><head><title>Alpha page</title></head><body>alpha</body></html>");
            Browser browser = Open(MakeIndex());

            string page = browser.Get("ImportTestPage.aspx?type=FileSystem&location=" + Uri.EscapeDataString(docs) + "&query=http://files.test/docs/&uniqueField=&resultURL=&moreOptionsID=none");
            // reloadPage() stays on the page while the run is going. The page is polled up to 50
            // times, 200 ms apart, about 10 s.
            for (int i = 0; i < 50 && page.Contains("reloadPage()"); i++)
            {
                Thread.Sleep(200);
                // Without its query, the address keeps showing the run the first request started.
                page = browser.Get("ImportTestPage.aspx");
            }
            Assert.Contains("Finished.", page);
            Assert.Contains("<td>Alpha page</td>", page);
            // reloading the finished page, whose address has no source, runs no test
            Assert.Contains("No source to test", browser.Get("ImportTestPage.aspx"));
        }

        [Fact]
        public void OptimizePageShowsWhetherTheIndexIsLocked()
        {
            Browser browser = Open(MakeIndex());
            Assert.Contains("The index is not locked", browser.Get("OptimizeIndex.aspx"));
        }
    }
}
