/*
 * Builds the left-frame list of indexed directories. It reads every indexed document and reduces
 * each URI to a directory string, remembering the scheme and host of the first document seen for
 * that directory. The directories are sorted and deduplicated without regard to case. They are
 * then written as links to ManageURIList in the right2 frame, under a bold heading each time the
 * scheme and host change. For indexable-source hosts, the heading shows the source's location and
 * query instead of the host.
 */
namespace Zallavio.SearchEngine.Admin {
    using System;
    using System.Collections;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
    using Zallavio.SearchEngine.Index;
    using Zallavio.SearchEngine.Index.IndexableSources;
    using Zallavio.SearchEngine.Utils;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Summary description for Directories.
    /// </summary>
    public class Directories : AdminWebPage{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label ErrLabel;


        /// <summary>
        /// Linear search returning the first record whose ID matches, or null when none does.
        /// </summary>
        IndexableSourceRecord FindRecordById(int sourceID, ArrayList sources){
            foreach(IndexableSourceRecord rec in sources){
                if(rec.ID == sourceID){
                    return rec;
                }
            }
            return null;
        }

        protected void Page_Load(object sender, System.EventArgs e){
            Setup();

            string currentDir;
            ArrayList URIs = new ArrayList();
            Hashtable SchemesAndHosts = new Hashtable();
            ArrayList dirs = new ArrayList();
           
            // Both lists are read and the index is closed before any rendering starts.
            DocumentIndex di = new DocumentIndex(this.Configuration);
            ArrayList documents = di.GetIndexedDocuments();
            ArrayList sourceRecords = di.GetIndexableSourceRecords();
            di.Close();

            foreach(Zallavio.SearchEngine.Documents.Document doc in documents){
                
                // A dot in the last path segment is taken as a file name, so the directory is the
                // URI minus its query and last segment. For example, a URI ending /docs/a.htm?x=1
                // becomes one ending /docs.
                if (doc.Uri.Segments[doc.Uri.Segments.Length -1].IndexOf('.') > -1){//if document ends with a file name
                    currentDir = doc.Uri.AbsoluteUri;
                    if(doc.Uri.Query.Length > 0) {
                        // Replace removes every occurrence of the query text, not only the
                        // trailing one.
                        currentDir = currentDir.Replace(doc.Uri.Query, "");
                    }
                    currentDir = currentDir.Substring(0,currentDir.LastIndexOf('/'));
                    
                    if (currentDir.Length > 0){
                        URIs.Add(currentDir);
                        // Keyed by directory, so the first document seen for a directory supplies
                        // its scheme and host. File URIs get three slashes after the scheme.
                        if (SchemesAndHosts[currentDir] == null){
                            if(doc.Uri.Scheme=="file")
                                SchemesAndHosts.Add(currentDir,doc.Uri.Scheme+":///"+doc.Uri.Host.ToString());
                            else
                                SchemesAndHosts.Add(currentDir,doc.Uri.Scheme+"://"+doc.Uri.Host.ToString());
                        }
                    }
                }
                else{//else it probably ends on a directory
                    // Otherwise the URI itself is treated as the directory, with one trailing
                    // slash and the query removed.
                    if(doc.Uri.AbsoluteUri[doc.Uri.AbsoluteUri.Length -1] == '/')
                        currentDir = doc.Uri.ToString().Substring(0,doc.Uri.ToString().Length -1);
                     else
                        currentDir = doc.Uri.ToString();

                    if(doc.Uri.Query.Length > 0){
                        currentDir = currentDir.Replace(doc.Uri.Query,"");
                    }

                    URIs.Add(currentDir);
                    if (SchemesAndHosts[currentDir] == null){
                        if(doc.Uri.Scheme=="file")
                            SchemesAndHosts.Add(currentDir,doc.Uri.Scheme+":///"+doc.Uri.Host.ToString());
                        else
                            SchemesAndHosts.Add(currentDir,doc.Uri.Scheme+"://"+doc.Uri.Host.ToString());
                    }
                }
            }

            if (URIs.Count > 0){
                // Sorting is needed for the dedupe below, which compares each entry only with the
                // last one kept.
                URIs.Sort();

                int lastDirIndex = 0;
                dirs.Add(URIs[0]);
                for (int i=1; i<URIs.Count; i++){        
                    // Entries that match the last kept directory, ignoring case, are dropped; the
                    // first spelling in sort order stays.
                    if (URIs[i].ToString().ToUpper() != dirs[lastDirIndex].ToString().ToUpper()){        
                        // we treat uris as non-case significant - don't want duplicates because of case
                        dirs.Add(URIs[i]);
                        lastDirIndex++;
                    } 
                }

                //so I have an array of URIs, I want to split up the scheme and host to put into different path elements
                //and two different panels
                //The host is in the hash with the key as the document >>URI<<

            }
                
            // Tracks the last heading written, so a heading appears only when the scheme and host
            // change between consecutive directories.
            string previousHost = "";
            for (int i=0; i < dirs.Count; i++){
                string currHost = SchemesAndHosts[dirs[i]].ToString();
                string currentURIPrefix;
                
                //if different host create link
                if(!(currHost.Equals(previousHost)) && !currHost.StartsWith("file://")) {
                    string linkText = currHost;
                    Uri uri = new Uri(currHost);
                    // Hosts that encode an indexable source are shown as that source's location
                    // and query, looked up by the ID taken from the Uri.
                    if(IndexableSourceUri.UriIsIndexableSource(uri)){
                        IndexableSourceRecord source = this.FindRecordById(IndexableSourceUri.GetSourceID(uri),sourceRecords);
                        linkText = source.Location + " " + source.Query;
                    }
                    this.PlaceHolder1.Controls.Add(new LiteralControl("<br><b>" + linkText+ "</b><br>"));
                    previousHost=currHost;
                }
                else if(!(currHost.Equals(previousHost)) && currHost.StartsWith("file://")){
                    string linkText = currHost;
                    this.PlaceHolder1.Controls.Add(new LiteralControl("<br><b>" + linkText + "</b><br>"));
                    previousHost = currHost;
                }
                currentURIPrefix = dirs[i].ToString().Substring(dirs[i].ToString().IndexOf(currHost) + currHost.Length);
                if(currentURIPrefix.Length==0)
                currentURIPrefix="/";

                // The id and href carry the full directory, encoded for HTML and URL respectively.
                // The visible text is the HTML-encoded path part.
                this.PlaceHolder1.Controls.Add( new LiteralControl( "<a class=\"directories_list\" onmouseover=\"this.className='directories_list_over'\" onmouseout=\"this.className='directories_list'\" id=\"dir_"+HttpUtility.HtmlEncode(dirs[i])+"\" href=\"ManageURIList.aspx?directory="+HttpUtility.UrlEncode(dirs[i].ToString())+"\" target=\"right2\">" + HttpUtility.HtmlEncode(currentURIPrefix) + "</a>\r\n"));

            }
        }

        /// <summary>
        /// Counts occurrences of a character; for example, a/b/c with '/' gives 2.
        /// </summary>
        private int numberOfInstances(string text, char target){
            int n = 0;
            for (int i=0; i<text.Length; i++){
                if (text[i]==target)
                    ++n;
            }
            return n;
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




    }
}
