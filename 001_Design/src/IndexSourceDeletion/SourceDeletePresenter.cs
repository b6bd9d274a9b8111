/*
 * Shows a modal delete form for one indexable source record. When that form raises Delete, the
 * presenter asks the index model to remove the source and sends progress and messages back into
 * the form. Start subscribes the handler before ShowDialog and removes it after the form is
 * disposed. IsCompleted reports whether Delete fired at least once.
 */
using System;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources;
using SearchLogging;

namespace IndexSourceDeletion
{
	internal class SourceDeletePresenter : Wizard.OperationDialogBase
	{
        private CrawlErrorLog log;
        private IndexModel model;
        private DeleteSourceForm deleteForm;
        private Form parent;
        private IndexableSourceRecord record;
        private bool deleted;

        public IndexableSourceRecord SourceRecord
        {
            get { return record; }
            set { record = value; }
        }

        public bool IsDeleted
        {
            get { return deleted; }
        }

		public SourceDeletePresenter(Form parent, IndexModel model, CrawlErrorLog log, IndexableSourceRecord record)
		{
            this.model = model;
            this.parent = parent;
            this.log = log;
            SourceRecord = record;
		}

        public void Start()
        {
            // The display name is the source type's name, left out when the type is the enum
            // default, followed by the record's ToString. A name of 75 characters is then cut to
            // its first 60.
            string sourceName = (SourceRecord.SourceType != default(SourceType) ? SourceRecord.SourceType.ToString() + "" : "") + SourceRecord.ToString();
            if (sourceName.Length > 60)
            {
                sourceName = sourceName.Substring(0, 60) + "";
            }
            deleteForm = new DeleteSourceForm(sourceName);
            deleteForm.Delete += new EventHandler(deleteForm_Delete);
            deleteForm.ShowDialog();
            deleteForm.Dispose();
            deleteForm.Delete -= new EventHandler(deleteForm_Delete);
        }

        public bool IsCompleted() { return IsDeleted; }

        private void deleteForm_Delete(object sender, EventArgs e)
        {
            // Set before DeleteSource is called, so IsDeleted reflects that a deletion was
            // requested.
            deleted = true;
            // Both delegates point at deleteForm.UpdateDelete, so progress and messages from the
            // model land on the form that is still open.
            model.DeleteSource(SourceRecord, new IndexModel.UpdateProgressDelegate(deleteForm.UpdateDelete), new IndexModel.MessageDelegate(deleteForm.UpdateDelete));
        }
	}
}
