using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System.Xml;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.DataAccess.IndexableSourceRecords;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.Index.IndexableSources;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The sources of the index (kept in sources.xml in the index folder) and importing their documents.
    /// </summary>
    public partial class DocumentIndex
    {
        private const string SourcesFileName = "sources.xml";
        private const string CrawlLogTitle = "Crawl log";
        /// <summary>
        /// Passed to Log.WriteLogEntry as the crawl log's maximum size.
        /// </summary>
        private const long CrawlLogMaxSize = 10000000;

        /// <summary>
        /// Static, so every DocumentIndex shares it. It guards each load, change and save of
        /// sources.xml as one step.
        /// </summary>
        private static readonly object sourcesLock = new object();

        /// <summary>
        /// Starts set, meaning not paused. Pause resets it, and workers then block in
        /// WaitWhilePaused.
        /// </summary>
        private readonly ManualResetEvent running = new ManualResetEvent(true);
        private volatile bool cancelled;
        private volatile int itemsImported;
        /// <summary>
        /// -1 means unknown, as during a crawl. StartOperation restores it before each operation.
        /// </summary>
        private volatile int itemsToImportTotal = -1;
        private volatile string currentAddingDocumentUrl = "";
        private volatile int percentItemsDeleted;

        /// <summary>Raised for each document of an import that cannot be read; the import goes on.</summary>
        public event ReaderExceptionOccurredEventHandler ReaderExceptionOccurred;

        /// <summary>Raised by <see cref="GetImportSample"/> once the sample table is filled.</summary>
        public event EventHandler ImportSampleDataTableColumnsFinalized;

        /// <summary>How many documents the running (or last) import has read.</summary>
        public int ItemsImported
        {
            get { return itemsImported; }
        }

        /// <summary>How many documents the running import will read, or -1 when that is not known beforehand.</summary>
        public int ItemsToImportTotal
        {
            get { return itemsToImportTotal; }
        }

        public string CurrentAddingDocumentUrl
        {
            get { return currentAddingDocumentUrl; }
        }

        /// <summary>How far <see cref="RemoveSource"/> has got, in percent.</summary>
        public int PercentItemsDeleted
        {
            get { return percentItemsDeleted; }
        }

        public bool IsPaused
        {
            // WaitOne(0) tests the event without blocking.
            get { return !running.WaitOne(0); }
        }

        /// <summary>Whether the running (or last) operation was asked to stop.</summary>
        public bool Cancelled
        {
            get { return cancelled; }
        }

        public void Pause()
        {
            running.Reset();
        }

        public void Resume()
        {
            running.Set();
        }

        /// <summary>Stops the running import or sample after the document it is reading.</summary>
        public void Cancel()
        {
            cancelled = true;
            // Setting the event wakes a paused worker so it can see the cancel. Without it a
            // paused import would never stop.
            running.Set();
        }

        #region Sources

        /// <summary>The sources kept with the index, in the order they were added.</summary>
        public ArrayList GetIndexableSourceRecords()
        {
            lock (sourcesLock)
            {
                int nextID;
                return LoadSources(out nextID);
            }
        }

        /// <summary>
        /// Keeps the changed settings of the source with the record's ID (adds it when there is none);
        /// the records that stand for all or for unassigned documents are not kept.
        /// </summary>
        public void UpdateIndexableSourceRecord(IndexableSourceRecord record)
        {
            if (!(record is AllIndexableSourceRecords || record is UnassignedDocuments))
                RegisterSource(record);
        }

        /// <summary>Removes the source's documents from the index, then the source.</summary>
        public void RemoveSource(IndexableSourceRecord record)
        {
            percentItemsDeleted = 0;
            ArrayList documents = GetDocumentsFromIndexableSource(record);
            for (int i = 0; i < documents.Count; i++)
            {
                RemoveDocument((Document)documents[i]);
                // Integer percent. With 3 documents it reads 33, 66, then 100. With no documents
                // the loop never runs, so there is no division by zero.
                percentItemsDeleted = (i + 1) * 100 / documents.Count;
            }
            // An ID of 0 or less was never kept, so there is nothing to remove from sources.xml.
            if (record.ID > 0)
            {
                lock (sourcesLock)
                {
                    int nextID;
                    ArrayList sources = LoadSources(out nextID);
                    IndexableSourceRecord kept = FindSource(sources, record.ID);
                    if (kept != null)
                    {
                        sources.Remove(kept);
                        SaveSources(sources, nextID);
                    }
                }
            }
            percentItemsDeleted = 100;
        }

        /// <summary>The documents of a source: every document for <see cref="AllIndexableSourceRecords"/>, those of no source for <see cref="UnassignedDocuments"/>.</summary>
        public ArrayList GetDocumentsFromIndexableSource(IndexableSourceRecord record)
        {
            ArrayList documents = GetIndexedDocuments();
            if (record is AllIndexableSourceRecords)
                return documents;
            ArrayList result = new ArrayList();
            foreach (Document document in documents)
            {
                if (IsFromSource(document.DocumentRecord, record))
                    result.Add(document);
            }
            return result;
        }

        public int GetNumberOfDocumentsFromIndexableSource(IndexableSourceRecord record)
        {
            return GetDocumentsFromIndexableSource(record).Count;
        }

        internal static bool IsFromSource(DocumentRecord document, IndexableSourceRecord record)
        {
            if (record is AllIndexableSourceRecords)
                return true;
            // A SourceID of 0 or less means no source. ImportUnassigned stores 0.
            if (record is UnassignedDocuments)
                return document.SourceID <= 0;
            return document.SourceID == record.ID;
        }

        private string SourcesPath
        {
            get { return Path.Combine(Configuration.IndexDirectory, SourcesFileName); }
        }

        private ArrayList LoadSources(out int nextID)
        {
            ArrayList sources = new ArrayList();
            nextID = 1;
            // With no file yet there are no sources, and the first ID handed out is 1.
            if (!File.Exists(SourcesPath))
                return sources;
            XmlDocument document = new XmlDocument();
            document.Load(SourcesPath);
            // nextID is stored rather than derived from the kept IDs, so the ID of a removed
            // source is never handed out again.
            nextID = int.Parse(document.DocumentElement.GetAttribute("nextID"));
            foreach (XmlElement element in document.DocumentElement.ChildNodes)
            {
                IndexableSourceRecord record = IndexableSourceRecordFactory.CreateRecord(
                    (SourceType)Enum.Parse(typeof(SourceType), element.GetAttribute("type")),
                    element["location"].InnerText, element["query"].InnerText, element["uniqueColumn"].InnerText,
                    element["resultURL"].InnerText, element["extensionData"].InnerText);
                record.ID = int.Parse(element.GetAttribute("id"));
                sources.Add(record);
            }
            return sources;
        }

        private void SaveSources(ArrayList sources, int nextID)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("sources");
            root.SetAttribute("nextID", nextID.ToString());
            document.AppendChild(root);
            foreach (IndexableSourceRecord record in sources)
            {
                XmlElement element = document.CreateElement("source");
                element.SetAttribute("id", record.ID.ToString());
                element.SetAttribute("type", record.SourceType.ToString());
                AddText(element, "location", record.Location);
                AddText(element, "query", record.Query);
                AddText(element, "uniqueColumn", record.UniqueColumn);
                AddText(element, "resultURL", record.ResultURL);
                AddText(element, "extensionData", record.ExtensionData);
                root.AppendChild(element);
            }
            // The index folder may not exist yet on the first save.
            Directory.CreateDirectory(Configuration.IndexDirectory);
            document.Save(SourcesPath);
        }

        private static void AddText(XmlElement parent, string name, string text)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = text;
            parent.AppendChild(element);
        }

        private static IndexableSourceRecord FindSource(ArrayList sources, int id)
        {
            foreach (IndexableSourceRecord source in sources)
            {
                if (source.ID == id)
                    return source;
            }
            return null;
        }

        /// <summary>
        /// Keeps the record among the sources, in place of the kept source with its ID or else of the kept source
        /// it names the same as; otherwise under a new ID. Returns the kept source it replaced, or null when it was new.
        /// </summary>
        private IndexableSourceRecord RegisterSource(IndexableSourceRecord record)
        {
            lock (sourcesLock)
            {
                int nextID;
                ArrayList sources = LoadSources(out nextID);
                // Lookup is by ID first. Only when that finds nothing is an existing source
                // matched with IsSameSource.
                IndexableSourceRecord kept = record.ID > 0 ? FindSource(sources, record.ID) : null;
                if (kept == null)
                {
                    foreach (IndexableSourceRecord source in sources)
                    {
                        if (source.IsSameSource(record))
                        {
                            kept = source;
                            break;
                        }
                    }
                }
                if (kept == null)
                {
                    // The ID is written into the caller's record. ImportRecord relies on this to
                    // stamp SourceID on stored documents.
                    record.ID = nextID;
                    nextID++;
                    sources.Add(record);
                }
                else
                {
                    record.ID = kept.ID;
                    // The replacement keeps the old source's ID and place in the list.
                    sources[sources.IndexOf(kept)] = record;
                }
                SaveSources(sources, nextID);
                // Returning the old version lets ImportRecord put it back if the import fails.
                return kept;
            }
        }

        private void UnregisterSource(int id)
        {
            lock (sourcesLock)
            {
                int nextID;
                ArrayList sources = LoadSources(out nextID);
                IndexableSourceRecord kept = FindSource(sources, id);
                if (kept != null)
                {
                    sources.Remove(kept);
                    SaveSources(sources, nextID);
                }
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// Imports the documents of a source and keeps the source with the index. Returns the documents
        /// read and indexed (those unchanged since the last import are left as they are and not returned).
        /// </summary>
        public ArrayList Import(IndexableSourceRecord record)
        {
            // Resets the cancel flag and counters, so a Cancel from a previous run does not stop
            // this one.
            StartOperation();
            return ImportRecord(record);
        }

        /// <summary>Imports the web site that starts at the given address, keeping it as a source.</summary>
        public ArrayList ImportWebsite(string url)
        {
            return Import(new WebsiteBasedIndexableSourceRecord(url, ""));
        }

        /// <summary>Imports every source kept with the index again.</summary>
        public ArrayList ReimportIndexableSources()
        {
            StartOperation();
            return ImportAll();
        }

        /// <summary>
        /// Fills the data set with a table of up to maxRows documents (or rows) that importing the source would
        /// bring in, without indexing them; the callback, when given, is told each row's progress.
        /// </summary>
        public void GetImportSample(IndexableSourceRecord record, DataSet dataSet, int maxRows, LinkBasedImportSampler.InvokeMethod callback)
        {
            StartOperation();
            DataTable table;
            if (record is DatabaseIndexableSourceRecord)
            {
                table = SampleDatabase((DatabaseIndexableSourceRecord)record, maxRows, callback);
            }
            else
            {
                LinkBasedImportSampler sampler = new LinkBasedImportSampler(maxRows, callback);
                if (record is WebsiteBasedIndexableSourceRecord)
                    CrawlWebsite((WebsiteBasedIndexableSourceRecord)record, null, sampler);
                else if (record is FileSystemFolderBasedSourceRecord)
                    ReadFolder((FileSystemFolderBasedSourceRecord)record, null, sampler);
                else
                {
                    // Records that are not kept sources, such as all or unassigned documents, are
                    // sampled from documents already in the index.
                    foreach (Document document in GetDocumentsFromIndexableSource(record))
                    {
                        if (cancelled || sampler.IsFull)
                            break;
                        sampler.Add(document);
                    }
                }
                table = sampler.Table;
            }
            // Replaces every table the data set held.
            dataSet.Tables.Clear();
            dataSet.Tables.Add(table);
            if (ImportSampleDataTableColumnsFinalized != null)
                ImportSampleDataTableColumnsFinalized(this, EventArgs.Empty);
        }

        private void StartOperation()
        {
            cancelled = false;
            itemsImported = 0;
            itemsToImportTotal = -1;
            currentAddingDocumentUrl = "";
        }

        private ArrayList ImportRecord(IndexableSourceRecord record)
        {
            if (record is AllIndexableSourceRecords)
                return ImportAll();
            if (record is UnassignedDocuments)
                return ImportUnassigned();

            // Registering first gives the record its ID before any document is stored under it.
            IndexableSourceRecord replaced = RegisterSource(record);
            ImportedDocuments imported = new ImportedDocuments(record);
            try
            {
                if (record is WebsiteBasedIndexableSourceRecord)
                    CrawlWebsite((WebsiteBasedIndexableSourceRecord)record, imported, null);
                else if (record is FileSystemFolderBasedSourceRecord)
                    ReadFolder((FileSystemFolderBasedSourceRecord)record, imported, null);
                else
                    ImportDatabase((DatabaseIndexableSourceRecord)record, imported);
            }
            catch (Exception)
            {
                // On failure a new source is fully undone: its documents stored so far are
                // removed, then the source itself. A replaced source gets its previous settings
                // back, but documents already stored stay.
                if (replaced == null)
                {
                    foreach (Document document in GetDocumentsFromIndexableSource(record))
                        RemoveDocument(document);
                    UnregisterSource(record.ID);
                }
                else
                    RegisterSource(replaced);
                throw;
            }
            // Only a complete run can show which documents are gone. A cancelled run, or one that
            // threw, removes nothing.
            if (!cancelled)
                RemoveDocumentsNotSeen(imported);
            return imported.Documents;
        }

        private ArrayList ImportAll()
        {
            ArrayList result = new ArrayList();
            foreach (IndexableSourceRecord record in GetIndexableSourceRecords())
            {
                if (cancelled)
                    break;
                try
                {
                    // A ReaderException from one source is reported and the remaining sources
                    // still import. Any other exception ends the whole reimport.
                    result.AddRange(ImportRecord(record));
                }
                catch (ReaderException e)
                {
                    OnReaderException(e);
                }
            }
            return result;
        }

        /// <summary>Reads the documents of no source again from their addresses.</summary>
        private ArrayList ImportUnassigned()
        {
            ArrayList result = new ArrayList();
            ArrayList documents = GetDocumentsFromIndexableSource(new UnassignedDocuments());
            itemsToImportTotal = documents.Count;
            foreach (Document existing in documents)
            {
                if (!WaitWhilePaused())
                    break;
                currentAddingDocumentUrl = existing.Uri.AbsoluteUri;
                try
                {
                    Document document = new Document(existing.Uri.AbsoluteUri, Configuration);
                    // Source ID 0 keeps the document unassigned. These documents are always read
                    // and stored again, with no unchanged check.
                    StoreDocument(document, existing, 0);
                    result.Add(document);
                }
                catch (ReaderException e)
                {
                    OnReaderException(e);
                }
            }
            return result;
        }

        /// <summary>Waits while the import is paused; false when it is cancelled.</summary>
        private bool WaitWhilePaused()
        {
            // Blocks for as long as the event is reset. Cancel sets it, so this always returns
            // after a cancel.
            running.WaitOne();
            return !cancelled;
        }

        /// <summary>Indexes a document read, keeping the categories and "don't index" mark given to its earlier version.</summary>
        private void StoreDocument(Document document, Document existing, int sourceID)
        {
            DocumentRecord record = document.DocumentRecord;
            record.SourceID = sourceID;
            record.LastDateIndexed = DateTime.Now;
            if (existing != null)
            {
                record.LocationCategory = existing.DocumentRecord.LocationCategory;
                record.ContentCategories = existing.DocumentRecord.ContentCategories;
                record.SecurityGroups = existing.DocumentRecord.SecurityGroups;
                // These values are not in the fetched content, so they are carried over from the
                // indexed version. Otherwise reindexing would lose them.
                record.DontIndex = existing.DocumentRecord.DontIndex;
            }
            AddDocument(document);
            itemsImported++;
        }

        /// <summary>Whether a document already indexed has not changed, going by its last-modified date or size as configured.</summary>
        private bool IsUnchanged(Document existing, DateTime lastModified, long size)
        {
            if (existing == null)
                return false;
            DocumentRecord record = existing.DocumentRecord;
            // When configured, an equal size alone counts as unchanged, even if the dates differ.
            if (Configuration.UseFileSizeToIdentifyChange && record.Size == size)
                return true;
            // An unknown date (MinValue) always counts as changed. Differences under one second
            // count as equal: 12:00:00.4 against 12:00:00.0 is unchanged.
            return !Configuration.IgnoreLastModifiedDate && lastModified != DateTime.MinValue
                && Math.Abs((record.LastModified - lastModified).TotalSeconds) < 1;
        }

        private void OnReaderException(ReaderException e)
        {
            if (ReaderExceptionOccurred != null)
                ReaderExceptionOccurred(this, new ReaderExceptionOccurredEventArgs(e));
        }

        /// <summary>After a whole import, removes the source's documents that the import no longer found.</summary>
        private void RemoveDocumentsNotSeen(ImportedDocuments imported)
        {
            foreach (Document document in GetDocumentsFromIndexableSource(imported.Source))
            {
                // Seen is keyed by AbsoluteUri, so crawl and folder reads must record exactly the
                // form the index returns for document.Uri.
                if (!imported.Seen.ContainsKey(document.Uri.AbsoluteUri))
                    RemoveDocument(document);
            }
        }

        /// <summary>What one import has found and indexed.</summary>
        private class ImportedDocuments
        {
            internal ImportedDocuments(IndexableSourceRecord source)
            {
                Source = source;
                Documents = new ArrayList();
                // Default Hashtable keys compare ordinally, so addresses differing only in case
                // are different.
                Seen = new Hashtable();
            }

            internal IndexableSourceRecord Source { get; private set; }

            /// <summary>The documents indexed.</summary>
            internal ArrayList Documents { get; private set; }

            /// <summary>The addresses the import found, indexed or not, by address.</summary>
            internal Hashtable Seen { get; private set; }
        }

        #endregion

        #region Web site

        /// <summary>
        /// Crawls a web site: indexes its pages for an import, or adds them to a sample.
        /// Throws <see cref="StartUrlCannotBeReadException"/> when the start page cannot be read.
        /// </summary>
        private void CrawlWebsite(WebsiteBasedIndexableSourceRecord record, ImportedDocuments imported, LinkBasedImportSampler sampler)
        {
            Uri start;
            // A relative start address is rejected the same way as an unreadable start page.
            if (!Uri.TryCreate(record.GetWebsiteStartUrl(), UriKind.Absolute, out start))
                throw new StartUrlCannotBeReadException(new ReaderException(record.GetWebsiteStartUrl(), "The start URL is not an absolute address."));
            Crawler crawler = new Crawler(start, Configuration, record.GetExcludedUrls());
            crawler.WriteLog("Crawl of " + start.AbsoluteUri + " started");
            bool first = true;
            try
            {
                for (Uri uri = crawler.Next(); uri != null; uri = crawler.Next())
                {
                    if (!WaitWhilePaused() || (sampler != null && sampler.IsFull))
                        break;
                    currentAddingDocumentUrl = uri.AbsoluteUri;
                    // The first address the crawler returns counts as the start page. Failing to
                    // read it aborts the whole crawl.
                    bool isStart = first;
                    first = false;
                    if (imported != null)
                        imported.Seen[uri.AbsoluteUri] = true;
                    Document document;
                    try
                    {
                        document = new Document(uri.AbsoluteUri, Configuration);
                    }
                    catch (ReaderException e)
                    {
                        crawler.WriteLog("Cannot be read: " + uri.AbsoluteUri + ": " + e.Message);
                        if (isStart)
                            throw new StartUrlCannotBeReadException(e);
                        OnReaderException(e);
                        continue;
                    }
                    // Links are added before the unchanged check, so pages reached through an
                    // unchanged page are still crawled.
                    crawler.AddLinks(document);
                    if (sampler != null)
                    {
                        sampler.Add(document);
                        // During sampling this counts sampled rows.
                        itemsImported++;
                        continue;
                    }
                    Document existing = GetDocument(uri);
                    // The page is downloaded even when unchanged, because its date and size come
                    // from the response.
                    if (IsUnchanged(existing, document.DocumentRecord.LastModified, document.DocumentRecord.Size))
                    {
                        crawler.WriteLog("Unchanged: " + uri.AbsoluteUri);
                        continue;
                    }
                    StoreDocument(document, existing, record.ID);
                    imported.Documents.Add(document);
                    crawler.WriteLog("Indexed: " + uri.AbsoluteUri);
                }
                crawler.WriteLog(cancelled ? "Crawl cancelled" : "Crawl finished");
            }
            finally
            {
                // In finally, so the log is written even when the crawl throws. Samples are never
                // logged.
                if (Configuration.Logging && imported != null)
                    Log.WriteLogEntry(CrawlLogTitle, crawler.Log.ToString(), Configuration.IndexDirectory, CrawlLogMaxSize);
            }
        }

        #endregion

        #region Folder

        /// <summary>Reads the files of a folder under its virtual path: indexes them for an import, or adds them to a sample.</summary>
        private void ReadFolder(FileSystemFolderBasedSourceRecord record, ImportedDocuments imported, LinkBasedImportSampler sampler)
        {
            // A full path makes the files from GetFiles start with this exact prefix, so Substring
            // can strip it.
            string folder = Path.GetFullPath(record.GetFolder());
            if (!Directory.Exists(folder))
                throw new ReaderException(record.GetFolder(), "The folder " + record.GetFolder() + " does not exist.");
            string virtualPath = record.GetVirtualPath();
            Uri baseUri;
            string[] files;
            try
            {
                baseUri = new Uri(virtualPath.EndsWith("/") ? virtualPath : virtualPath + "/");
                files = Directory.GetFiles(folder, record.GetFilePattern(), SearchOption.AllDirectories);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is UriFormatException)
            {
                throw new ReaderException(record.GetFolder(), "The folder " + record.GetFolder() + " cannot be read under " + virtualPath + ": " + e.Message, e);
            }
            // GetFiles promises no order. An ordinal sort keeps imports and samples in the same
            // order every time.
            Array.Sort(files, StringComparer.Ordinal);
            // A sample reads at most MaxRows files, so its total is capped there.
            itemsToImportTotal = sampler != null ? Math.Min(files.Length, sampler.MaxRows) : files.Length;

            foreach (string file in files)
            {
                if (!WaitWhilePaused() || (sampler != null && sampler.IsFull))
                    break;
                // Turns the path relative to the folder into URI segments. "sub dir\a#1.htm"
                // becomes "sub%20dir/a%231.htm", so spaces, '#' and '?' are not taken as URI
                // syntax.
                string[] parts = file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                    .Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = Uri.EscapeDataString(parts[i]);
                Uri uri = new Uri(baseUri, string.Join("/", parts));
                currentAddingDocumentUrl = uri.AbsoluteUri;
                Document existing = null;
                if (imported != null)
                {
                    // Marked seen before the unchanged check and the read, so unchanged or
                    // unreadable files stay in the index.
                    imported.Seen[uri.AbsoluteUri] = true;
                    existing = GetDocument(uri);
                    FileInfo info = new FileInfo(file);
                    // Unlike web pages, files are checked from their metadata before reading, so
                    // unchanged files are never read. Samples read every file.
                    if (IsUnchanged(existing, info.LastWriteTime, info.Length))
                        continue;
                }
                Document document;
                try
                {
                    document = Document.FromFile(uri, file, Configuration);
                }
                catch (ReaderException e)
                {
                    OnReaderException(e);
                    continue;
                }
                if (sampler != null)
                {
                    sampler.Add(document);
                    itemsImported++;
                    continue;
                }
                StoreDocument(document, existing, record.ID);
                imported.Documents.Add(document);
            }
        }

        #endregion
    }
}
