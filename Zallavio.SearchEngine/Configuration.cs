using System;
using System.Collections;
using System.Net;
using Zallavio.SearchEngine.Web.ConfigurationEditor;

namespace Zallavio.SearchEngine
{
    /// <summary>
    /// The settings of one index. <see cref="ConfigurationManager"/> keeps them in the index folder;
    /// the properties marked with <see cref="ConfigurationPropertyAttribute"/> are the ones the options editors show.
    /// </summary>
    public partial class Configuration
    {
        private IWebProxy webProxy;

        public Configuration()
        {
            IndexDirectory = "";
            IgnoreBlockBeginPattern = "";
            IgnoreBlockEndPattern = "";
            RespectsRobotsTXT = true;
            EventHandlerAssemblyPath = "";
            SmtpMailServer = "";
            SmtpServerPort = 25;
            SmtpUsername = "";
            SmtpPassword = "";
            SmtpEmailFrom = "";
            SmtpEmailTo = "";
            ServiceRebuildFrequency = 1;
            ServiceRebuildHour = 2;
            WebsiteCredentials = new Hashtable();
        }

        /// <summary>The folder that holds the index, its settings and its logs.</summary>
        public string IndexDirectory { get; set; }

        [ConfigurationProperty("Respect robots.txt", "When set, the crawler does not read the pages that a site's robots.txt excludes.", ConfigurationPropertyAttribute.DataType.BOOLEAN)]
        public bool RespectsRobotsTXT { get; set; }

        [ConfigurationProperty("Log the crawl", "When set, each import writes a crawl log into the index folder.", ConfigurationPropertyAttribute.DataType.BOOLEAN)]
        public bool Logging { get; set; }

        [ConfigurationProperty("Ignore last-modified date", "When set, every document is read again at each import, even if its last-modified date has not changed.", ConfigurationPropertyAttribute.DataType.BOOLEAN)]
        public bool IgnoreLastModifiedDate { get; set; }

        [ConfigurationProperty("Use file size to identify change", "When set, a document whose size has not changed is taken as unchanged.", ConfigurationPropertyAttribute.DataType.BOOLEAN)]
        public bool UseFileSizeToIdentifyChange { get; set; }

        [ConfigurationProperty("Crawl sub-domains", "When set, the crawler follows links to sub-domains of the start page's host.", ConfigurationPropertyAttribute.DataType.BOOLEAN)]
        public bool CrawlSubdomains { get; set; }

        [ConfigurationProperty("Ignore block begin pattern", "Text that begins a part of a page that is not indexed. Set it together with the end pattern.", ConfigurationPropertyAttribute.DataType.LITERAL)]
        public string IgnoreBlockBeginPattern { get; set; }

        [ConfigurationProperty("Ignore block end pattern", "Text that ends a part of a page that is not indexed. Set it together with the begin pattern.", ConfigurationPropertyAttribute.DataType.LITERAL)]
        public string IgnoreBlockEndPattern { get; set; }

        /// <summary>The event-handler plug-in assembly (the Plugin tab sets it).</summary>
        public string EventHandlerAssemblyPath { get; set; }

        [ConfigurationProperty("SMTP server", "The mail server that sends the service and republisher logs.", ConfigurationPropertyAttribute.DataType.LITERAL)]
        public string SmtpMailServer { get; set; }

        [ConfigurationProperty("SMTP port", "The port of the mail server.", ConfigurationPropertyAttribute.DataType.NUMBER)]
        public int SmtpServerPort { get; set; }

        [ConfigurationProperty("SMTP user name", "The user name for the mail server, if it asks for one.", ConfigurationPropertyAttribute.DataType.LITERAL)]
        public string SmtpUsername { get; set; }

        /// <summary>The SMTP password, encrypted with <see cref="Utils.SSTCryptographer"/>.</summary>
        [ConfigurationProperty("SMTP password", "The password for the mail server. Left empty, the saved password is kept.", ConfigurationPropertyAttribute.DataType.PASSWORD)]
        public string SmtpPassword { get; set; }

        [ConfigurationProperty("E-mail from", "The sender of the log e-mails.", ConfigurationPropertyAttribute.DataType.LITERAL)]
        public string SmtpEmailFrom { get; set; }

        [ConfigurationProperty("E-mail to", "The receiver of the log e-mails.", ConfigurationPropertyAttribute.DataType.LITERAL)]
        public string SmtpEmailTo { get; set; }

        /// <summary>Every how many days the Windows service rebuilds the index.</summary>
        public int ServiceRebuildFrequency { get; set; }

        /// <summary>The hour of the day at which the Windows service rebuilds the index.</summary>
        public int ServiceRebuildHour { get; set; }

        public bool ServiceWillOptimizeIndex { get; set; }

        public bool ServiceWillSendEmailLog { get; set; }

        /// <summary>User names and passwords by web site address (<see cref="Utils.ResourceCredentials"/>), for the crawler.</summary>
        public Hashtable WebsiteCredentials { get; private set; }

        public bool WebProxySet { get; private set; }

        /// <summary>The proxy that documents are fetched through.</summary>
        public IWebProxy WebProxy
        {
            get { return webProxy; }
            set
            {
                webProxy = value;
                WebProxySet = true;
            }
        }

        /// <summary>
        /// Reads a setting shared by every index on this machine: the application's own
        /// settings first; "InstallDir" defaults to the folder of the running program.
        /// </summary>
        public static string ReadGlobalConfigKey(string key)
        {
            string value = System.Configuration.ConfigurationManager.AppSettings[key];
            if (value == null && key == "InstallDir")
                value = AppDomain.CurrentDomain.BaseDirectory;
            return value;
        }
    }
}
