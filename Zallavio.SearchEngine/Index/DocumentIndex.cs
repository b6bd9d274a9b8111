using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Utils;
using LuceneDocument = Lucene.Net.Documents.Document;
using Directory = System.IO.Directory;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The document index of one index folder: the documents in a Lucene index, and the category tables
    /// (<see cref="XmlDataAccess"/>) beside it. An open DocumentIndex holds the folder's write lock until
    /// <see cref="Close"/>; every change is committed at once, so that searchers see it.
    /// </summary>
    public partial class DocumentIndex
    {
        internal static readonly LuceneVersion Version = LuceneVersion.LUCENE_48;

        private readonly XmlDataAccess dataAccess;
        private readonly FSDirectory directory;
        private readonly IndexWriter writer;
        private readonly object writeLock = new object();
        private volatile int optimizeProgress;

        /// <summary>
        /// Opens the index in <see cref="Configuration.IndexDirectory"/>, creating the folder and an empty index if there is none.
        /// </summary>
        /// <exception cref="IndexLockedException">Another writer holds the index, or a stale lock was left behind.</exception>
        public DocumentIndex(Configuration configuration)
        {
            Configuration = configuration;
            Directory.CreateDirectory(configuration.IndexDirectory);
            directory = OpenDirectory(configuration.IndexDirectory);
            IndexWriterConfig writerConfig = new IndexWriterConfig(Version, new StandardAnalyzer(Version));
            writerConfig.OpenMode = OpenMode.CREATE_OR_APPEND;
            writerConfig.WriteLockTimeout = 0;
            try
            {
                writer = new IndexWriter(directory, writerConfig);
            }
            catch (LockObtainFailedException e)
            {
                directory.Dispose();
                throw new IndexLockedException(configuration.IndexDirectory, e);
            }
            writer.Commit();
            dataAccess = new XmlDataAccess(configuration);
        }

        public Configuration Configuration { get; private set; }

        /// <summary>The category tables of this index.</summary>
        public XmlDataAccess DataAccess
        {
            get { return dataAccess; }
        }

        public bool IsClosed { get; private set; }

        /// <summary>How far the running <see cref="Optimize"/> has got, in percent.</summary>
        public int OptimizeProgress
        {
            get { return optimizeProgress; }
        }

        /// <summary>
        /// The file-system folder of an index, locked by a lock file (write.lock) so that the desktop tool,
        /// the web site and the service see each other's lock, and a lock left by a program that died stays
        /// until <see cref="UnlockIndexDirectory"/> clears it.
        /// </summary>
        internal static FSDirectory OpenDirectory(string indexDirectory)
        {
            return FSDirectory.Open(new DirectoryInfo(indexDirectory), new SimpleFSLockFactory(new DirectoryInfo(indexDirectory)));
        }

        /// <summary>Clears the write lock of the index in the folder (for a lock left by a program that ended without closing it).</summary>
        public static void UnlockIndexDirectory(string indexDirectory)
        {
            using (FSDirectory dir = OpenDirectory(indexDirectory))
            {
                if (IndexWriter.IsLocked(dir))
                    IndexWriter.Unlock(dir);
            }
        }

        /// <summary>Commits and releases the index and its lock.</summary>
        public void Close()
        {
            lock (writeLock)
            {
                if (IsClosed)
                    return;
                IsClosed = true;
                writer.Dispose();
                directory.Dispose();
            }
        }

        /// <summary>The last build date, the number of documents and whether searches can find any.</summary>
        public State GetState()
        {
            DateTime lastBuilt = DateTime.MinValue;
            foreach (string file in Directory.GetFiles(Configuration.IndexDirectory, IndexFileNames.SEGMENTS + "_*"))
            {
                DateTime written = File.GetLastWriteTime(file);
                if (written > lastBuilt)
                    lastBuilt = written;
            }
            using (DirectoryReader reader = OpenReader())
            {
                int hidden = new IndexSearcher(reader).Search(new TermQuery(new Term(IndexFields.DontIndex, IndexFields.Yes)), 1).TotalHits;
                return new State(lastBuilt, reader.NumDocs, reader.NumDocs - hidden);
            }
        }

        #region Documents

        /// <summary>
        /// Adds the document, or replaces the document of the same URL. A document with no location (or no
        /// security group) gets the one with the longest root that begins its URL, or else the default one.
        /// </summary>
        /// <exception cref="CommunityIndexLimitExceededException">The licence does not allow indexing.</exception>
        public void AddDocument(Document document)
        {
            if (new LicenseLevel().Level == LicenseType.Lite)
                throw new CommunityIndexLimitExceededException("SearchUnit Lite does not index documents; SearchUnit Pro does.");
            DocumentRecord record = document.DocumentRecord;
            if (record.LocationCategory == null || record.LocationCategory.ID < 0)
                record.LocationCategory = LongestRoot(dataAccess.XmlLocationTable.GetRecords(), record.Uri);
            if (record.SecurityGroups.Count == 0)
            {
                SecurityGroupRecord group = LongestRoot(dataAccess.XmlSecurityGroupTable.GetRecords(), record.Uri);
                if (group != null)
                    record.SecurityGroups.Add(group);
            }
            if (record.LastDateIndexed == DateTime.MinValue)
                record.LastDateIndexed = DateTime.Now;
            Write(record);
        }

        /// <summary>The document of that URL, or null.</summary>
        public Document GetDocument(Uri uri)
        {
            ArrayList found = Find(new TermQuery(new Term(IndexFields.Url, uri.AbsoluteUri)));
            return found.Count == 0 ? null : (Document)found[0];
        }

        /// <summary>Every <see cref="Document"/> of the index, by URL.</summary>
        public ArrayList GetIndexedDocuments()
        {
            return Find(new MatchAllDocsQuery());
        }

        public void RemoveDocument(Document document)
        {
            RemoveDocument(document.Uri.AbsoluteUri);
        }

        public void RemoveDocument(string url)
        {
            lock (writeLock)
            {
                writer.DeleteDocuments(new Term(IndexFields.Url, new Uri(url).AbsoluteUri));
                writer.Commit();
            }
        }

        /// <summary>Writes the document's location, content categories and "don't index" mark into the index.</summary>
        public void UpdateDocumentCategories(Document document)
        {
            Document stored = GetDocument(document.Uri);
            if (stored == null)
                return;
            stored.DocumentRecord.LocationCategory = document.LocationCategory;
            stored.DocumentRecord.ContentCategories = new ArrayList(document.ContentCategories);
            stored.DocumentRecord.DontIndex = document.DontIndex;
            Write(stored.DocumentRecord);
        }

        /// <summary>Writes the document's security groups into the index.</summary>
        public void UpdateDocumentSecurityGroups(Document document)
        {
            Document stored = GetDocument(document.Uri);
            if (stored == null)
                return;
            stored.DocumentRecord.SecurityGroups = document.SecurityGroups;
            Write(stored.DocumentRecord);
        }

        /// <summary>Merges the index into one segment (the smallest and fastest to search), reporting <see cref="OptimizeProgress"/>.</summary>
        public void Optimize()
        {
            lock (writeLock)
            {
                optimizeProgress = 0;
                int start = SegmentCount();
                int segments = start;
                while (segments > 1)
                {
                    writer.ForceMerge(Math.Max(1, segments / 2));
                    writer.Commit();
                    int left = SegmentCount();
                    if (left >= segments)
                    {
                        writer.ForceMerge(1);
                        writer.Commit();
                        left = 1;
                    }
                    segments = left;
                    optimizeProgress = (start - segments) * 100 / (start - 1);
                }
                writer.ForceMergeDeletes();
                writer.Commit();
                optimizeProgress = 100;
            }
        }

        /// <summary>
        /// Removes every document; with <paramref name="clearCategories"/> the sources, locations,
        /// content categories and security groups go too (each table keeps its default record).
        /// </summary>
        public void DeleteIndex(bool clearCategories)
        {
            lock (writeLock)
            {
                writer.DeleteAll();
                writer.Commit();
            }
            if (clearCategories)
            {
                string sources = Path.Combine(Configuration.IndexDirectory, SourcesFileName);
                if (File.Exists(sources))
                    File.Delete(sources);
                dataAccess.XmlLocationTable.Clear();
                dataAccess.XmlContentTable.Clear();
                dataAccess.XmlSecurityGroupTable.Clear();
            }
        }

        #endregion

        #region Categories

        public LocationCategoryRecord[] GetLocationCategoryRecords()
        {
            return dataAccess.XmlLocationTable.GetRecords();
        }

        public ContentCategoryRecord[] GetContentCategoryRecords()
        {
            return dataAccess.XmlContentTable.GetRecords();
        }

        public SecurityGroupRecordList GetSecurityGroupRecords()
        {
            return dataAccess.GetSecurityGroups();
        }

        public SecurityGroupRecord GetSecurityGroupRecord(string name)
        {
            return dataAccess.GetSecurityGroupRecord(name);
        }

        /// <summary>Adds the location and writes its new ID into it.</summary>
        public void AddLocation(LocationCategoryRecord record)
        {
            dataAccess.AddLocation(record);
        }

        public void AddContent(ContentCategoryRecord record)
        {
            dataAccess.AddContent(record);
        }

        public void AddSecurityGroup(SecurityGroupRecord record)
        {
            dataAccess.AddSecurityGroup(record);
        }

        public bool IsLocationUsed(string name)
        {
            return IsUsed(IndexFields.Location, dataAccess.GetLocationCategoryRecord(name));
        }

        public bool IsContentUsed(string name)
        {
            return IsUsed(IndexFields.Content, dataAccess.GetContentCategoryRecord(name));
        }

        public bool IsSecurityGroupUsed(string name)
        {
            return IsUsed(IndexFields.SecurityGroup, dataAccess.GetSecurityGroupRecord(name));
        }

        /// <summary>
        /// Removes the location. Its documents move to the default location first when
        /// <paramref name="reassignDocuments"/> is set; otherwise a location that holds documents stays.
        /// The default location is never removed. True when the location was removed.
        /// </summary>
        public bool RemoveLocation(string name, bool reassignDocuments = true)
        {
            LocationCategoryRecord record = dataAccess.GetLocationCategoryRecord(name);
            if (!CanRemove(IndexFields.Location, record, reassignDocuments))
                return false;
            foreach (DocumentRecord document in FindRecords(new TermQuery(new Term(IndexFields.Location, IndexFields.Id(record.ID)))))
            {
                document.LocationCategory = null;
                Write(document);
            }
            return dataAccess.XmlLocationTable.Remove(name);
        }

        /// <summary>
        /// Removes the content category, taking it off its documents first when <paramref name="reassignDocuments"/>
        /// is set (a document left with none gets the default); otherwise a category in use stays.
        /// </summary>
        public bool RemoveContent(string name, bool reassignDocuments = true)
        {
            ContentCategoryRecord record = dataAccess.GetContentCategoryRecord(name);
            if (!CanRemove(IndexFields.Content, record, reassignDocuments))
                return false;
            foreach (DocumentRecord document in FindRecords(new TermQuery(new Term(IndexFields.Content, IndexFields.Id(record.ID)))))
            {
                document.ContentCategories.Remove(record);
                Write(document);
            }
            return dataAccess.XmlContentTable.Remove(name);
        }

        /// <summary>
        /// Removes the security group, taking it off its documents first when <paramref name="reassignDocuments"/>
        /// is set (a document left with none gets the default group); otherwise a group in use stays.
        /// </summary>
        public bool RemoveSecurityGroup(string name, bool reassignDocuments = true)
        {
            SecurityGroupRecord record = dataAccess.GetSecurityGroupRecord(name);
            if (!CanRemove(IndexFields.SecurityGroup, record, reassignDocuments))
                return false;
            foreach (DocumentRecord document in FindRecords(new TermQuery(new Term(IndexFields.SecurityGroup, IndexFields.Id(record.ID)))))
            {
                document.SecurityGroups.Remove(record);
                Write(document);
            }
            return dataAccess.XmlSecurityGroupTable.Remove(name);
        }

        /// <summary>
        /// Gives each document the location with the longest root that begins its URL; with
        /// <paramref name="onlyUnassigned"/> only the documents in the default location. A document that no root matches keeps its location.
        /// </summary>
        public void AutoAssignDocumentLocation(bool onlyUnassigned)
        {
            LocationCategoryRecord[] locations = dataAccess.XmlLocationTable.GetRecords();
            foreach (DocumentRecord document in FindRecords(new MatchAllDocsQuery()))
            {
                if (onlyUnassigned && document.LocationCategory.ID != CategoryRecord.DefaultID)
                    continue;
                LocationCategoryRecord location = LongestRoot(locations, document.Uri);
                if (location != null && !location.Equals(document.LocationCategory))
                {
                    document.LocationCategory = location;
                    Write(document);
                }
            }
        }

        /// <summary>
        /// Puts each document into the security group with the longest root that begins its URL; with
        /// <paramref name="onlyUnassigned"/> only the documents in the default group. A document that no root matches keeps its groups.
        /// </summary>
        public void AutoAssignDocumentSecurityGroup(bool onlyUnassigned)
        {
            SecurityGroupRecord[] groups = dataAccess.XmlSecurityGroupTable.GetRecords();
            foreach (DocumentRecord document in FindRecords(new MatchAllDocsQuery()))
            {
                bool unassigned = document.SecurityGroups.Count == 1 && document.SecurityGroups[0].ID == CategoryRecord.DefaultID;
                if (onlyUnassigned && !unassigned)
                    continue;
                SecurityGroupRecord group = LongestRoot(groups, document.Uri);
                if (group != null && !(document.SecurityGroups.Count == 1 && document.SecurityGroups.Contains(group)))
                {
                    document.SecurityGroups.Clear();
                    document.SecurityGroups.Add(group);
                    Write(document);
                }
            }
        }

        /// <summary>
        /// Gives each document the content categories that the event-handler plug-in names for it (a name that is
        /// not yet a category becomes one); with <paramref name="onlyUnassigned"/> only the documents in the default category.
        /// Nothing happens when no plug-in is loaded (<see cref="Configuration.CentralEventDispatcher"/>).
        /// </summary>
        public void AutoAssignDocumentContent(bool onlyUnassigned)
        {
            CentralEventDispatcher dispatcher = Configuration.CentralEventDispatcher;
            if (!dispatcher.Initialized)
                return;
            foreach (DocumentRecord document in FindRecords(new MatchAllDocsQuery()))
            {
                bool unassigned = document.ContentCategories.Count == 1 && ((ContentCategoryRecord)document.ContentCategories[0]).ID == CategoryRecord.DefaultID;
                if (onlyUnassigned && !unassigned)
                    continue;
                ArrayList categories = new ArrayList();
                foreach (string name in dispatcher.GetContentCategories(new Document(document, Configuration)))
                {
                    ContentCategoryRecord category = dataAccess.GetContentCategoryRecord(name);
                    if (category == null)
                    {
                        category = ContentCategoryRecord.CreateContentCategoryRecord(name);
                        dataAccess.AddContent(category);
                    }
                    categories.Add(category);
                }
                if (categories.Count > 0)
                {
                    document.ContentCategories = categories;
                    Write(document);
                }
            }
        }

        #endregion

        /// <summary>The record of the longest non-empty root that begins the URL, or null.</summary>
        internal static T LongestRoot<T>(T[] records, Uri uri) where T : LocationCategoryRecord
        {
            T best = null;
            string url = uri.AbsoluteUri;
            foreach (T record in records)
            {
                if (string.IsNullOrEmpty(record.Root) || !url.StartsWith(record.Root, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (best == null || record.Root.Length > best.Root.Length)
                    best = record;
            }
            return best;
        }

        private bool CanRemove(string field, CategoryRecord record, bool reassignDocuments)
        {
            if (record == null || record.ID == CategoryRecord.DefaultID)
                return false;
            return reassignDocuments || !IsUsed(field, record);
        }

        private bool IsUsed(string field, CategoryRecord record)
        {
            if (record == null)
                return false;
            using (DirectoryReader reader = OpenReader())
                return new IndexSearcher(reader).Search(new TermQuery(new Term(field, IndexFields.Id(record.ID))), 1).TotalHits > 0;
        }

        private void Write(DocumentRecord record)
        {
            IndexFields.Normalize(record, dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable);
            lock (writeLock)
            {
                writer.UpdateDocument(new Term(IndexFields.Url, record.Uri.AbsoluteUri), IndexFields.ToLucene(record));
                writer.Commit();
            }
        }

        private DirectoryReader OpenReader()
        {
            return DirectoryReader.Open(writer, true);
        }

        private int SegmentCount()
        {
            using (DirectoryReader reader = OpenReader())
                return reader.Leaves.Count;
        }

        private ArrayList Find(Query query)
        {
            ArrayList documents = new ArrayList();
            foreach (DocumentRecord record in FindRecords(query))
                documents.Add(new Document(record, Configuration));
            return documents;
        }

        private List<DocumentRecord> FindRecords(Query query)
        {
            List<DocumentRecord> records = new List<DocumentRecord>();
            using (DirectoryReader reader = OpenReader())
            {
                if (reader.NumDocs == 0)
                    return records;
                IndexSearcher searcher = new IndexSearcher(reader);
                TopDocs hits = searcher.Search(query, null, reader.NumDocs, new Sort(new SortField(IndexFields.Url, SortFieldType.STRING)));
                foreach (ScoreDoc hit in hits.ScoreDocs)
                    records.Add(IndexFields.FromLucene(searcher.Doc(hit.Doc), dataAccess.XmlLocationTable, dataAccess.XmlContentTable, dataAccess.XmlSecurityGroupTable));
            }
            return records;
        }
    }
}
