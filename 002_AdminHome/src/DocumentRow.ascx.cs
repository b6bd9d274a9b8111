/*
 * User control for one row of a document list, editing a document's indexing flag, last index
 * date, location, content categories and security groups. The host supplies the name lists and
 * sets DocRec to fill the controls. Reading DocRec back rebuilds a Document from the controls,
 * matching selected names against category records held in session. Page_Load loads the
 * configuration from the index directory; the DocRec getter passes it to the Document it builds.
 */
namespace Zallavio.SearchEngine.Admin {
    using System;
    using System.Collections;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Utils;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    ///		Summary description for DocumentRow.
    /// </summary>
    public class DocumentRow : System.Web.UI.UserControl{
        /// <summary>
        /// Kept in session, so it is built once per session from the default or configured path.
        /// That first build needs a Page. Later reads refresh the stored path's resolver with the
        /// current page once per control instance.
        /// </summary>
        protected Zallavio.SearchEngine.Web.FlexiFilePath IndexDirectory{
            get{
                if(Session["IndexDirectory"] == null) {
                    string defaultPath = "~/IndexDirectory";
                    string configuredPath = ConfigurationManagerWrapper.AppSettings["zallavio-search-admin-default-directory"];
                    if(configuredPath != null && configuredPath.Length > 0) {
                        defaultPath = configuredPath;
                    }
                    if(this.Page == null) {
                        throw new InvalidOperationException("Can't obtain index directory as Page is null.");
                    }
                    Session["IndexDirectory"] = new Zallavio.SearchEngine.Web.FlexiFilePath(defaultPath, this.Page);
                }
                else if(!haveUpdatedResolver) {
                    (Session["IndexDirectory"] as Zallavio.SearchEngine.Web.FlexiFilePath).UpdateResolver(this.Page);
                    haveUpdatedResolver = true;
                }
                return Session["IndexDirectory"] as Zallavio.SearchEngine.Web.FlexiFilePath;
            }
            set {
                Session["IndexDirectory"] = value;
            }
        }
        /// <summary>
        /// False for each new control instance, so every row refreshes the session path's resolver
        /// once.
        /// </summary>
        private bool haveUpdatedResolver; //to avoid a server.mappath in this class

        Configuration _configuration;

        //controls
        protected System.Web.UI.WebControls.HyperLink HLuri;
        protected System.Web.UI.WebControls.Label LBlastDateIndexed;
        protected System.Web.UI.WebControls.CheckBox CBdontIndex;
        protected ContentListBox LBcontent;
        protected System.Web.UI.WebControls.ListBox DDlocations;
        protected SecurityListBox LBsecurity;
        protected System.Web.UI.WebControls.CheckBox CBquickSet;
        protected System.Web.UI.WebControls.CheckBox CBremoveUndo;

        /// <summary>
        /// True when the remove/undo check box is ticked.
        /// </summary>
        public bool isMarkedForDeletion{
            get{
                return this.CBremoveUndo.Checked;
            }
        }
        /// <summary>
        /// Only assigns the DataSource; binding is left to the host.
        /// </summary>
        public System.Collections.ArrayList LocationNames{
            set{
                this.DDlocations.DataSource = value;
            }
        }

        public System.Collections.ArrayList ContentNames{
            set{
                this.LBcontent.DataSource = value;
            }
        }

        public System.Collections.ArrayList SecurityGroupNames{
            set{
                this.LBsecurity.DataSource = value;
            }
        }

        /// <summary>
        /// Requires Page_Load to have run and the session lists locationRecords, contentRecords and
        /// securityRecords to be present. The getter turns names chosen in the controls back into
        /// those records.
        /// </summary>
        public Zallavio.SearchEngine.Documents.Document DocRec{
            get{
                // Built from NavigateUrl, which keeps the full URI, not from the shortened display
                // text.
                Zallavio.SearchEngine.Documents.Document doc = new Zallavio.SearchEngine.Documents.Document(new DocumentRecord(new Uri(this.HLuri.NavigateUrl)), _configuration);
                // Parsed back from the short date string shown in the label, so any time of day is
                // lost.
                doc.LastDateIndexed = Convert.ToDateTime(this.LBlastDateIndexed.Text);
                doc.DontIndex = this.CBdontIndex.Checked;

                ArrayList locationCategories =(ArrayList) Session["locationRecords" ];
                // If several location records share the selected name, the last one in the list is
                // used.
                foreach( LocationCategoryRecord location in locationCategories){
                    if(this.DDlocations.SelectedValue == location.Name) {
                        doc.LocationCategory = location;   
                    }
                }

                ArrayList contentCategories = (ArrayList)Session["contentRecords"];

                // Each selected list item adds every content record whose name equals its value,
                // so records with the same name are all added.
                foreach( ContentCategoryRecord contentCategory in contentCategories){
                    foreach(ListItem listItem in this.LBcontent.Items) {
                        if(listItem.Selected && listItem.Value == contentCategory.Name) {
                            doc.ContentCategories.Add(contentCategory);
                        }
                    }
                }
        
                SecurityGroupRecordList securityGroups = (SecurityGroupRecordList)Session["securityRecords"];

                foreach( SecurityGroupRecord securityGroup in securityGroups){
                    foreach(ListItem listItem in this.LBsecurity.Items) {
                        if(listItem.Selected && listItem.Value == securityGroup.Name) {
                            doc.SecurityGroups.Add( securityGroup);
                        }
                    }
                }

                return doc;

            }
            set{
                // Session directory must be non-null here. The ListBox items must already contain
                // the document's location name, or setting SelectedValue fails.
                Zallavio.SearchEngine.Documents.Document doc = value;
                this.HLuri.Target = "pageViewer";
                this.HLuri.NavigateUrl = doc.Uri.AbsoluteUri;
                this.HLuri.Text = doc.Uri.AbsoluteUri;
                int directoryStart;
                // Display text is shortened relative to the current directory. For example, with
                // directory .../docs, a URI ending /docs/a/b.htm shows as .../a/b.htm. Otherwise
                // it shows only the part from the last slash.
                if ((directoryStart=HLuri.Text.IndexOf(Session["directory"].ToString()))>-1)
                        HLuri.Text = "..."+HLuri.Text.Remove(0,directoryStart+Session["directory"].ToString().Length);
                else if (HLuri.Text.IndexOf("/")>-1)
                    HLuri.Text = "..."+this.HLuri.Text.Substring( this.HLuri.Text.LastIndexOf("/"));

                this.LBlastDateIndexed.Text = doc.LastDateIndexed.ToShortDateString();
                this.CBdontIndex.Checked = doc.DontIndex;
                
                this.DDlocations.SelectedValue = doc.LocationCategory.Name;
                
                this.LBcontent.DocRec = doc;
                this.LBsecurity.DocRec = doc;

            }
        }


        /// <summary>
        /// Loads a fresh configuration for this row from the index directory, for the DocRec getter
        /// to use.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e){
            this._configuration = new Configuration();
            ConfigurationManager cm = new ConfigurationManager(this.IndexDirectory.AbsoluteFilePath);
            cm.RetrieveConfiguration(this._configuration);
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(){

        }
        #endregion
	
    }
}
