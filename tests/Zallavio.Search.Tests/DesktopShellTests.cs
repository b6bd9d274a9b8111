using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Zallavio.Search.Tests.TestSupport;
using Zallavio.SearchEngine.Web.ConfigurationEditor;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content;

namespace Zallavio.Search.Tests
{
    /// <summary>
    /// Drives the main window and single tabs through their private fields and handlers. Each test
    /// works in a fresh folder, so no test sees another's index.
    /// </summary>
    public class DesktopShellTests
    {
        static string NewDir()
        {
            return TestSupport.NewDir("zs-shell-");
        }

        // Answers the modal windows that the main window opens (the nag form, the message boxes) by clicking the named button.
        static System.Windows.Forms.Timer AnswerDialogs(string answer)
        {
            // A Windows Forms timer ticks on the window thread's message loop, and a modal
            // dialog's own loop keeps it ticking. So it can answer a dialog opened by a call that
            // has not returned yet.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || f.InvokeRequired) continue; // only this test's own dialogs
                    // Button text may carry "&" mnemonic markers, so they are dropped before
                    // comparing. A dialog with neither the named button nor an accept button is
                    // closed, so no test waits on it.
                    Button b = f.Controls.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == answer) ?? f.AcceptButton as Button;
                    if (b != null) b.PerformClick(); else f.Close();
                }
            };
            timer.Start();
            return timer;
        }

        static MainForm OpenMainForm(string answer)
        {
            var timer = AnswerDialogs(answer);
            var form = new MainForm();
            // The timer lives as long as the form, so it stops answering once the test's using
            // block ends.
            form.Disposed += delegate { timer.Dispose(); };
            return form;
        }

        static List<IContentControl> Tabs(MainForm form)
        {
            // The tabs are read from the menu's private fields by name; renaming those fields
            // breaks every test that calls Tabs.
            var menu = Field<Zallavio.SearchEngine.Web.Design.IMT2.Menu.VerticalMenuBar>(form, "verticalMenuBar1");
            return Field<IEnumerable>(menu, "listTabItems").Cast<Zallavio.SearchEngine.Web.Design.IMT2.Menu.TabLeftItem>().Select(i => i.ContentControl).ToList();
        }

        [Fact]
        public void OpeningANewFolderCreatesAnIndexAndSwitchesEveryTab()
        {
            string dir = NewDir();
            using (MainForm form = OpenMainForm("Continue"))
            {
                // The checks that follow run right after the assignment, so setting presetIndexDir
                // must open the folder and switch the tabs before it returns.
                form.presetIndexDir = dir;
                IndexModel model = Field<IndexModel>(form, "mIndexingModel");
                Assert.Equal(dir, model.Configuration.IndexDirectory);
                List<IContentControl> tabs = Tabs(form);
                // One content control per menu tab; adding or removing a tab changes this count.
                Assert.Equal(14, tabs.Count);
                Assert.All(tabs, t => Assert.Same(model, Field<IndexModel>(t, "model")));
                Assert.NotEmpty(Directory.GetFileSystemEntries(dir));
            }
        }

        [Fact]
        public void ALockedFolderShowsTheLockedPanelAndUnlocks()
        {
            string dir = NewDir();
            // A real index is created first, so the lock file is the only thing that keeps the
            // folder from opening.
            new IndexModel(dir).Close();
            File.WriteAllText(Path.Combine(dir, "write.lock"), ""); // left by a program that stopped while writing
            using (MainForm form = OpenMainForm("Continue"))
            {
                form.Show();
                form.presetIndexDir = dir;
                var locked = Field<Zallavio.SearchEngine.Web.Design.IMT2.LockedIDUserControl>(form, "mLockedIDUserControl");
                Assert.True(locked.Visible);
                Assert.Null(Field<IndexModel>(form, "mIndexingModel"));
                Call(locked, "unlockButton_Click", null, EventArgs.Empty);
                Assert.False(locked.Visible);
                Assert.Equal(dir, Field<IndexModel>(form, "mIndexingModel").Configuration.IndexDirectory);
            }
        }

        [Fact]
        public void AV2010FolderConvertsOrIsDeclinedWithThePreviousIndexKeptOpen()
        {
            string first = NewDir(), dir = NewDir();
            // A "segments" file and a "_1.cfs" file, even empty, are enough for the folder to fail
            // IsIndexFormatCurrent.
            File.WriteAllText(Path.Combine(dir, "segments"), "");
            File.WriteAllText(Path.Combine(dir, "_1.cfs"), "");
            using (MainForm form = OpenMainForm("No"))
            {
                // The first folder opens before the old-format one, so declining the conversion
                // must leave the first index open in every tab.
                form.presetIndexDir = first;
                form.presetIndexDir = dir;
                IndexModel model = Field<IndexModel>(form, "mIndexingModel");
                Assert.Equal(first, model.Configuration.IndexDirectory);
                Assert.All(Tabs(form), t => Assert.Same(model, Field<IndexModel>(t, "model")));
                Assert.False(Zallavio.SearchEngine.DataAccess.IndexConvertor.IsIndexFormatCurrent(dir));
                model.Close();
            }
            using (MainForm form = OpenMainForm("Yes"))
            {
                form.presetIndexDir = dir;
                Assert.NotNull(Field<IndexModel>(form, "mIndexingModel"));
                // The conversion keeps the old files in a "v2010" subfolder.
                Assert.True(File.Exists(Path.Combine(dir, "v2010", "segments")));
                Assert.True(Zallavio.SearchEngine.DataAccess.IndexConvertor.IsIndexFormatCurrent(dir));
            }
        }

        [Fact]
        public void ASettingChangedInTheConfigurationTabIsReadBackByANewModel()
        {
            string dir = NewDir();
            var model = new IndexModel(dir);
            var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Configuration.ConfigurationEditor();
            tab.SetModel(model);
            tab.Activate();
            Hashtable editors = Field<Hashtable>(tab, "valueEditorSet");
            IValueEditor logging = (IValueEditor)editors[typeof(Zallavio.SearchEngine.Configuration).GetProperty("Logging")];
            IValueEditor port = (IValueEditor)editors[typeof(Zallavio.SearchEngine.Configuration).GetProperty("SmtpServerPort")];
            logging.Value = true;
            TextBox portBox = Field<TextBox>(port, "valueTextBox");
            // An unparsable port makes Save show a message, answered OK, and return false. The
            // using block limits the answering timer to that call.
            portBox.Text = "not a number";
            using (AnswerDialogs("OK"))
                Assert.False((bool)Call(tab, "Save"));
            portBox.Text = "2525";
            Assert.True((bool)Call(tab, "Save"));
            // The model is closed before a new one reads the same folder, so the values come from
            // what Save wrote.
            model.Close();

            var reopened = new IndexModel(dir);
            Assert.True(reopened.Configuration.Logging);
            Assert.Equal(2525, reopened.Configuration.SmtpServerPort);
            reopened.Close();
        }

        [Fact]
        public void TheHashtableEditorAddsAndRemovesAPair()
        {
            var att = new ConfigurationPropertyAttribute("Credentials", null, "help", ConfigurationPropertyAttribute.DataType.HASHTABLE, null, "Site", "User", null);
            var editor = new HashtableValueEditor(att);
            var table = new Hashtable();
            editor.Value = table;
            int changes = 0;
            editor.Changed += delegate { changes++; };
            Field<TextBox>(editor, "keyTextBox").Text = "example.org";
            Field<TextBox>(editor, "valueTextBox").Text = "alice";
            Call(editor, "AddButton_Click", null, EventArgs.Empty);
            Assert.Equal("alice", table["example.org"]);
            ListBox keys = Field<ListBox>(editor, "keysListBox");
            keys.SelectedIndex = 0;
            Call(editor, "DeleteButton_Click", null, EventArgs.Empty);
            Assert.Empty(table);
            // One Changed event for the add and one for the delete.
            Assert.Equal(2, changes);
        }
        // Serves one page on 127.0.0.1 until disposed.
        static System.Net.HttpListener ServePage(string html, out string url)
        {
            // Port 0 lets the system pick a free port. The probe is stopped before the
            // HttpListener binds that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/";
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            ThreadPool.QueueUserWorkItem(delegate
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // GetContext throws once the listener is stopped on dispose. The exception
                        // is swallowed, and the loop ends because IsListening is then false.
                        var context = listener.GetContext();
                        // Only "/" is served; every other path gets an empty 404, so a crawl of
                        // the site finds one page.
                        byte[] body = System.Text.Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/" ? html : "");
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/" ? 200 : 404;
                        context.Response.ContentType = "text/html";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            return listener;
        }

        static void Import(IndexModel model, string url)
        {
            var done = new ManualResetEvent(false);
            // The handler is attached before Import starts, so a quick finish is not missed. The
            // wait below gives up after 60 s.
            model.ImportFinished += delegate { done.Set(); };
            var record = Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecordFactory.CreateRecord(
                Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.SourceType.WebSite, url, "", "", "");
            model.Import(record, delegate { }, delegate { });
            Assert.True(done.WaitOne(60000));
        }

        [Fact]
        public void SearchFindsAnIndexedWord()
        {
            string dir = NewDir(), url;
            var model = new IndexModel(dir);
            using (ServePage("<html><head><title>Zebra</title></head><body>quagga stripes</body></html>", out url))
                Import(model, url);
            var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Search.Search();
            tab.SetModel(model);
            tab.Activate();
            Field<TextBox>(tab, "txtQuery").Text = "quagga";
            Call(tab, "btnSearch_Click", null, EventArgs.Empty);
            var hits = (System.Data.DataTable)Field<DataGridView>(tab, "gridResults").DataSource;
            Assert.Equal(url, Assert.Single(hits.Rows.Cast<System.Data.DataRow>())["URL"]);
            model.Close();
        }

        [Fact]
        public void ACrawlLogAppearsInTheLogsListAndIsDeleted()
        {
            string dir = NewDir(), url;
            var model = new IndexModel(dir);
            // Logging is switched on before the import, so the crawl writes the log file the tab
            // lists.
            model.Configuration.Logging = true;
            using (ServePage("<html><head><title>Zebra</title></head><body>quagga stripes</body></html>", out url))
                Import(model, url);
            var tab = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Logs.LogViewer();
            tab.SetModel(model);
            tab.Activate();
            ListBox logs = Field<ListBox>(tab, "lstLogs");
            string log = Assert.Single(logs.Items.Cast<string>(), n => n.StartsWith("Crawl"));
            logs.SelectedItem = log;
            Assert.Contains(url, Field<TextBox>(tab, "txtLog").Text);
            // Deleting a log asks for confirmation, answered Yes.
            using (AnswerDialogs("Yes"))
                Call(tab, "btnDelete_Click", null, EventArgs.Empty);
            Assert.Empty(logs.Items);
            // The list item is the log's file name in the index folder.
            Assert.False(File.Exists(Path.Combine(dir, log)));
            model.Close();
        }
    }
}
