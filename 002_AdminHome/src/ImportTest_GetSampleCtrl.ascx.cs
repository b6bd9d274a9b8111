/*
 * Fetches a sample from one source into a DataSet kept in the session and shows the set's first
 * table in a grid. The host page sets Configuration and the test fields. ImportTestPage then calls
 * DoProcess through a delegate's BeginInvoke, so the sample is fetched off the request thread, and
 * a later request's Page_Load binds whatever the set holds. Label texts are carried across
 * requests by StoreControlViewState and RestoreControlViewState.
 */
namespace Zallavio.SearchEngine.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Zallavio.SearchEngine.Web.ConfigurationEditor.Web;
	using Zallavio.SearchEngine.Admin;
	using Zallavio.SearchEngine.Index;
	using Zallavio.SearchEngine.Index.IndexableSources;
	using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
	using Zallavio.SearchEngine.Documents;

	/// <summary>
	///		Summary description for ImportTest_GetSampleCtrl.
	/// </summary>
	public class ImportTest_GetSampleCtrl : System.Web.UI.UserControl, AsyncableUserControl
	{
		private Configuration _configuration;
		public Configuration Configuration
		{
			get
			{
				// Falls back to a new default Configuration when the host never set one.
				if(_configuration==null){_configuration=new Configuration();}
				return _configuration;
			}
			set{_configuration=value;}
		}
		public SourceType testType;
		public string location;
		public string query;
		public string uniqueField;
		public string resultURL;
		public System.Collections.Hashtable extensionData;
		
		#region  Event Handlers
		/// <summary>
		/// Raised for each reader exception that the document index reports during DoProcess.
		/// </summary>
		public event EventHandler ImportExceptionOccurred;
		#endregion

		#region TestSet
		private DataSet TestSet
		{
			get
			{
				// Created on demand, so the getter never returns null; ImportTestPage also creates
				// the set on its initial load, before the sample starts.
				if (Session["TestDataSet"]==null)
					Session["TestDataSet"] = new DataSet();
				return Session["TestDataSet"] as DataSet;
			}
			set{Session["TestDataSet"]=value;}
		}

		#endregion
		
		protected System.Web.UI.WebControls.Button StartTestButton;
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected Label ErrorMessageLabel;
		protected Label MessageLabel;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{	
			// Binds only when the first table has at least one row; an empty sample leaves the
			// grid unbound.
			if (TestSet!=null && TestSet.Tables.Count>0 && TestSet.Tables[0].Rows.Count>0)
			{
				DataGrid1.DataSource = TestSet.Tables[0];
				DataGrid1.DataBind();
			}

		}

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		#region AsyncableUserControl Members
		public void Disable()
		{
		}

		public void Enable()
		{
		}

		public void OnProcessStart()
		{
		}

		public void OnProcessEnd()
		{
		}

		public void OnError(string message)
		{
			ErrorMessageLabel.Text = message;
		}

		public void RestoreControlViewState()
		{
			// StoreControlViewState must have run earlier in this session, because both stored
			// values are read with ToString.
			MessageLabel.Text = Session["Test_MessageLabel.Text"].ToString();
			ErrorMessageLabel.Text = Session["Test_ErrorMessageLabel.Text"].ToString();
		}

		public void StoreControlViewState()
		{
			Session["Test_MessageLabel.Text"] = MessageLabel.Text;
			Session["Test_ErrorMessageLabel.Text"] = ErrorMessageLabel.Text;
		}

		public string Progress
		{
			set {}
		}

		public void DoProcess(RunnableProcesses proc)
		{
			DocumentIndex di = null;

			try
			{
				// A session-cached index is reused unless it is missing or closed. The finally
				// block always closes it, so each later run opens a new one.
				di = Session["DocumentIndex"] as DocumentIndex;
				if (di == null || di.IsClosed)
				{
					di = new DocumentIndex(this.Configuration);
					Session["DocumentIndex"] = di;
				}

				IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(testType, location, query, uniqueField, resultURL);
				record.SetExtensionData(extensionData);

				di.ReaderExceptionOccurred += new ReaderExceptionOccurredEventHandler(DocumentIndex_ReaderExceptionOccurred);

				// Passes 10 and the session DataSet, which Page_Load later binds to the grid.
				di.GetImportSample(record, TestSet, 10, null);
			}
			catch (Exception ex)
			{
				string inner = "";
				// Only the message of an inner WebException is appended, after an HTML line break.
				if(ex.InnerException != null && ex.InnerException is System.Net.WebException)
				{
					inner = "<br />"+ex.InnerException.Message;
				}

				OnError("Exception: " + ex.Message + inner);
			}
			finally
			{
				if(di != null)
				{
					di.Close();
				}

				di = null; //this line is here so that if the page hits the BACK button, then there will not be runtime errors.
				// Set whether the sample succeeded or failed.
				MessageLabel.Text = "Finished.  ";
			}
		}

		private void DocumentIndex_ReaderExceptionOccurred(object sender, ReaderExceptionOccurredEventArgs e)
		{
			if (ImportExceptionOccurred != null)
				ImportExceptionOccurred(this, e);
		}
		#endregion
	}
}
