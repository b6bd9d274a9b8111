using System;
using System.Threading;
using System.Windows.Forms;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;
using SearchLogging;

namespace IndexDocumentWorkflow
{
    /// <summary>
    /// Adds one document by its URL: shows AddDocumentForm and has the model index the URL.
    /// </summary>
    internal class AddDocumentController : Wizard.OperationDialogBase
    {
        private Form parent;
        private IndexModel model;
        private CrawlErrorLog log;
        private AddDocumentForm addForm;
        private bool added;

        public bool IsAdded
        {
            get { return added; }
        }

        public AddDocumentController(Form parent, IndexModel model, CrawlErrorLog log)
        {
            this.parent = parent;
            this.model = model;
            this.log = log;
        }

        /// <summary>
        /// Blocks until the dialog closes. The handler is detached before the form is disposed.
        /// </summary>
        public void Start()
        {
            addForm = new AddDocumentForm();
            addForm.Add += new EventHandler(addForm_Add);
            addForm.ShowDialog(parent);
            addForm.Add -= new EventHandler(addForm_Add);
            addForm.Dispose();
        }

        public bool IsCompleted()
        {
            return IsAdded;
        }

        private void addForm_Add(object sender, EventArgs e)
        {
            string url = addForm.DocumentURL.Trim();
            // Runs on a pool thread, so the dialog stays responsive while the URL is read and
            // indexed.
            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                // A URL that cannot be read is reported on the form; only a readable one goes to the index.
                try
                {
                    // The Document is built only to test the URL. Its message goes back to the
                    // form on failure.
                    new Document(url, model.Configuration);
                }
                catch (Exception ex)
                {
                    addForm.AddFinished(false, ex.Message);
                    return;
                }
                model.AddDocumentFromUrl(url, delegate
                {
                    // Set before AddFinished, so IsCompleted is already true when the form hears
                    // of success.
                    added = true;
                    addForm.AddFinished(true, null);
                });
            });
        }
    }
}
