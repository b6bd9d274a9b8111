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
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;

namespace Zallavio.Search.Tests
{
    public class DesktopTabsTests
    {
        // The tool reads its string table beside its assembly; the test runner may run a shadow copy of it.
        static DesktopTabsTests()
        {
            string shadow = Path.GetDirectoryName(typeof(IndexModel).Assembly.Location);
            string built = Path.GetDirectoryName(new Uri(typeof(IndexModel).Assembly.CodeBase).LocalPath);
            if (!File.Exists(Path.Combine(shadow, "ResourceStrings.txt")))
                File.Copy(Path.Combine(built, "ResourceStrings.txt"), Path.Combine(shadow, "ResourceStrings.txt"));
        }

        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zs-tabs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        static int FreePort()
        {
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
                        lock (pages) pages.TryGetValue(context.Request.Url.AbsolutePath, out html);
                        byte[] body = System.Text.Encoding.UTF8.GetBytes(html ?? "");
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
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (top == null) return;
                    if (watch.Elapsed.TotalSeconds > 90) { top.Close(); return; }
                    if (step < steps.Length) { if (steps[step](top)) step++; }
                };
                timer.Start();
                action();
            }
            Assert.Equal(steps.Length, step);
        }

        static Func<Form, bool> Click(string button)
        {
            return f =>
            {
                Button b = AllControls(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button && x.Visible && x.Enabled);
                if (b == null) return false;
                b.PerformClick();
                return true;
            };
        }

        static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child)) yield return grandChild;
            }
        }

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
            Call(tab, "OnOptionSelected", null, new OptionsPanel.OptionSelectedEventArgs(text));
        }

        static string LinkText(IndexedSources tab, string field)
        {
            return Field<LinkLabel>(tab, field).Text;
        }

        // Sets the editor form's location, starts the import and closes the form once the import has finished.
        static Func<Form, bool>[] ImportSteps(string location)
        {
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
                Assert.Equal(ResourceDecoding.ResourceCipher.GetString(47140), LinkText(tab, "editSourceLink"));
                Assert.Equal(ResourceDecoding.ResourceCipher.GetString(47070), LinkText(tab, "refreshContentLink"));

                Drive(() => Option(tab, LinkText(tab, "importSourceLink")), ImportSteps(url));
                ArrayList sources = model.GetIndexedSources();
                Assert.Equal(2, sources.Count);
                var source = (IndexableSourceRecord)sources[1];
                Assert.Equal(2, model.GetNumberOfDocumentsInSource(source));

                lock (pages) pages["/"] = pages["/"].Replace("zebra", "okapi");
                Field<IndexedSourcesListControl>(tab, "sourcesList").SelectRecord(source);
                Drive(() => Option(tab, LinkText(tab, "refreshContentLink")), ImportSteps(null));
                Assert.Contains("okapi", model.GetDocumentText2(model.GetDocument(url)));

                Drive(() => Option(tab, LinkText(tab, "editSourceLink")),
                    f => { Field<TextBox>(f, "locationTextBox").Text = url + "b.html"; return true; },
                    Click("Save"));
                Assert.Equal(url + "b.html", ((IndexableSourceRecord)model.GetIndexedSources()[1]).Location);

                Field<IndexedSourcesListControl>(tab, "sourcesList").SelectRecord((IndexableSourceRecord)model.GetIndexedSources()[1]);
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
            Drive(() => new VKk8eFGzviVD7BEikvG.GUIToolLauncher(null, model, new SearchLogging.CrawlErrorLog()).Start(),
                f => { Field<TextBox>(f, "locationTextBox").Text = "http://127.0.0.1:9/"; Field<TextBox>(f, "secondOptionTextBox").Text = "<!--noindex-->"; return true; },
                Click("Index"),
                f => { message = f.Text; return Click("OK")(f); },
                Click("Close"));
            Assert.Equal("Error in ignore pattern entry", message);
            Assert.Equal("", model.Configuration.IgnoreBlockBeginPattern ?? "");
            Assert.Single(model.GetIndexedSources());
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
                Assert.Equal(2, rows);
                host.Dispose();
            }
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
                list.ShowDocuments(new UnassignedDocuments());
                DataGridView grid = Field<DataGridView>(list, "documentsGrid");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal("URL", grid.Columns[0].HeaderText);
                Field<TextBox>(list, "filterTextBox").Text = "nothing-like-it";
                Call(list, "filterButton_Click", null, EventArgs.Empty);
                Assert.Equal(0, grid.Rows.Count);
                Field<TextBox>(list, "filterTextBox").Text = "bee";
                Call(list, "filterButton_Click", null, EventArgs.Empty);
                grid.Rows[0].Selected = true;
                Assert.Equal(new List<string> { url + "b.html" }, list.GetSelectedDocumentIds());
                Drive(() => Call(list, "removeButton_Click", null, EventArgs.Empty), Click("Yes"));
                Application.DoEvents();
                Assert.Null(model.GetDocument(url + "b.html"));
                Assert.Equal(0, grid.Rows.Count);
            }
            host.Dispose();
            model.Close();
        }
    }
}
