using System.Collections.Generic;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>One page of the documents that match a query (<see cref="SearchAgent.Search"/>).</summary>
    public class SearchResult
    {
        public SearchResult(string query, int page, int pageSize, int totalHits, List<SearchHit> hits)
        {
            Query = query;
            Page = page;
            PageSize = pageSize;
            TotalHits = totalHits;
            Hits = hits;
        }

        public string Query { get; private set; }

        /// <summary>The page, from 1.</summary>
        public int Page { get; private set; }

        public int PageSize { get; private set; }

        /// <summary>How many documents match, on all pages.</summary>
        public int TotalHits { get; private set; }

        /// <summary>The hits of this page, best first.</summary>
        public List<SearchHit> Hits { get; private set; }
    }

    /// <summary>A document that matches a query.</summary>
    public class SearchHit
    {
        public SearchHit(string url, string title, string summary, float score)
        {
            Url = url;
            Title = title;
            Summary = summary;
            Score = score;
        }

        public string Url { get; private set; }

        public string Title { get; private set; }

        /// <summary>The document's description, or else the part of its text where the query's words first occur.</summary>
        public string Summary { get; private set; }

        public float Score { get; private set; }
    }
}
