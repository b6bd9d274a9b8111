/*
 * Admin page for adding one document URL to the index by hand. Page_Load runs AdminWebPage's Setup
 * and places a help pop-up. The click handler parses the typed text as a Uri and adds a Document
 * for it through a DocumentIndex. It then emits a startup script that reloads the left frame and
 * points the right2 frame at the ManageURIList view of that URL's directory.
 */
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
    /// Summary description for addADummyRecord.
    /// </summary>
    public class AddUrlPage : AdminWebPage{
        protected System.Web.UI.WebControls.Button AddUrlB;
        protected System.Web.UI.WebControls.TextBox AddUrlTB;
        protected System.Web.UI.WebControls.Label InvalidUrlLabel;
        protected System.Web.UI.WebControls.HyperLink HyperLink1;
        protected System.Web.UI.WebControls.PlaceHolder HelpPH;

        /// <summary>
        /// Page_Load runs before the click handler on a postback, so Setup has already run when
        /// BAddUrl_Click reads this.Configuration.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            Setup();

            //add the help pop up control and set the text
            Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUp = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
            helpPopUp.HelpText = "Document URLs can be added manually to the index here.  They will be indexed with the next build index operation.";

            HelpPH.Controls.Add( helpPopUp);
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

        protected void BAddUrl_Click(object sender, System.EventArgs e){
            this.InvalidUrlLabel.Text = "";
            // Empty text only sets the prompt message. Whitespace-only text passes this check, but
            // once trimmed it fails the Uri parse below and gets the invalid-URL message.
            if (this.AddUrlTB.Text != ""){
                // The index is opened before the text is parsed, so the invalid-URL path below
                // must close it before returning.
                DocumentIndex di = new DocumentIndex(this.Configuration);

                Uri uri;
                try{

                    uri = new Uri(AddUrlTB.Text.Trim());
                }
                catch (Exception){
                    this.InvalidUrlLabel.Text = "The URL entered does not appear valid, please check it.";
                    di.Close();
                    return;
                }
                DocumentRecord record = new DocumentRecord(uri, false);
                
                // Close sits in finally so the index is released even if AddDocument throws. In
                // that case the exception propagates and no refresh script is emitted.
                try{
                    di.AddDocument(new Zallavio.SearchEngine.Documents.Document(record, this.Configuration));
                }
                finally{
                    di.Close();
                }

                //script to refresh the left frame
				  int lastSlash = uri.AbsoluteUri.LastIndexOf("/");
				  // A last slash at index 8 or less lies inside the scheme separator (in an https
				  // URI the slashes of :// are at 6 and 7), so the whole URI is kept instead of
				  // being cut there.
				  if (lastSlash <= 8){ //it's the domain
						lastSlash = uri.AbsoluteUri.Length;
				  }
                // Drops the last segment and its slash, so a URI ending in /docs/a.htm gives a
                // directory ending in /docs. The Directories page passes directories to
                // ManageURIList in the same form.
                string directory = uri.AbsoluteUri.Substring(0,lastSlash);
                ScriptRegisterWrapper.RegisterStartupScript(this.Page, "refresh", "<script type='text/javascript'>top.left.location.reload();"+
                "top.right2.location.href='ManageURIList.aspx?directory="+HttpUtility.UrlEncode(directory)+"';</script>");

            }
            else{
                this.InvalidUrlLabel.Text = "Please enter a URL to add to the index.";
            }
        }
    }
}
