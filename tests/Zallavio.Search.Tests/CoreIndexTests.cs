using System;
using System.IO;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Xunit;
using Zallavio.SearchEngine;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Search;
using Directory = System.IO.Directory;

namespace Zallavio.Search.Tests
{
    /// <summary>
    /// Each test gets its own index in a fresh temporary directory, and Dispose closes the index
    /// and deletes that directory.
    /// </summary>
    public class CoreIndexTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps tests that run in parallel from sharing an index directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "zs-index-" + Guid.NewGuid().ToString("N"));
        private readonly Configuration config = new Configuration();
        private DocumentIndex index;

        public CoreIndexTests()
        {
            // The index is placed in dir itself, so dir later holds write.lock and the segment
            // files.
            new ConfigurationManager(dir).RetrieveConfiguration(config);
            index = new DocumentIndex(config);
        }

        public void Dispose()
        {
            // The index is closed first so it lets go of its files and lock before the directory
            // is deleted.
            index.Close();
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private Document Add(string url, string text)
        {
            DocumentRecord record = new DocumentRecord(new Uri(url));
            record.Title = "Title of " + url;
            record.Text = text;
            Document document = new Document(record, config);
            index.AddDocument(document);
            return document;
        }

        private SearcherIO Searcher()
        {
            return new SearcherIO(config, index.DataAccess.XmlLocationTable, index.DataAccess.XmlContentTable, index.DataAccess.XmlSecurityGroupTable);
        }

        [Fact]
        public void DocumentsArePagedAndFilteredPerLocationContentAndGroup()
        {
            LocationCategoryRecord docs = LocationCategoryRecord.CreateLocationCategoryRecord("Docs", "http://h/docs/");
            index.AddLocation(docs);
            // This root matches only b.html, so the group holds one document.
            SecurityGroupRecord staff = SecurityGroupRecord.CreateSecurityGroupRecord("Staff", "http://h/docs/b");
            index.AddSecurityGroup(staff);
            Add("http://h/docs/a.html", "one");
            Add("http://h/docs/b.html", "two");
            Add("http://h/docs/c.html", "three");
            Add("http://h/other.html", "four");

            SearcherIO searcher = Searcher();
            int total;
            // The first match is skipped: of the three documents in Docs (a, b, c), this page
            // holds b and c, and total still counts all 3.
            var page = searcher.GetMatchingIndexedDocuments(1, 3, docs, "", true, out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { "http://h/docs/b.html", "http://h/docs/c.html" }, new[] { ((DocumentRecord)page[0]).Uri.AbsoluteUri, ((DocumentRecord)page[1]).Uri.AbsoluteUri });
            // The filter text ignores case, so "C.HTML" finds c.html.
            Assert.Single(searcher.GetMatchingIndexedDocuments(0, 10, docs, "C.HTML", true, out total));
            Assert.Equal(1, total);
            // The default content category holds all four documents, and a null filter is accepted
            // like an empty one.
            Assert.Equal(4, searcher.GetMatchingIndexedDocuments(0, 10, ContentCategoryRecord.CreateDefaultContentCategoryRecord(), null, true, out total).Count);
            var group = searcher.GetMatchingIndexedDocuments(0, 10, staff, "", false, out total);
            Assert.Equal("http://h/docs/b.html", ((DocumentRecord)Assert.Single(group)).Uri.AbsoluteUri);
            // Passing false for the count flag leaves total at -1 instead of counting the matches.
            Assert.Equal(-1, total);
            searcher.Close();
        }

        [Fact]
        public void RenamedThenRemovedCategoryLeavesItsDocumentsInTheDefault()
        {
            LocationCategoryRecord news = LocationCategoryRecord.CreateLocationCategoryRecord("News", "");
            index.AddLocation(news);
            // ID 1 belongs to the default "/Unassigned" location, so an added location gets a
            // higher ID.
            Assert.True(news.ID > 1);
            Document document = Add("http://h/n.html", "text");
            document.LocationCategory = news;
            index.UpdateDocumentCategories(document);

            news.Name = "Press";
            Assert.True(index.DataAccess.UpdateLocationCategory(news));
            Assert.Equal("Press", index.GetDocument(new Uri("http://h/n.html")).LocationCategory.Name);
            // With false, a location still used by a document is not removed.
            Assert.False(index.RemoveLocation("Press", false));
            Assert.True(index.IsLocationUsed("Press"));

            // The default call removes the location anyway and moves its documents back to ID 1.
            Assert.True(index.RemoveLocation("Press"));
            LocationCategoryRecord location = index.GetDocument(new Uri("http://h/n.html")).LocationCategory;
            Assert.Equal(1, location.ID);
            Assert.Equal("/Unassigned", location.Name);
            Assert.Null(index.DataAccess.GetLocationCategoryRecord("Press"));
        }

        [Fact]
        public void AutoAssignGivesTheLocationWithTheLongestRoot()
        {
            // The documents exist before the locations, so only the auto-assign pass with true
            // puts them into categories.
            Add("http://h/d1/d2/index.html", "x");
            Add("http://h/d1/1.html", "y");
            index.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Outer", "http://h/d1"));
            index.AddLocation(LocationCategoryRecord.CreateLocationCategoryRecord("Inner", "http://h/d1/d2"));

            index.AutoAssignDocumentLocation(true);

            Assert.Equal("Inner", index.GetDocument(new Uri("http://h/d1/d2/index.html")).LocationCategory.Name);
            Assert.Equal("Outer", index.GetDocument(new Uri("http://h/d1/1.html")).LocationCategory.Name);
        }

        [Fact]
        public void SearchFindsTheOnlyDocumentHoldingAWord()
        {
            Add("http://h/a.html", "apples and pears");
            Add("http://h/b.html", "pears and a zebra in the garden");
            Document hidden = Add("http://h/c.html", "another zebra");
            // DontIndex keeps c.html out of search results, but its text stays stored and
            // GetDocumentText still returns it.
            hidden.DontIndex = true;
            index.UpdateDocumentCategories(hidden);

            SearchAgent agent = new SearchAgent("test", config);
            SearchResult result = agent.Search("zebra", null, 1, 10);

            Assert.Equal(1, result.TotalHits);
            SearchHit hit = Assert.Single(result.Hits);
            Assert.Equal("http://h/b.html", hit.Url);
            Assert.Equal("Title of http://h/b.html", hit.Title);
            Assert.Contains("zebra", hit.Summary);
            Assert.Equal("another zebra", agent.GetDocumentText("http://h/c.html"));
        }

        [Fact]
        public void OptimizeLeavesOneSegment()
        {
            for (int i = 0; i < 5; i++)
                Add("http://h/" + i + ".html", "text " + i);
            // The removal only marks a document as deleted; Optimize merges everything into one
            // segment and drops it: 5 added - 1 removed = 4.
            index.RemoveDocument("http://h/0.html");

            index.Optimize();

            Assert.Equal(100, index.OptimizeProgress);
            // The index is closed so the reader opens the final state written to disk.
            index.Close();
            using (FSDirectory directory = FSDirectory.Open(dir))
            using (DirectoryReader reader = DirectoryReader.Open(directory))
            {
                Assert.Single(reader.Leaves);
                Assert.Equal(4, reader.NumDocs);
                Assert.False(reader.HasDeletions);
            }
        }

        [Fact]
        public void DeleteIndexKeepsOrClearsTheSourcesAndCategories()
        {
            index.AddContent(ContentCategoryRecord.CreateContentCategoryRecord("Manuals"));
            index.UpdateIndexableSourceRecord(IndexableSourceRecordFactory.CreateRecord(SourceType.WebSite, "http://h/", "", "", ""));
            Add("http://h/a.html", "text");

            // With false only the documents go; categories and sources stay.
            index.DeleteIndex(false);
            Assert.Empty(index.GetIndexedDocuments());
            Assert.Equal(0, index.GetState().NumberOfDocuments);
            Assert.NotNull(index.DataAccess.GetContentCategoryRecord("Manuals"));
            Assert.Single(index.GetIndexableSourceRecords());

            // With true the sources go too, and only the default content category with ID 1
            // remains.
            index.DeleteIndex(true);
            Assert.Empty(index.GetIndexableSourceRecords());
            ContentCategoryRecord only = Assert.Single(index.GetContentCategoryRecords());
            Assert.Equal(1, only.ID);
        }

        [Fact]
        public void ASecondWriterIsLockedOutAndAStaleLockCanBeCleared()
        {
            // The fixture's own index already holds the directory, so a second writer is refused.
            Assert.Throws<IndexLockedException>(() => new DocumentIndex(config));
            index.Close();
            // An empty write.lock with no writer behind it still blocks opening until
            // UnlockIndexDirectory removes it.
            File.WriteAllText(Path.Combine(dir, "write.lock"), "");
            Assert.Throws<IndexLockedException>(() => new DocumentIndex(config));

            DocumentIndex.UnlockIndexDirectory(dir);

            index = new DocumentIndex(config);
            Assert.False(index.IsClosed);
        }

        [Fact]
        public void ThePluginLoadsAndGivesContentCategories()
        {
            config.EventHandlerAssemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExamplePlugin.dll");
            // The second argument is the message xUnit shows if the plugin did not load.
            Assert.True(config.CentralEventDispatcher.Initialized, config.CentralEventDispatcher.InitializationProblems);
            Add("http://h/news/today.html", "text");

            index.AutoAssignDocumentContent(true);

            ContentCategoryRecord content = (ContentCategoryRecord)Assert.Single(index.GetDocument(new Uri("http://h/news/today.html")).ContentCategories);
            Assert.Equal("news", content.Name);

            string notAPlugin = Path.Combine(dir, "notes.dll");
            // A file with a .dll name that is not an assembly leaves the dispatcher uninitialized,
            // with the reason in InitializationProblems.
            File.WriteAllText(notAPlugin, "not an assembly");
            config.EventHandlerAssemblyPath = notAPlugin;
            Assert.False(config.CentralEventDispatcher.Initialized);
            Assert.Contains("could not be loaded", config.CentralEventDispatcher.InitializationProblems);
        }
   
        [Fact]
        public void Av2010IndexIsConvertedToTheCurrentFormat()
        {
            index.Close();
            string old = Path.Combine(dir, "old");
            Directory.CreateDirectory(old);
            // Empty files named as in the 2010 layout are enough, because the format check goes by
            // file names and not by contents.
            File.WriteAllText(Path.Combine(old, "segments"), "");
            File.WriteAllText(Path.Combine(old, "_0.cfs"), "");
            Assert.True(IndexConvertor.IsIndexFormatCurrent(dir));
            Assert.False(IndexConvertor.IsIndexFormatCurrent(old));

            // The old files are moved into a v2010 subfolder, after which the directory opens as
            // an empty current index.
            IndexConvertor.Convertv2010(old);

            Assert.True(IndexConvertor.IsIndexFormatCurrent(old));
            Assert.True(File.Exists(Path.Combine(old, "v2010", "_0.cfs")));
            config.IndexDirectory = old;
            index = new DocumentIndex(config);
            Assert.Empty(index.GetIndexedDocuments());
        }
    }
}
