/*
 * Edits the settings of one indexable source (type, location, query, unique column, result URL and
 * extension data) and lets the user test it, start indexing, pause or resume, select, accept or
 * save. The form does none of that work itself: it raises events that callers attach through the
 * Add/Remove method pairs or the public Save event. Those handlers report back through setters
 * that marshal onto the UI thread. The selected source type drives the form: the SourceType
 * attributes supply labels, defaults, enabled fields and help texts, and CanTest and CanIndex
 * recompute the button states on every text change. ShowIndexingState locks the controls and
 * blocks closing until ShowIdleState is called, and the edit mode chosen at construction fixes
 * which buttons appear.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;
using Zallavio.SearchEngine.Web.Design;
using ResourceDecoding;
using StartupHelpers;
using SourceImport;

namespace SourceConfigurationEditor
{
    internal class IndexableSourceEditorForm : Form
    {
        /// <summary>
        /// Raised with null EventArgs when the index button starts a run. Handlers attach only
        /// through AddIndexingStarted and RemoveIndexingStarted.
        /// </summary>
        private event EventHandler indexingStarted;

        private event EventHandler selectRequested;

        /// <summary>
        /// Raised on every pause and resume toggle. Handlers read no state from the arguments, so
        /// they must track the toggle themselves.
        /// </summary>
        private event EventHandler pauseChanged;

        private event EventHandler testRequested;

        /// <summary>
        /// Unlike the other events, this one is public, and only the save button, shown in Edit
        /// mode, raises it.
        /// </summary>
        public event EventHandler Save;

        private event EventHandler okClicked;

        /// <summary>
        /// Written into the result URL box whenever the chosen source type defines a result URL
        /// label, and cleared otherwise.
        /// </summary>
        private string defaultResultUrl;

        private string sourceTypeHelpText;

        /// <summary>
        /// Null is allowed. CanTest and CanIndex only type-test it, and SetSourceRecord skips
        /// loading fields when it is null.
        /// </summary>
        private IndexableSourceRecord sourceRecord;

        private SourceEditorSettings.EditMode editMode;

        /// <summary>
        /// Opaque option data for the current source type. Every type change resets it to an empty
        /// string, and the More Options dialog replaces it.
        /// </summary>
        private string extensionData;

        /// <summary>
        /// Meaningful only while indexing is true. Together the two flags pick one of three actions
        /// for the index button.
        /// </summary>
        private bool paused;

        private bool indexing;

        private IContainer components;

        private GroupBox sourceGroupBox;

        private Panel fieldsPanel;

        private Button okButton;

        private Button moreOptionsButton;

        private TextBox uniqueColumnTextBox;

        private Button indexButton;

        private Button testButton;

        private TextBox resultUrlTextBox;

        private TextBox queryTextBox;

        private TextBox locationTextBox;

        private ComboBox sourceTypeComboBox;

        private Button selectButton;

        private Panel labelsPanel;

        private HelpPopUp resultUrlHelp;

        private HelpPopUp uniqueColumnHelp;

        private HelpPopUp queryHelp;

        private HelpPopUp locationHelp;

        private HelpPopUp sourceTypeHelp;

        private Label uniqueColumnLabel;

        private Label resultUrlLabel;

        private Label queryLabel;

        private Label locationLabel;

        private Label sourceTypeLabel;

        private Button closeButton;

        private PictureBox helpPictureBox;

        private Label instructionsLabel;

        private Button saveButton;

        private Label statusLabel;

        private Button browseButton;

        private FolderBrowserDialog folderBrowserDialog;

        private GroupBox optionsGroupBox;

        internal CheckBox loggingCheckBox;

        internal Label optionLabel;

        internal CheckBox robotsTxtCheckBox;

        internal TextBox ignoreBlockEndTextBox;

        internal Label optionTextLabel;

        internal TextBox ignoreBlockBeginTextBox;

        internal Label secondOptionTextLabel;

        internal CheckBox lastModifiedCheckBox;

        internal CheckBox fileSizeCheckBox;

        private HelpPopUp thirdOptionHelp;

        private HelpPopUp fourthOptionHelp;

        internal CheckBox crawlSubdomainsCheckBox;

        public void AddIndexingStarted(EventHandler handler)
        {
            this.indexingStarted += handler;
        }

        public void RemoveIndexingStarted(EventHandler handler)
        {
            this.indexingStarted -= handler;
        }

        public void AddSelectRequested(EventHandler handler)
        {
            this.selectRequested += handler;
        }

        public void RemoveSelectRequested(EventHandler handler)
        {
            this.selectRequested -= handler;
        }

        public void AddPauseChanged(EventHandler handler)
        {
            this.pauseChanged += handler;
        }

        public void RemovePauseChanged(EventHandler handler)
        {
            this.pauseChanged -= handler;
        }

        public void AddTestRequested(EventHandler handler)
        {
            this.testRequested += handler;
        }

        public void RemoveTestRequested(EventHandler handler)
        {
            this.testRequested -= handler;
        }

        public void AddOkHandler(EventHandler handler)
        {
            this.okClicked += handler;
        }

        public void RemoveOkHandler(EventHandler handler)
        {
            this.okClicked -= handler;
        }

        public IndexableSourceRecord GetSourceRecord()
        {
            return this.sourceRecord;
        }

        /// <summary>
        /// The type is selected first because changing the selection fires SelectedIndexChanged.
        /// That handler overwrites the location and result URL with defaults and clears the
        /// extension data, so the record's values must be written afterwards.
        /// </summary>
        public void SetSourceRecord(IndexableSourceRecord record)
        {
            this.sourceRecord = record;
            if (this.sourceRecord != null)
            {
                this.SetSelectedSourceName(this.GetSourceRecord().SourceType.ToString());
                this.Query = this.GetSourceRecord().Query;
                this.SetResultUrl(this.GetSourceRecord().ResultURL);
                this.SetLocation(this.GetSourceRecord().Location);
                this.SetUniqueColumn(this.GetSourceRecord().UniqueColumn);
                this.SetExtensionData(this.GetSourceRecord().ExtensionData);
            }
        }

        /// <summary>
        /// Decides whether the test button is enabled, based on the record kind, the selected type
        /// and which text boxes are filled in.
        /// </summary>
        private bool CanTest()
        {
            // A record of this kind can never be tested, whatever the fields contain.
            if (this.GetSourceRecord() is UnassignedDocuments)
            {
                return false;
            }
            string selected = this.sourceTypeComboBox.SelectedItem.ToString();
            if (selected == Enum.GetName(typeof(SourceType), SourceType.SqlServer) || selected == Enum.GetName(typeof(SourceType), SourceType.OleDb) || selected == Enum.GetName(typeof(SourceType), SourceType.Odbc))
            {
                // For example, SqlServer with query "q" and location "l" gives true, while an
                // empty query gives false.
                return this.queryTextBox.Text.Length > 0 && this.locationTextBox.Text.Length > 0;
            }
            if (selected == Enum.GetName(typeof(SourceType), SourceType.Custom))
            {
                return this.queryTextBox.Text.Length > 0 && this.locationTextBox.Text.Length > 0;
            }
            if (selected == Enum.GetName(typeof(SourceType), SourceType.WebSite))
            {
                // Website sources need a location longer than the text ResourceCipher.Decode
                // returns for this key, not merely a non-empty one.
                return this.locationTextBox.Text.Length > ResourceCipher.Decode(unchecked(267177718 + 411634817) ^ 678774387).Length;
            }
            // FileSystem needs both fields filled in, and any type not checked above yields false.
            return selected == Enum.GetName(typeof(SourceType), SourceType.FileSystem) && this.queryTextBox.Text.Length > 0 && this.locationTextBox.Text.Length > 0;
        }

        private bool CanIndex()
        {
            // These two record kinds can always be indexed, with no field checks.
            if (this.GetSourceRecord() is UnassignedDocuments || this.GetSourceRecord() is AllIndexableSourceRecords)
            {
                return true;
            }
            string selected = this.sourceTypeComboBox.SelectedItem.ToString();
            if (selected == Enum.GetName(typeof(SourceType), SourceType.SqlServer) || selected == Enum.GetName(typeof(SourceType), SourceType.OleDb) || selected == Enum.GetName(typeof(SourceType), SourceType.Odbc))
            {
                // Database sources also need a unique column. For example, a SqlServer source with
                // a query and a location but an empty unique column can be tested but not indexed.
                return this.CanTest() && this.uniqueColumnTextBox.Text.Length > 0;
            }
            return this.CanTest();
        }

        public IndexableSourceEditorForm() : this(SourceEditorSettings.EditMode.Add)
        {
            StartupInitializer.Initialize();
        }

        public IndexableSourceEditorForm(SourceEditorSettings.EditMode mode)
        {
            StartupInitializer.Initialize();
            // These fields are set before PopulateSourceTypes runs, because the
            // SelectedIndexChanged handler it triggers reads defaultResultUrl.
            this.defaultResultUrl = ResourceCipher.Decode(-1156992718 ^ -1157026780);
            this.sourceTypeHelpText = ResourceCipher.Decode(~1431509607 ^ -1431537606);
            this.extensionData = "";
            this.InitializeComponent();
            // Assigned before PopulateSourceTypes so that UpdateFieldStates, called from the
            // selection handler, already sees View mode and keeps More Options disabled.
            this.editMode = mode;
            this.PopulateSourceTypes();
            // Both calls parse the selected item, so they need the selection that
            // PopulateSourceTypes has just made.
            this.UpdateHelpTexts();
            this.ShowIdleState();
            // View mode makes every field read-only and blocks type changes and option editing,
            // then returns early with its own title texts.
            if (mode == SourceEditorSettings.EditMode.View)
            {
                this.sourceTypeComboBox.Enabled = false;
                this.locationTextBox.ReadOnly = true;
                this.queryTextBox.ReadOnly = true;
                this.uniqueColumnTextBox.ReadOnly = true;
                this.resultUrlTextBox.ReadOnly = true;
                this.moreOptionsButton.Enabled = false;
                this.Text = ResourceCipher.Decode(428415588 ^ 1499578069 ^ 1088961395);
                this.sourceGroupBox.Text = ResourceCipher.Decode(-759519694 ^ -759547434);
                this.instructionsLabel.Text = ResourceCipher.Decode(1045202911 ^ 1045178363);
                return;
            }
            // Edit mode replaces the index, select and OK buttons with the save button and locks
            // the source type.
            if (mode == SourceEditorSettings.EditMode.Edit)
            {
                this.Text = ResourceCipher.Decode(962408106 ^ 962431732);
                this.sourceGroupBox.Text = ResourceCipher.Decode(unchecked(-723419536 + 186372435) ^ -537007265);
                this.instructionsLabel.Text = ResourceCipher.Decode(759531618 ^ 759508142);
                this.indexButton.Visible = false;
                this.selectButton.Visible = false;
                this.okButton.Visible = false;
                this.saveButton.Visible = true;
                this.selectButton.Text = ResourceCipher.Decode(901669630 ^ -1050419603 ^ -186801179);
                this.sourceTypeComboBox.Enabled = false;
            }
        }

        private void UpdateHelpTexts()
        {
            // The combo items come from Enum.GetNames, so parsing the selected text back to
            // SourceType succeeds for every listed entry.
            IndexableSourceFieldHelpAttribute help = IndexableSourceFieldHelpAttribute.GetAttribute((SourceType)Enum.Parse(typeof(SourceType), this.sourceTypeComboBox.SelectedItem.ToString()));
            this.locationHelp.HelpText = help.LocationHelp;
            this.queryHelp.HelpText = help.QueryHelp;
            this.uniqueColumnHelp.HelpText = help.UniqueHelp;
            this.resultUrlHelp.HelpText = help.ResultURLHelp;
            this.sourceTypeHelp.HelpText = this.sourceTypeHelpText;
        }

        internal void PopulateSourceTypes()
        {
            // Clear drops the designer's placeholder items, so only enum names remain listed.
            this.sourceTypeComboBox.Items.Clear();
            foreach (string name in Enum.GetNames(typeof(SourceType)))
            {
                bool persisted = true;
                try
                {
                    // If reading the attribute throws, persisted stays true and the type is still
                    // listed.
                    persisted = IndexableSourceRecordPersistenceAttribute.GetAttribute((SourceType)Enum.Parse(typeof(SourceType), name)).IsPersisted;
                }
                catch (Exception)
                {
                }
                if (persisted)
                {
                    this.sourceTypeComboBox.Items.Add(name);
                }
            }
            // After Clear the index is -1, so setting 0 fires SelectedIndexChanged and loads the
            // first type's labels and defaults. With no names added, this assignment throws.
            this.sourceTypeComboBox.SelectedIndex = 0;
        }

        public void SetOkEnabled(bool enabled)
        {
            // When called from a worker thread, the call is re-posted through Invoke, which waits
            // for the UI thread to run it.
            if (base.InvokeRequired)
            {
                base.Invoke(new IndexableSourceEditorForm.SetOkEnabledDelegate(this.SetOkEnabled), new object[] { enabled });
                return;
            }
            this.okButton.Enabled = enabled;
        }

        public string GetSelectedSourceName()
        {
            return this.sourceTypeComboBox.SelectedItem.ToString();
        }

        public void SetSelectedSourceName(string name)
        {
            // A name that is not listed is ignored, and the current type and its defaults stay in
            // place.
            if (this.sourceTypeComboBox.Items.Contains(name))
                this.sourceTypeComboBox.SelectedItem = name;
        }

        public string GetLocation()
        {
            return this.locationTextBox.Text;
        }

        public void SetLocation(string location)
        {
            this.locationTextBox.Text = location;
        }

        public string Query
        {
            get
            {
                return this.queryTextBox.Text;
            }
            set
            {
                this.queryTextBox.Text = value;
            }
        }

        public string GetUniqueColumn()
        {
            return this.uniqueColumnTextBox.Text;
        }

        public void SetUniqueColumn(string column)
        {
            this.uniqueColumnTextBox.Text = column;
        }

        public string GetResultUrl()
        {
            return this.resultUrlTextBox.Text;
        }

        public void SetResultUrl(string url)
        {
            this.resultUrlTextBox.Text = url;
        }

        internal string GetExtensionData()
        {
            return this.extensionData;
        }

        internal void SetExtensionData(string data)
        {
            this.extensionData = data;
        }

        private void sourceTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each type change reloads the labels from the type's field attribute. Null texts
            // become empty labels, and the matching inputs are disabled in UpdateFieldStates.
            SourceType type = (SourceType)Enum.Parse(typeof(SourceType), this.sourceTypeComboBox.SelectedItem.ToString());
            IndexableSourceFieldsAttribute fields = IndexableSourceFieldsAttribute.GetAttribute(type);
            this.locationLabel.Text = fields.LocationText != null ? fields.LocationText : "";
            this.locationTextBox.Text = fields.LocationDefaultValue == null ? "" : fields.LocationDefaultValue;
            this.queryLabel.Text = fields.QueryText != null ? fields.QueryText : "";
            this.uniqueColumnLabel.Text = fields.UniqueText != null ? fields.UniqueText : "";
            this.resultUrlLabel.Text = fields.ResultURLText != null ? fields.ResultURLText : "";
            // Keyed on the label text: a type with no result URL label gets an empty box instead
            // of the default URL.
            this.resultUrlTextBox.Text = fields.ResultURLText != null ? this.defaultResultUrl : "";
            this.UpdateFieldStates(type, fields);
            // Extension data belongs to the previous type's options, so it is discarded here.
            this.SetExtensionData("");
            this.UpdateButtonStates();
            this.UpdateHelpTexts();
        }

        /// <summary>
        /// Each input is enabled only when its attribute text is non-null. The location box follows
        /// the location label, and folder browsing is offered only for FileSystem.
        /// </summary>
        private void UpdateFieldStates(SourceType type, IndexableSourceFieldsAttribute fields)
        {
            this.locationLabel.Enabled = fields.LocationText != null;
            this.queryTextBox.Enabled = fields.QueryText != null;
            this.locationTextBox.Enabled = this.locationLabel.Enabled;
            this.uniqueColumnTextBox.Enabled = fields.UniqueText != null;
            this.resultUrlTextBox.Enabled = fields.ResultURLText != null;
            this.moreOptionsButton.Enabled = fields.MoreOptions && this.editMode != SourceEditorSettings.EditMode.View;
            this.browseButton.Enabled = type == SourceType.FileSystem;
        }

        private void indexButton_Click(object sender, EventArgs e)
        {
            // First click starts a run, the next pauses it, and the next resumes it, driven by the
            // indexing and paused flags.
            if (!this.indexing)
            {
                // For FileSystem sources, every occurrence of one decoded string in the query is
                // replaced with another before indexing starts.
                if (SourceType.FileSystem == (SourceType)Enum.Parse(typeof(SourceType), this.sourceTypeComboBox.SelectedItem.ToString()))
                {
                    this.queryTextBox.Text = this.queryTextBox.Text.Replace(ResourceCipher.Decode(-981780981 >> 5 ^ -30674652), ResourceCipher.Decode(-1984322047 << 1 ^ 326363692));
                }
                // ShowIndexingState disables the index and select buttons. Both are then
                // re-enabled so the index button can act as a pause toggle and selection stays
                // possible during the run.
                this.ShowIndexingState();
                this.selectButton.Enabled = true;
                this.indexButton.Text = ResourceCipher.Decode(unchecked(-723419536 + 186372435) ^ -537007621);
                this.indexButton.Enabled = true;
                this.paused = false;
                if (this.indexingStarted != null)
                {
                    this.indexingStarted(this, null);
                }
            }
            else if (this.indexing && !this.paused)
            {
                this.paused = true;
                this.indexButton.Text = ResourceCipher.Decode(496460201 ^ 496486383);
                if (this.pauseChanged != null)
                {
                    this.pauseChanged(this, null);
                }
            }
            else if (this.indexing && this.paused)
            {
                this.paused = false;
                this.indexButton.Text = ResourceCipher.Decode(1034379259 ^ 1034418627);
                if (this.pauseChanged != null)
                {
                    this.pauseChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Safe to call from a worker thread, because it marshals onto the label's thread with
        /// Invoke.
        /// </summary>
        public void SetProgressStatus(int count, int total, string message)
        {
            if (this.statusLabel.InvokeRequired)
            {
                this.statusLabel.Invoke(new IndexableSourceEditorForm.StatusUpdateDelegate(this.UpdateProgressStatus), new object[] { count, total, message });
                return;
            }
            this.UpdateProgressStatus(count, total, message);
        }

        public void SetStatusText(string text)
        {
            if (this.statusLabel.InvokeRequired)
            {
                this.statusLabel.Invoke(new IndexableSourceEditorForm.SetStatusTextDelegate(this.UpdateStatusText), new object[] { text });
                return;
            }
            this.UpdateStatusText(text);
        }

        /// <summary>
        /// Builds the status text from the progress numbers. For example, count 5 with total -1
        /// gives "5" plus a separator and the message; count 5 with total 20 gives "5", separator,
        /// "20", separator, message; count 0 gives a fixed text; a negative count clears the label.
        /// </summary>
        private void UpdateProgressStatus(int count, int total, string message)
        {
            string status;
            if (count > 0 && total == -1)
            {
                status = count.ToString() + ResourceCipher.Decode(unchecked(866975261 + -1664439365) ^ -797503602) + message;
            }
            else if (count > 0)
            {
                status = count.ToString() + ResourceCipher.Decode(~-1269678315 ^ 1269655140) + total.ToString() + ResourceCipher.Decode(2086108909 ^ 2086131825) + message;
            }
            else if (count == 0)
            {
                status = ResourceCipher.Decode(-1366406323 ^ -1366364773);
            }
            else
            {
                status = "";
            }
            // Assigning only when the text differs leaves the label untouched on repeated
            // identical reports.
            if (this.statusLabel.Text != status)
            {
                this.statusLabel.Text = status;
            }
        }

        private void UpdateStatusText(string text)
        {
            this.statusLabel.Text = text;
        }

        /// <summary>
        /// Handlers call this after a run ends. It clears the indexing flag, re-enables closing,
        /// and restores field states that ShowIndexingState turned off.
        /// </summary>
        public void ShowIdleState()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new IndexableSourceEditorForm.RefreshDelegate(this.ShowIdleState));
                return;
            }
            this.indexing = false;
            // Index and test are enabled here without consulting CanTest or CanIndex. The next
            // text change reapplies those checks through UpdateButtonStates.
            this.indexButton.Enabled = true;
            this.indexButton.Text = ResourceCipher.Decode(-103933405 ^ -103891711);
            this.testButton.Enabled = true;
            this.closeButton.Enabled = true;
            this.selectButton.Enabled = false;
            SourceType type = (SourceType)Enum.Parse(typeof(SourceType), this.sourceTypeComboBox.SelectedItem.ToString());
            IndexableSourceFieldsAttribute fields = IndexableSourceFieldsAttribute.GetAttribute(type);
            this.moreOptionsButton.Enabled = fields.MoreOptions && !(this.editMode == SourceEditorSettings.EditMode.View);
            this.UpdateFieldStates(type, fields);
            this.optionsGroupBox.Enabled = true;
        }

        /// <summary>
        /// While indexing, the close button is disabled, and FormClosing uses that state to refuse
        /// closing.
        /// </summary>
        private void ShowIndexingState()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new IndexableSourceEditorForm.RefreshDelegate(this.ShowIndexingState));
                return;
            }
            this.indexing = true;
            this.indexButton.Enabled = false;
            this.indexButton.Text = ResourceCipher.Decode(496460201 ^ 496486027);
            this.testButton.Enabled = false;
            this.closeButton.Enabled = false;
            this.selectButton.Enabled = false;
            this.locationTextBox.Enabled = false;
            this.moreOptionsButton.Enabled = false;
            this.okButton.Enabled = false;
            this.optionsGroupBox.Enabled = false;
        }

        /// <summary>
        /// The single place that applies CanTest and CanIndex. It runs on every type change, on
        /// edits to the location, query and unique-column boxes, and on Load.
        /// </summary>
        private void UpdateButtonStates()
        {
            this.testButton.Enabled = this.CanTest();
            this.indexButton.Enabled = this.CanIndex();
        }

        private void locationTextBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdateButtonStates();
        }

        private void queryTextBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdateButtonStates();
        }

        private void uniqueColumnTextBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdateButtonStates();
        }

        private void moreOptionsButton_Click(object sender, EventArgs e)
        {
            // A temporary record is built from the current field values, so the dialog sees the
            // options as they stand. The form's own sourceRecord is not changed.
            IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord((SourceType)Enum.Parse(typeof(SourceType), this.GetSelectedSourceName()), this.GetLocation(), this.Query, this.GetUniqueColumn(), this.GetResultUrl(), this.GetExtensionData());
            MoreOptionsForm optionsForm = new MoreOptionsForm(record.GetExtensionData());
            optionsForm.ShowDialog(this);
            // Whatever the dialog holds when it closes is written back, whichever way the user
            // closed it.
            record.SetExtensionData(optionsForm.GetValueEditorSet());
            this.SetExtensionData(record.ExtensionData);
            optionsForm.Dispose();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void IndexableSourceEditorForm_Load(object sender, EventArgs e)
        {
            // Recomputes the button states once values set before showing, such as through
            // SetSourceRecord, are in place.
            this.sourceTypeComboBox.Focus();
            this.UpdateButtonStates();
        }

        private void selectButton_Click(object sender, EventArgs e)
        {
            if (this.selectRequested != null)
            {
                this.selectRequested(this, e);
            }
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            if (this.testRequested != null)
            {
                this.testRequested(this, e);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (this.okClicked != null)
            {
                this.okClicked(this, e);
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (this.Save != null)
            {
                this.Save(this, e);
            }
        }

        private void IndexableSourceEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close button is disabled only by ShowIndexingState, so this cancels every close
            // attempt, including the title-bar close, while indexing runs.
            if (!this.closeButton.Enabled)
            {
                e.Cancel = true;
                MessageBox.Show(this, ResourceCipher.Decode(970003381 << 6 ^ 1950632562));
            }
        }

        /// <summary>
        /// Only an OK result changes the location. Setting the text fires
        /// locationTextBox_TextChanged, which updates the buttons.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.locationTextBox.Text = this.folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Releases the designer container's components before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, lays out and wires the controls. The four combo items added here are replaced
        /// by PopulateSourceTypes, and the selection handler is attached here without setting an
        /// index, so it first fires from PopulateSourceTypes.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IndexableSourceEditorForm));
            this.sourceGroupBox = new GroupBox();
            this.fieldsPanel = new Panel();
            this.browseButton = new Button();
            this.statusLabel = new Label();
            this.okButton = new Button();
            this.moreOptionsButton = new Button();
            this.uniqueColumnTextBox = new TextBox();
            this.indexButton = new Button();
            this.testButton = new Button();
            this.resultUrlTextBox = new TextBox();
            this.queryTextBox = new TextBox();
            this.locationTextBox = new TextBox();
            this.sourceTypeComboBox = new ComboBox();
            this.selectButton = new Button();
            this.labelsPanel = new Panel();
            this.resultUrlHelp = new HelpPopUp();
            this.uniqueColumnHelp = new HelpPopUp();
            this.queryHelp = new HelpPopUp();
            this.locationHelp = new HelpPopUp();
            this.sourceTypeHelp = new HelpPopUp();
            this.uniqueColumnLabel = new Label();
            this.resultUrlLabel = new Label();
            this.queryLabel = new Label();
            this.locationLabel = new Label();
            this.sourceTypeLabel = new Label();
            this.closeButton = new Button();
            this.instructionsLabel = new Label();
            this.helpPictureBox = new PictureBox();
            this.saveButton = new Button();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.loggingCheckBox = new CheckBox();
            this.optionsGroupBox = new GroupBox();
            this.crawlSubdomainsCheckBox = new CheckBox();
            this.thirdOptionHelp = new HelpPopUp();
            this.fourthOptionHelp = new HelpPopUp();
            this.fileSizeCheckBox = new CheckBox();
            this.optionLabel = new Label();
            this.robotsTxtCheckBox = new CheckBox();
            this.ignoreBlockEndTextBox = new TextBox();
            this.optionTextLabel = new Label();
            this.ignoreBlockBeginTextBox = new TextBox();
            this.secondOptionTextLabel = new Label();
            this.lastModifiedCheckBox = new CheckBox();
            this.sourceGroupBox.SuspendLayout();
            this.fieldsPanel.SuspendLayout();
            this.labelsPanel.SuspendLayout();
            ((ISupportInitialize)this.helpPictureBox).BeginInit();
            this.optionsGroupBox.SuspendLayout();
            base.SuspendLayout();
            this.sourceGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.sourceGroupBox.Controls.Add(this.fieldsPanel);
            this.sourceGroupBox.Controls.Add(this.labelsPanel);
            this.sourceGroupBox.Font = new Font(ResourceCipher.Decode(-1868782712 ^ -1868787116), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.sourceGroupBox.Location = new Point(12, 12);
            this.sourceGroupBox.Name = ResourceCipher.Decode(1100667657 ^ 1100676057);
            this.sourceGroupBox.Size = new Size(761, 300);
            this.sourceGroupBox.TabIndex = 0;
            this.sourceGroupBox.TabStop = false;
            this.sourceGroupBox.Text = ResourceCipher.Decode(460711868 ^ 460668968);
            this.fieldsPanel.Controls.Add(this.browseButton);
            this.fieldsPanel.Controls.Add(this.statusLabel);
            this.fieldsPanel.Controls.Add(this.okButton);
            this.fieldsPanel.Controls.Add(this.moreOptionsButton);
            this.fieldsPanel.Controls.Add(this.uniqueColumnTextBox);
            this.fieldsPanel.Controls.Add(this.indexButton);
            this.fieldsPanel.Controls.Add(this.testButton);
            this.fieldsPanel.Controls.Add(this.resultUrlTextBox);
            this.fieldsPanel.Controls.Add(this.queryTextBox);
            this.fieldsPanel.Controls.Add(this.locationTextBox);
            this.fieldsPanel.Controls.Add(this.sourceTypeComboBox);
            this.fieldsPanel.Controls.Add(this.selectButton);
            this.fieldsPanel.Dock = DockStyle.Fill;
            this.fieldsPanel.Font = new Font(ResourceCipher.Decode(1101397572 ^ 1101385624), 8.25f);
            this.fieldsPanel.Location = new Point(160, 18);
            this.fieldsPanel.Name = ResourceCipher.Decode(2039415283 ^ 2039428143);
            this.fieldsPanel.Size = new Size(598, 279);
            this.fieldsPanel.TabIndex = 1;
            this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.browseButton.Enabled = false;
            this.browseButton.Location = new Point(498, 36);
            this.browseButton.Name = ResourceCipher.Decode(-2004408413 ^ -2004385677);
            this.browseButton.Size = new Size(74, 23);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = ResourceCipher.Decode(~-1739327451 ^ 1739335056);
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            this.statusLabel.Location = new Point(3, 232);
            this.statusLabel.Name = ResourceCipher.Decode(-596592149 ^ -596632049);
            this.statusLabel.Size = new Size(590, 42);
            this.statusLabel.TabIndex = 12;
            this.okButton.Enabled = false;
            this.okButton.Location = new Point(265, 203);
            this.okButton.Name = ResourceCipher.Decode(-1984322047 << 1 ^ 326362130);
            this.okButton.Size = new Size(100, 23);
            this.okButton.TabIndex = 10;
            this.okButton.Text = ResourceCipher.Decode(873174674 ^ 873152186);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.moreOptionsButton.Enabled = false;
            this.moreOptionsButton.FlatStyle = FlatStyle.System;
            this.moreOptionsButton.Location = new Point(0, 174);
            this.moreOptionsButton.Name = ResourceCipher.Decode(1369597659 ^ 1369624215);
            this.moreOptionsButton.Size = new Size(96, 23);
            this.moreOptionsButton.TabIndex = 6;
            this.moreOptionsButton.Text = ResourceCipher.Decode(1926344795 ^ 1926305841);
            this.moreOptionsButton.Click += new EventHandler(this.moreOptionsButton_Click);
            this.uniqueColumnTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.uniqueColumnTextBox.Location = new Point(0, 111);
            this.uniqueColumnTextBox.Name = ResourceCipher.Decode(-324418508 << 3 ^ 1699645736);
            this.uniqueColumnTextBox.Size = new Size(593, 22);
            this.uniqueColumnTextBox.TabIndex = 4;
            this.uniqueColumnTextBox.TextChanged += new EventHandler(this.uniqueColumnTextBox_TextChanged);
            this.indexButton.FlatStyle = FlatStyle.System;
            this.indexButton.Location = new Point(101, 203);
            this.indexButton.Name = ResourceCipher.Decode(1582589318 >> 4 ^ 98955006);
            this.indexButton.Size = new Size(75, 23);
            this.indexButton.TabIndex = 8;
            this.indexButton.Text = ResourceCipher.Decode(-1410353715 ^ -1410395409);
            this.indexButton.Click += new EventHandler(this.indexButton_Click);
            this.testButton.FlatStyle = FlatStyle.System;
            this.testButton.Location = new Point(0, 203);
            this.testButton.Name = ResourceCipher.Decode(~428798414 ^ -428759413);
            this.testButton.Size = new Size(96, 23);
            this.testButton.TabIndex = 7;
            this.testButton.Text = ResourceCipher.Decode(-1960607250 ^ -1960629968);
            this.testButton.Click += new EventHandler(this.testButton_Click);
            this.resultUrlTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.resultUrlTextBox.Location = new Point(0, 148);
            this.resultUrlTextBox.Name = ResourceCipher.Decode(unchecked(1580671424 - 278745436) ^ 1301903516);
            this.resultUrlTextBox.Size = new Size(593, 22);
            this.resultUrlTextBox.TabIndex = 5;
            this.resultUrlTextBox.Text = ResourceCipher.Decode(808559337 ^ 808534015);
            this.queryTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.queryTextBox.Location = new Point(0, 74);
            this.queryTextBox.Name = ResourceCipher.Decode(-1868782712 ^ -1868821862);
            this.queryTextBox.Size = new Size(593, 22);
            this.queryTextBox.TabIndex = 3;
            this.queryTextBox.TextChanged += new EventHandler(this.queryTextBox_TextChanged);
            this.locationTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.locationTextBox.Location = new Point(0, 37);
            this.locationTextBox.Name = ResourceCipher.Decode(1100667657 ^ 1100640813);
            this.locationTextBox.Size = new Size(520, 22);
            this.locationTextBox.TabIndex = 1;
            this.locationTextBox.TextChanged += new EventHandler(this.locationTextBox_TextChanged);
            this.sourceTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.sourceTypeComboBox.Items.AddRange(new object[]
            {
                ResourceCipher.Decode(1472647201 - 884081605 ^ 588539232),
                ResourceCipher.Decode(743557439 - -657184006 ^ 1400715029),
                ResourceCipher.Decode(-(-1895462372) ^ 1895488644),
                ResourceCipher.Decode(1283197695 ^ 1283236745)
            });
            this.sourceTypeComboBox.Location = new Point(0, 0);
            this.sourceTypeComboBox.Name = ResourceCipher.Decode(784389925 ^ 784367269);
            this.sourceTypeComboBox.Size = new Size(240, 21);
            this.sourceTypeComboBox.TabIndex = 0;
            this.sourceTypeComboBox.SelectedIndexChanged += new EventHandler(this.sourceTypeComboBox_SelectedIndexChanged);
            this.selectButton.Enabled = false;
            this.selectButton.FlatStyle = FlatStyle.System;
            this.selectButton.Location = new Point(184, 203);
            this.selectButton.Name = ResourceCipher.Decode(935740987 ^ 935784367);
            this.selectButton.Size = new Size(75, 23);
            this.selectButton.TabIndex = 9;
            this.selectButton.Text = ResourceCipher.Decode(364844689 ^ 2069413886 ^ 1860671705);
            this.selectButton.Click += new EventHandler(this.selectButton_Click);
            this.labelsPanel.Controls.Add(this.resultUrlHelp);
            this.labelsPanel.Controls.Add(this.uniqueColumnHelp);
            this.labelsPanel.Controls.Add(this.queryHelp);
            this.labelsPanel.Controls.Add(this.locationHelp);
            this.labelsPanel.Controls.Add(this.sourceTypeHelp);
            this.labelsPanel.Controls.Add(this.uniqueColumnLabel);
            this.labelsPanel.Controls.Add(this.resultUrlLabel);
            this.labelsPanel.Controls.Add(this.queryLabel);
            this.labelsPanel.Controls.Add(this.locationLabel);
            this.labelsPanel.Controls.Add(this.sourceTypeLabel);
            this.labelsPanel.Dock = DockStyle.Left;
            this.labelsPanel.Font = new Font(ResourceCipher.Decode(1385306340 ^ 1385310520), 8.25f);
            this.labelsPanel.Location = new Point(3, 18);
            this.labelsPanel.Name = ResourceCipher.Decode(unchecked(801824406 + 802697971) ^ 1604530645);
            this.labelsPanel.Size = new Size(157, 279);
            this.labelsPanel.TabIndex = 0;
            this.resultUrlHelp.Font = new Font(ResourceCipher.Decode(unchecked(1580671424 - 278745436) ^ 1301930424), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.resultUrlHelp.HelpText = null;
            this.resultUrlHelp.Location = new Point(8, 148);
            this.resultUrlHelp.Name = ResourceCipher.Decode(-1803585807 ^ -1803559079);
            this.resultUrlHelp.Size = new Size(16, 16);
            this.resultUrlHelp.TabIndex = 34;
            this.resultUrlHelp.TabStop = false;
            this.uniqueColumnHelp.Font = new Font(ResourceCipher.Decode(-1362381502 ^ -1362393954), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.uniqueColumnHelp.HelpText = null;
            this.uniqueColumnHelp.Location = new Point(8, 111);
            this.uniqueColumnHelp.Name = ResourceCipher.Decode(unchecked(866975261 + -1664439365) ^ -797507576);
            this.uniqueColumnHelp.Size = new Size(16, 16);
            this.uniqueColumnHelp.TabIndex = 33;
            this.uniqueColumnHelp.TabStop = false;
            this.queryHelp.Font = new Font(ResourceCipher.Decode(-1267500050 ^ 1095084101 ^ -180952457), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.queryHelp.HelpText = null;
            this.queryHelp.Location = new Point(8, 74);
            this.queryHelp.Name = ResourceCipher.Decode(-1267500050 ^ 1095084101 ^ -180979111);
            this.queryHelp.Size = new Size(16, 16);
            this.queryHelp.TabIndex = 32;
            this.queryHelp.TabStop = false;
            this.locationHelp.Font = new Font(ResourceCipher.Decode(337302768 ^ 337306924), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.locationHelp.HelpText = null;
            this.locationHelp.Location = new Point(8, 37);
            this.locationHelp.Name = ResourceCipher.Decode(-759519694 ^ -759559136);
            this.locationHelp.Size = new Size(16, 16);
            this.locationHelp.TabIndex = 31;
            this.locationHelp.TabStop = false;
            this.sourceTypeHelp.Font = new Font(ResourceCipher.Decode(unchecked(1074193712 + 1561654965) ^ -1659114951), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.sourceTypeHelp.HelpText = "";
            this.sourceTypeHelp.Location = new Point(8, 0);
            this.sourceTypeHelp.Name = ResourceCipher.Decode(unchecked(-1944443511 + -530445572) ^ 1820105405);
            this.sourceTypeHelp.Size = new Size(16, 16);
            this.sourceTypeHelp.TabIndex = 1;
            this.sourceTypeHelp.TabStop = false;
            this.uniqueColumnLabel.Location = new Point(24, 109);
            this.uniqueColumnLabel.Name = ResourceCipher.Decode(1385306340 ^ 1385345670);
            this.uniqueColumnLabel.Size = new Size(128, 23);
            this.uniqueColumnLabel.TabIndex = 4;
            this.uniqueColumnLabel.Text = ResourceCipher.Decode(-1267500050 ^ 1095084101 ^ -180979411);
            this.uniqueColumnLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.resultUrlLabel.Location = new Point(24, 146);
            this.resultUrlLabel.Name = ResourceCipher.Decode(-1790414554 ^ -1790387324);
            this.resultUrlLabel.Size = new Size(128, 23);
            this.resultUrlLabel.TabIndex = 3;
            this.resultUrlLabel.Text = ResourceCipher.Decode(582016949 ^ 796022751 ^ 230826664);
            this.resultUrlLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.queryLabel.Location = new Point(24, 67);
            this.queryLabel.Name = ResourceCipher.Decode(460711868 ^ 460672340);
            this.queryLabel.Size = new Size(128, 32);
            this.queryLabel.TabIndex = 2;
            this.queryLabel.Text = ResourceCipher.Decode(unchecked(1182625421 + -2052943789) ^ -870361632);
            this.queryLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.locationLabel.Location = new Point(24, 30);
            this.locationLabel.Name = ResourceCipher.Decode(unchecked(-974983028 - 23434055) ^ -998377897);
            this.locationLabel.Size = new Size(147, 32);
            this.locationLabel.TabIndex = 1;
            this.locationLabel.Text = ResourceCipher.Decode(-1868782712 ^ -1868822344);
            this.locationLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.sourceTypeLabel.Location = new Point(24, -2);
            this.sourceTypeLabel.Name = ResourceCipher.Decode(-556978276 ^ 2035918764 ^ -1483425806);
            this.sourceTypeLabel.Size = new Size(100, 23);
            this.sourceTypeLabel.TabIndex = 0;
            this.sourceTypeLabel.Text = ResourceCipher.Decode(-1388747405 ^ -1388720581);
            this.sourceTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Location = new Point(698, 546);
            this.closeButton.Name = ResourceCipher.Decode(unchecked(1074193712 + 1561654965) ^ -1659114909);
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = ResourceCipher.Decode(unchecked(-974983028 - 23434055) ^ -998413091);
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            this.instructionsLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.instructionsLabel.ForeColor = Color.FromArgb(64, 64, 64);
            this.instructionsLabel.ImageAlign = ContentAlignment.TopLeft;
            this.instructionsLabel.Location = new Point(67, 469);
            this.instructionsLabel.Name = ResourceCipher.Decode(-207868387 << 1 ^ -415728208);
            this.instructionsLabel.Size = new Size(702, 73);
            this.instructionsLabel.TabIndex = 5;
            this.instructionsLabel.Text = resources.GetString(ResourceCipher.Decode(901669630 ^ -1050419603 ^ -186802935));
            this.helpPictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.helpPictureBox.Image = Zallavio.SearchEngine.Web.Properties.Resources.Help_Large;
            this.helpPictureBox.Location = new Point(23, 474);
            this.helpPictureBox.Name = ResourceCipher.Decode(253233173 ^ 253241701);
            this.helpPictureBox.Size = new Size(38, 43);
            this.helpPictureBox.TabIndex = 6;
            this.helpPictureBox.TabStop = false;
            this.saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.saveButton.Location = new Point(617, 545);
            this.saveButton.Name = ResourceCipher.Decode(~-1484124440 ^ 1484102585);
            this.saveButton.Size = new Size(75, 23);
            this.saveButton.TabIndex = 1;
            this.saveButton.Text = ResourceCipher.Decode(-1405511619 ^ -1405499081);
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Visible = false;
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            this.folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            this.loggingCheckBox.AutoSize = true;
            this.loggingCheckBox.Font = new Font(ResourceCipher.Decode(unchecked(-1944443511 + -530445572) ^ 1820066137), 8.25f);
            this.loggingCheckBox.Location = new Point(30, 21);
            this.loggingCheckBox.Name = ResourceCipher.Decode(1205725354 ^ 1205683138);
            this.loggingCheckBox.Size = new Size(69, 17);
            this.loggingCheckBox.TabIndex = 0;
            this.loggingCheckBox.Text = ResourceCipher.Decode(1275278153 ^ 1275304137);
            this.loggingCheckBox.UseVisualStyleBackColor = true;
            this.optionsGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.optionsGroupBox.Controls.Add(this.crawlSubdomainsCheckBox);
            this.optionsGroupBox.Controls.Add(this.thirdOptionHelp);
            this.optionsGroupBox.Controls.Add(this.fourthOptionHelp);
            this.optionsGroupBox.Controls.Add(this.fileSizeCheckBox);
            this.optionsGroupBox.Controls.Add(this.optionLabel);
            this.optionsGroupBox.Controls.Add(this.robotsTxtCheckBox);
            this.optionsGroupBox.Controls.Add(this.ignoreBlockEndTextBox);
            this.optionsGroupBox.Controls.Add(this.optionTextLabel);
            this.optionsGroupBox.Controls.Add(this.ignoreBlockBeginTextBox);
            this.optionsGroupBox.Controls.Add(this.secondOptionTextLabel);
            this.optionsGroupBox.Controls.Add(this.lastModifiedCheckBox);
            this.optionsGroupBox.Controls.Add(this.loggingCheckBox);
            this.optionsGroupBox.Font = new Font(ResourceCipher.Decode(460711868 ^ 460707424), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.optionsGroupBox.Location = new Point(12, 322);
            this.optionsGroupBox.Name = ResourceCipher.Decode(253233173 ^ 253253065);
            this.optionsGroupBox.Size = new Size(758, 124);
            this.optionsGroupBox.TabIndex = 1;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = ResourceCipher.Decode(-1868782712 ^ -1868822502);
            this.crawlSubdomainsCheckBox.AutoSize = true;
            this.crawlSubdomainsCheckBox.Font = new Font(ResourceCipher.Decode(unchecked(267177718 + 411634817) ^ 678816427), 8.25f);
            this.crawlSubdomainsCheckBox.Location = new Point(31, 82);
            this.crawlSubdomainsCheckBox.Name = ResourceCipher.Decode(-1553667937 ^ -1553710215);
            this.crawlSubdomainsCheckBox.Size = new Size(121, 17);
            this.crawlSubdomainsCheckBox.TabIndex = 6;
            this.crawlSubdomainsCheckBox.Text = ResourceCipher.Decode(862948895 ^ -153165145 ^ -978206538);
            this.crawlSubdomainsCheckBox.UseVisualStyleBackColor = true;
            this.thirdOptionHelp.Font = new Font(ResourceCipher.Decode(962408106 ^ 962404214), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.thirdOptionHelp.HelpText = resources.GetString(ResourceCipher.Decode(-1553667937 ^ -1553690625));
            this.thirdOptionHelp.Location = new Point(433, 20);
            this.thirdOptionHelp.Name = ResourceCipher.Decode(631000716 ^ 630991110);
            this.thirdOptionHelp.Size = new Size(16, 16);
            this.thirdOptionHelp.TabIndex = 7;
            this.thirdOptionHelp.TabStop = false;
            this.fourthOptionHelp.Font = new Font(ResourceCipher.Decode(-1964122979 >> 1 ^ -982065262), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.fourthOptionHelp.HelpText = resources.GetString(ResourceCipher.Decode(1101397572 ^ 1101371222));
            this.fourthOptionHelp.Location = new Point(658, 20);
            this.fourthOptionHelp.Name = ResourceCipher.Decode(-125274866 ^ -125297614);
            this.fourthOptionHelp.Size = new Size(16, 16);
            this.fourthOptionHelp.TabIndex = 8;
            this.fourthOptionHelp.TabStop = false;
            this.fileSizeCheckBox.AutoSize = true;
            this.fileSizeCheckBox.Font = new Font(ResourceCipher.Decode(1283197695 ^ 1283210019), 8.25f);
            this.fileSizeCheckBox.Location = new Point(473, 21);
            this.fileSizeCheckBox.Name = ResourceCipher.Decode(-1405511619 ^ -1405537265);
            this.fileSizeCheckBox.Size = new Size(182, 17);
            this.fileSizeCheckBox.TabIndex = 3;
            this.fileSizeCheckBox.Text = ResourceCipher.Decode(unchecked(1074193712 + 1561654965) ^ -1659144265);
            this.fileSizeCheckBox.UseVisualStyleBackColor = true;
            this.optionLabel.AutoSize = true;
            this.optionLabel.Font = new Font(ResourceCipher.Decode(unchecked(866975261 + -1664439365) ^ -797468668), 8.25f);
            this.optionLabel.Location = new Point(474, 86);
            this.optionLabel.Name = ResourceCipher.Decode(unchecked(-1642164831 + 1601764910) ^ -40377431);
            this.optionLabel.Size = new Size(248, 13);
            this.optionLabel.TabIndex = 20;
            this.optionLabel.Text = ResourceCipher.Decode(-1553667937 ^ -1553710069);
            this.robotsTxtCheckBox.AutoSize = true;
            this.robotsTxtCheckBox.Font = new Font(ResourceCipher.Decode(-1790414554 ^ -1790426886), 8.25f);
            this.robotsTxtCheckBox.Location = new Point(110, 21);
            this.robotsTxtCheckBox.Name = ResourceCipher.Decode(-317811777 >> 1 ^ -158866135);
            this.robotsTxtCheckBox.Size = new Size(122, 17);
            this.robotsTxtCheckBox.TabIndex = 1;
            this.robotsTxtCheckBox.Text = ResourceCipher.Decode(-596592149 ^ -596634393);
            this.robotsTxtCheckBox.UseVisualStyleBackColor = true;
            this.ignoreBlockEndTextBox.Font = new Font(ResourceCipher.Decode(-981780981 >> 5 ^ -30676884), 8.25f);
            this.ignoreBlockEndTextBox.Location = new Point(470, 49);
            this.ignoreBlockEndTextBox.Name = ResourceCipher.Decode(unchecked(-1316502337 + 947899309) ^ -368624296);
            this.ignoreBlockEndTextBox.Size = new Size(252, 22);
            this.ignoreBlockEndTextBox.TabIndex = 5;
            this.optionTextLabel.AutoSize = true;
            this.optionTextLabel.Font = new Font(ResourceCipher.Decode(-613906984 >> 4 ^ -38356607), 8.25f);
            this.optionTextLabel.Location = new Point(430, 52);
            this.optionTextLabel.Name = ResourceCipher.Decode(-1708875675 << 1 ^ 877202300);
            this.optionTextLabel.Size = new Size(34, 13);
            this.optionTextLabel.TabIndex = 17;
            this.optionTextLabel.Text = ResourceCipher.Decode(-1232217811 >> 1 ^ -616152634);
            this.ignoreBlockBeginTextBox.Font = new Font(ResourceCipher.Decode(-981780981 >> 5 ^ -30676884), 8.25f);
            this.ignoreBlockBeginTextBox.Location = new Point(172, 49);
            this.ignoreBlockBeginTextBox.Name = ResourceCipher.Decode(-1868782712 ^ -1868820778);
            this.ignoreBlockBeginTextBox.Size = new Size(252, 22);
            this.ignoreBlockBeginTextBox.TabIndex = 4;
            this.secondOptionTextLabel.AutoSize = true;
            this.secondOptionTextLabel.Font = new Font(ResourceCipher.Decode(unchecked(-(-1895462372)) ^ 1895449656), 8.25f);
            this.secondOptionTextLabel.Location = new Point(27, 52);
            this.secondOptionTextLabel.Name = ResourceCipher.Decode(1205725354 ^ 1205722418);
            this.secondOptionTextLabel.Size = new Size(139, 13);
            this.secondOptionTextLabel.TabIndex = 15;
            this.secondOptionTextLabel.Text = ResourceCipher.Decode(unchecked(-(642710983)) ^ -642666681);
            this.lastModifiedCheckBox.AutoSize = true;
            this.lastModifiedCheckBox.Font = new Font(ResourceCipher.Decode(-1388747405 ^ -1388751697), 8.25f);
            this.lastModifiedCheckBox.Location = new Point(243, 21);
            this.lastModifiedCheckBox.Name = ResourceCipher.Decode(unchecked(1182625421 + -2052943789) ^ -870362282);
            this.lastModifiedCheckBox.Size = new Size(186, 17);
            this.lastModifiedCheckBox.TabIndex = 2;
            this.lastModifiedCheckBox.Text = ResourceCipher.Decode(1369597659 ^ 1369623309);
            this.lastModifiedCheckBox.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            base.CancelButton = this.closeButton;
            base.ClientSize = new Size(781, 580);
            base.Controls.Add(this.optionsGroupBox);
            base.Controls.Add(this.saveButton);
            base.Controls.Add(this.helpPictureBox);
            base.Controls.Add(this.instructionsLabel);
            base.Controls.Add(this.closeButton);
            base.Controls.Add(this.sourceGroupBox);
            this.Font = new Font(ResourceCipher.Decode(-971430417 << 5 ^ -1021014980), 8.25f);
            base.Icon = (Icon)resources.GetObject(ResourceCipher.Decode(496460201 ^ 496452595));
            this.MinimumSize = new Size(797, 600);
            base.Name = ResourceCipher.Decode(970003381 << 6 ^ 1950630744);
            this.Text = ResourceCipher.Decode(901669630 ^ -1050419603 ^ -186838363);
            base.FormClosing += new FormClosingEventHandler(this.IndexableSourceEditorForm_FormClosing);
            base.Load += new EventHandler(this.IndexableSourceEditorForm_Load);
            this.sourceGroupBox.ResumeLayout(false);
            this.fieldsPanel.ResumeLayout(false);
            this.fieldsPanel.PerformLayout();
            this.labelsPanel.ResumeLayout(false);
            ((ISupportInitialize)this.helpPictureBox).EndInit();
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Used by SetProgressStatus to marshal UpdateProgressStatus onto the status label's
        /// thread.
        /// </summary>
        private delegate void StatusUpdateDelegate(int count, int total, string message);

        /// <summary>
        /// Lets ShowIdleState and ShowIndexingState re-invoke themselves on the UI thread.
        /// </summary>
        private delegate void RefreshDelegate();

        /// <summary>
        /// Lets SetOkEnabled re-invoke itself with its argument on the UI thread.
        /// </summary>
        private delegate void SetOkEnabledDelegate(bool enabled);

        public delegate void MessageDelegate(string message);

        /// <summary>
        /// Used by SetStatusText to marshal UpdateStatusText onto the status label's thread.
        /// </summary>
        private delegate void SetStatusTextDelegate(string text);

        private delegate void ProgressDelegate(int value);
    }
}
