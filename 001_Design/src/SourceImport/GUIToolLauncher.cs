using System;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Design.IMT2;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Index.IndexableSources;
using SearchLogging;
using SourceConfigurationEditor;
using SourceTesting;

namespace SourceImport
{
    partial class GUIToolLauncher : Wizard.OperationDialogBase
    {
        private CrawlErrorLog CollectionUI;
        private IndexModel model;
        private IndexableSourceEditorForm viewIndexFormController;
        private Form parent;
        private EditMode mode;
        private IndexableSourceRecord Record;
        bool Finished = false;

        public EditMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public IndexableSourceRecord SourceRecord
        {
            get { return Record; }
            set { Record = value; }
        }

        public bool IsImported
        {
            get { return Finished; }
        }

        public GUIToolLauncher(Form parent, IndexModel model, CrawlErrorLog CollectionUI) : this(parent, model, CollectionUI, EditMode.New, null)
        {

        }
        

/// <summary>
/// Edit
/// </summary>
/// <param name="parent"></param>
/// <param name="model"></param>
/// <param name="CollectionUI"></param>
/// <param name="choice"></param>
/// <param name="record"></param>
        public GUIToolLauncher(Form parent, IndexModel model, CrawlErrorLog CollectionUI, EditMode choice, IndexableSourceRecord record)
        {
            this.parent = parent;
            this.model = model;
            this.CollectionUI = CollectionUI;
            Mode = choice;
            SourceRecord = record;
        }

        public void Start()
        {
            viewIndexFormController = new IndexableSourceEditorForm(FormMode);
            if (Mode != EditMode.New)
            {
                viewIndexFormController.SetSourceRecord(SourceRecord);
            }
            model.ReaderExceptionOccurred += new ReaderExceptionOccurredEventHandler(model_ReaderExceptionOccurred);
            model.ImportFinished += new EventHandler(model_ImportFinished);

            viewIndexFormController.secondOptionCheckBox.Checked = model.Configuration.RespectsRobotsTXT;
            viewIndexFormController.firstOptionCheckBox.Checked = model.Configuration.Logging;
            viewIndexFormController.thirdOptionCheckBox.Checked = !model.Configuration.IgnoreLastModifiedDate;
            viewIndexFormController.fourthOptionCheckBox.Checked = model.Configuration.UseFileSizeToIdentifyChange;
            viewIndexFormController.secondOptionTextBox.Text = model.Configuration.IgnoreBlockBeginPattern;
            viewIndexFormController.optionTextBox.Text = model.Configuration.IgnoreBlockEndPattern;
            viewIndexFormController.moreOptionsCheckBox.Checked = model.Configuration.CrawlSubdomains;
            viewIndexFormController.Save += new EventHandler(viewIndexFormController_Save);
            viewIndexFormController.AddIndexingStarted(new EventHandler(viewIndexFormController_PreviewIndexableContentButton_Click));

            viewIndexFormController.AddPauseChanged(new EventHandler(viewIndexFormController_PauseChanged));

            viewIndexFormController.AddSelectRequested(new EventHandler(viewIndexFormController_CancelImport));
            viewIndexFormController.AddTestRequested(new EventHandler(viewIndexFormController_PreviewRecordButton_Click));
            viewIndexFormController.AddOkHandler(new EventHandler(viewIndexFormController_ShowLog));
            viewIndexFormController.ShowDialog();
            
            viewIndexFormController.Dispose();

            model.ReaderExceptionOccurred -= new ReaderExceptionOccurredEventHandler(model_ReaderExceptionOccurred);
            model.ImportFinished -= new EventHandler(model_ImportFinished);
            
            viewIndexFormController.RemovePauseChanged(new EventHandler(viewIndexFormController_PauseChanged));
            viewIndexFormController.Save -= new EventHandler(viewIndexFormController_Save);
            viewIndexFormController.RemoveIndexingStarted(new EventHandler(viewIndexFormController_PreviewIndexableContentButton_Click));
            viewIndexFormController.RemoveSelectRequested(new EventHandler(viewIndexFormController_CancelImport));
            viewIndexFormController.RemoveTestRequested(new EventHandler(viewIndexFormController_PreviewRecordButton_Click));
            viewIndexFormController.RemoveOkHandler(new EventHandler(viewIndexFormController_ShowLog));

        }

        private void viewIndexFormController_PauseChanged(object sender, EventArgs e)
        {
            model.TogglePause();
        }

        private void viewIndexFormController_Save(object sender, EventArgs e)
        {

            if ((viewIndexFormController.secondOptionTextBox.TextLength > 0 && viewIndexFormController.optionTextBox.TextLength == 0) || (viewIndexFormController.secondOptionTextBox.TextLength == 0 && viewIndexFormController.optionTextBox.TextLength > 0))
            {
                MessageBox.Show(viewIndexFormController, "If you provide one ignore block string, please provide the other as well.", "Error in ignore pattern entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                CopyControlsToConfiguration();

                IndexableSourceRecord record = GetRecordCreated();
                model.UpdateSourceRecord(Record, record);

                viewIndexFormController.Close();
            }
        }

        private void model_ImportFinished(object sender, EventArgs e)
        {
            Finished = true;
            viewIndexFormController.ShowIdleState();
            viewIndexFormController.SetOkEnabled(CollectionUI.logText.Length > 0);

        }

        private void model_ReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
        {
            CollectionUI.OnReaderExceptionOccurred(sender, e);
            
        }

        private void viewIndexFormController_ShowLog(object sender, EventArgs e)
        {
            CollectionUI.ShowLog(viewIndexFormController);
        }

        private void viewIndexFormController_PreviewRecordButton_Click(object sender, EventArgs e)
        {
            SourceTestPresenter d = new SourceTestPresenter(viewIndexFormController, model, CollectionUI, GetRecordCreated());
            d.Start();
        }

        private IndexableSourceRecord GetRecordCreated()
        {
            SourceType SourceType = (SourceType)Enum.Parse(typeof(SourceType), viewIndexFormController.GetSelectedSourceName(), true);
            
            IndexableSourceRecord record = null;

            if(viewIndexFormController.GetLocation() == "All Locations")
            {
                record = new AllIndexableSourceRecords();
            }
            else if(viewIndexFormController.GetLocation() == UnassignedDocuments.DefaultLocationName)
            {
                record = new UnassignedDocuments();
            }
            else
            {
                record = IndexableSourceRecordFactory.CreateRecord(SourceType, viewIndexFormController.GetLocation(), viewIndexFormController.Query, viewIndexFormController.GetUniqueColumn(), viewIndexFormController.GetResultUrl(), viewIndexFormController.GetExtensionData());
            }

            return record;
        }

        private void viewIndexFormController_PreviewIndexableContentButton_Click(object sender, EventArgs e)
        {
            if ((viewIndexFormController.secondOptionTextBox.TextLength > 0 && viewIndexFormController.optionTextBox.TextLength == 0) || (viewIndexFormController.secondOptionTextBox.TextLength == 0 && viewIndexFormController.optionTextBox.TextLength > 0))
            {
                MessageBox.Show(viewIndexFormController, "If you provide one ignore block string, please provide the other as well.", "Error in ignore pattern entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
                viewIndexFormController.ShowIdleState();
                return;
            }

            CopyControlsToConfiguration();

            IndexableSourceRecord record = GetRecordCreated();
            if (Record != null)
                record.ID = Record.ID;
            if (record.SourceType == SourceType.WebSite && !System.Uri.IsWellFormedUriString(((WebsiteBasedIndexableSourceRecord)record).GetWebsiteStartUrl(), UriKind.Absolute) ||
                    (record.SourceType == SourceType.FileSystem && !System.Uri.IsWellFormedUriString(((FileSystemFolderBasedSourceRecord)record).GetVirtualPath(), UriKind.Absolute)))
            {
                MessageBox.Show(viewIndexFormController, "Please enter an absolute url with http or https.", "Error in Url", MessageBoxButtons.OK, MessageBoxIcon.Error);
                viewIndexFormController.ShowIdleState();
                return;
            }
            model.Import(record, new IndexModel.UpdateProgressDelegate(viewIndexFormController.SetProgressStatus), new IndexModel.MessageDelegate(viewIndexFormController.SetStatusText));
        }

        private void CopyControlsToConfiguration()
        {
            // copies control values to configuration
            model.Configuration.RespectsRobotsTXT = viewIndexFormController.secondOptionCheckBox.Checked;
            model.Configuration.Logging = viewIndexFormController.firstOptionCheckBox.Checked;
            model.Configuration.CrawlSubdomains = viewIndexFormController.moreOptionsCheckBox.Checked;
            model.Configuration.IgnoreLastModifiedDate = !viewIndexFormController.thirdOptionCheckBox.Checked;
            model.Configuration.UseFileSizeToIdentifyChange = viewIndexFormController.fourthOptionCheckBox.Checked;
            model.Configuration.IgnoreBlockBeginPattern = viewIndexFormController.secondOptionTextBox.Text;
            model.Configuration.IgnoreBlockEndPattern = viewIndexFormController.optionTextBox.Text;

            model.ApplyConfiguration(model.Configuration);
        }

        private void viewIndexFormController_CancelImport(object sender, EventArgs e)
        {
            model.CancelImport();
        }


    }
}
