/*
 * Shows a search index's sources in the upper half of a split view, with command links in an
 * options panel, and the documents of the selected source in the lower half. SetModel attaches the
 * model and subscribes to its SourceListInvalidated event, which leads to RefreshView. Each
 * command link opens a dialog through OnOptionSelected. One crawl error log is shared by all those
 * dialogs. After a dialog, UpdateView is called with flags chosen per command, and it picks which
 * panel shows and which source row is selected.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.CreateIndexFromSource;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.DeleteSource;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.EditSource;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.ImportNewSource;
using Zallavio.SearchEngine.Web.Design.IMT2.Commands.RefreshSourceContent;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
	public class IndexedSources : ContentControl
	{
		private delegate void ViewRefreshCallback(bool refresh);

		private LinkLabel importSourceLink;

		private LinkLabel editSourceLink;

		private LinkLabel deleteSourceLink;

		private LinkLabel refreshContentLink;

		private LinkLabel addDocumentLink;

		private PleaseSelectIndex pleaseSelectIndexPanel;

		private PleaseImport pleaseImportPanel;

		private SearchLogging.CrawlErrorLog crawlErrorLog;

		private IContainer components;

		private SplitContainer splitContainer;

		private IndexedSourcesListControl sourcesList;

		private DocumentList documentList;

		private OptionsPanel optionsPanel;

		protected override bool ControlNeedsToUpdateSelf()
		{
			// Reports pending work only when the document list is dirty.
			return documentList.DocumentListIsDirty;
		}

		public override void Activate()
		{
			splitContainer.ActiveControl = sourcesList;
			base.Activate();
		}

		public override void Deactivate(ref bool cancel)
		{
			sourcesList.ClearAllSelections();
			base.Deactivate(ref cancel);
		}

		public override void SetModel(IndexModel model)
		{
			// Unhooks the previous model so its invalidations no longer refresh this control.
			if (base.model != null)
			{
				base.model.SourceListInvalidated -= OnSourceListInvalidated;
			}
			// Existing selections refer to the previous model's records, so they are cleared
			// before the document list switches models.
			sourcesList.ClearAllSelections();
			documentList.SetModel(model);
			model.SourceListInvalidated += OnSourceListInvalidated;
			base.SetModel(model);
		}

		private void OnSourceListInvalidated(object sender, EventArgs e)
		{
			RefreshView();
		}

		public IndexedSources()
		{
			importSourceLink = new LinkControls.MnemonicLinkLabel();
			editSourceLink = new LinkControls.MnemonicLinkLabel();
			deleteSourceLink = new LinkControls.MnemonicLinkLabel();
			refreshContentLink = new LinkControls.MnemonicLinkLabel();
			addDocumentLink = new LinkControls.MnemonicLinkLabel();
			pleaseSelectIndexPanel = new PleaseSelectIndex();
			pleaseImportPanel = new PleaseImport();
			InitializeComponent();
			sourcesList.SourceSelect += OnSourceSelect;
			sourcesList.OptionSelected += OnOptionSelected;
			// Both placeholders sit in Panel1 beside the source list, and UpdateView toggles their
			// Visible flags to choose what shows.
			splitContainer.Panel1.Controls.Add(pleaseSelectIndexPanel);
			splitContainer.Panel1.Controls.Add(pleaseImportPanel);
			pleaseSelectIndexPanel.Dock = DockStyle.Fill;
			pleaseImportPanel.Size = new Size(732, 338);
			// Anchored on all four sides, so the import placeholder stretches with Panel1 instead
			// of filling it the way the index placeholder does.
			pleaseImportPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Left;
			importSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			editSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			deleteSourceLink.LinkBehavior = LinkBehavior.HoverUnderline;
			refreshContentLink.LinkBehavior = LinkBehavior.HoverUnderline;
			addDocumentLink.LinkBehavior = LinkBehavior.HoverUnderline;
			importSourceLink.UseMnemonic = true;
			editSourceLink.UseMnemonic = true;
			deleteSourceLink.UseMnemonic = true;
			refreshContentLink.UseMnemonic = true;
			addDocumentLink.UseMnemonic = true;
			importSourceLink.Text = ResourceDecoding.ResourceCipher.GetString(~370208868 ^ -370165715);
			editSourceLink.Text = ResourceDecoding.ResourceCipher.GetString(808559337 ^ 808524493);
			deleteSourceLink.Text = ResourceDecoding.ResourceCipher.GetString(-474336916 ^ -474314392);
			refreshContentLink.Text = ResourceDecoding.ResourceCipher.GetString(-673712066 >> 6 ^ -10491842);
			addDocumentLink.Text = ResourceDecoding.ResourceCipher.GetString(1283197695 ^ 1283240617);
			// Both this panel and sourcesList raise OptionSelected into the same handler.
			optionsPanel.Commands = new LinkLabel[5]
			{
				importSourceLink,
				refreshContentLink,
				editSourceLink,
				deleteSourceLink,
				addDocumentLink
			};
			optionsPanel.OptionSelected += OnOptionSelected;
			crawlErrorLog = new SearchLogging.CrawlErrorLog();
		}

		private void OnOptionSelected(object sender, OptionsPanel.OptionSelectedEventArgs e)
		{
			Wizard.OperationDialogBase dialog = null;
			// The log is shared across every dialog, so its state is cleared before each command
			// starts one.
			crawlErrorLog.ResetState();
			string selectedOption = e.SelectedOption;
			if (selectedOption == ResourceDecoding.ResourceCipher.GetString(1582589318 >> 4 ^ 98955758))
			{
				dialog = new SourceImport.GUIToolLauncher(base.ParentForm, base.model, crawlErrorLog);
				dialog.Start();
				// If the import completes, this becomes UpdateView(null, true, true, true), which
				// reloads the list, clears the documents and selects the last row. If not, it
				// becomes UpdateView(selected, false, false, false), which only reselects the
				// current source.
				UpdateView(dialog.IsCompleted() ? null : sourcesList.SelectedSource, dialog.IsCompleted(), dialog.IsCompleted(), dialog.IsCompleted());
			}
			else if (selectedOption == ResourceDecoding.ResourceCipher.GetString(unchecked(1424914860 + -1628344719) ^ -203464765))
			{
				dialog = new SourceImport.GUIToolLauncher(base.ParentForm, base.model, crawlErrorLog, SourceImport.GUIToolLauncher.EditMode.RefreshContent, sourcesList.SelectedSource);
				dialog.Start();
				// The source list is kept but the documents are reset, and the same source is
				// reselected.
				UpdateView(sourcesList.SelectedSource, false, true, false);
			}
			else if (selectedOption == ResourceDecoding.ResourceCipher.GetString(-531151974 ^ -531104834))
			{
				dialog = new SourceImport.GUIToolLauncher(base.ParentForm, base.model, crawlErrorLog, SourceImport.GUIToolLauncher.EditMode.EditSource, sourcesList.SelectedSource);
				dialog.Start();
				// The list is reloaded but the documents are kept, and the same source is
				// reselected.
				UpdateView(sourcesList.SelectedSource, true, false, false);
			}
			else if (selectedOption == ResourceDecoding.ResourceCipher.GetString(970003381 << 6 ^ 1950635332))
			{
				dialog = new IndexSourceDeletion.SourceDeletePresenter(base.ParentForm, base.model, crawlErrorLog, sourcesList.SelectedSource);
				dialog.Start();
				// On completion, selectLast takes precedence, so the deleted record is never
				// passed to SelectRecord.
				UpdateView(sourcesList.SelectedSource, dialog.IsCompleted(), dialog.IsCompleted(), dialog.IsCompleted());
			}
			else if (selectedOption == ResourceDecoding.ResourceCipher.GetString(unchecked(-(642710983)) ^ -642663825))
			{
				dialog = new IndexDocumentWorkflow.AddDocumentController(base.ParentForm, base.model, crawlErrorLog);
				dialog.Start();
				// The list is reloaded only if the import placeholder was showing. For example,
				// adding the first document to an empty index can make IsUnassignedDocsEmpty
				// false, so the list replaces the placeholder.
				UpdateView(sourcesList.SelectedSource, pleaseImportPanel.Visible, true, false);
			}
		}

		private void OnSourceSelect(object sender, SourceSelectEventArgs e)
		{
			// Refresh is disabled for unassigned documents and for any record whose Location
			// equals a fixed resource string.
			refreshContentLink.Enabled = e.Record.Location != ResourceDecoding.ResourceCipher.GetString(1895073020 << 3 ^ -2019254372) && !(e.Record is UnassignedDocuments);
			editSourceLink.Enabled = !(e.Record is UnassignedDocuments);
			deleteSourceLink.Enabled = !(e.Record is UnassignedDocuments);
			// Adding documents is allowed only from the unassigned-documents row or the
			// all-sources row.
			addDocumentLink.Enabled = e.Record is UnassignedDocuments || e.Record is AllIndexableSourceRecords;
			// Resetting first keeps the previous record's documents from staying in the list.
			documentList.Reset();
			documentList.ShowDocuments(e.Record);
		}

		protected override void RefreshView()
		{
			// A null source with selectLast false ends with the all-sources row selected once the
			// list is reloaded.
			UpdateView(null, true, true, false);
		}

		private void UpdateView(IndexableSourceRecord source, bool refreshList, bool resetDocuments, bool selectLast)
		{
			// With no model, only the select-an-index placeholder is shown, and nothing else is
			// touched.
			if (model == null)
			{
				sourcesList.Visible = false;
				pleaseSelectIndexPanel.Visible = true;
				documentList.Enabled = false;
				optionsPanel.Visible = false;
				return;
			}
			documentList.Enabled = true;
			optionsPanel.Visible = true;
			pleaseSelectIndexPanel.Visible = false;
			if (refreshList)
			{
				ArrayList indexedSources = model.GetIndexedSources();
				// One entry or fewer with no unassigned documents counts as empty, and the import
				// placeholder replaces the list.
				if (indexedSources.Count <= 1 && model.IsUnassignedDocsEmpty())
				{
					sourcesList.Visible = false;
					pleaseImportPanel.Visible = true;
					// While the placeholder shows, adding a document is the only enabled command
					// besides import.
					refreshContentLink.Enabled = false;
					deleteSourceLink.Enabled = false;
					editSourceLink.Enabled = false;
					addDocumentLink.Enabled = true;
				}
				else
				{
					pleaseImportPanel.Visible = false;
					sourcesList.Visible = true;
					sourcesList.LoadRecords(indexedSources);
				}
			}
			if (resetDocuments)
			{
				documentList.Reset();
			}
			// When refreshList is false, the placeholder's visibility is left over from the
			// previous call. Selection is skipped whenever the list is hidden.
			if (!pleaseImportPanel.Visible)
			{
				// Precedence: selectLast wins, then a null or all-sources record selects the
				// all-sources row, and any other record is selected directly.
				if (source == null && !selectLast)
				{
					sourcesList.SelectAllSourcesItem();
				}
				else if (!selectLast)
				{
					if (source is AllIndexableSourceRecords)
					{
						sourcesList.SelectAllSourcesItem();
					}
					else
					{
						sourcesList.SelectRecord(source);
					}
				}
				else
				{
					sourcesList.SelectLastItem();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Puts the options panel and source list in the top split panel and docks the document
		/// list in the bottom one, with layout suspended until every child is configured.
		/// </summary>
		private void InitializeComponent()
		{
			splitContainer = new System.Windows.Forms.SplitContainer();
			optionsPanel = new Zallavio.SearchEngine.Web.Design.IMT2.Content.OptionsPanel();
			sourcesList = new IndexedSourcesListControl();
			documentList = new Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources.DocumentList();
			splitContainer.Panel1.SuspendLayout();
			splitContainer.Panel2.SuspendLayout();
			splitContainer.SuspendLayout();
			SuspendLayout();
			splitContainer.BackColor = System.Drawing.Color.Transparent;
			splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer.Location = new System.Drawing.Point(0, 0);
			splitContainer.Name = ResourceDecoding.ResourceCipher.GetString(-1410353715 ^ -1410396853);
			splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			splitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(243, 246, 251);
			splitContainer.Panel1.Controls.Add(optionsPanel);
			splitContainer.Panel1.Controls.Add(sourcesList);
			splitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(243, 246, 251);
			splitContainer.Panel2.Controls.Add(documentList);
			splitContainer.Size = new System.Drawing.Size(930, 786);
			splitContainer.SplitterDistance = 340;
			splitContainer.TabIndex = 1;
			optionsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			optionsPanel.BackColor = System.Drawing.Color.Transparent;
			optionsPanel.Commands = null;
			optionsPanel.Font = new System.Drawing.Font(ResourceDecoding.ResourceCipher.GetString(-1156992718 ^ -1157005074), 8f);
			optionsPanel.Location = new System.Drawing.Point(718, 57);
			optionsPanel.Name = ResourceDecoding.ResourceCipher.GetString(-1984322047 << 1 ^ 326366388);
			optionsPanel.Size = new System.Drawing.Size(184, 261);
			optionsPanel.TabIndex = 1;
			sourcesList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			sourcesList.BackColor = System.Drawing.Color.Transparent;
			sourcesList.Font = new System.Drawing.Font(ResourceDecoding.ResourceCipher.GetString(582016949 ^ 796022751 ^ 230865334), 8f);
			sourcesList.Location = new System.Drawing.Point(0, 0);
			sourcesList.Name = ResourceDecoding.ResourceCipher.GetString(-1267500050 ^ 1095084101 ^ -180982913);
			sourcesList.Size = new System.Drawing.Size(712, 338);
			sourcesList.TabIndex = 0;
			documentList.Dock = System.Windows.Forms.DockStyle.Fill;
			documentList.Font = new System.Drawing.Font(ResourceDecoding.ResourceCipher.GetString(-1960607250 ^ -1960595406), 8.25f);
			documentList.Location = new System.Drawing.Point(0, 0);
			documentList.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			documentList.Name = ResourceDecoding.ResourceCipher.GetString(862948895 ^ -153165145 ^ -978246844);
			documentList.Size = new System.Drawing.Size(928, 440);
			documentList.TabIndex = 0;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(splitContainer);
			base.Name = ResourceDecoding.ResourceCipher.GetString(-1232217811 >> 1 ^ -616147558);
			base.Size = new System.Drawing.Size(930, 786);
			splitContainer.Panel1.ResumeLayout(performLayout: false);
			splitContainer.Panel2.ResumeLayout(performLayout: false);
			splitContainer.ResumeLayout(performLayout: false);
			ResumeLayout(performLayout: false);
		}
	}
}
