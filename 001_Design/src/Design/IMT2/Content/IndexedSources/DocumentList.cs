using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
	/// <summary>
	/// The documents of one source, location, content category or security group, a page at a time, with a filter box.
	/// The columns are those of IndexModel.PopulateDataTable, in its order (the URL first). Selected documents can be
	/// removed, and a double click opens a document. The list follows the model's DocumentListInvalidated event;
	/// Populate (also called RefreshList) may be called from any thread.
	/// </summary>
	[ToolboxItem(false)]
	public class DocumentList : UserControl
	{
		/// <summary>
		/// How many documents a page shows.
		/// </summary>
		public const int PageSize = 50;

		private const string UrlColumn = "URL";

		private IndexModel model;
		private object shownRecord;
		private string filterText = "";
		private int pageStart;
		private int totalCount;
		private bool dirty;
		/// <summary>
		/// This lock is held around each model query. Populate itself always runs on the control's
		/// thread.
		/// </summary>
		private readonly object queryLock = new object();

		private Label headerLabel;
		private TextBox filterTextBox;
		private Button filterButton;
		private DataGridView documentsGrid;
		private Button previousButton;
		private Button nextButton;
		private Label pageLabel;
		private Button removeButton;

		public DocumentList()
		{
			InitializeComponent();
			// With no data bound, this shows "No documents" and disables the buttons before any
			// model is set.
			UpdatePaging();
		}

		/// <summary>
		/// True when the model has changed the documents since the list was last filled.
		/// </summary>
		public bool DocumentListIsDirty
		{
			get { return dirty; }
		}

		public void SetModel(IndexModel model)
		{
			// The handler is taken off the old model so that model no longer refills this list or
			// holds a reference to it.
			if (this.model != null)
			{
				this.model.DocumentListInvalidated -= OnDocumentListInvalidated;
			}
			this.model = model;
			if (model != null)
			{
				model.DocumentListInvalidated += OnDocumentListInvalidated;
			}
			Reset();
		}

		/// <summary>
		/// Empties the list and forgets what it showed.
		/// </summary>
		public void Reset()
		{
			// Reset touches controls, so it must run on the control's thread.
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(Reset));
				return;
			}
			shownRecord = null;
			pageStart = 0;
			totalCount = 0;
			filterText = "";
			filterTextBox.Text = "";
			documentsGrid.DataSource = null;
			headerLabel.Text = "Documents";
			UpdatePaging();
		}

		/// <summary>
		/// Shows the documents of a source (all documents for the all-sources record, those added by URL for the unassigned one).
		/// </summary>
		public void ShowDocuments(IndexableSourceRecord record)
		{
			Show(record, "Documents of " + record.ToString());
		}

		/// <summary>
		/// Shows the documents of a location.
		/// </summary>
		public void FilterByLocation(LocationCategoryRecord location)
		{
			// A null record does nothing and leaves the previous list on screen.
			if (location != null)
				Show(location, "Documents in location " + location.Name);
		}

		/// <summary>
		/// Shows the documents of a content category.
		/// </summary>
		public void AddDocuments(ContentCategoryRecord content)
		{
			if (content != null)
				Show(content, "Documents with content " + content.Name);
		}

		/// <summary>
		/// Shows the documents of a security group.
		/// </summary>
		public void AddFilter(SecurityGroupRecord group)
		{
			if (group != null)
				Show(group, "Documents of security group " + group.Name);
		}

		private void Show(object record, string header)
		{
			// A new record always starts at page one with a fresh count.
			shownRecord = record;
			headerLabel.Text = header;
			Populate(true, true);
		}

		/// <summary>
		/// The same as Populate.
		/// </summary>
		public void RefreshList(bool firstPage, bool recount)
		{
			Populate(firstPage, recount);
		}

		/// <summary>
		/// Fills the list again from the model: from the first page when firstPage is set, and counting the matching
		/// documents again when recount is set. Called from another thread, it is carried out on the control's thread.
		/// </summary>
		public void Populate(bool firstPage, bool recount)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(delegate { Populate(firstPage, recount); }));
				return;
			}
			// There is nothing to query until both a model and a record are set. The dirty flag
			// stays as it was.
			if (model == null || shownRecord == null)
			{
				return;
			}
			if (firstPage)
			{
				pageStart = 0;
			}
			int count;
			DataTable table;
			lock (queryLock)
			{
				// For example, pageStart 100 asks for the range 100 to 150.
				table = GetTable(shownRecord, pageStart, pageStart + PageSize, filterText, recount, out count);
			}
			// Without a recount, the count returned is ignored and the earlier total is kept,
			// since paging does not change it.
			if (recount)
			{
				totalCount = count;
			}
			documentsGrid.DataSource = table;
			dirty = false;
			UpdatePaging();
		}

		private DataTable GetTable(object record, int from, int to, string filter, bool recount, out int count)
		{
			if (record is IndexableSourceRecord)
				return model.GetSourceDocumentsTable((IndexableSourceRecord)record, from, to, filter, recount, out count);
			if (record is LocationCategoryRecord)
				return model.GetLocationDocumentsTable((LocationCategoryRecord)record, from, to, filter, recount, out count);
			if (record is ContentCategoryRecord)
				return model.GetContentDocumentsTable((ContentCategoryRecord)record, from, to, filter, recount, out count);
			// Any other record type fails this cast with InvalidCastException.
			return model.GetSecurityGroupDocumentsTable((SecurityGroupRecord)record, from, to, filter, recount, out count);
		}

		/// <summary>
		/// The URLs of the selected documents.
		/// </summary>
		public List<string> GetSelectedDocumentIds()
		{
			List<string> urls = new List<string>();
			foreach (DataGridViewRow row in documentsGrid.SelectedRows)
			{
				// The bound table must have a column named "URL", or the cell indexer throws.
				if (!row.IsNewRow && row.Cells[UrlColumn].Value != null)
				{
					urls.Add(row.Cells[UrlColumn].Value.ToString());
				}
			}
			return urls;
		}

		private void OnDocumentListInvalidated(object sender, EventArgs e)
		{
			// The flag is set first. If nothing is shown, it stays set, so the host can see that a
			// change was missed.
			dirty = true;
			if (shownRecord != null)
			{
				// This keeps the current page but recounts, since added or removed documents
				// change the total.
				Populate(false, true);
			}
		}

		private void UpdatePaging()
		{
			int shown = documentsGrid.DataSource is DataTable ? ((DataTable)documentsGrid.DataSource).Rows.Count : 0;
			// For example, with pageStart 50, 50 rows shown and a total of 120, the label reads
			// "51 - 100 of 120" and Next stays enabled because 100 < 120.
			pageLabel.Text = shown == 0 ? "No documents" : (pageStart + 1) + " - " + (pageStart + shown) + " of " + totalCount;
			previousButton.Enabled = pageStart > 0;
			nextButton.Enabled = pageStart + shown < totalCount;
			removeButton.Enabled = shown > 0;
			filterButton.Enabled = shownRecord != null;
		}

		private void filterButton_Click(object sender, EventArgs e)
		{
			// A new filter always applies from the first page with a fresh count.
			filterText = filterTextBox.Text.Trim();
			Populate(true, true);
		}

		private void filterTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				// Suppressing the key press stops the single-line box from beeping on Enter.
				e.SuppressKeyPress = true;
				filterButton_Click(sender, e);
			}
		}

		private void previousButton_Click(object sender, EventArgs e)
		{
			pageStart = Math.Max(0, pageStart - PageSize);
			Populate(false, false);
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			// Next is enabled only while rows remain beyond the page, so pageStart stays below
			// totalCount.
			pageStart += PageSize;
			Populate(false, false);
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			List<string> urls = GetSelectedDocumentIds();
			if (urls.Count == 0)
			{
				MessageBox.Show(this, "Please select the documents to remove.", "Remove documents");
				return;
			}
			if (MessageBox.Show(this, "Remove the " + urls.Count + " selected documents from the index?", "Remove documents", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The list is not refilled here. The remove button does not check for a model.
				model.RemoveDocuments(urls);
			}
		}

		private void documentsGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A RowIndex of -1 is the column header row.
			if (e.RowIndex < 0 || model == null)
				return;
			object url = documentsGrid.Rows[e.RowIndex].Cells[UrlColumn].Value;
			if (url != null)
			{
				new DocumentPreview.DocumentViewPresenter(ParentForm, model, url.ToString()).Start();
			}
		}

		private void InitializeComponent()
		{
			this.headerLabel = new Label();
			this.filterTextBox = new TextBox();
			this.filterButton = new Button();
			this.documentsGrid = new DataGridView();
			this.previousButton = new Button();
			this.nextButton = new Button();
			this.pageLabel = new Label();
			this.removeButton = new Button();
			((ISupportInitialize)this.documentsGrid).BeginInit();
			this.SuspendLayout();
			this.headerLabel.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold);
			this.headerLabel.Location = new Point(8, 8);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.Size = new Size(400, 20);
			this.headerLabel.Text = "Documents";
			this.filterTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.filterTextBox.Location = new Point(560, 6);
			this.filterTextBox.Name = "filterTextBox";
			this.filterTextBox.Size = new Size(280, 20);
			this.filterTextBox.TabIndex = 0;
			this.filterTextBox.KeyDown += new KeyEventHandler(this.filterTextBox_KeyDown);
			this.filterButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.filterButton.Location = new Point(846, 5);
			this.filterButton.Name = "filterButton";
			this.filterButton.Size = new Size(75, 23);
			this.filterButton.TabIndex = 1;
			this.filterButton.Text = "Filter";
			this.filterButton.Click += new EventHandler(this.filterButton_Click);
			this.documentsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.documentsGrid.AllowUserToAddRows = false;
			this.documentsGrid.AllowUserToDeleteRows = false;
			this.documentsGrid.ReadOnly = true;
			this.documentsGrid.BackgroundColor = SystemColors.ControlLightLight;
			this.documentsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.documentsGrid.MultiSelect = true;
			this.documentsGrid.Location = new Point(8, 34);
			this.documentsGrid.Name = "documentsGrid";
			this.documentsGrid.Size = new Size(913, 370);
			this.documentsGrid.TabIndex = 2;
			this.documentsGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.documentsGrid_CellDoubleClick);
			this.previousButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.previousButton.Location = new Point(8, 410);
			this.previousButton.Name = "previousButton";
			this.previousButton.Size = new Size(75, 23);
			this.previousButton.TabIndex = 3;
			this.previousButton.Text = "< Previous";
			this.previousButton.Click += new EventHandler(this.previousButton_Click);
			this.pageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.pageLabel.Location = new Point(89, 410);
			this.pageLabel.Name = "pageLabel";
			this.pageLabel.Size = new Size(200, 23);
			this.pageLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.nextButton.Location = new Point(295, 410);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new Size(75, 23);
			this.nextButton.TabIndex = 4;
			this.nextButton.Text = "Next >";
			this.nextButton.Click += new EventHandler(this.nextButton_Click);
			this.removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.removeButton.Location = new Point(746, 410);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new Size(175, 23);
			this.removeButton.TabIndex = 5;
			this.removeButton.Text = "Remove selected documents";
			this.removeButton.Click += new EventHandler(this.removeButton_Click);
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(243, 246, 251);
			this.Controls.Add(this.headerLabel);
			this.Controls.Add(this.filterTextBox);
			this.Controls.Add(this.filterButton);
			this.Controls.Add(this.documentsGrid);
			this.Controls.Add(this.previousButton);
			this.Controls.Add(this.pageLabel);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.removeButton);
			this.Name = "DocumentList";
			this.Size = new Size(928, 440);
			((ISupportInitialize)this.documentsGrid).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
