using System;
using System.Collections;
using System.IO;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Index;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// Reads the documents of an index by location, content category or security group (and, in
    /// SearcherIO.Sources.cs, by source), a page at a time, without taking the index's write lock.
    /// </summary>
    public partial class SearcherIO
    {
        private readonly Configuration configuration;
        private readonly XmlLocationTable locations;
        private readonly XmlContentTable contents;
        private readonly XmlSecurityGroupTable securityGroups;
        private readonly FSDirectory directory;
        private readonly DirectoryReader reader;
        private volatile bool cancelled;

        public SearcherIO(Configuration configuration, XmlLocationTable locations, XmlContentTable contents, XmlSecurityGroupTable securityGroups)
        {
            this.configuration = configuration;
            this.locations = locations;
            this.contents = contents;
            this.securityGroups = securityGroups;
            directory = DocumentIndex.OpenDirectory(configuration.IndexDirectory);
            if (DirectoryReader.IndexExists(directory))
                reader = DirectoryReader.Open(directory);
        }

        /// <summary>
        /// The <see cref="DocumentRecord"/>s of the location, by URL, from position <paramref name="from"/> up to
        /// (not including) <paramref name="to"/>, of those whose URL or title holds <paramref name="filter"/>
        /// (any case; empty or null for all). <paramref name="totalCount"/> is the number of all such documents when
        /// <paramref name="getCount"/> is set, otherwise -1. (A security group, which is a kind of location record, gives its group's documents.)
        /// </summary>
        public ArrayList GetMatchingIndexedDocuments(int from, int to, LocationCategoryRecord location, string filter, bool getCount, out int totalCount)
        {
            if (location is SecurityGroupRecord)
                return GetMatchingIndexedDocuments(from, to, (SecurityGroupRecord)location, filter, getCount, out totalCount);
            return GetMatchingIndexedDocuments(from, to, new TermQuery(new Term(IndexFields.Location, IndexFields.Id(location.ID))), filter, getCount, out totalCount);
        }

        /// <summary>The documents of the content category; as for a location.</summary>
        public ArrayList GetMatchingIndexedDocuments(int from, int to, ContentCategoryRecord content, string filter, bool getCount, out int totalCount)
        {
            return GetMatchingIndexedDocuments(from, to, new TermQuery(new Term(IndexFields.Content, IndexFields.Id(content.ID))), filter, getCount, out totalCount);
        }

        /// <summary>The documents of the security group; as for a location.</summary>
        public ArrayList GetMatchingIndexedDocuments(int from, int to, SecurityGroupRecord securityGroup, string filter, bool getCount, out int totalCount)
        {
            return GetMatchingIndexedDocuments(from, to, new TermQuery(new Term(IndexFields.SecurityGroup, IndexFields.Id(securityGroup.ID))), filter, getCount, out totalCount);
        }

        /// <summary>Makes the running GetMatchingIndexedDocuments stop and return an empty list.</summary>
        public void CancelGetMatchingIndexedDocuments()
        {
            cancelled = true;
        }

        public void Close()
        {
            if (reader != null)
                reader.Dispose();
            directory.Dispose();
        }

        private ArrayList GetMatchingIndexedDocuments(int from, int to, Query query, string filter, bool getCount, out int totalCount)
        {
            cancelled = false;
            ArrayList page = new ArrayList();
            int matches = 0;
            totalCount = getCount ? 0 : -1;
            if (reader == null || reader.NumDocs == 0)
                return page;
            IndexSearcher searcher = new IndexSearcher(reader);
            TopDocs hits = searcher.Search(query, null, reader.NumDocs, new Sort(new SortField(IndexFields.Url, SortFieldType.STRING)));
            foreach (ScoreDoc hit in hits.ScoreDocs)
            {
                if (cancelled)
                    return new ArrayList();
                if (!getCount && matches >= to)
                    break;
                Lucene.Net.Documents.Document document = searcher.Doc(hit.Doc);
                if (!string.IsNullOrEmpty(filter) && !Holds(document.Get(IndexFields.Url), filter) && !Holds(document.Get(IndexFields.Title), filter))
                    continue;
                if (matches >= from && matches < to)
                    page.Add(IndexFields.FromLucene(document, locations, contents, securityGroups));
                matches++;
            }
            if (getCount)
                totalCount = matches;
            return page;
        }

        private static bool Holds(string value, string filter)
        {
            return value != null && value.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
