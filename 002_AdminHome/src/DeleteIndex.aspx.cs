/*
 * Admin page that deletes the search index, with or without its configuration, and then returns to
 * the home page. Both buttons call DoDelete, which opens a DocumentIndex, calls DeleteIndex with
 * the chosen flag and closes the index in a finally block before redirecting.
 */
namespace Zallavio.SearchEngine.Admin {
    using System;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Index;
    using Zallavio.SearchEngine.Utils;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Summary description for DeleteIndex.
    /// </summary>
    public class DeleteIndex : AdminWebPage{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.HyperLink HyperLink1;
        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label ErrLabel;

        protected void Page_Load(object sender, System.EventArgs e){
            Setup();
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e){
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
        private void InitializeComponent(){
    
        }
        #endregion

        /// <summary>
        /// Button1 deletes the configuration along with the index.
        /// </summary>
        protected void Button1_Click(object sender, System.EventArgs e){
            DoDelete(true);
        }

        /// <summary>
        /// Button2 deletes the index but keeps the configuration.
        /// </summary>
        protected void Button2_Click(object sender, System.EventArgs e){
            DoDelete(false);
        }

        private void DoDelete(bool configToo){
            this.Setup();
            // Starts as null so the finally block closes only an index that was actually opened.
            DocumentIndex di = null;
            try {
                di = new DocumentIndex(this.Configuration);
                di.DeleteIndex(configToo);
            }
            finally {
                if(di != null) {
                    di.Close();
                }
            }

            // Reached only when deletion did not throw. Passing true ends the response, so no
            // further page processing runs.
            Response.Redirect("default.aspx", true);
        }
    }
}
