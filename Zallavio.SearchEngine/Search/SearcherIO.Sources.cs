using System.Collections;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Reading the documents of an index by the source that brought them in.
    /// </summary>
    public partial class SearcherIO
    {
        /// <summary>
        /// The documents of the source (every document for <see cref="AllIndexableSourceRecords"/>, those of no
        /// source for <see cref="UnassignedDocuments"/>); paging, filter and count as for a location.
        /// </summary>
        public ArrayList GetMatchingIndexedDocuments(int from, int to, IndexableSourceRecord source, string filter, bool getCount, out int totalCount)
        {
            Query query;
            if (source is AllIndexableSourceRecords)
            {
                query = new MatchAllDocsQuery();
            }
            else if (source is UnassignedDocuments)
            {
                BooleanQuery noSource = new BooleanQuery();
                noSource.Add(new TermQuery(new Term(IndexFields.SourceID, IndexFields.Id(0))), Occur.SHOULD);
                noSource.Add(new PrefixQuery(new Term(IndexFields.SourceID, "-")), Occur.SHOULD);
                query = noSource;
            }
            else
            {
                query = new TermQuery(new Term(IndexFields.SourceID, IndexFields.Id(source.ID)));
            }
            return GetMatchingIndexedDocuments(from, to, query, filter, getCount, out totalCount);
        }
    }
}
