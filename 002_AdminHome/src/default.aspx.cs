/*
 * Admin home page. Page_Load refuses to run under a Lite license, adds a test search box and,
 * unless an app setting disables it, wires up the index directory chooser. Users without a
 * validUser session flag are sent to the login form; valid users get SetState. SetState loads the
 * configuration for the current index directory and shows the index status. When the chooser
 * raises its change event, the handler records the old path, switches to the new one and runs
 * SetState again.
 */
namespace Zallavio.SearchEngine.Admin 
{
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Index;
    using System;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class _default : AdminWebPage 
    {
        public string directory;

        private System.Web.UI.WebControls.Image statusImage;

        /// <summary>
        /// Holds the index directory from the prior page load.  Used for checking
        /// that the user entered directory is not a nonsense value.
        /// </summary>
        private string priorIndexDirectory;
    
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.HyperLink HLLocationCatgories;
        protected System.Web.UI.WebControls.HyperLink HLLocationCategories;
        protected System.Web.UI.WebControls.HyperLink HLBuildIndex;
        protected System.Web.UI.WebControls.HyperLink HLCrawl;
        protected System.Web.UI.WebControls.HyperLink HLconfiguration;
        protected System.Web.UI.WebControls.HyperLink Hyperlink1;
        protected System.Web.UI.WebControls.Label IdxMessage;
        protected System.Web.UI.WebControls.HyperLink HLUri;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.HyperLink Hyperlink2;
        protected System.Web.UI.WebControls.Panel operationsPanel;

        protected IndexDirectoryChooser Chooser;
        protected System.Web.UI.WebControls.PlaceHolder StatusPlaceHolder;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
        
        /// <summary>
        /// Throws before anything else for a Lite license, so the page never renders in that case.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            //check that Search Admin is not installed with SearchUnit Lite.  Doesn't really have
            //a purpose anymore as the SearchBox will show the user an error if they try to search,
            //and all other parts of Admin are not accessible because SearchUnit Lite doesn't
            //support indexing
            if(new  LicenseLevel().Level == LicenseType.Lite) {
                throw new Exception("The Zallavio Search Admin web app. cannot be used with SearchUnit Lite installed, please uninstall SearchUnit Lite, "
                    +"and install SearchUnit Pro.");
            }

            //index test search result
            Zallavio.SearchEngine.Web.SearchBox sBox = new Zallavio.SearchEngine.Web.SearchBox();
            this.PlaceHolder1.Controls.Add(sBox);
            sBox.ResultPageURL = "TestSearchResults.aspx";

            // Only the value false, in any case, hides the chooser. Otherwise, including when the
            // setting is missing, the change handler is attached, and it fires after Page_Load on
            // a postback.
            if(ConfigurationManagerWrapper.AppSettings["zallavio-search-admin-allow-select-directory"] != null &&
                ConfigurationManagerWrapper.AppSettings["zallavio-search-admin-allow-select-directory"].ToLower() == "false"){
                this.Chooser.Visible = false;
            }
            else{
                Chooser.ChangeIndexDirectory += new EventHandler(Chooser_ChangeIndexDirectory);
            }

            // A missing session flag converts to false, so the user is redirected; passing true
            // ends the response.
            if(System.Convert.ToBoolean(this.Session["validUser"])) {
                this.SetState();
            }
            else{
                Response.Redirect("loginForm.aspx", true);
            }
        }

        /// <summary>
        /// May run twice on one postback, once from Page_Load and again from the chooser handler,
        /// so output it adds must not pile up.
        /// </summary>
        private void SetState(){
            Chooser.Warning = "";
            try {
                // An index in an older format sends the user to the upgrade page before its
                // configuration is read.
                if(!IndexConvertor.IsIndexFormatCurrent(IndexDirectory.AbsoluteFilePath))
                {
                    Response.Redirect("UpgradeIndex.aspx");
                    return;
                }

                ConfigurationManager cm = new ConfigurationManager(IndexDirectory.AbsoluteFilePath);
                // Fills this.Configuration from the index directory; later steps read the index
                // through it.
                cm.RetrieveConfiguration(this.Configuration);


            }
            catch(DirectoryNotFoundException ex) {
                //invalid directory, revert to prior and show a warning
                IndexDirectory.SetFlexiPath(this.priorIndexDirectory);
                this.Chooser.Warning = "Please specify a directory that exists on the server, and that the ASP.NET user (eg IIS_IUSRS) has permission to write to.";
            }
            // Filled only on the first load, so on postbacks the chooser keeps what the user
            // typed.
            if(!Page.IsPostBack) {
                this.Chooser.IndexDirectoryPath = IndexDirectory.FlexiPath;
            }

            this.statusImage = new System.Web.UI.WebControls.Image();
            DocumentIndex documentIndex = null;

            

            DateTime lastBuiltTime;

            State state =null;
            bool indexLocked = false;

            // An InvalidOperationException from opening the index or reading its state is taken to
            // mean the index is locked; state then stays null.
            try {
                documentIndex = new DocumentIndex(this.Configuration);
                state = documentIndex.GetState();
            }
            catch(System.InvalidOperationException ex) {
                //means the index is locked
                indexLocked = true;
            }
            finally {
                if(documentIndex != null) {
                    documentIndex.Close();
                }
            }

            if(!indexLocked) {
                lastBuiltTime = state.LastIndexBuildDate;
                if(state.ValidForSearching) {
                    statusImage.ImageUrl = "Images/ok.png";
                    // Shows the build date as day, full month name and year, followed by the
                    // document count.
                    IdxMessage.Text = "The index was last built on: " + lastBuiltTime.Day + " " + lastBuiltTime.ToString("MMMM") + " " + lastBuiltTime.Year + ". ";
                }
                else {
                    statusImage.ImageUrl = "Images/warning.png";
                    IdxMessage.Text = ""; //index has not been built
                }
                IdxMessage.Text += "The number of documents known to the index is " + state.NumberOfDocuments + ".";
            }
            else {
                // A locked index opens a red bold wrapper here; the closing tag is appended after
                // the messages below.
                if(state != null
                    && state.ValidForSearching){
                    statusImage.ImageUrl = "Images/ok.png";
                    IdxMessage.Text = "<b style='color:red;'>";
                }
                else {
                    statusImage.ImageUrl = "Images/warning.png";
                    IdxMessage.Text = "<b style='color:red;'>";
                }
            }

            if(state != null) {
                IdxMessage.Text += "<br>" + state.GetInformationMessage();
            }
            else if(indexLocked){
                IdxMessage.Text += "The index is currently locked, this normally means an operation is in progress - check the Import page.";
            }
            if(indexLocked) {
                IdxMessage.Text += "</b>";
            }

            // Clearing first keeps a second SetState call on the same request from adding a second
            // status image.
            StatusPlaceHolder.Controls.Clear();
            StatusPlaceHolder.Controls.Add(this.statusImage);
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e) {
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
        private void InitializeComponent() {
        }
        #endregion

        /// <summary>
        /// Records the current path before switching, so SetState can revert to it if the new
        /// directory does not exist.
        /// </summary>
        private void Chooser_ChangeIndexDirectory(object sender, System.EventArgs e) {
            this.priorIndexDirectory = IndexDirectory.FlexiPath;
            IndexDirectory.SetFlexiPath(this.Chooser.IndexDirectoryPath);
            this.SetState();
        }
    }
}
