using System;
using System.Collections.Generic;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Utils.QueryParser;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Searches an index for what a visitor types (<see cref="QueryTranslator"/>), without taking its write lock.
    /// </summary>
    public class SearchAgent
    {
        private const int SummaryLength = 200;

        public SearchAgent(string applicationName, Configuration configuration)
        {
            ApplicationName = applicationName;
            Configuration = configuration;
        }

        /// <summary>The program that searches (it names the searches in logs).</summary>
        public string ApplicationName { get; private set; }

        public Configuration Configuration { get; private set; }

        /// <summary>
        /// The hits of the given page (from 1, <paramref name="pageSize"/> hits each), best first, of the documents
        /// that hold the query's words and whose URL begins with <paramref name="filter"/> (empty or null for any).
        /// Documents marked "don't index" are not found.
        /// </summary>
        public SearchResult Search(string query, string filter, int page, int pageSize)
        {
            List<SearchHit> hits = new List<SearchHit>();
            page = Math.Max(1, page);
            using (FSDirectory directory = DocumentIndex.OpenDirectory(Configuration.IndexDirectory))
            {
                if (string.IsNullOrWhiteSpace(query) || !DirectoryReader.IndexExists(directory))
                    return new SearchResult(query, page, pageSize, 0, hits);
                using (DirectoryReader reader = DirectoryReader.Open(directory))
                {
                    IndexSearcher searcher = new IndexSearcher(reader);
                    Query lucene = QueryTranslator.Translate(query, filter, new StandardAnalyzer(DocumentIndex.Version));
                    TopDocs found = searcher.Search(lucene, Math.Max(1, page * pageSize));
                    List<string> words = QueryTranslator.Words(query);
                    for (int i = (page - 1) * pageSize; i < found.ScoreDocs.Length; i++)
                    {
                        Lucene.Net.Documents.Document document = searcher.Doc(found.ScoreDocs[i].Doc);
                        string description = document.Get(IndexFields.Description);
                        string summary = string.IsNullOrEmpty(description) ? Excerpt(document.Get(IndexFields.Text), words) : description;
                        hits.Add(new SearchHit(document.Get(IndexFields.Url), document.Get(IndexFields.Title), summary, found.ScoreDocs[i].Score));
                    }
                    return new SearchResult(query, page, pageSize, found.TotalHits, hits);
                }
            }
        }

        /// <summary>The indexed text of the document at that URL, or null when the index does not hold it.</summary>
        public string GetDocumentText(string url)
        {
            using (FSDirectory directory = DocumentIndex.OpenDirectory(Configuration.IndexDirectory))
            {
                if (!DirectoryReader.IndexExists(directory))
                    return null;
                using (DirectoryReader reader = DirectoryReader.Open(directory))
                {
                    IndexSearcher searcher = new IndexSearcher(reader);
                    TopDocs found = searcher.Search(new TermQuery(new Term(IndexFields.Url, new Uri(url).AbsoluteUri)), 1);
                    return found.TotalHits == 0 ? null : searcher.Doc(found.ScoreDocs[0].Doc).Get(IndexFields.Text);
                }
            }
        }

        /// <summary>About <see cref="SummaryLength"/> characters of the text, from a little before the first query word in it.</summary>
        private static string Excerpt(string text, List<string> words)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            int first = -1;
            foreach (string word in words)
            {
                int at = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
                if (at >= 0 && (first < 0 || at < first))
                    first = at;
            }
            int start = first < 0 ? 0 : Math.Max(0, first - SummaryLength / 4);
            if (start > 0)
            {
                int space = text.IndexOf(' ', start);
                if (space >= 0 && space < first)
                    start = space + 1;
            }
            int length = Math.Min(SummaryLength, text.Length - start);
            return (start > 0 ? "..." : "") + text.Substring(start, length) + (start + length < text.Length ? "..." : "");
        }
    }
}
