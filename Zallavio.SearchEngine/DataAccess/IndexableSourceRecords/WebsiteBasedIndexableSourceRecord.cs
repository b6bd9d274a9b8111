using System.Collections;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// A web site, crawled from its start URL (the location).
    /// </summary>
    public class WebsiteBasedIndexableSourceRecord : IndexableSourceRecord
    {
        /// <summary>The "more options" key of the list of URL beginnings that the crawl leaves out.</summary>
        public const string ExcludedUrlsOption = "Excluded URLs";

        public WebsiteBasedIndexableSourceRecord(string startUrl, string extensionData)
            : base(SourceType.WebSite, startUrl, "", "", "", extensionData)
        {
        }

        public string GetWebsiteStartUrl()
        {
            return Location;
        }

        /// <summary>The URL beginnings that the crawl leaves out.</summary>
        public ArrayList GetExcludedUrls()
        {
            return GetExtensionData()[ExcludedUrlsOption] as ArrayList ?? new ArrayList();
        }

        protected override Hashtable GetDefaultExtensionData()
        {
            Hashtable data = new Hashtable();
            data[ExcludedUrlsOption] = new ArrayList();
            return data;
        }
    }
}
