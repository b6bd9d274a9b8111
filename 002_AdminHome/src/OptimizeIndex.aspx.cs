using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Admin
{
	public class OptimizeIndex : AdminWebPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label title2;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Label ErrorMessageLabel;
		protected bool lockedMode = false;
        		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Called before the index probe, which reads this.Configuration.
            Setup();
            try
            {
                // Opening and closing the index at once only checks whether it is locked; no
                // instance is kept.
                new DocumentIndex(this.Configuration).Close();
            }
			catch(IndexLockedException)
			{
				// Stays true for the rest of this request; exceptions other than
				// IndexLockedException are not caught here.
				lockedMode = true;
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
