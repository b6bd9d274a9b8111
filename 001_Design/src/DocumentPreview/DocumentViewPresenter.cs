/*
 * Looks up one document in the index model by its key and shows it in a modal ShowDocumentForm.
 * Start blocks until that form closes, disposes it and then marks the presenter closed, which
 * IsCompleted reports.
 */
using System.Windows.Forms;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;

namespace DocumentPreview
{
	internal class DocumentViewPresenter : Wizard.OperationDialogBase
	{
        private IndexModel model;
        private Form parent;
        private string documentKey;
        private ShowDocumentForm showDocumentForm;
        private bool closed;

        public bool IsClosed
        {
            get { return closed; }
        }

		public DocumentViewPresenter(Form parent, IndexModel model, string documentKey)
		{
            this.model = model;
            this.parent = parent;
            this.documentKey = documentKey;
		}

        public void Start()
        {
            Document document = model.GetDocument(documentKey);
            showDocumentForm = new ShowDocumentForm(document, model);
            showDocumentForm.ShowDialog();
            showDocumentForm.Dispose();
            // Set only after the modal dialog returns, so IsCompleted stays false for as long as
            // the document is on screen.
            closed = true;
        }

        public bool IsCompleted() { return IsClosed; }
    }
}
