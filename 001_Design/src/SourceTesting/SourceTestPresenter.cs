/*
 * Runs a trial import of one source record and shows sample rows in a modal test form. Start
 * subscribes to the form's stop request and to the model's sample-columns event, launches RunTest
 * on a new thread, then blocks in ShowDialog with the parent as owner. When the model reports that
 * the sample columns are final, the handler waits for the form to appear. It then marshals
 * ShowResults onto the parent's UI thread, which binds sampleTable to the grid.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design;
using Zallavio.SearchEngine.Web.Design.IMT2;
using SearchLogging;

namespace SourceTesting
{
    internal partial class SourceTestPresenter
    {
        private Form parent;
        private IndexableSourceForm_SourceTest testForm;
        private DataSet sampleDataSet;
        private DataTable sampleTable;
        private bool testing;
        private CrawlErrorLog log;
        private IndexModel model;
        private IndexableSourceRecord record;

        public bool IsTesting
        {
            get { return testing; }
        }

        public SourceTestPresenter(Form parent, IndexModel model, CrawlErrorLog log, IndexableSourceRecord record)
        {
            this.model = model;
            this.record = record;
            this.parent = parent;
            this.log = log;
        }

        public void Start()
        {
            testing = true;
            testForm = new IndexableSourceForm_SourceTest();
            testForm.StopRequested += new EventHandler(testForm_StopRequested);
            sampleTable = new DataTable();
            model.ImportSampleDataTableColumnsFinalized += new EventHandler(model_ColumnsFinalized);
            testForm.Status = "";
            // The worker starts before ShowDialog so the test runs while the dialog pumps
            // messages. Handlers it triggers must therefore marshal back to the UI thread.
            new Thread(new ThreadStart(RunTest)).Start();
            testForm.ShowDialog(parent);
            testForm.Dispose();
            testForm.StopRequested -= new EventHandler(testForm_StopRequested);
            model.ImportSampleDataTableColumnsFinalized -= new EventHandler(model_ColumnsFinalized);
        }

        private void model_ColumnsFinalized(object sender, EventArgs e)
        {
            // Polls up to 40 times at 500 ms, at most 20 seconds, for the dialog to become
            // visible. The columns event can fire from the worker before ShowDialog has displayed
            // the form.
            for (int i = 0; i < 40 && !testForm.Visible; i++)
            {
                Thread.Sleep(500);
            }
            try
            {
                // Control.Invoke throws InvalidOperationException when the parent has no window
                // handle. That case is ignored, and no results are shown.
                parent.Invoke(new ThreadStart(ShowResults));
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void ShowMessage(string message, string title)
        {
            // When called from the worker thread, the method re-invokes itself on the form's UI
            // thread, so the MessageBox is always shown with the form as its owner.
            if (testForm.InvokeRequired)
            {
                testForm.Invoke(new ShowMessageDelegate(ShowMessage), new object[] { message, title });
                return;
            }
            MessageBox.Show(testForm, message, title);
        }

        private void testForm_StopRequested(object sender, EventArgs e)
        {
            // Clears the status line, then cancels indexing on the shared model when one is
            // present.
            testForm.Status = "";
            if (model != null)
            {
                model.CancelIndexing();
            }
        }

        private void ShowResults()
        {
            BindResults();
            testForm.DataGrid1.AutoResizeColumns();
        }

        private void BindResults()
        {
            testForm.DataGrid1.DataSource = sampleTable;
        }

        internal delegate void ParentFormDelegate(Form parent);

        private delegate void ShowMessageDelegate(string message, string title);
    }
}
