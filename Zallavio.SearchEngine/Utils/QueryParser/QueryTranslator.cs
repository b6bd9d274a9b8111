using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lucene.Net.Analysis;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Utils.QueryParser
{
    /// <summary>
    /// Turns what a visitor types into a search box into a Lucene query over the title, description and text
    /// of the documents that searches may find. All words must occur (AND); quotes, OR, NOT, + and - work as in
    /// Lucene; a query that Lucene cannot parse is searched as plain words, and one with no words to search
    /// (only stop words, say) finds nothing.
    /// </summary>
    public static class QueryTranslator
    {
        private static readonly string[] SearchedFields = { IndexFields.Title, IndexFields.Description, IndexFields.Text };
        private static readonly Regex WordPattern = new Regex(@"[\p{L}\p{N}]+");
        private static readonly HashSet<string> Operators = new HashSet<string> { "AND", "OR", "NOT", "TO" };

        /// <param name="filter">A URL start that the hits must have; empty or null for any.</param>
        public static Query Translate(string userQuery, string filter, Analyzer analyzer)
        {
            MultiFieldQueryParser parser = new MultiFieldQueryParser(DocumentIndex.Version, SearchedFields, analyzer);
            parser.DefaultOperator = Operator.AND;
            Query words;
            try
            {
                words = parser.Parse(userQuery);
            }
            catch (ParseException)
            {
                try
                {
                    words = parser.Parse(QueryParserBase.Escape(userQuery));
                }
                catch (ParseException)
                {
                    words = null;
                }
            }
            BooleanQuery query = new BooleanQuery();
            if (words == null)
                return query;
            query.Add(words, Occur.MUST);
            query.Add(new TermQuery(new Term(IndexFields.DontIndex, IndexFields.Yes)), Occur.MUST_NOT);
            if (!string.IsNullOrEmpty(filter))
                query.Add(new PrefixQuery(new Term(IndexFields.Url, filter)), Occur.MUST);
            return query;
        }

        /// <summary>The words of the query, without Lucene's operators, in lower case.</summary>
        public static List<string> Words(string userQuery)
        {
            List<string> words = new List<string>();
            foreach (Match match in WordPattern.Matches(userQuery))
                if (!Operators.Contains(match.Value))
                    words.Add(match.Value.ToLowerInvariant());
            return words;
        }
    }
}
