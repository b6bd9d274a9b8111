/*
 * Runs the modal editor that creates or edits an indexable source, and drives import, test and
 * save against a shared IndexModel. Start copies the model's crawl configuration into the form's
 * controls, subscribes model and form events, blocks in ShowDialog and then unsubscribes. While
 * the form is open, Save and IndexingStarted both check the ignore-block pair, write the controls
 * back into model.Configuration and build a new record from the form. Save passes that record to
 * UpdateSourceRecord and closes the form, while IndexingStarted checks URLs and starts Import. The
 * model's ImportFinished event sets the flag that IsImported reports.
 */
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
        private CrawlErrorLog log;
        private IndexModel model;
        private IndexableSourceEditorForm editorForm;
        private Form parent;
        private EditMode mode;
        private IndexableSourceRecord sourceRecord;
        /// <summary>
        /// Set only when the model raises ImportFinished while Start is running; saving alone does
        /// not set it.
        /// </summary>
        bool Finished = false;

        public EditMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public IndexableSourceRecord SourceRecord
        {
            get { return sourceRecord; }
            set { sourceRecord = value; }
        }

        public bool IsImported
        {
            get { return Finished; }
        }

        /// <summary>
        /// Overload for a new source: it chains with EditMode.New and a null record.
        /// </summary>
        public GUIToolLauncher(Form parent, IndexModel model, CrawlErrorLog log) : this(parent, model, log, EditMode.New, null)
        {

        }
        

/// <summary>
/// Edit
/// </summary>
/// <param name="parent"></param>
/// <param name="model"></param>
/// <param name="log"></param>
/// <param name="mode"></param>
/// <param name="record"></param>
        public GUIToolLauncher(Form parent, IndexModel model, CrawlErrorLog log, EditMode mode, IndexableSourceRecord record)
        {
            this.parent = parent;
            this.model = model;
            this.log = log;
            // Start uses Mode to decide whether to load SourceRecord into the form. Any mode other
            // than EditMode.New passes the record to SetSourceRecord, even when it is null.
            Mode = mode;
            SourceRecord = record;
        }

        public void Start()
        {
            editorForm = new IndexableSourceEditorForm(FormMode);
            // New mode starts from an empty editor; every other mode preloads the existing record.
            if (Mode != EditMode.New)
            {
                editorForm.SetSourceRecord(SourceRecord);
            }
            // Model events are subscribed only for the life of the dialog and are removed after
            // ShowDialog returns, so a later launcher on the same model does not receive them
            // twice.
            model.ReaderExceptionOccurred += new ReaderExceptionOccurredEventHandler(model_ReaderExceptionOccurred);
            model.ImportFinished += new EventHandler(model_ImportFinished);

            editorForm.robotsTxtCheckBox.Checked = model.Configuration.RespectsRobotsTXT;
            editorForm.loggingCheckBox.Checked = model.Configuration.Logging;
            // The checkbox means "use the last-modified date", the inverse of the configuration
            // flag. CopyControlsToConfiguration inverts it back.
            editorForm.lastModifiedCheckBox.Checked = !model.Configuration.IgnoreLastModifiedDate;
            editorForm.fileSizeCheckBox.Checked = model.Configuration.UseFileSizeToIdentifyChange;
            editorForm.ignoreBlockBeginTextBox.Text = model.Configuration.IgnoreBlockBeginPattern;
            editorForm.ignoreBlockEndTextBox.Text = model.Configuration.IgnoreBlockEndPattern;
            editorForm.crawlSubdomainsCheckBox.Checked = model.Configuration.CrawlSubdomains;
            editorForm.Save += new EventHandler(editorForm_Save);
            editorForm.AddIndexingStarted(new EventHandler(editorForm_IndexingStarted));

            editorForm.AddPauseChanged(new EventHandler(editorForm_PauseChanged));

            editorForm.AddSelectRequested(new EventHandler(editorForm_CancelImport));
            editorForm.AddTestRequested(new EventHandler(editorForm_TestRequested));
            editorForm.AddOkHandler(new EventHandler(editorForm_ShowLog));
            editorForm.ShowDialog();
            
            editorForm.Dispose();

            // Removing with a fresh delegate matches the one added above, because delegate
            // equality compares target and method.
            model.ReaderExceptionOccurred -= new ReaderExceptionOccurredEventHandler(model_ReaderExceptionOccurred);
            model.ImportFinished -= new EventHandler(model_ImportFinished);
            
            editorForm.RemovePauseChanged(new EventHandler(editorForm_PauseChanged));
            editorForm.Save -= new EventHandler(editorForm_Save);
            editorForm.RemoveIndexingStarted(new EventHandler(editorForm_IndexingStarted));
            editorForm.RemoveSelectRequested(new EventHandler(editorForm_CancelImport));
            editorForm.RemoveTestRequested(new EventHandler(editorForm_TestRequested));
            editorForm.RemoveOkHandler(new EventHandler(editorForm_ShowLog));

        }

        private void editorForm_PauseChanged(object sender, EventArgs e)
        {
            model.TogglePause();
        }

        private void editorForm_Save(object sender, EventArgs e)
        {

            // The ignore-block patterns must come as a pair. A begin pattern with an empty end, or
            // the reverse, is rejected; both empty or both filled passes.
            if ((editorForm.ignoreBlockBeginTextBox.TextLength > 0 && editorForm.ignoreBlockEndTextBox.TextLength == 0) || (editorForm.ignoreBlockBeginTextBox.TextLength == 0 && editorForm.ignoreBlockEndTextBox.TextLength > 0))
            {
                MessageBox.Show(editorForm, "If you provide one ignore block string, please provide the other as well.", "Error in ignore pattern entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The configuration is written and applied to the model before the record is
                // rebuilt and stored.
                CopyControlsToConfiguration();

                IndexableSourceRecord record = GetRecordCreated();
                // Passes the record the launcher was given, which is null when built through the
                // three-argument constructor and not set since, together with the record rebuilt
                // from the form.
                model.UpdateSourceRecord(sourceRecord, record);

                editorForm.Close();
            }
        }

        private void model_ImportFinished(object sender, EventArgs e)
        {
            Finished = true;
            editorForm.ShowIdleState();
            // The OK button, whose handler shows the log, is enabled only when the crawl log has
            // collected text (log.logText.Length > 0).
            editorForm.SetOkEnabled(log.logText.Length > 0);

        }

        private void model_ReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
        {
            // Forwards reader errors into the crawl log, whose text later decides whether OK is
            // enabled.
            log.OnReaderExceptionOccurred(sender, e);
            
        }

        private void editorForm_ShowLog(object sender, EventArgs e)
        {
            log.ShowLog(editorForm);
        }

        private void editorForm_TestRequested(object sender, EventArgs e)
        {
            // Tests the record as it is currently entered in the form, not the stored one. The
            // test dialog uses the editor as its owner and blocks until it is closed.
            new SourceTestPresenter(editorForm, model, log, GetRecordCreated()).Start();
        }

        private IndexableSourceRecord GetRecordCreated()
        {
            // The selected name is matched against SourceType without regard to case. A name that
            // matches no member makes Enum.Parse throw ArgumentException.
            SourceType sourceType = (SourceType)Enum.Parse(typeof(SourceType), editorForm.GetSelectedSourceName(), true);
            
            IndexableSourceRecord record = null;

            // Two locations skip the factory: the literal "All Locations" and
            // UnassignedDocuments.DefaultLocationName each map to their own record type. Any other
            // location is built by the factory from the form's query, unique column, result URL
            // and extension data.
            if(editorForm.GetLocation() == "All Locations")
            {
                record = new AllIndexableSourceRecords();
            }
            else if(editorForm.GetLocation() == UnassignedDocuments.DefaultLocationName)
            {
                record = new UnassignedDocuments();
            }
            else
            {
                record = IndexableSourceRecordFactory.CreateRecord(sourceType, editorForm.GetLocation(), editorForm.Query, editorForm.GetUniqueColumn(), editorForm.GetResultUrl(), editorForm.GetExtensionData());
            }

            return record;
        }

        private void editorForm_IndexingStarted(object sender, EventArgs e)
        {
            // Applies the same pair rule as Save. On failure the form returns to idle and the
            // import is not started, so the user can correct the entry.
            if ((editorForm.ignoreBlockBeginTextBox.TextLength > 0 && editorForm.ignoreBlockEndTextBox.TextLength == 0) || (editorForm.ignoreBlockBeginTextBox.TextLength == 0 && editorForm.ignoreBlockEndTextBox.TextLength > 0))
            {
                MessageBox.Show(editorForm, "If you provide one ignore block string, please provide the other as well.", "Error in ignore pattern entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
                editorForm.ShowIdleState();
                return;
            }

            CopyControlsToConfiguration();

            IndexableSourceRecord record = GetRecordCreated();
            // Copies the ID of the record being edited onto the rebuilt record. A new source keeps
            // whatever ID it was created with.
            if (sourceRecord != null)
                record.ID = sourceRecord.ID;
            // && binds tighter than ||, so this reads as: a web site whose start URL is not a
            // well-formed absolute URI, or a file system source whose virtual path is not. A start
            // URL without a scheme therefore fails.
            if (record.SourceType == SourceType.WebSite && !System.Uri.IsWellFormedUriString(((WebsiteBasedIndexableSourceRecord)record).GetWebsiteStartUrl(), UriKind.Absolute) ||
                    (record.SourceType == SourceType.FileSystem && !System.Uri.IsWellFormedUriString(((FileSystemFolderBasedSourceRecord)record).GetVirtualPath(), UriKind.Absolute)))
            {
                MessageBox.Show(editorForm, "Please enter an absolute url with http or https.", "Error in Url", MessageBoxButtons.OK, MessageBoxIcon.Error);
                editorForm.ShowIdleState();
                return;
            }
            // Progress and status text from the import are routed to the editor's
            // SetProgressStatus and SetStatusText.
            model.Import(record, new IndexModel.UpdateProgressDelegate(editorForm.SetProgressStatus), new IndexModel.MessageDelegate(editorForm.SetStatusText));
        }

        private void CopyControlsToConfiguration()
        {
            // copies control values to configuration
            model.Configuration.RespectsRobotsTXT = editorForm.robotsTxtCheckBox.Checked;
            model.Configuration.Logging = editorForm.loggingCheckBox.Checked;
            model.Configuration.CrawlSubdomains = editorForm.crawlSubdomainsCheckBox.Checked;
            // Inverts the last-modified checkbox, mirroring how Start loads it.
            model.Configuration.IgnoreLastModifiedDate = !editorForm.lastModifiedCheckBox.Checked;
            model.Configuration.UseFileSizeToIdentifyChange = editorForm.fileSizeCheckBox.Checked;
            model.Configuration.IgnoreBlockBeginPattern = editorForm.ignoreBlockBeginTextBox.Text;
            model.Configuration.IgnoreBlockEndPattern = editorForm.ignoreBlockEndTextBox.Text;

            // Save and IndexingStarted both pass the same configuration object back through
            // ApplyConfiguration, so the whole configuration is re-applied each time.
            model.ApplyConfiguration(model.Configuration);
        }

        /// <summary>
        /// Wired through AddSelectRequested, so that request from the form cancels the model's
        /// import.
        /// </summary>
        private void editorForm_CancelImport(object sender, EventArgs e)
        {
            model.CancelImport();
        }


    }
}
