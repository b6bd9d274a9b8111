namespace Zallavio.SearchEngine.Admin {
    using System;
    using Zallavio.SearchEngine.DataAccess;
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// Base of the admin pages: the session's index folder, its configuration and data access,
    /// and the login check.
    /// </summary>
    public class AdminWebPage : System.Web.UI.Page {
        protected XmlDataAccess dataAccess;
        private Configuration configuration;
        private bool haveUpdatedResolver; //to avoid a server.mappath on each use

        /// <summary>
        /// The index folder of this session: the one chosen on the home page, else the configured
        /// default directory, else ~/IndexDirectory.
        /// </summary>
        protected Zallavio.SearchEngine.Web.FlexiFilePath IndexDirectory {
            // The path lives in Session across requests, but haveUpdatedResolver is per page
            // instance, so each request calls UpdateResolver once.
            get {
                // With no folder chosen yet, a non-empty "zallavio-search-admin-default-directory"
                // setting overrides "~/IndexDirectory".
                if(Session["IndexDirectory"] == null) {
                    string defaultPath = "~/IndexDirectory";
                    string configuredPath = ConfigurationManagerWrapper.AppSettings["zallavio-search-admin-default-directory"];
                    if(configuredPath != null && configuredPath.Length > 0) {
                        defaultPath = configuredPath;
                    }
                    Session["IndexDirectory"] = new Zallavio.SearchEngine.Web.FlexiFilePath(defaultPath, this);
                    // Built with this page, so no UpdateResolver call is needed in this request.
                    haveUpdatedResolver = true;
                }
                else if(!haveUpdatedResolver) {
                    (Session["IndexDirectory"] as Zallavio.SearchEngine.Web.FlexiFilePath).UpdateResolver(this);
                    // A stored path came from an earlier request, so it is handed the current page
                    // once per instance.
                    haveUpdatedResolver = true;
                }
                return Session["IndexDirectory"] as Zallavio.SearchEngine.Web.FlexiFilePath;
            }
            set {
                Session["IndexDirectory"] = value;
            }
        }

        /// <summary>
        /// The configuration of the index folder (filled by <see cref="Setup"/>).
        /// </summary>
        public Configuration Configuration {
            get {
                // Before Setup this returns default settings, not the folder's.
                if(configuration == null) {
                    configuration = new Configuration();
                }
                return configuration;
            }
        }

        /// <summary>
        /// The category tables of the index folder.
        /// </summary>
        protected XmlDataAccess DataAccess {
            get {
                if(dataAccess == null) {
                    dataAccess = new XmlDataAccess(this.Configuration);
                }
                return dataAccess;
            }
        }

        /// <summary>
        /// Sends a visitor who has not logged in to the login page, and reads the configuration
        /// of the session's index folder.
        /// </summary>
        protected void Setup() {
            // A missing flag converts to false, and Redirect with true ends the request, so
            // nothing below runs for such a visitor.
            if(!Convert.ToBoolean(Session["validUser"])) {
                Response.Redirect("loginForm.aspx", true);
            }
            configuration = new Configuration();
            ConfigurationManager cm = new ConfigurationManager(IndexDirectory.AbsoluteFilePath);
            cm.RetrieveConfiguration(configuration);
            // Cleared so DataAccess is rebuilt on the configuration just read.
            dataAccess = null;
        }
    }
}
