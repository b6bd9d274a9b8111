namespace Zallavio.SearchEngine.Admin {
    using System.Collections.Specialized;

    /// <summary>
    /// The site's web.config settings (System.Configuration's ConfigurationManager, whose name
    /// Zallavio.SearchEngine.ConfigurationManager hides in these pages).
    /// </summary>
    public class ConfigurationManagerWrapper {
        /// <summary>
        /// Reads the appSettings section; a key that is absent yields null.
        /// </summary>
        public static NameValueCollection AppSettings {
            get {
                return System.Web.Configuration.WebConfigurationManager.AppSettings;
            }
        }
    }
}
