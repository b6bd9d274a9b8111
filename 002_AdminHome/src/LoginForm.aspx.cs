using System;
using System.Collections.Specialized;


namespace Zallavio.SearchEngine.Admin
{
	/// <summary>
	/// Login page for the search admin web app.
	/// </summary>
    public class LoginForm : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox TBUserName;
        protected System.Web.UI.WebControls.TextBox TBUserPassword;
        protected System.Web.UI.WebControls.Label LError;
        protected System.Web.UI.WebControls.Button BSubmit;
        
        private NameValueCollection settings = ConfigurationManagerWrapper.AppSettings;

        protected void Page_Load(object sender, System.EventArgs e)
		{
            //check the license level
            if (new LicenseLevel().Level == LicenseType.Lite)
            {
                // This refuses the Lite licence level before any login logic runs.
                throw new Exception("The Zallavio Search Admin web app. cannot be used with SearchUnit Lite installed, please uninstall SearchUnit Lite, and install SearchUnit Pro.");
            }


            //if we don't have a username and password in the web.config then skip the login screen and redirect to default.aspx.
			if ( (settings["zallavio-search-admin-username"] == null && settings["zallavio-search-admin-password"] == null) || ((settings["zallavio-search-admin-username"].CompareTo("") == 0 && settings["zallavio-search-admin-password"].CompareTo("") == 0)) )
            {
				Session["validUser"] = true;
                // Redirect ends the response, so the rest of the load does not run.
                Response.Redirect("default.aspx");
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
            this.ID = "Form1";
		}
		#endregion

        protected void BSubmit_Click(object sender, System.EventArgs e)
        {
            // Login succeeds when both settings are absent, or when both the name and the password
            // compare equal to the typed values.
            if ((settings["zallavio-search-admin-username"] == null && settings["zallavio-search-admin-password"] == null) || ((settings["zallavio-search-admin-username"].CompareTo(TBUserName.Text) == 0 && settings["zallavio-search-admin-password"].CompareTo(TBUserPassword.Text) == 0)))
            {
                Session["validUser"] = true;
                Response.Redirect("default.aspx");
            }
            else
				LError.Text  = "Invalid login details, please try again.";
        }
    }
}
