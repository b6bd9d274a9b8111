using System;
using System.Web;
using System.Web.UI;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Shows the hits of the index in <see cref="IndexDirectory"/> for the query that a
    /// <see cref="SearchBox"/> sent (?query=), a page at a time (?page=).
    /// </summary>
    public class SearchResult : Control
    {
        public const string QueryParameter = "query";
        public const string PageParameter = "page";
        private const int PageSize = 10;

        /// <summary>The folder of the index searched.</summary>
        public string IndexDirectory { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            string query = Page.Request.QueryString[QueryParameter];
            if (query == null || query.Trim().Length == 0)
            {
                writer.Write("<p>Enter a query in the search box on the home page.</p>");
                return;
            }
            int page;
            if (!int.TryParse(Page.Request.QueryString[PageParameter], out page) || page < 1)
                page = 1;

            Configuration configuration = new Configuration();
            new ConfigurationManager(IndexDirectory).RetrieveConfiguration(configuration);
            Search.SearchAgent agent = new Search.SearchAgent("SearchAdmin", configuration);
            Search.SearchResult result = agent.Search(query, null, page, PageSize);

            writer.Write("<p class=\"searchSummary\">" + result.TotalHits + " document(s) match <b>" + HttpUtility.HtmlEncode(query) + "</b>.</p>");
            writer.Write("<ol start=\"" + ((page - 1) * PageSize + 1) + "\">");
            foreach (Search.SearchHit hit in result.Hits)
            {
                string title = string.IsNullOrEmpty(hit.Title) ? hit.Url : hit.Title;
                writer.Write("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(hit.Url) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(title) + "</a><br />"
                    + HttpUtility.HtmlEncode(hit.Summary) + "<br /><small>" + HttpUtility.HtmlEncode(hit.Url) + "</small></li>");
            }
            writer.Write("</ol>");

            string link = HttpUtility.HtmlAttributeEncode(Page.Request.Path) + "?" + QueryParameter + "=" + HttpUtility.UrlEncode(query) + "&amp;" + PageParameter + "=";
            if (page > 1)
                writer.Write("<a href=\"" + link + (page - 1) + "\">Previous</a> ");
            if (page * PageSize < result.TotalHits)
                writer.Write("<a href=\"" + link + (page + 1) + "\">Next</a>");
        }
    }
}
