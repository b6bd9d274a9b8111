using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Zallavio.Search.Tests.TestSupport;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;

// Windows of tests that run at once would answer each other's dialogs: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zallavio.Search.Tests
{
    /// <summary>
    /// Hosts single tabs and their dialogs in plain forms and drives them through private fields
    /// and handlers. The dialogs are answered by timers on the test's own thread.
    /// </summary>
    public class DesktopTabsTests
    {
        static string NewDir()
        {
            return TestSupport.NewDir("zs-tabs-");
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so the caller can bind
            // it.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Serves the given pages (path -> html) on 127.0.0.1 until disposed; the dictionary may be changed meanwhile.
        static HttpListener Serve(Dictionary<string, string> pages, out string url)
        {
            url = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            ThreadPool.QueueUserWorkItem(delegate
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        string html;
                        // The test rewrites pages while the listener thread reads it, so both
                        // sides lock the dictionary.
                        lock (pages) pages.TryGetValue(context.Request.Url.AbsolutePath, out html);
                        byte[] body = System.Text.Encoding.UTF8.GetBytes(html ?? "");
                        // A path not in the dictionary, such as "/robots.txt" for Site, gets an
                        // empty 404.
                        context.Response.StatusCode = html != null ? 200 : 404;
                        context.Response.ContentType = "text/html";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            return listener;
        }

        /// <summary>
        /// The home page links to "/b.html", so crawling "/" indexes two documents. The word lets a
        /// test change the home page between crawls and see which crawl it came from.
        /// </summary>
        static Dictionary<string, string> Site(string word)
        {
            return new Dictionary<string, string>
            {
                { "/", "<html><head><title>Home</title></head><body>" + word + " <a href=\"/b.html\">b</a></body></html>" },
                { "/b.html", "<html><head><title>Bee</title></head><body>second page</body></html>" }
            };
        }

        // Runs the modal dialogs that action opens: each step gets the topmost modal form and returns true when done with it.
        static void Drive(Action action, params Func<Form, bool>[] steps)
        {
            int step = 0;
            var watch = Stopwatch.StartNew();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // OpenForms lists forms in the order they opened, so the last modal one is the
                    // topmost. Forms owned by another thread are skipped.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !f.InvokeRequired);
                    if (top == null) return;
                    // After 90 s the dialog is closed instead of answered, so a stuck step ends
                    // the test and the step count assertion fails.
                    if (watch.Elapsed.TotalSeconds > 90) { top.Close(); return; }
                    // A step that returns false is tried again on the next tick with whatever form
                    // is then on top.
                    if (step < steps.Length) { if (steps[step](top)) step++; }
                };
                timer.Start();
                // The action may block in a modal loop of its own; the timer keeps ticking inside
                // it.
                action();
                // WaitFor gives up after 30 s and then fails.
                WaitFor(() => step == steps.Length); // a dialog may open after the action has returned
            }
            Assert.Equal(steps.Length, step);
        }

        static Func<Form, bool> Click(string button)
        {
            return f =>
            {
                // Only a visible, enabled button counts. Returning false makes Drive retry, for
                // example while Close stays disabled during an import.
                Button b = AllControls(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button && x.Visible && x.Enabled);
                if (b == null) return false;
                // The click is posted, so it runs after this tick returns and step has moved on. A
                // dialog the click opens is then handled by the next step.
                f.BeginInvoke(new MethodInvoker(b.PerformClick));
                return true;
            };
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child)) yield return grandChild;
            }
        }

        /// <summary>
        /// The caller disposes host.
        /// </summary>
        static IndexedSources NewSourcesTab(IndexModel model, out Form host)
        {
            host = new Form();
            var tab = new IndexedSources { Dock = DockStyle.Fill };
            host.Controls.Add(tab);
            host.Show();
            tab.SetModel(model);
            tab.Activate();
            return tab;
        }

        static void Option(IndexedSources tab, string text)
        {
            // The same event the options panel raises when the option with this text is chosen.
            Call(tab, "OnOptionSelected", null, new OptionsPanel.OptionSelectedEventArgs(text));
        }

        static string LinkText(IndexedSources tab, string field)
        {
            return Field<LinkLabel>(tab, field).Text;
        }

        // Sets the editor form's location, starts the import and closes the form once the import has finished.
        static Func<Form, bool>[] ImportSteps(string location)
        {
            // A null location leaves the form's location as it is, as a refresh needs. The third
            // step waits until the import reports it has finished and Close is enabled.
            return new Func<Form, bool>[]
            {
                f => { if (location != null) Field<TextBox>(f, "locationTextBox").Text = location; return true; },
                Click("Index"),
                f => Field<Button>(f, "closeButton").Enabled && Field<Label>(f, "statusLabel").Text.Contains("Import finished"),
                Click("Close")
            };
        }

        [Fact]
        public void ImportEditRefreshAndDeleteASourceThroughTheSourcesTab()
        {
            string dir = NewDir(), url;
            var pages = Site("zebra");
            var model = new IndexModel(dir);
            Form host;
            using (Serve(pages, out url))
            {
                IndexedSources tab = NewSourcesTab(model, out host);
                // The options are chosen by their link text, so these links must show exactly
                // these resource strings.
                Assert.Equal(ResourceDecoding.ResourceCipher.GetString(47140), LinkText(tab, "editSourceLink"));
                Assert.Equal(ResourceDecoding.ResourceCipher.GetString(47070), LinkText(tab, "refreshContentLink"));

                Drive(() => Option(tab, LinkText(tab, "importSourceLink")), ImportSteps(url));
                ArrayList sources = model.GetIndexedSources();
                // A new index already holds one source, so the imported one is at index 1.
                Assert.Equal(2, sources.Count);
                var source = (IndexableSourceRecord)sources[1];
                // The home page and "/b.html".
                Assert.Equal(2, model.GetNumberOfDocumentsInSource(source));

                // The home page changes before each refresh, so the new word proves the document
                // was fetched again.
                lock (pages) pages["/"] = pages["/"].Replace("zebra", "okapi");
                Field<IndexedSourcesListControl>(tab, "sourcesList").SelectRecord(source);
                Drive(() => Option(tab, LinkText(tab, "refreshContentLink")), ImportSteps(null));
                Assert.Contains("okapi", model.GetDocumentText(model.GetDocument(url)));

                lock (pages) pages["/"] = pages["/"].Replace("okapi", "quokka");
                // With the all-sources item selected, the refresh covers every source.
                Field<IndexedSourcesListControl>(tab, "sourcesList").SelectAllSourcesItem();
                Drive(() => Option(tab, LinkText(tab, "refreshContentLink")), ImportSteps(null));
                Assert.Contains("quokka", model.GetDocumentText(model.GetDocument(url)));
                Field<IndexedSourcesListControl>(tab, "sourcesList").SelectRecord(source);

                Drive(() => Option(tab, LinkText(tab, "editSourceLink")),
                    f => { Field<TextBox>(f, "locationTextBox").Text = url + "b.html"; return true; },
                    Click("Save"));
                Assert.Equal(url + "b.html", ((IndexableSourceRecord)model.GetIndexedSources()[1]).Location);

                Field<IndexedSourcesListControl>(tab, "sourcesList").SelectRecord((IndexableSourceRecord)model.GetIndexedSources()[1]);
                // Deleting asks for confirmation, then shows a window whose Close is enabled only
                // when the removal has finished.
                Drive(() => Option(tab, LinkText(tab, "deleteSourceLink")),
                    Click("Delete"),
                    f => Field<Button>(f, "closeButton").Enabled,
                    Click("Close"));
                Assert.Single(model.GetIndexedSources());
                Assert.Null(model.GetDocument(url));
            }
            host.Dispose();
            model.Close();
        }

        [Fact]
        public void TheEditorRefusesOneIgnoreBlockPatternWithoutTheOther()
        {
            string dir = NewDir();
            var model = new IndexModel(dir);
            string message = null;
            // The location is never fetched: the editor refuses a begin pattern without an end
            // pattern before it imports anything.
            Drive(() => new SourceImport.GUIToolLauncher(null, model, new SearchLogging.CrawlErrorLog()).Start(),
                f => { Field<TextBox>(f, "locationTextBox").Text = "http://127.0.0.1:9/"; Field<TextBox>(f, "ignoreBlockBeginTextBox").Text = "<!--noindex-->"; return true; },
                Click("Index"),
                f => { message = f.Text; return Click("OK")(f); },
                Click("Close"));
            Assert.Equal("Error in ignore pattern entry", message);
            // Null and "" count as the same here. The refused pattern must not reach the
            // configuration.
            Assert.Equal("", model.Configuration.IgnoreBlockBeginPattern ?? "");
            // Only the source a new index starts with; the refused import adds none.
            Assert.Single(model.GetIndexedSources());
            model.Close();
        }

        // The text box to the right of the label with the given text, on the label's line.
        static TextBox BoxBeside(Form form, string label)
        {
            Label l = AllControls(form).OfType<Label>().Single(x => x.Text == label);
            // A text box counts as on the label's line when their tops differ by less than 10
            // pixels. The nearest one to the right is taken.
            return l.Parent.Controls.OfType<TextBox>().Where(b => b.Left > l.Left && Math.Abs(b.Top - l.Top) < 10).OrderBy(b => b.Left).First();
        }

        [Fact]
        public void TheImportOptionsDoWhatTheirLabelsSay()
        {
            string dir = NewDir(), url;
            var pages = new Dictionary<string, string>
            {
                { "/", "<html><body>zebra <!--a-->secret<!--b--> <a href=\"/b.html\">b</a></body></html>" },
                { "/b.html", "<html><body>second page</body></html>" },
                { "/robots.txt", "User-agent: *\nDisallow: /b.html\n" }
            };
            var model = new IndexModel(dir);
            using (Serve(pages, out url))
            {
                Func<Form, bool> options = f =>
                {
                    foreach (CheckBox box in AllControls(f).OfType<CheckBox>().Where(b => b.Text == "Respect robots.txt" || b.Text == "Logging"))
                        box.Checked = box.Text == "Respect robots.txt";
                    BoxBeside(f, "Begin pattern:").Text = "<!--a-->";
                    BoxBeside(f, "End:").Text = "<!--b-->";
                    return true;
                };
                Drive(() => new SourceImport.GUIToolLauncher(null, model, new SearchLogging.CrawlErrorLog()).Start(),
                    new[] { options }.Concat(ImportSteps(url)).ToArray());
            }
            Assert.Null(model.GetDocument(url + "b.html"));
            Assert.DoesNotContain("secret", model.GetDocumentText(model.GetDocument(url)));
            // The index's logs are .txt files in its folder, so no .txt file means nothing was
            // logged.
            Assert.Empty(Directory.GetFiles(dir, "*.txt"));
            model.Close();
        }

        [Fact]
        public void ATestOfASourceShowsSampleRows()
        {
            string dir = NewDir(), url;
            var model = new IndexModel(dir);
            using (Serve(Site("zebra"), out url))
            {
                var record = IndexableSourceRecordFactory.CreateRecord(SourceType.WebSite, url, "", "", "");
                var host = new Form();
                host.Show();
                int rows = 0;
                Drive(() => new SourceTesting.SourceTestPresenter(host, model, new SearchLogging.CrawlErrorLog(), record).Start(),
                    f => { var grid = Field<DataGridView>(f, "dataGrid1"); rows = grid.Rows.Count; return rows > 0 && !Field<Button>(f, "stopButton").Enabled; },
                    Click("Close"));
                // One row for each of the two pages.
                Assert.Equal(2, rows);
                host.Dispose();
            }
            // Testing a source does not add it to the index.
            Assert.Single(model.GetIndexedSources());
            model.Close();
        }

        [Fact]
        public void AddingADocumentByUrlAndBrowsingAndRemovingIt()
        {
            string dir = NewDir(), url;
            var model = new IndexModel(dir);
            Form host;
            using (Serve(Site("zebra"), out url))
            {
                IndexedSources tab = NewSourcesTab(model, out host);
                string status = null;
                Drive(() => Option(tab, LinkText(tab, "addDocumentLink")),
                    f => { Field<TextBox>(f, "txt_DocumentURL").Text = "b.html"; return Click("Add")(f); },
                    f => { status = Field<Label>(f, "lbl_Status").Text; return status.StartsWith("Could not add"); },
                    f => { Field<TextBox>(f, "txt_DocumentURL").Text = url + "b.html"; return Click("Add")(f); },
                    f => Field<Label>(f, "lbl_Status").Text.StartsWith("Added"),
                    Click("Cancel"));
                Assert.NotNull(model.GetDocument(url + "b.html"));

                DocumentList list = Field<DocumentList>(tab, "documentList");
                // The added document belongs to no source, so it is listed under unassigned
                // documents.
                list.ShowDocuments(new UnassignedDocuments());
                DataGridView grid = Field<DataGridView>(list, "documentsGrid");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal("URL", grid.Columns[0].HeaderText);
                Field<TextBox>(list, "filterTextBox").Text = "nothing-like-it";
                Call(list, "filterButton_Click", null, EventArgs.Empty);
                Assert.Equal(0, grid.Rows.Count);
                // "bee" keeps only "/b.html", so row 0 is that document.
                Field<TextBox>(list, "filterTextBox").Text = "bee";
                Call(list, "filterButton_Click", null, EventArgs.Empty);
                grid.Rows[0].Selected = true;
                Assert.Equal(new List<string> { url + "b.html" }, list.GetSelectedDocumentIds());
                string indexedText = null;
                Drive(() => Call(list, "documentsGrid_CellDoubleClick", null, new DataGridViewCellEventArgs(0, 0)),
                    f => { indexedText = Field<TextBox>(f, "indexedTextBox").Text; return Click("Close")(f); });
                Assert.Contains("second page", indexedText);
                Drive(() => Call(list, "removeButton_Click", null, EventArgs.Empty), Click("Yes"));
                Application.DoEvents();
                Application.DoEvents();
                Assert.Null(model.GetDocument(url + "b.html"));
                Assert.Equal(0, grid.Rows.Count);
            }
            host.Dispose();
            model.Close();
        }
            /// <summary>
            /// Imports the site synchronously, up to 60 s. The handler is attached before Import so
            /// the finish is not missed.
            /// </summary>
            static IndexModel ModelWithOneSource(string dir, string url)
        {
            var model = new IndexModel(dir);
            var done = new ManualResetEvent(false);
            model.ImportFinished += delegate { done.Set(); };
            model.Import(IndexableSourceRecordFactory.CreateRecord(SourceType.WebSite, url, "", "", ""), delegate { }, delegate { });
            Assert.True(done.WaitOne(60000));
            return model;
        }

        [Fact]
        public void PublishingToAFolderKeepsTheSettingsThatTheRepublishTaskUses()
        {
            string dir = NewDir(), target = Path.Combine(NewDir(), "live"), url;
            var pages = Site("zebra");
            using (Serve(pages, out url))
            {
                IndexModel model = ModelWithOneSource(dir, url);
                var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish.Publisher();
                tab.SetModel(model);
                tab.localRadioButton.Checked = true;
                tab.targetFolderTextBox.Text = target;
                tab.testUrlTextBox.Text = url;
                // Settings that cannot be saved stop the publishing with a message.
                using (new FileStream(Path.Combine(dir, Zallavio.SearchEngine.Web.Properties.Resources.PublishXMLFilename), FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
                    Assert.False(tab.PublishIndex());
                Assert.StartsWith("The index could not be published: ", tab.progressTextBox.Text);
                Assert.True(tab.PublishIndex());
                Assert.Contains("Copying", tab.progressTextBox.Text);
                Assert.NotEmpty(Directory.GetFiles(target));
                // A file that is not the index's; republishing must leave it in place.
                File.WriteAllText(Path.Combine(target, "foreign-readme.txt"), "not the index's");
                // An index file that stays locked is not copied: the index is not published.
                using (new FileStream(Path.Combine(dir, "sources.xml"), FileMode.Open, FileAccess.Read, FileShare.None))
                    Assert.False(tab.PublishIndex());

                // A new tab on the same model shows the settings that the successful publish
                // saved.
                var reopened = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish.Publisher();
                reopened.SetModel(model);
                Assert.Equal(target, reopened.targetFolderTextBox.Text);
                Assert.Equal(url, reopened.testUrlTextBox.Text);
                model.Close();

                // With no publish settings the task stops and writes its alert to the index's logs.
                string unset = NewDir();
                // A fresh folder has no publish settings.
                new Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.RepublishTask().Run(unset);
                Assert.Contains("Republishing method not set", File.ReadAllText(Path.Combine(unset, "Republish-webpages-alert.txt")));

                foreach (string word in new[] { "okapi", "quokka" })
                {
                    // The home page goes from "zebra" to "okapi" and then to "quokka", with a
                    // republish after each. Only a published copy of the last index finds
                    // "quokka".
                    lock (pages) pages["/"] = pages["/"].Replace(pages["/"].Contains("zebra") ? "zebra" : "okapi", word);
                    new Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.RepublishTask().Run(dir);
                }
                string log = File.ReadAllText(Path.Combine(dir, "republishLog.txt"));
                Assert.Contains("Test Passed.", log);
                Assert.Contains("Finished", log);
                // Only the files of the current index stay published, and they answer a search.
                Assert.All(Directory.GetFiles(target, "*_*"), f => Assert.True(File.Exists(Path.Combine(dir, Path.GetFileName(f))), f));
                Assert.True(File.Exists(Path.Combine(target, "foreign-readme.txt")));
                IndexModel.Unlock(target);
                var published = new IndexModel(target);
                Assert.Equal(url, Assert.Single(published.Search("quokka").Hits).Url);
                published.Close();
            }
        }

        [Fact]
        public void PublishingByFtpUploadsToTheFolderTypedInTheTab()
        {
            string dir = NewDir(), root = NewDir(), url;
            Directory.CreateDirectory(Path.Combine(root, "live"));
            int port = FreePort();
            // A local FTP server on the free port, writable, rooted at root and limited to one
            // user. The remote folder "live" exists before the tab publishes.
            using (var ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d \"" + root + "\" -u pub -P secret") { UseShellExecute = false, RedirectStandardError = true }))
            using (Serve(Site("zebra"), out url))
            {
                // The first line the server writes to standard error is taken as the sign that it
                // is listening.
                ftp.StandardError.ReadLine();
                IndexModel model = ModelWithOneSource(dir, url);
                var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish.Publisher();
                tab.SetModel(model);
                tab.ftpRadioButton.Checked = true;
                tab.serverTextBox.Text = "127.0.0.1";
                tab.portNumericUpDown.Value = port;
                tab.remoteFolderTextBox.Text = "live";
                tab.userTextBox.Text = "pub";
                tab.passwordTextBox.Text = "secret";
                // As the Publish button does: off the window's thread, whose context the uploader's events must not wait for.
                bool published = false;
                var publishing = new Thread(() => published = tab.PublishIndex());
                publishing.Start();
                Assert.True(publishing.Join(60000));
                Assert.True(published, tab.progressTextBox.Text);
                // With the wrong password the upload fails and the progress text ends with the
                // failure line.
                tab.passwordTextBox.Text = "wrong";
                publishing = new Thread(() => published = tab.PublishIndex());
                publishing.Start();
                Assert.True(publishing.Join(60000));
                Assert.False(published);
                Assert.EndsWith("The index was not published." + Environment.NewLine, tab.progressTextBox.Text);
                // The first publish left the index's files in "live", except republishLog.txt, and
                // the failed attempt does not change them.
                string[] local = Directory.GetFiles(dir).Select(Path.GetFileName).Where(f => f != "republishLog.txt").ToArray();
                Assert.Equal(local.OrderBy(f => f), Directory.GetFiles(Path.Combine(root, "live")).Select(Path.GetFileName).OrderBy(f => f));

                // The uploader takes its location as "server:port@folder".
                var store = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish.FTPUploader("127.0.0.1:" + port + "@live", dir, "pub", "secret", delegate { });
                Assert.Contains(local[0], store.GetRemoteIndexDirectoryList());
                Assert.True(store.Delete(new[] { local[0] }));
                Assert.False(File.Exists(Path.Combine(root, "live", local[0])));
                model.Close();
                // The server runs until it is stopped.
                ftp.Kill();
            }
        }

        [Fact]
        public void TheRepublisherReimportsASourceByItsUrl()
        {
            string dir = NewDir(), url;
            var pages = Site("zebra");
            using (Serve(pages, out url))
            {
                // The model is closed so the importer opens the folder itself.
                ModelWithOneSource(dir, url).Close();
                lock (pages) pages["/"] = pages["/"].Replace("zebra", "okapi");
                var conf = new Zallavio.SearchEngine.Configuration();
                new Zallavio.SearchEngine.ConfigurationManager(dir).RetrieveConfiguration(conf);
                conf.IndexDirectory = dir;
                var logger = new Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.Logger(false, true, conf);
                var result = new Republish.RepublishImporter(dir, logger).Import(url);
                Assert.True(result.Success, result.Message);
                var model = new IndexModel(dir);
                Assert.Contains("okapi", model.GetDocumentText(model.GetDocument(url)));
                // Reimporting by URL updates the existing source instead of adding another.
                Assert.Equal(2, model.GetIndexedSources().Count);
                model.Close();
            }
        }

        [Fact]
        public void TheWindowsServiceTabSavesItsSettingsRefusesMissingEmailFieldsAndStartsAndStopsTheService()
        {
            string dir = NewDir();
            var model = new IndexModel(dir);
            var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService.WindowsService();
            tab.SetModel(model);
            Field<NumericUpDown>(tab, "rebuildFrequency").Value = 3;
            // numericUpDown1 holds the rebuild hour: 5 here is read back as ServiceRebuildHour
            // below.
            Field<NumericUpDown>(tab, "numericUpDown1").Value = 5;
            Field<CheckBox>(tab, "chkSendEmail").Checked = true;
            Field<TextBox>(tab, "txtEmailFrom").Text = "index@example.org";
            bool saved = true;
            string message = null;
            // With sending email on but the recipient, mail server and password empty, Save
            // refuses with a message.
            Drive(() => saved = (bool)Call(tab, "Save"), f => { message = f.Text; return Click("OK")(f); });
            Assert.False(saved);
            Assert.Equal("More details required", message);

            Field<TextBox>(tab, "txtEmailTo").Text = "admin@example.org";
            Field<TextBox>(tab, "txtMailServer").Text = "127.0.0.1";
            Field<TextBox>(tab, "txtPassword").Text = "pw";
            Field<TextBox>(tab, "txtIndexDirectories").Text = dir;
            Assert.True((bool)Call(tab, "Save"));
            model.Close();
            var reopened = new IndexModel(dir);
            Assert.Equal(3, reopened.Configuration.ServiceRebuildFrequency);
            Assert.Equal(5, reopened.Configuration.ServiceRebuildHour);
            // The SMTP password is stored encrypted; decrypting it gives back what was typed.
            Assert.Equal("pw", Zallavio.SearchEngine.Utils.SSTCryptographer.Decrypt(reopened.Configuration.SmtpPassword));
            // The index directories go into the service's own configuration, which a new instance
            // reads back.
            Assert.Equal(new[] { dir }, new Zallavio.SearchEngine.WindowsService.Configuration().GetIndexDirectories());
            reopened.Close();

            Label status = Field<Label>(tab, "statusLabel");
            Call(tab, "BtnStart_Click", null, EventArgs.Empty);
            Assert.Equal("The Windows Service is Running", status.Text);
            // This button reports the service state in a message box.
            Drive(() => Call(tab, "button1_Click", null, EventArgs.Empty), f => { message = f.Text; return Click("OK")(f); });
            Assert.Equal("Service is running", message);
            Call(tab, "BtnStop_Click", null, EventArgs.Empty);
            Assert.Equal("The Windows Service is Stopped", status.Text);
        }
            // Closes a modal window that nothing answers within a few seconds, noting its title and text.
        static System.Windows.Forms.Timer Watchdog(List<string> closed)
        {
            // Each modal window is timed from when it is first seen. After 5 s it is noted and
            // closed, so an unexpected dialog fails the test's empty check instead of hanging it.
            var seen = new Dictionary<Form, Stopwatch>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.Visible && !x.InvokeRequired).ToList())
                {
                    if (!seen.ContainsKey(f)) seen[f] = Stopwatch.StartNew();
                    else if (seen[f].Elapsed.TotalSeconds > 5)
                    {
                        closed.Add(f.Text + ": " + string.Join(" ", AllControls(f).Select(c => c.Text)));
                        f.Close();
                    }
                }
            };
            timer.Start();
            return timer;
        }

        static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // DoEvents lets the timers and posted clicks run while waiting. After 30 s the final
            // assertion fails.
            while (!condition() && watch.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        static void SelectAllDocuments(Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor editor)
        {
            // One pass of the message loop first, so the grid holds the documents before the rows
            // are selected.
            Application.DoEvents();
            foreach (DataGridViewRow row in Field<DataGridView>(editor.DocumentList, "documentsGrid").Rows) row.Selected = true;
        }

        // Types a name into the grid's new row and leaves the row, as a user adds a category; returns the row's item.
        static CategoryEditing.CategoryItem AddThroughGrid(Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor editor, string name)
        {
            var grid = Field<DataGridView>(editor, "dataGridViewAttributes");
            // Entering the new row starts an item. Moving back to row 0 commits it, as leaving the
            // row does for a user.
            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells["Name"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = name;
            grid.EndEdit();
            grid.CurrentCell = grid.Rows[0].Cells["Name"];
            Application.DoEvents();
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem as CategoryEditing.CategoryItem).Single(i => i != null && i.Name == name);
        }

        // Clicks the row's name and presses the Delete key in the grid, as a user deletes a category.
        static void PressDelete(Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor editor, int row)
        {
            var grid = Field<DataGridView>(editor, "dataGridViewAttributes");
            grid.CurrentCell = grid.Rows[row].Cells["Name"];
            // OnKeyDown is protected, so reflection calls it; the grid handles the key as if it
            // were pressed.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
        }

        // After a delete the grid stays on a category row and holds one row a category and the new row; another row clicked lists its documents.
        static void SelectRowAfterDelete(Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor editor, IList<CategoryEditing.CategoryItem> list, string[] names, int row, int documents)
        {
            var grid = Field<DataGridView>(editor, "dataGridViewAttributes");
            Assert.NotNull(grid.CurrentRow.DataBoundItem);
            Assert.Equal(names, list.Select(i => i.Name));
            // One row per category plus the grid's new row.
            Assert.Equal(list.Count + 1, grid.Rows.Count);
            grid.CurrentCell = grid.Rows[row].Cells["Name"];
            SelectAllDocuments(editor);
            Assert.Equal(documents, editor.GetDocumentPaths().Count);
        }

        // Types a name that the tab refuses over the last category and moves on, as Enter does, answers OK, clicks the first row and adds a category through the new row.
        static void RefuseRenameOfLastRowThenAdd(Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor editor, IList<CategoryEditing.CategoryItem> list, string refused, string added)
        {
            var grid = Field<DataGridView>(editor, "dataGridViewAttributes");
            var names = list.Select(i => i.Name).Concat(new[] { added }).ToArray();
            grid.CurrentCell = grid.Rows[list.Count - 1].Cells["Name"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = refused;
            // Moving to the new row ends the edit. The tab refuses the name with a message box,
            // answered OK.
            Drive(() => grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells["Name"], Click("OK"));
            grid.CurrentCell = grid.Rows[0].Cells["Name"];
            Application.DoEvents();
            // The refused rename neither adds nor removes a row.
            Assert.Equal(list.Count + 1, grid.Rows.Count);
            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells["Name"];
            Assert.Equal(grid.NewRowIndex, grid.CurrentCell.RowIndex);
            AddThroughGrid(editor, added);
            Assert.Equal(names, list.Select(i => i.Name));
        }

        [Fact]
        public void TheLocationsTabAddsRenamesAssignsAutoAssignsAndDeletesALocation()
        {
            string dir = NewDir(), url;
            using (Serve(Site("zebra"), out url))
            {
                IndexModel model = ModelWithOneSource(dir, url);
                var unanswered = new List<string>();
                var watchdog = Watchdog(unanswered);
                var host = new Form { Size = new System.Drawing.Size(1000, 900) };
                var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations.Locations { Dock = DockStyle.Fill };
                host.Controls.Add(tab);
                host.Show();
                tab.SetModel(model);
                tab.Activate();
                var editor = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor>(tab, "locationsEditor");
                var list = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.CustomBindingList<CategoryEditing.CategoryItem>>(tab, "locationList");
                // The default location is always the first item.
                Assert.Equal(UnassignedDocuments.DefaultLocationName, list[0].Name);

                CategoryEditing.CategoryItem site = AddThroughGrid(editor, "/site");
                // Setting Root makes auto-assign put the documents under url into this location.
                site.Root = url;
                AddThroughGrid(editor, "/other");
                Assert.Equal(3, list.Count);
                Assert.NotNull(model.GetLocationCategory("/other"));
                Assert.Empty(unanswered);
                Assert.Equal(url, model.GetLocationCategory("/site").Root);

                var assigner = Field<Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor.AttributeAssignerControl>(tab, "assignerControl");
                assigner.OnlyUnassigned = true;
                // Auto-assign disables the assigner while it runs. The wait sits inside the action
                // so the OK step can answer its closing message.
                Drive(() => { Call(tab, "assignerControl_AutoAssignRequested", null, EventArgs.Empty); WaitFor(() => assigner.Enabled); }, Click("OK"));
                Assert.Equal("/site", model.GetDocument(url).LocationCategory.Name);
                Assert.Empty(unanswered);

                // Renaming the item renames the category in the model, and its documents follow
                // it.
                site.Name = "/home";
                Assert.Null(model.GetLocationCategory("/site"));
                Assert.Equal("/home", model.GetDocument(url).LocationCategory.Name);

                Call(tab, "LocationsEditor_DocumentTypeSelected", null, "/home");
                SelectAllDocuments(editor);
                // Both pages of the site.
                Assert.Equal(2, editor.GetDocumentPaths().Count);
                Call(tab, "assignerControl_UnassignRequested", null, EventArgs.Empty);
                Assert.Equal(UnassignedDocuments.DefaultLocationName, model.GetDocument(url).LocationCategory.Name);

                Call(tab, "LocationsEditor_DocumentTypeSelected", null, UnassignedDocuments.DefaultLocationName);
                SelectAllDocuments(editor);
                assigner.attributeComboBox.ComboBox.SelectedItem = site;
                Call(tab, "assignerControl_AssignRequested", null, EventArgs.Empty);
                Assert.Equal("/home", model.GetDocument(url).LocationCategory.Name);

                editor.SelectedAttribute = site;
                // Deleting through the tab asks for confirmation, and the documents go back to the
                // default location.
                Drive(() => Call(tab, "LocationsEditor_DeleteDocumentTypeRequested", null, EventArgs.Empty), Click("OK"));
                Assert.Null(model.GetLocationCategory("/home"));
                Assert.Equal(UnassignedDocuments.DefaultLocationName, model.GetDocument(url).LocationCategory.Name);
                // No dialog is expected for this delete; the watchdog would note one.
                PressDelete(editor, list.Count - 1);
                Assert.Null(model.GetLocationCategory("/other"));
                // Only the default location is left, holding both documents.
                SelectRowAfterDelete(editor, list, new[] { UnassignedDocuments.DefaultLocationName }, 0, 2);
                Assert.Empty(unanswered);
                watchdog.Dispose();
                host.Dispose();
                model.Close();
            }
        }
            static bool InGroup(IndexModel model, string url, string group)
        {
            foreach (Zallavio.SearchEngine.DataAccess.SecurityGroupRecord g in model.GetDocument(url).SecurityGroups)
                if (g.Name == group) return true;
            return false;
        }

        [Fact]
        public void TheSecurityGroupsTabAddsRefusesADuplicateAssignsAutoAssignsAndDeletesAGroup()
        {
            string dir = NewDir(), url;
            using (Serve(Site("zebra"), out url))
            {
                IndexModel model = ModelWithOneSource(dir, url);
                var unanswered = new List<string>();
                var watchdog = Watchdog(unanswered);
                var host = new Form { Size = new System.Drawing.Size(1000, 900) };
                var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups.DocumentSecurityGroups { Dock = DockStyle.Fill };
                host.Controls.Add(tab);
                host.Show();
                tab.SetModel(model);
                tab.Activate();
                var editor = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor>(tab, "editor");
                var list = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.CustomBindingList<CategoryEditing.CategoryItem>>(tab, "attributeList");
                var assigner = Field<Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor.AttributeAssignerControl>(tab, "attributeAssignerControl");
                Assert.Equal("Everyone", list[0].Name);

                CategoryEditing.CategoryItem staff = AddThroughGrid(editor, "Staff");
                staff.Root = url;
                AddThroughGrid(editor, "Admins");
                // SetModel reloads the list from the model, in the order Everyone, Admins, Staff,
                // and replaces its items, so staff is read again.
                tab.SetModel(model);
                list = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.CustomBindingList<CategoryEditing.CategoryItem>>(tab, "attributeList");
                Assert.Equal(new[] { "Everyone", "Admins", "Staff" }, list.Select(i => i.Name));
                staff = list[2];
                Assert.Equal(url, model.GetSecurityGroup("Staff").Root);
                CategoryEditing.CategoryItem copy = list.AddNew();
                // A duplicate name is refused with a message and the item's name is set back to
                // "".
                Drive(() => copy.Name = "Staff", Click("OK"));
                Assert.Equal("", copy.Name);

                // Documents that already have a group are auto-assigned as well.
                assigner.OnlyUnassigned = false;
                Drive(() => { Call(tab, "attributeAssignerControl_AutoAssignRequested", null, EventArgs.Empty); WaitFor(() => assigner.Enabled); }, Click("OK"));
                Assert.True(InGroup(model, url, "Staff"));

                staff.Name = "Members";
                Assert.True(InGroup(model, url, "Members"));

                Call(tab, "editor_AttributeSelected", null, "Members");
                SelectAllDocuments(editor);
                Call(tab, "attributeAssignerControl_UnassignRequested", null, EventArgs.Empty);
                Assert.False(InGroup(model, url, "Members"));

                Call(tab, "editor_AttributeSelected", null, "Everyone");
                SelectAllDocuments(editor);
                assigner.attributeComboBox.ComboBox.SelectedItem = copy;
                string refused = null;
                // Assigning the nameless group shows two message boxes; the first one's title is
                // kept.
                Drive(() => Call(tab, "attributeAssignerControl_AssignRequested", null, EventArgs.Empty), f => { refused = f.Text; return Click("OK")(f); }, Click("OK"));
                Assert.Equal(Strings.SECURITY_GROUP_INACTIVE_MESSAGE_TITLE, refused);
                assigner.attributeComboBox.ComboBox.SelectedItem = staff;
                Call(tab, "attributeAssignerControl_AssignRequested", null, EventArgs.Empty);
                Assert.True(InGroup(model, url, "Members"));

                // Row 3 is the nameless group and is deleted without a dialog. Row 2, "Members",
                // still has a document and asks first; No keeps it.
                PressDelete(editor, 3);
                Drive(() => PressDelete(editor, 2), Click("No"));
                Assert.True(InGroup(model, url, "Members"));
                Drive(() => PressDelete(editor, 2), Click("Yes"));
                Assert.Null(model.GetSecurityGroup("Members"));
                Assert.False(InGroup(model, url, "Members"));
                SelectRowAfterDelete(editor, list, new[] { "Everyone", "Admins" }, 0, 2);
                // Renaming "Admins", the last group, to "Everyone" is refused as a duplicate;
                // "Guests" is then added through the new row.
                RefuseRenameOfLastRowThenAdd(editor, list, "Everyone", "Guests");
                Assert.NotNull(model.GetSecurityGroup("Admins"));
                Assert.NotNull(model.GetSecurityGroup("Guests"));
                Assert.Empty(unanswered);
                watchdog.Dispose();
                host.Dispose();
                model.Close();
            }
        }

        static bool HasContent(IndexModel model, string url, string content)
        {
            foreach (Zallavio.SearchEngine.DataAccess.ContentCategoryRecord c in model.GetDocument(url).ContentCategories)
                if (c.Name == content) return true;
            return false;
        }

        [Fact]
        public void TheContentsTabAddsRenamesAssignsAndDeletesACategory()
        {
            string dir = NewDir(), url;
            using (Serve(Site("zebra"), out url))
            {
                IndexModel model = ModelWithOneSource(dir, url);
                var unanswered = new List<string>();
                var watchdog = Watchdog(unanswered);
                var host = new Form { Size = new System.Drawing.Size(1000, 900) };
                var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents.ContentsEditor { Dock = DockStyle.Fill };
                host.Controls.Add(tab);
                host.Show();
                tab.SetModel(model);
                tab.Activate();
                var editor = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor>(tab, "AttributeEditorControl");
                var list = Field<Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.CustomBindingList<CategoryEditing.CategoryItem>>(tab, "Categories");
                var assigner = Field<Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor.AttributeAssignerControl>(tab, "AttributeAssigner");
                Assert.Equal(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord.DefaultName, list[0].Name);
                // This tab keeps the assign-to-unassigned-pages button disabled.
                Assert.False(Field<ToolStripItem>(assigner, "_assignToUnassignedPagesButton").Enabled);

                CategoryEditing.CategoryItem news = AddThroughGrid(editor, "News");
                AddThroughGrid(editor, "Blog");
                Assert.Equal(3, list.Count);
                Assert.NotNull(model.GetContentCategory("News"));
                Assert.NotNull(model.GetContentCategory("Blog"));
                Call(tab, "AttributeEditor_AttributeSelected", null, Zallavio.SearchEngine.DataAccess.ContentCategoryRecord.DefaultName);
                SelectAllDocuments(editor);
                assigner.attributeComboBox.ComboBox.SelectedItem = news;
                Call(tab, "Assign", null, EventArgs.Empty);
                Assert.True(HasContent(model, url, "News"));

                news.Name = "Press";
                Assert.True(HasContent(model, url, "Press"));

                Call(tab, "AttributeEditor_AttributeSelected", null, "Press");
                SelectAllDocuments(editor);
                Call(tab, "Unassign", null, EventArgs.Empty);
                Assert.False(HasContent(model, url, "Press"));

                editor.SelectedAttribute = news;
                // The delete handler is called directly; no dialog is expected.
                Call(tab, "Attribute_Delete", null, EventArgs.Empty);
                Assert.Null(model.GetContentCategory("Press"));
                // With "Press" gone, row 1 is "Blog".
                PressDelete(editor, 1);
                Assert.Null(model.GetContentCategory("Blog"));
                SelectRowAfterDelete(editor, list, new[] { Zallavio.SearchEngine.DataAccess.ContentCategoryRecord.DefaultName }, 0, 2);
                Assert.Empty(unanswered);
                watchdog.Dispose();
                host.Dispose();
                model.Close();
            }
        }
    }
}
