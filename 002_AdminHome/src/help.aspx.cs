namespace Zallavio.SearchEngine.Admin {
    using System;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Index;
    using Zallavio.SearchEngine.Utils;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Summary description for help.
    /// </summary>
    public class help : System.Web.UI.Page{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label message;
       

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A missing "text" parameter becomes "". The text is URL-decoded, "&apos;" is turned
            // back into an apostrophe, and the result is HTML-encoded because a Label writes its
            // text as markup.
            this.message.Text = HttpUtility.HtmlEncode(this.Page.Server.UrlDecode(this.Page.Request.Params.Get("text") ?? "").Replace("&apos;","'"));
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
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
