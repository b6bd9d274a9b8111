using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zallavio.SearchEngine.Utils;

namespace Zallavio.SearchEngine.Admin
{
	public class OperationLogViewer : System.Web.UI.UserControl
	{		
		protected void Page_Load(object sender, System.EventArgs e)
		{
        }

        /// <summary>
        /// Only defers to the base, which raises the Unload event; dropping the base call would
        /// stop it.
        /// </summary>
        override protected void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
        }

		#region Web Form Designer generated code
		/// <summary>
		/// Designer wiring runs first so its handlers exist before Init is raised.
		/// </summary>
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
