/*
 * Builds the admin import form: the operator picks a source type, fills in location, query,
 * unique-field and result-URL boxes, and can see how many indexed documents each existing source
 * holds. Each load reads the existing source records from the document index, unless the index is
 * locked. Each load also rebuilds the help popups and a JavaScript object that describes every
 * source type's fields. On first load the source type list is filled, and the field labels are set
 * by the same handler that runs when the selection changes. Per-source counts come from an index
 * opened when a source in the list is selected.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zallavio.SearchEngine.Admin;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Web;

namespace Zallavio.SearchEngine.Admin
{
	/// <summary>
	/// Summary description for Import.
	/// </summary>
	public class Import2 : AdminWebPage
	{
		/// <summary>
		/// These popups are created in FillHelpPopupControls on every request and are null until it
		/// runs, so SetHelpTexts must come after it.
		/// </summary>
		protected Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUpLocation;
		protected Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUpQuery;
		protected Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUpUnique;
		protected Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUpResultURL;
		protected Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUpSourceType;
		/// <summary>
		/// Holds the JavaScript text built by CreateLabelHash: a var texts declaration with one
		/// entry for each source type that has an IndexableSourceFieldsAttribute.
		/// </summary>
		protected string hash;
		/// <summary>
		/// Added to moreOptionsPH on every load; its Data becomes the extension data of the record
		/// built by CreateCurrentRecord.
		/// </summary>
		protected MoreOptionsControl moreOptionsBT = new MoreOptionsControl();
		/// <summary>
		/// Put into the result URL box when the chosen source type uses a result URL and the box is
		/// empty; the {0}, {1} and {2} slots stay literal in this code.
		/// </summary>
		private string defaultResultURL = "http://localhost/recordViewer.aspx?key={0}&keyField={1}&sourceID={2}";
		/// <summary>
		/// Set when opening or reading the index throws IndexLockedException; the source list is
		/// then left unfilled and selecting a source shows no count.
		/// </summary>
		protected bool lockedMode;
		/// <summary>
		/// Holds the records read from the index on each load; list box items are their ToString
		/// values, which GetIndexableSourceRecordFromSelectedItem matches to get a record back.
		/// Stays empty when the index is locked.
		/// </summary>
		private ArrayList existingSources = new ArrayList();
		/// <summary>
		/// Text for the source-type help popup, assigned in SetHelpTexts.
		/// </summary>
		String sourceTypeHelp =
			"Choose the type of source that you wish to import documents from.\n" +
			"Website - to crawl a web-site.\n" +
			"FileSystemDocumentStore - to import documents from a virtual directory on this machine.\n" +
			"MSSQL, Oracle, OLE, CustomDataSetProvider - to import data from a database or dataset";

		#region control declaration
		protected System.Web.UI.WebControls.Label title;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label ErrorMessageLabel;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.PlaceHolder helpPopUpSourceTypePH;
		protected System.Web.UI.WebControls.DropDownList sourceTypeDD;
		protected System.Web.UI.WebControls.PlaceHolder helpPopUpLocationPH;
		protected System.Web.UI.WebControls.Label locationLabel;
		protected System.Web.UI.WebControls.TextBox locationTB;
		protected System.Web.UI.WebControls.PlaceHolder helpPopUpQueryPH;
		protected System.Web.UI.WebControls.Label queryLabel;
		protected System.Web.UI.WebControls.TextBox queryTB;
		protected System.Web.UI.WebControls.PlaceHolder helpPopUpUniquePH;
		protected System.Web.UI.WebControls.Label uniqueFieldLabel;
		protected System.Web.UI.WebControls.TextBox uniqueFieldTB;
		protected System.Web.UI.WebControls.PlaceHolder helpPopUpResultURLPH;
		protected System.Web.UI.WebControls.Label resultURLLabel;
		protected System.Web.UI.WebControls.TextBox resultURLTB;
		protected System.Web.UI.WebControls.PlaceHolder moreOptionsPH;
		protected System.Web.UI.WebControls.ListBox SourcesLB;
		protected System.Web.UI.WebControls.Label numberOfRecords;
		protected OperationLogViewer OperationLogViewer1;
		#endregion

		/// <summary>
		/// Each read builds a new record from the current form values, so the result follows
		/// whatever is in the boxes at that moment.
		/// </summary>
		private Hashtable ExtensionDataHash
		{
			get {return CreateCurrentRecord().GetExtensionData();}
		}


		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			Setup();

			// Hooks the list box's client-side change event to the script function onSourceSelect.
			SourcesLB.Attributes["onchange"]="onSourceSelect(this)";

			//set up more options button
			moreOptionsBT.Enabled = true;
			moreOptionsBT.Text = "More Options";
			moreOptionsBT.TargetPage = "Import_MoreOptions.aspx";
			moreOptionsPH.Controls.Add(moreOptionsBT);
			// Clears the button's data on every load; the source type handler gives it extension
			// data later when the chosen type offers more options.
			moreOptionsBT.SetData(null);

			// Must run before InitSourceTypes, because that path reaches SetHelpTexts, which
			// writes to these popups.
			FillHelpPopupControls();
			
			try
			{
				// An IndexLockedException from either opening the index or reading its records is
				// caught below; other exceptions leave the page.
				DocumentIndex di = new DocumentIndex(this.Configuration);
				try
				{
					// Read on every request, postbacks included, because the selection handler
					// needs the records to match list items; the list itself is filled only on
					// first load.
					existingSources = di.GetIndexableSourceRecords();
					if(!IsPostBack) FillSourceList();
				}
				finally
				{
					// Closed even when reading the records throws.
					di.Close();
				}
			}
			catch (Zallavio.SearchEngine.Index.IndexLockedException)
			{
				lockedMode = true;
			}

			// Rebuilt on every request, since a page field is not kept between requests.
			CreateLabelHash();

			if(!IsPostBack)
			{
				// Fills the dropdown and applies the saved selection only on first load.
				InitSourceTypes();
			}
		}
		#endregion

		#region CreateLabelHash()
		/// <summary>
		/// Create a hashtable of help texts and whether or not each should be enabled (ie, should
		/// they appear?) as javascript
		/// </summary>
		private void CreateLabelHash()
		{
			// For a type T with a location text and no query text, the output reads like var texts
			// = {T:{lt:"...", lte:true,qt:"", qte:false,...}};
			hash = "var texts = {";
			SourceType[] values = ((SourceType[])Enum.GetValues(typeof(SourceType)));
			for(int i = 0; i < values.Length ; i++)
			{
				SourceType sourceType = values[i];
				IndexableSourceFieldsAttribute att = IndexableSourceFieldsAttribute.GetAttribute(sourceType);
				// Types that have no fields attribute get no entry at all.
				if(att != null)
				{				
					hash += sourceType.ToString() + ":{";
					// The flags come from bool.ToString().ToLower(), which gives the script
					// literals true and false. Backslashes in the location and query labels are
					// doubled so they survive inside the quoted literal.
					hash += "lt:\"" + ((att.LocationText != null)?att.LocationText.Replace("\\", "\\\\"):"") + "\", lte:" + (att.LocationText != null).ToString().ToLower();
					hash += ",qt:\"" + ((att.QueryText != null)?att.QueryText.Replace("\\", "\\\\"):"") + "\", qte:"  + (att.QueryText != null).ToString().ToLower();
					hash += ",ut:\"" + ((att.UniqueText != null)?att.UniqueText:"") + "\", ute:"  + (att.UniqueText != null).ToString().ToLower();
					hash += ",rt:\"" + ((att.ResultURLText != null)?att.ResultURLText:"") + "\", rte:"  + (att.ResultURLText != null).ToString().ToLower();

					IndexableSourceFieldHelpAttribute helpAtt = IndexableSourceFieldHelpAttribute.GetAttribute(sourceType);
					// In location help, backslashes are doubled, newlines become spaces and single
					// quotes become backticks. In the three help texts below, each newline gets a
					// backslash before it, and a null text becomes an empty string.
					hash += ",lth:\"" + helpAtt.LocationHelp.Replace("\\", "\\\\").Replace("\n", " ").Replace("'", "`") + "\"";
					if(helpAtt.QueryHelp != null) hash += ",qth:\"" + helpAtt.QueryHelp.Replace("\\", "\\\\").Replace("\n", "\\\n") + "\"";
					else hash += ",qth:\"\"";
					if(helpAtt.UniqueHelp != null) hash += ",uth:\"" + helpAtt.UniqueHelp.Replace("\\", "\\\\").Replace("\n", "\\\n") + "\"";
					else hash += ",uth:\"\"";
					if(helpAtt.ResultURLHelp != null) hash += ",rth:\"" + helpAtt.ResultURLHelp.Replace("\\", "\\\\").Replace("\n", "\\\n") + "\"";
					else hash += ",rth:\"\"";

					// Tells the script whether the type offers more options, the same value the
					// selection handler uses for the button's Enabled state.
					hash += ", me:" + att.MoreOptions.ToString().ToLower();
					
					hash += "}";
					if(i < values.Length-2) hash += ",";
				}
			}
			hash += "};";
		}
		#endregion

		#region InitSourceTypes()
		/// <summary>
		/// Lists every SourceType name except those whose persistence attribute reports IsPersisted
		/// false. It then restores this session's last choice and runs the selection handler
		/// directly, so labels, boxes and help match the chosen type.
		/// </summary>
		public void InitSourceTypes()
		{
			System.Type enumType = typeof(SourceType);
			sourceTypeDD.Items.Clear();
			foreach(string item in Enum.GetNames(enumType))
			{
				bool isImportable = true;
				try
				{
					// If the attribute lookup or the IsPersisted read throws, the empty catch
					// below leaves isImportable true and the type is listed.
					isImportable = IndexableSourceRecordPersistenceAttribute.GetAttribute((SourceType)Enum.Parse(typeof(SourceType),item,false)).IsPersisted;
				}
				catch (Exception){} //assume it is OK if it is not in the list, therefore it does not hurt to put it in the import list too.

				if(isImportable)
				{
					sourceTypeDD.Items.Add(item);
				}
			}
			
			// This value is written by the selection handler, so a fresh visit reopens on the last
			// type chosen in this session.
			if (Session["sourceTypeDD.SelectedValue"] != null)
				sourceTypeDD.SelectedValue = Session["sourceTypeDD.SelectedValue"].ToString();
			
			// Called with null arguments; the handler uses neither of them.
			sourceTypeDD_SelectedIndexChanged(this, null);
			
		}
		#endregion

		#region FillHelpPopupControls()
		/// <summary>
		/// Initalize help control references.
		/// </summary>
		private void FillHelpPopupControls()
		{
			helpPopUpLocation = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
			helpPopUpQuery = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
			helpPopUpUnique = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
			helpPopUpResultURL = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
			helpPopUpSourceType  = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
			
			helpPopUpLocationPH.Controls.Add(helpPopUpLocation);
			helpPopUpQueryPH.Controls.Add(helpPopUpQuery);
			helpPopUpUniquePH.Controls.Add(helpPopUpUnique);
			helpPopUpResultURLPH.Controls.Add(helpPopUpResultURL);
			helpPopUpSourceTypePH.Controls.Add(helpPopUpSourceType);
		}
		#endregion

		#region sourceTypeDD_SelectedIndexChanged
		/// <summary>
		/// Runs on a selection change and from InitSourceTypes. Each field's label shows the
		/// attribute text, and its box is enabled only when that text is non-null; for example, a
		/// type without a query text gets an empty label and a disabled query box.
		/// </summary>
		protected void sourceTypeDD_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Saved so that InitSourceTypes can restore it on a later first load.
			Session["sourceTypeDD.SelectedValue"] = sourceTypeDD.SelectedValue;

			// Parsed case-sensitively from the item text; the items come from Enum.GetNames, so
			// item text and enum name match exactly.
			IndexableSourceFieldsAttribute att = IndexableSourceFieldsAttribute.GetAttribute((SourceType)Enum.Parse(typeof(SourceType),sourceTypeDD.SelectedItem.ToString(),false));
			
			locationLabel.Text = ((att.LocationText == null)?"":att.LocationText);
			locationTB.Enabled = (att.LocationText != null);
			
			queryLabel.Text = (att.QueryText == null)?"":att.QueryText;
			queryTB.Enabled = (att.QueryText != null);
			
			uniqueFieldLabel.Text = (att.UniqueText == null)?"":att.UniqueText;;
			uniqueFieldTB.Enabled = (att.UniqueText != null);
			
			resultURLLabel.Text = (att.ResultURLText == null)?"":att.ResultURLText;;
			resultURLTB.Enabled = (att.ResultURLText != null);
			// A typed result URL is kept when switching between two types that both use one;
			// switching to a type without one clears it.
			if (att.ResultURLText != null)
			{
				if (resultURLTB.Text == "")
					resultURLTB.Text = defaultResultURL;				
			}
			else resultURLTB.Text = "";
			
			moreOptionsBT.Enabled = att.MoreOptions;
			// The data is built from the current boxes; when the type has no more options, the
			// button keeps the null data set in Page_Load.
			if(att.MoreOptions)
			{
				moreOptionsBT.SetData(ExtensionDataHash);
			}
			
			SetHelpTexts();
		}
		#endregion
		
		#region GetEnumTypeFromString
		/// <summary>
		/// Parses case-insensitively, unlike the parse in the selection handler; throws
		/// ArgumentException when the text names no SourceType.
		/// </summary>
		private SourceType GetEnumTypeFromString(string type)
		{
			return (SourceType)Enum.Parse(typeof(SourceType), type, true);
		}
		#endregion

		#region CreateCurrentRecord
		/// <summary>
		/// Uses the dropdown's value and the text of all four boxes as they stand, disabled boxes
		/// included, then attaches the more-options button's data.
		/// </summary>
		private IndexableSourceRecord CreateCurrentRecord()
		{
			IndexableSourceRecord record =
				IndexableSourceRecordFactory.CreateRecord(
					GetEnumTypeFromString(sourceTypeDD.SelectedValue),
					locationTB.Text,
					queryTB.Text,
					uniqueFieldTB.Text,
					resultURLTB.Text);

			record.SetExtensionData(moreOptionsBT.Data);

			return record;
		}
		#endregion

		#region SetHelpTexts
		/// <summary>
		/// The four field popups get the fixed text "..", while per-type field help travels in the
		/// lth, qth, uth and rth entries of hash.
		/// </summary>
		private void SetHelpTexts()
		{
			helpPopUpLocation.HelpText = "..";
			helpPopUpQuery.HelpText = "..";
			helpPopUpUnique.HelpText = "..";
			helpPopUpResultURL.HelpText = "..";
			
			helpPopUpSourceType.HelpText = sourceTypeHelp;
		}
		#endregion

		#region SourcesLB_SelectedIndexChanged
		/// <summary>
		/// Skipped in locked mode, where no index could be opened during Page_Load.
		/// </summary>
		protected void SourcesLB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!lockedMode)
				UpdateNumberRecords();
		}
		#endregion;

		#region UpdateNumberRecords
		private void UpdateNumberRecords()
		{
			DocumentIndex di = new DocumentIndex(this.Configuration);
			try
			{
				// Opens a separate index for each count and closes it in the finally block, even
				// when counting throws.
				int count = di.GetNumberOfDocumentsFromIndexableSource(GetIndexableSourceRecordFromSelectedItem(SourcesLB.SelectedItem));
				numberOfRecords.Text = "Number of records: " + count.ToString();
			}
			finally
			{
				di.Close();
			}
		}
		#endregion

		#region GetIndexableSourceRecordFromSelectedItem
		/// <summary>
		/// Returns null when nothing is selected or when no record's ToString equals the item
		/// value; if two records share a ToString, the first one wins. The "All" item yields a new
		/// keyword record with location "All" instead of one taken from existingSources.
		/// </summary>
		private IndexableSourceRecord GetIndexableSourceRecordFromSelectedItem(ListItem selected)
		{
			IndexableSourceRecord retVal = null;
			if(selected != null)
			{
				if(selected.Value != "All")
				{
					foreach(IndexableSourceRecord record in existingSources)
					{
						if(record.ToString() == selected.Value)
						{
							retVal = record;
							break;
						}
					}
				}
				else
				{
					retVal = IndexableSourceRecordFactory.CreateRecord(KeywordIndexableSourceRecord.SourceType,"All", "", "", "");
				}
			}
			return retVal;
		}
		#endregion

		#region FillSourceList()
		/// <summary>
		/// "All" always comes first, then one item per record in the order the index returned them.
		/// Each item is added as a string, so its text and value are the same.
		/// </summary>
		private void FillSourceList()
		{
			SourcesLB.Items.Clear();
			SourcesLB.Items.Add("All");
			foreach(IndexableSourceRecord record in existingSources)
			{
				SourcesLB.Items.Add(record.ToString());
			}
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
