using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zallavio.SearchEngine.Admin;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index.IndexableSources;

namespace Zallavio.SearchEngine.Admin
{
	/// <summary>
	/// Summary description for ImportTestPage.
	/// </summary>
	public class ImportTestPage : AdminWebPage
	{
		/// <summary>
		/// Milliseconds between client reloads while the sample runs; passed to setTimeout.
		/// </summary>
		private int refreshPeriod = 1000;
		// held by a request while it loads the page, and by the process's thread while it stores its end (see EndProcess)
		private static readonly object stateLock = new object();

		#region Controls
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected OperationLogViewer OperationLogViewer1;
		protected ImportTest_GetSampleCtrl ImportTest_GetSampleCtrl1;
		#endregion

		/// <summary>
		/// Kept in session under a key derived from the page type name. The first read creates
		/// InitialLoad, and every write replaces the holder.
		/// </summary>
		private PageStateHolder.PageStates State
		{
			get
			{
				if (Session[GetType().Name + "PageState"] == null)
				{
					Session[GetType().Name + "PageState"] = new PageStateHolder(PageStateHolder.PageStates.InitialLoad);
				}
				return (Session[GetType().Name + "PageState"] as PageStateHolder).State;
			}
			set
			{
				Session[GetType().Name + "PageState"] = new PageStateHolder(value);
			}
		}

		#region activeControl
		/// <summary>
		/// Session holds the string "getsample" while the sample control is the active one. Any
		/// other value reads as no active control.
		/// </summary>
		private AsyncableUserControl activeControl
		{
			get
			{
				if (Session["importtest_activeControl"] as string == "getsample")
					return ImportTest_GetSampleCtrl1;
				else
					return null;

			}
			set
			{
				if (value == ImportTest_GetSampleCtrl1)
					Session["importtest_activeControl"] = "getsample";
				else
					Session["importtest_activeControl"] = null;
			}
		}

		/// <summary>
		/// The complement of activeControl: at most one of the two properties returns the sample
		/// control.
		/// </summary>
		private AsyncableUserControl inactiveControl
		{
			get
			{
				if (Session["importtest_activeControl"] as string != "getsample")
					return ImportTest_GetSampleCtrl1;
				else
					return null;
			}
		}
		#endregion

		#region Page_Load
		/// <summary>
		/// A state machine driven by timed reloads. InitialLoad starts the worker and moves to
		/// ReloadRunning. ReloadRunning keeps reloading until the worker sets ReloadFinishing.
		/// ReloadFinishing moves to ReloadFinished, which moves back to InitialLoad.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			Setup();

			// Each reload uses location.replace, so every cycle arrives as a GET and passes this
			// test.
			if (!IsPostBack)
			{
				OperationLogViewer1.Visible = false;

				if (State == PageStateHolder.PageStates.ReloadRunning)
				{
					if (activeControl != null)
						activeControl.RestoreControlViewState();
					if (inactiveControl != null)
						inactiveControl.RestoreControlViewState();
					DelayReload();
				}
				else if (State == PageStateHolder.PageStates.ReloadFinishing)
				{
					if (activeControl != null)
						activeControl.RestoreControlViewState();
					if (inactiveControl != null)
						inactiveControl.RestoreControlViewState();
					// do the molecular change over the end of the process
					// must be on the main Page thread, so it is done here
					// once process has finished.
					activeControl.OnProcessEnd();

					// Set before the next reload so OnProcessEnd runs only once per finished
					// process.
					State = PageStateHolder.PageStates.ReloadFinished;
					DelayReload();
				}
				else if (State == PageStateHolder.PageStates.ReloadFinished)
				{		
					//restore the states of the two controls after the reload
					if (activeControl != null)
						activeControl.RestoreControlViewState();
					if (inactiveControl != null)
						inactiveControl.RestoreControlViewState();
					if (inactiveControl != null)
						inactiveControl.Enable();
					State = PageStateHolder.PageStates.InitialLoad;
				}
				else if (State == PageStateHolder.PageStates.InitialLoad)
				{
					Session["TestDataSet"] = new DataSet(); // made here, before the sample runs beside the page, so both use the one set
					//load config
					Configuration con = new Configuration();
					ConfigurationManager cm = new ConfigurationManager(IndexDirectory.AbsoluteFilePath);
					cm.RetrieveConfiguration(con);

					//get parameters
					ImportTest_GetSampleCtrl1.Configuration = con;
					SourceType testType;
					// A missing or unknown type stops here before any process starts, leaving
					// State at InitialLoad.
					if (!Enum.TryParse(Page.Request.Params["type"], true, out testType))
					{
						ImportTest_GetSampleCtrl1.OnError("No source to test: press Test on the sources page.");
						return;
					}
					ImportTest_GetSampleCtrl1.testType = testType;
					ImportTest_GetSampleCtrl1.location = Page.Request.Params["location"];
					ImportTest_GetSampleCtrl1.query = Page.Request.Params["query"];
					ImportTest_GetSampleCtrl1.uniqueField = Page.Request.Params["uniqueField"];
					ImportTest_GetSampleCtrl1.resultURL = Page.Request.Params["resultURL"];
					// The extension data is looked up by the moreOptionsID value passed in the
					// query string.
					ImportTest_GetSampleCtrl1.extensionData = 
						Zallavio.SearchEngine.Web.ConfigurationEditor.Web.MoreOptionsControl.GetData(Page.Request.Params["moreOptionsID"],Page);
					//start the process
					ImportTest_GetSampleCtrl1_StartImport(null,null);
				}
				
			}
		}
		#endregion

		#region DelayReload
		private void DelayReload()
		{
			// location.replace keeps the polling reloads out of the browser history. Setting
			// importCancelled stops the loop.
			ScriptRegisterWrapper.RegisterStartupScript(Page, "repost", "<script>var importCancelled=false;setTimeout('reloadPage()', " + refreshPeriod.ToString() +	"); " +
				"function reloadPage(){blockUnload=true;if(!importCancelled)location.replace('ImportTestPage.aspx');}</script>");
		}
		#endregion
		
		#region StartProcess
		/// <summary>
		/// State is written as ReloadRunning before StartAsync. The worker's later write of
		/// ReloadFinishing therefore cannot be overwritten by this one.
		/// </summary>
		private void StartProcess()
		{
			//do the molecular change in all the elements before launching the process
			//we have to call it here, since when the process is started asyncronously
			//we don't have a graphical representation of the page anymore
			activeControl.OnProcessStart();
			if (inactiveControl != null)
				inactiveControl.Disable();
			DelayReload();
			State = PageStateHolder.PageStates.ReloadRunning;
			//save the state of content for both the controls
			activeControl.StoreControlViewState();
			if (inactiveControl != null)
				inactiveControl.StoreControlViewState();
			StartAsync();
		}
		#endregion

		#region EndProcess
		private void EndProcess()
		{
			//unset the molecular change in the element
			activeControl.OnProcessEnd();

			//save the state of content for both the controls
			activeControl.StoreControlViewState();
			if (inactiveControl != null)
				inactiveControl.StoreControlViewState();

			State = PageStateHolder.PageStates.ReloadFinishing;
			//refresh the graphical representation of the page
			DelayReload();
		}
		#endregion


		#region Process Execution
		private delegate void StartDelegate(RunnableProcesses proc);
		private IAsyncResult StartAsync()
		{
			StartDelegate d = new StartDelegate(activeControl.DoProcess);
			// DoProcess runs on a thread-pool thread, and EndAsync is called back when it returns.
			return d.BeginInvoke(RunnableProcesses.Import, EndAsync, null);
		}

		/// <summary>
		/// Runs on the worker thread. After collecting any exception from DoProcess, it runs
		/// EndProcess under stateLock so its session writes cannot interleave with a request inside
		/// OnLoad.
		/// </summary>
		void EndAsync(IAsyncResult ar)
		{
			// The delegate is recovered from the AsyncResult so EndInvoke can be called, which
			// rethrows any exception from DoProcess.
			StartDelegate d = (StartDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
			try
			{
				d.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				activeControl.OnError("Exception: " + ex.Message);
			}
			// parent thread must be responsible for method that changes
			// page state (see EndProcess)			
			lock (stateLock)
				EndProcess();
		}
		#endregion


		override protected void OnLoad(EventArgs e)
		{
			// The whole load, including Page_Load, runs under the same lock, so it sees State
			// either before or after EndProcess, never halfway through.
			lock (stateLock)
				base.OnLoad(e);
		}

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

		//start button click handler for get sample control
		private void ImportTest_GetSampleCtrl1_StartImport(object sender, System.EventArgs e)
		{
			activeControl = ImportTest_GetSampleCtrl1;
			StartProcess();	//launch importation in a separate thread
		}
	}
}
