using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Zallavio.SearchEngine.Web;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Utils.QueryParser;


namespace Zallavio.SearchEngine.Admin
{
	public class TestSearchResults : AdminWebPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            Setup();
            // Dynamically added controls must be recreated on every request, including postbacks,
            // so the result control is built on each load.
            Zallavio.SearchEngine.Web.SearchResult searchResult = new Zallavio.SearchEngine.Web.SearchResult();
			PlaceHolder1.Controls.Add(searchResult);
			// Points the control at the absolute path of the current index folder.
			searchResult.IndexDirectory = IndexDirectory.AbsoluteFilePath;
		    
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
