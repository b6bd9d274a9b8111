/*
 * Wraps one on-disk search index: it loads settings for the index directory, opens a
 * DocumentIndex, and offers import, deletion, categorisation, paged document listings, publishing
 * and resource extraction around it. Long jobs such as import, delete, optimise, auto-assign and
 * add-by-URL run on pool threads, while a separate polling thread pushes progress to caller
 * delegates. Completion is reported through messages, callbacks or events. Many write operations
 * close and recreate the index connection through ReopenIndex so later reads see the changed
 * files, then call InvalidateDocList so listeners reload. Each document listing opens a fresh
 * searcher, and shared flags let another thread cancel it midway.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Threading;
using System.Data;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Holds one index connection at a time in indexer; ConnectToIndex replaces it and reattaches
    /// the two relayed events, so code that kept an earlier instance after ReopenIndex or
    /// ApplyConfiguration is holding one that was closed.
    /// </summary>
    public class IndexModel
    {
        /// <summary>
        /// Set by CancelGetDocs and cleared at the start of each GetDocs; GetDocs and
        /// PopulateDataTable both check it and return an empty result when it is set, so a
        /// cancelled listing yields nothing rather than a partial page.
        /// </summary>
        internal bool getDocsCancelled = false;
        /// <summary>
        /// Starts true so the first listing counts as stale; InvalidateDocList sets it, while
        /// GetDocs and a fully built PopulateDataTable clear it.
        /// </summary>
        bool docListInvalid = true;
        string indexDir;
        Zallavio.SearchEngine.Index.DocumentIndex indexer;
        Zallavio.SearchEngine.Search.SearchAgent searchAgent;
        /// <summary>
        /// Holds the searcher created by the latest GetDocs so CancelGetDocs, possibly running on
        /// another thread, can ask it to stop; GetDocs closes it in its finally block but the field
        /// keeps the reference.
        /// </summary>
        Zallavio.SearchEngine.Search.SearcherIO indexSearcher;

        /// <summary>
        /// Reflects only the flag; it does not check the index itself.
        /// </summary>
        public bool DocumentListInvalid
        {
            get
            {
                return docListInvalid;
            }
        }

        /// <summary>
        /// Loaded from the index directory in the constructor and replaced by ApplyConfiguration;
        /// it is handed to every DocumentIndex, SearcherIO, SearchAgent and Document created here.
        /// </summary>
        Configuration config;
        public Configuration Configuration
        {
            get
            {
                return config;
            }
        }

        #region EventHandlers
        /// <summary>
        /// Raised at the end of every Import run from its finally block, after the index has been
        /// reopened and the final message sent, so it fires on success, on handled errors, on an
        /// unreadable start URL and when the worker throws.
        /// </summary>
        public event EventHandler ImportFinished;

        /// <summary>
        /// Receives reader, fatal and index-limit exceptions caught during Import; with "All
        /// Locations" it can fire once per failing source while the remaining sources continue.
        /// </summary>
        internal event ImportErrorDelegate ImportError;

        /// <summary>
        /// Raised instead of ImportError when Import catches StartUrlCannotBeReadException; the
        /// final message then reports that the start URL could not be read.
        /// </summary>
        public event EventHandler ImportWebsiteStartURLCannotBeRead;

        /// <summary>
        /// Relays the indexer's event with this model as sender; ConnectToIndex re-subscribes after
        /// each reconnect, so listeners attached here keep receiving it across ReopenIndex.
        /// </summary>
        public event Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler ReaderExceptionOccurred;
        #endregion

        /// <summary>
        /// Relayed from the indexer the same way as ReaderExceptionOccurred, with the original
        /// EventArgs.
        /// </summary>
        public event EventHandler ImportSampleDataTableColumnsFinalized;

        /// <summary>
        /// Constructor for an Index Model
        /// </summary>
        /// <param name="indexDir">The directory of the index</param>
        public IndexModel(String indexDir)
        {
            this.indexDir = indexDir;

            // Settings are read into a fresh Configuration first because the proxy step, the
            // DocumentIndex and the search agent all take it.
            config = new Configuration();
            new ConfigurationManager(indexDir).RetrieveConfiguration(config);

            //Force WebProxy initialization (bug when uploading via FTP only if not forced first)
            if (!config.WebProxySet)
            {
                // The request object is used for its default Proxy, which is stored in the
                // configuration; BeginGetResponse is then started on a pool thread with no
                // callback and its IAsyncResult is discarded, so the constructor never waits on
                // the network.
                HttpWebRequest myWebRequest = (HttpWebRequest)System.Net.WebRequest.Create("http://www.microsoft.com");
                config.WebProxy = myWebRequest.Proxy;
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(
                delegate (object delegateState)
                {
                    myWebRequest.BeginGetResponse(null, null);
                }));
            }

            ConnectToIndex();
            
            searchAgent = new Zallavio.SearchEngine.Search.SearchAgent("datumBOX", config);
        }

        /// <summary>
        /// Builds a new DocumentIndex from the current config and wires its two events to the relay
        /// handlers; it does not close the previous instance, so ReopenIndex and ApplyConfiguration
        /// close it before calling this.
        /// </summary>
        void ConnectToIndex()
        {
            indexer = new Zallavio.SearchEngine.Index.DocumentIndex(config);
            indexer.ReaderExceptionOccurred += new Zallavio.SearchEngine.Index.ReaderExceptionOccurredEventHandler(indexer_ReaderExceptionOccurred);
            indexer.ImportSampleDataTableColumnsFinalized += new EventHandler(indexer_ImportSampleDataTableColumnsFinalized);
        }

        /// <summary>
        /// Forwards with this model as sender and the original EventArgs, and does nothing when
        /// nobody listens here.
        /// </summary>
        void indexer_ImportSampleDataTableColumnsFinalized(object sender, EventArgs e)
        {
            if (ImportSampleDataTableColumnsFinalized != null)
            {
                ImportSampleDataTableColumnsFinalized.Invoke(this, e);
            }
        }

        /// <summary>
        /// Static, so the format can be checked before a model is constructed on that directory.
        /// </summary>
        public static bool CheckIndexVersion(String indexDir)
        {
            return Zallavio.SearchEngine.DataAccess.IndexConvertor.IsIndexFormatCurrent(indexDir);
        }
		
		/// <summary>
		/// Returns two tables keyed by category name: element 0 maps location names and element 1
		/// maps content category names, each to an ArrayList of document absolute URIs. For
		/// example, documents a and b in location L, with a also in content C, give [ {L: a, b},
		/// {C: a} ]. Defined categories that no document uses are then added with empty lists, so
		/// every category appears as a key.
		/// </summary>
		public Hashtable[] GetDocumentsLocationsContents()
        {
            Hashtable[] retVal = new Hashtable[2];
            Hashtable locations = new Hashtable();
            Hashtable contents = new Hashtable();
            string curLoc;
            string curCont;
            // A document adds its URI to one location list but to one content list per content
            // category it carries, so the same URI can appear under several content keys.
            foreach (Zallavio.SearchEngine.Documents.Document doc in indexer.GetIndexedDocuments())
            {
                curLoc = doc.LocationCategory.Name;
                // The Hashtable indexer returns null for a missing key, which marks the first
                // document seen for that name.
                if (locations[curLoc] == null)
                {
                    ArrayList result = new ArrayList();
                    result.Add(doc.Uri.AbsoluteUri);
                    locations.Add(doc.LocationCategory.Name, result);
                }
                else
                {
                    ((ArrayList)locations[curLoc]).Add(doc.Uri.AbsoluteUri);
                }

                for (int i = 0; i < doc.ContentCategories.Count; i++)
                {
                    curCont = ((Zallavio.SearchEngine.DataAccess.ContentCategoryRecord)doc.ContentCategories[i]).Name;
                    if (contents[curCont] == null)
                    {
                        ArrayList result = new ArrayList();
                        result.Add(doc.Uri.AbsoluteUri);
                        contents.Add(curCont, result);
                    }
                    else
                    {
                        ((ArrayList)contents[curCont]).Add(doc.Uri.AbsoluteUri);
                    }
                }
            }

            // This second pass adds only names not yet present, so the lists built from documents
            // above are kept.
            foreach (Zallavio.SearchEngine.DataAccess.LocationCategoryRecord row in indexer.DataAccess.GetLocationCategories())
            {
                if (locations[row.Name] == null)
                {
                    locations.Add(row.Name, new ArrayList());
                }

            }
            foreach (Zallavio.SearchEngine.DataAccess.ContentCategoryRecord row in indexer.DataAccess.GetContentCategories())
            {
                if (contents[row.Name] == null)
                {
                    contents.Add(row.Name, new ArrayList());
                }
            }

            retVal[0] = locations;
            retVal[1] = contents;

            return retVal;
        }


        /// <summary>
        /// Same relay pattern as the sample-columns handler: forwarded with this model as sender
        /// only when someone listens.
        /// </summary>
        void indexer_ReaderExceptionOccurred(object sender, Zallavio.SearchEngine.Documents.ReaderExceptionOccurredEventArgs e)
        {
            if (this.ReaderExceptionOccurred != null)
            {
                this.ReaderExceptionOccurred(this, e);
            }
        }

        /// <summary>
        /// Index 0 of the returned list is always a new UnassignedDocuments pseudo-record, followed
        /// by the indexer's source records in their original order.
        /// </summary>
        public ArrayList GetIndexedSources()
        {
            ArrayList retVal = indexer.GetIndexableSourceRecords();
            retVal.Insert(0, new Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments());
            return retVal;
        }

        public void Close()
        {
            // Closes only the current connection; later calls that use indexer, other than this
            // one, are not guarded against a closed index.
            if (indexer != null) indexer.Close();
        }

        /// <summary>
        /// Returns immediately; deletion runs on a pool thread while a dedicated thread reports
        /// progress. A record whose Location is "All Locations" removes every source the indexer
        /// lists instead of a single one. Success and failure both go through message, and the
        /// polling thread ends once the worker sets deleteEnded.
        /// </summary>
        public void DeleteSource(Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord record, UpdateProgressDelegate updateProgress, MessageDelegate message)
        {
            // Captured by both delegates below; only the worker sets it, and the poller reads it
            // to know when to stop.
            bool deleteEnded = false;

            new System.Threading.Thread(
                delegate()
                {
                    while (!deleteEnded)
                    {
                        if (indexer != null)
                        {
                            // Deletion progress is scaled to at most 90 percent, e.g.
                            // PercentItemsDeleted 50 reports 45; the worker itself reports 100
                            // after closing the index. The -1 and empty string mean no total and
                            // no item text.
                            updateProgress((int)(indexer.PercentItemsDeleted * 0.9), -1, "");
                        }
                        if (!deleteEnded) System.Threading.Thread.Sleep(100);
                    }
                    // Sent after the poller sees deleteEnded, so on success this -1 arrives after
                    // the worker's own 100.
                    updateProgress(-1, -1, "");
                }).Start();

            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(
            delegate(object delegateState)
            {
                // Remembers the source being removed in the "All Locations" loop so a failure
                // message can name it; it stays empty if the failure happens before the first
                // source.
                string location = "";
                try
                {
                    if (record.Location == "All Locations")
                    {
                        foreach (Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord source in indexer.GetIndexableSourceRecords())
                        {
                            location = source.Location;
                            indexer.RemoveSource(source);
                        }
                    }
                    else
                    {
                        indexer.RemoveSource(record);
                    }

                    // On success the indexer is closed, progress set to 100, a new connection
                    // opened and the document list invalidated, in that order, so listeners reload
                    // against the reopened index.
                    message("The document source was deleted");
                    indexer.Close();
                    updateProgress(100, -1, "");
                    ConnectToIndex();
                    InvalidateDocList();
                    message("The index was refreshed");
                }
                catch (Exception ex)
                {
                    string text = "";

                    // The error text names the requested location, or for "All Locations" the
                    // source being removed when it failed, and otherwise falls back to the bare
                    // exception message.
                    if (record.Location != "All Locations")
                        text = "Error deleting indexable source location : " + record.Location + "\nException : " + ex.Message + "\n";
                    else if (location != "")
                        text = "Error deleting indexable source location : " + location + "\nException : " + ex.Message + "\n";
                    else
                        text = "Exception : " + ex.Message + "\n";
                    message(text);
                }
                // Reached after both the success path and the error path, which lets the polling
                // thread finish.
                deleteEnded = true;
            }));
        }
       
        public int GetNumberOfDocumentsInSource(Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord record)
        {
            return indexer.GetNumberOfDocumentsFromIndexableSource(record);
        }

        /// <summary>
        /// The four table methods differ only in the source type handed to GetDocs and in the
        /// optional columns: source pages show security groups, contents and location; security
        /// group pages show security groups only; location and content pages show contents and
        /// location only.
        /// </summary>
        internal DataTable GetSourceDocumentsTable(Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord source, int from, int to, string filter, bool getCount, out int totalCount)
        {
                ArrayList docs = this.GetDocs(from, to, source, filter, getCount, out totalCount);
                return PopulateDataTable(docs, true, true);
        }

        internal DataTable GetSecurityGroupDocumentsTable(Zallavio.SearchEngine.DataAccess.SecurityGroupRecord source, int from, int to, string filter, bool getCount, out int totalCount)
        {
                ArrayList docs = this.GetDocs(from, to, source, filter, getCount, out totalCount);
                return PopulateDataTable(docs, false, true);
        }

        internal DataTable GetLocationDocumentsTable(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord source, int from, int to, string filter, bool getCount, out int totalCount)
        {
                ArrayList docs = this.GetDocs(from, to, source, filter, getCount, out totalCount);
                return PopulateDataTable(docs, true, false);
        }

        internal DataTable GetContentDocumentsTable(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord source, int from, int to, string filter, bool getCount, out int totalCount)
        {
                ArrayList docs = this.GetDocs(from, to, source, filter, getCount, out totalCount);
                return PopulateDataTable(docs, true, false);
        }

        /// <summary>
        /// Builds one row per DocumentRecord. The flag named locations controls the Security Groups
        /// column, and the flag named contents controls both the Contents and Location columns. For
        /// contents=true, locations=false the columns are URL, Title, Summary, CustomData,
        /// Contents, Location, Last Indexed, and each Rows.Add array below lists its values in that
        /// order. With both flags false the columns are built but no rows are added.
        /// </summary>
        private DataTable PopulateDataTable(ArrayList docs, bool contents, bool locations)
        {
            DataTable retVal = new DataTable();
            retVal.Columns.Add("URL");
            retVal.Columns.Add("Title");
            retVal.Columns.Add("Summary");
            retVal.Columns.Add("CustomData");
            if(locations)retVal.Columns.Add("Security Groups");//this order must be kept consistent with order in populateselecteditemcompoundatdocumentlist
            if(contents) retVal.Columns.Add("Contents");
            if (contents)retVal.Columns.Add("Location");
            retVal.Columns.Add("Last Indexed");

            string cont = null;
            string loc = null;
            string sgs = null;
            // Shared by the content and security group loops of one document and reset for each
            // document; it records whether the first entry of a list is the default category.
            bool first = false;

            foreach (Zallavio.SearchEngine.DataAccess.DocumentRecord doc in docs)
            {
                first = false;
                if (contents)
                {
                    // The default location is shown as an empty string rather than by its name.
                    if (doc.LocationCategory.ID != Zallavio.SearchEngine.DataAccess.CategoryRecord.DefaultID)
                    {
                        loc = doc.LocationCategory.Name;
                    }
                    else
                    {
                        loc = "";
                    }

                    // Default content categories are left out, and the separator depends on first.
                    // If the first category is not the default, "; " follows every name including
                    // the last, e.g. A and B give "A; B; ". If the first is the default, the last
                    // name gets none, e.g. default, A, B give "A; B".
                    cont = "";

                    for (int i = 0; i < doc.ContentCategories.Count; i++)
                    {
                        Zallavio.SearchEngine.DataAccess.ContentCategoryRecord rec = doc.ContentCategories[i] as Zallavio.SearchEngine.DataAccess.ContentCategoryRecord;
                        if (i == 0 && rec.ID == Zallavio.SearchEngine.DataAccess.CategoryRecord.DefaultID) { first = true; }

                        if (rec.ID != Zallavio.SearchEngine.DataAccess.CategoryRecord.DefaultID)
                        {
                            cont += rec.Name;
                            if (i < doc.ContentCategories.Count - 1 || !first)
                            {
                                cont += "; ";
                            }
                        }
                    }
                }
                if (locations)
                {
                    // Security group names get "; " after every index except the last, so a
                    // default group in last place is dropped but leaves the separator of the name
                    // before it, e.g. G then default gives "G; ". The first flag set in this loop
                    // is not read by its separator test.
                    sgs= "";

                    for (int i = 0; i < doc.SecurityGroups.Count; i++)
                    {
                        Zallavio.SearchEngine.DataAccess.SecurityGroupRecord sg = doc.SecurityGroups[i];
                        if (i == 0 && sg.ID == Zallavio.SearchEngine.DataAccess.CategoryRecord.DefaultID) { first = true; }

                        if (sg.ID != Zallavio.SearchEngine.DataAccess.CategoryRecord.DefaultID)
                        {
                            sgs += sg.Name;
                            if (i < doc.SecurityGroups.Count - 1)
                            {
                                sgs += "; ";
                            }
                        }
                    }
                }


                // For each flag combination other than both false exactly one branch runs, and its
                // value order must match the columns added above.
                if (contents && !locations)
                {
                    retVal.Rows.Add(
                        new object[] { 
                        doc.Uri.AbsoluteUri,
                        doc.Title,
                        doc.Description,                        
                        doc.CustomData,
                        cont,
                        loc,
                        doc.LastDateIndexed.ToShortDateString()
                    });
                }
                else if (!contents & locations)
                {
                    retVal.Rows.Add(
                        new object[] { 
                        doc.Uri.AbsoluteUri,
                        doc.Title,
                        doc.Description,                        
                        doc.CustomData,
                        sgs,
                        doc.LastDateIndexed.ToShortDateString()
                    });
                }
                else if (contents && locations)
                {
                    retVal.Rows.Add(
                        new object[] { 
                        doc.Uri.AbsoluteUri,
                        doc.Title,
                        doc.Description,                        
                        doc.CustomData,
                        sgs,
                        cont,
                        loc,
                        doc.LastDateIndexed.ToShortDateString()
                    });
                }

                // Checked after every row so CancelGetDocs can stop a long build; the empty
                // DataTable returned has no columns, and docListInvalid keeps its previous value.
                if (getDocsCancelled) { return new DataTable(); }
            }

            // Cleared only when the whole table was built.
            docListInvalid = false;
            return retVal;

        }

        public event EventHandler DocumentListInvalidated;

        /// <summary>
        /// Marks the cached list stale and raises DocumentListInvalidated synchronously on the
        /// calling thread, which for DeleteSource and AddDocumentFromUrl is a pool thread.
        /// </summary>
        void InvalidateDocList()
        {
            docListInvalid = true;
            if (DocumentListInvalidated != null)
            {
                DocumentListInvalidated.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler SourceListInvalidated;
        /// <summary>
        /// Within this class only DeleteIndex raises this event.
        /// </summary>
        void InvalidateSourceList()
        {
            if (SourceListInvalidated != null)
            {
                SourceListInvalidated.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Requests only the range 0 to 1 of unassigned documents and skips the total count;
        /// returns true when that range comes back empty.
        /// </summary>
        public bool IsUnassignedDocsEmpty()
        {
            int totalCount;
            return GetDocs(0,1,new Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments(),"",false,out totalCount).Count == 0;
        }

        /// <summary>
        /// Each call clears both flags, builds a new SearcherIO into indexSearcher and dispatches
        /// on the runtime type of source, closing the searcher in finally whatever happens. from,
        /// to, filter and getCount pass through unchanged. An unrecognised source type returns null
        /// with totalCount 0, while a cancel during the search returns an empty list.
        /// </summary>
        public virtual ArrayList GetDocs(int from, int to, object source, string filter, bool getCount, out int totalCount)
        {
            docListInvalid = false;
            getDocsCancelled = false;
            try
            {
                Zallavio.SearchEngine.DataAccess.XmlContentTable xmlContentTable;
                Zallavio.SearchEngine.DataAccess.XmlLocationTable xmlLocationTable;
                Zallavio.SearchEngine.DataAccess.XmlSecurityGroupTable xmlSecurityGroupTable;
                GetSearcherIO(out indexSearcher,out xmlContentTable, out xmlLocationTable, out xmlSecurityGroupTable);

                ArrayList retVal;

                // The first matching type wins, so an object that is both a SecurityGroupRecord
                // and a LocationCategoryRecord is queried as a security group.
                if (source is Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord)
                {
                    retVal = indexSearcher.GetMatchingIndexedDocuments(from, to, source as Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord, filter, getCount, out totalCount);
                }
                else if (source is Zallavio.SearchEngine.DataAccess.SecurityGroupRecord)
                {
                    retVal = indexSearcher.GetMatchingIndexedDocuments(from, to, source as Zallavio.SearchEngine.DataAccess.SecurityGroupRecord, filter, getCount, out totalCount);
                }
                else if (source is Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)
                {
                    retVal = indexSearcher.GetMatchingIndexedDocuments(from, to, source as Zallavio.SearchEngine.DataAccess.LocationCategoryRecord, filter, getCount, out totalCount);
                }
                else if (source is Zallavio.SearchEngine.DataAccess.ContentCategoryRecord)
                {
                    retVal = indexSearcher.GetMatchingIndexedDocuments(from, to, source as Zallavio.SearchEngine.DataAccess.ContentCategoryRecord, filter, getCount, out totalCount);
                }
                else { retVal = null; totalCount = 0; }

                // If CancelGetDocs set the flag while the search ran, the result is replaced by an
                // empty list; totalCount keeps whatever the searcher wrote.
                if (getDocsCancelled) return new ArrayList();
                return retVal;
            }
            finally
            {
                CloseSearcher(indexSearcher);
            }
        }

        void CloseSearcher(Zallavio.SearchEngine.Search.SearcherIO indexSearcher)
        {
            indexSearcher.Close();
        }
        
        /// <summary>
        /// The three XML tables come from the current indexer's data access, so a searcher made
        /// after ReopenIndex reads the refreshed category tables; they are returned through the out
        /// parameters as well as passed into the new searcher.
        /// </summary>
        void GetSearcherIO(out Zallavio.SearchEngine.Search.SearcherIO indexSearcher, out Zallavio.SearchEngine.DataAccess.XmlContentTable contents, out Zallavio.SearchEngine.DataAccess.XmlLocationTable locations, out Zallavio.SearchEngine.DataAccess.XmlSecurityGroupTable securityGroups)
        {
            contents = indexer.DataAccess.XmlContentTable;
            locations = indexer.DataAccess.XmlLocationTable;
            securityGroups = indexer.DataAccess.XmlSecurityGroupTable;
            indexSearcher = new Zallavio.SearchEngine.Search.SearcherIO(config, locations, contents, securityGroups);
        }

        /// <summary>
        /// Sets the flag first so results the searcher has already returned are discarded too, then
        /// asks the latest searcher to stop; before any listing has run, only the flag is set.
        /// </summary>
        public void CancelGetDocs()
        {
            getDocsCancelled = true;
            if(indexSearcher!=null)indexSearcher.CancelGetMatchingIndexedDocuments();
        }

        /// <summary>
        /// Static, so it needs neither a model nor an open DocumentIndex.
        /// </summary>
        public static void Unlock(String indexDirectory)
        {
            Zallavio.SearchEngine.Index.DocumentIndex.UnlockIndexDirectory(indexDirectory);
        }

        /// <summary>
        /// Shared by Import's polling thread, its worker and CancelImport; once set, the progress
        /// poller stops.
        /// </summary>
        bool importEnded = false;
        /// <summary>
        /// Saved by Import so CancelImport can post its abort message through the most recent
        /// caller's delegate.
        /// </summary>
        IndexModel.MessageDelegate importMessage;

        /// <summary>
        /// Returns at once after invalidating the document list; a polling thread reports progress
        /// every 500 ms while a pool thread imports. The source picks the mode: "All Locations"
        /// imports every configured source, UnassignedDocuments re-reads unassigned documents one
        /// by one, and anything else is imported alone. In every case the worker then reopens the
        /// index, ends polling, posts a final message and raises ImportFinished.
        /// </summary>
        internal void Import(Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord newSourceRecord, UpdateProgressDelegate updateProgress, MessageDelegate message)
        {
            InvalidateDocList();
            this.importMessage = message;
            importEnded = false;
            new System.Threading.Thread(delegate()
            {
                while (!importEnded)
                {
                    // It sleeps before the first report, so a very short import may send no
                    // progress. The first argument receives the imported item count here rather
                    // than a percentage, e.g. 12 with a total of 40.
                    if (!importEnded) System.Threading.Thread.Sleep(500);
                    if (indexer != null && !importEnded)
                    {
                        updateProgress(indexer.ItemsImported, indexer.ItemsToImportTotal, indexer.CurrentAddingDocumentUrl);
                    }
                }
            }).Start();

            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(
            delegate(object delegateState)
            {
                bool cannotReadStartURL = false;
                ArrayList result= new ArrayList();
                importEnded = false;
                Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord source = null;
                try
                {
                    source = newSourceRecord;
                    if (source.Location == "All Locations")
                    {
                        foreach (Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord rec in indexer.GetIndexableSourceRecords())
                        {
                            // Per-source catches report a failing source through ImportError and
                            // let the loop continue. StartUrlCannotBeReadException is not caught
                            // here, so it ends the whole loop through the outer handler.
                            try
                            {
                                // Cancellation is checked before each source, so a cancel stops
                                // the loop before the next source starts.
                                if (indexer.Cancelled) break;
                                result.AddRange(indexer.Import(rec));
                            }
                            catch (Zallavio.SearchEngine.Documents.ReaderException ex)
                            {
                                if (ImportError != null) { ImportError(this, new ExceptionEventArgs(ex)); }
                            }
                            catch (ZallavioFatalException ex)
                            {
                                if (ImportError != null) { ImportError(this, new ExceptionEventArgs(ex)); }
                            }
                            catch (Zallavio.SearchEngine.Index.CommunityIndexLimitExceededException ex)
                            {
                                if (ImportError != null) { ImportError(this, new ExceptionEventArgs(ex)); }
                            }
                        }
                    }
                    else if (source is Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments)
                    {
                        // Each unassigned document is removed and re-added as a new Document built
                        // from its URL and config, so it is read and indexed again; result then
                        // holds the original documents.
                        ArrayList toReindex = indexer.GetDocumentsFromIndexableSource(source);
                        foreach (Zallavio.SearchEngine.Documents.Document doc in toReindex)
                        {
                            indexer.RemoveDocument(doc);
                            indexer.AddDocument(new Zallavio.SearchEngine.Documents.Document(doc.Uri.AbsoluteUri, config));
                        }
                        result = toReindex;
                    }
                    else
                    {
                        result = indexer.Import(source);
                    }
                }
                catch (Zallavio.SearchEngine.Index.StartUrlCannotBeReadException)
                {
                    if (ImportWebsiteStartURLCannotBeRead != null) ImportWebsiteStartURLCannotBeRead(this, EventArgs.Empty);
                    cannotReadStartURL = true;
                }
                catch (Zallavio.SearchEngine.Documents.ReaderException ex)
                {
                    if (ImportError != null) { ImportError(this, new ExceptionEventArgs(ex)); }
                }
                catch (ZallavioFatalException ex)
                {
                    if (ImportError != null) { ImportError(this, new ExceptionEventArgs(ex)); }
                }
                catch (Zallavio.SearchEngine.Index.CommunityIndexLimitExceededException ex)
                {
                    if (ImportError != null) { ImportError(this, new ExceptionEventArgs(ex)); }
                }
                finally
                {
                    // The index is reopened before importEnded is set and before ImportFinished is
                    // raised, so ImportFinished listeners work against the new connection.
                    message("Reconnecting to index...");
                    ReopenIndex();
                    importEnded = true;
                    if (cannotReadStartURL)
                    {
                        message("Starting URL cannot be read");
                    }
                    else
                    {
                        message("Import finished");
                    }
                    if(ImportFinished!=null){ImportFinished(this,EventArgs.Empty);}
                }
            }));
        }

        /// <summary>
        /// Asks the indexer to cancel and, if it then reports Cancelled, posts an abort message
        /// through the delegate saved by Import. importEnded is set even when indexer is null,
        /// which stops progress polling at once while the worker may still be running.
        /// </summary>
        internal void CancelImport()
        {
            if (indexer != null)
            {
                indexer.Cancel();
                if (indexer.Cancelled)
                {
                    importMessage("Aborting Import, please wait (IndexModel.Download)");
                }
            }
            importEnded = true;
        }

        /// <summary>
        /// Passes straight to the indexer, which fills DS with up to maxRows sample rows and uses
        /// del as its callback.
        /// </summary>
        internal void GetImportSample(Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord record, DataSet DS, int maxRows, Zallavio.SearchEngine.Index.IndexableSources.LinkBasedImportSampler.InvokeMethod del)
        {
            indexer.GetImportSample(record, DS, maxRows, del);
        }

        /// <summary>
        /// Unlike CancelImport, this only signals the indexer: no message is posted and progress
        /// polling keeps running.
        /// </summary>
        internal void CancelIndexing()
        {
            if (indexer != null) indexer.Cancel();
        }

        /// <summary>
        /// tagInfo carries the edited values and is given currentSource's ID so the stored record
        /// with that ID is the one updated; currentSource is refreshed in memory from tagInfo
        /// before the index write.
        /// </summary>
        internal void UpdateSourceRecord(Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord currentSource, Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord tagInfo)
        {
            tagInfo.ID = currentSource.ID;
            currentSource.CopyFrom(tagInfo);
            indexer.UpdateIndexableSourceRecord(tagInfo);
        }

        /// <summary>
        /// docLoc must be an absolute URI string, since the Uri constructor throws
        /// UriFormatException for relative or malformed text.
        /// </summary>
        internal Zallavio.SearchEngine.Documents.Document GetDocument(string docLoc)
        {
            return indexer.GetDocument(new Uri(docLoc));
        }

        /// <summary>
        /// Builds a new search agent with the current Configuration on each call instead of using
        /// the searchAgent field.
        /// </summary>
        internal string GetDocumentText(Zallavio.SearchEngine.Documents.Document doc)
        {
            Zallavio.SearchEngine.Search.SearchAgent agent = new Zallavio.SearchEngine.Search.SearchAgent("datumBOX", this.Configuration);
            return agent.GetDocumentText(doc.Uri.AbsoluteUri);
        }

        /// <summary>
        /// Adds the page on a pool thread; finished is called after the index is reopened but
        /// before DocumentListInvalidated fires, and an exception from AddDocument skips both.
        /// </summary>
        internal void AddDocumentFromUrl(string url, FinishedDelegate finished)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(
            delegate(object delegateState)
            {
                indexer.AddDocument(new Zallavio.SearchEngine.Documents.Document(url, config));
                ReopenIndex(); // Essential for Deleting docs and subsequent searching without rendering an error
                finished();
                InvalidateDocList();
            }
            ));
        }

        /// <summary>
        /// Order matters: the old connection is closed before the settings are written to
        /// newPrefs.IndexDirectory, and only then is config replaced and a connection opened with
        /// it.
        /// </summary>
        internal void ApplyConfiguration(Configuration newPrefs)
        {
            indexer.Close();
            new ConfigurationManager(newPrefs.IndexDirectory).SaveSettings(newPrefs);
            config = newPrefs;
            ConnectToIndex();
        }

        /// <summary>
        /// assignments maps each document's absolute URI to an ArrayList whose element 0 is the
        /// location name and whose other elements are content category names; locs and conts map
        /// names to records. Every indexed document is looked up, so each needs an entry. A
        /// document is written back only when its location or content set changed, and the index is
        /// reopened once at the end.
        /// </summary>
        internal void ApplyCategoryChanges(Hashtable assignments, Hashtable locs, Hashtable conts)
        {
            InvalidateDocList();
            ArrayList newSettings;
            foreach (Zallavio.SearchEngine.Documents.Document curDoc in indexer.GetIndexedDocuments())
            {
                bool updated = false;
                newSettings = (ArrayList)assignments[curDoc.Uri.AbsoluteUri];
                // Location names are compared as strings; a name missing from locs assigns null.
                if (curDoc.DocumentRecord.LocationCategory.Name != (String)newSettings[0])
                {
                    curDoc.DocumentRecord.LocationCategory = locs[(String)newSettings[0]] as Zallavio.SearchEngine.DataAccess.LocationCategoryRecord;
                    updated = true;
                }

                ArrayList origContents = curDoc.ContentCategories;

                // An empty list from GetNewContent means no content change, so the original
                // categories are put back into the record.
                ArrayList newContent = GetNewContent(origContents, curDoc, newSettings, indexer, conts);

                if (newContent.Count > 0)
                {
                    curDoc.DocumentRecord.ContentCategories.Clear();
                    curDoc.DocumentRecord.ContentCategories.AddRange(newContent);
                    updated = true;
                }
                else
                {
                    curDoc.DocumentRecord.ContentCategories.Clear();
                    curDoc.DocumentRecord.ContentCategories.AddRange(origContents);
                }

                if (updated)
                {
                    indexer.UpdateDocumentCategories(curDoc);
                }

            }
            ReopenIndex();
        }

        internal Zallavio.SearchEngine.DataAccess.LocationCategoryRecord[] GetLocationCategories()
        {
            return indexer.GetLocationCategoryRecords();
        }

        /// <summary>
        /// Returns new content records only when the set of names differs, and otherwise an empty
        /// list. The sets count as equal when the counts match and every original name appears
        /// among newSettings from index 1 on. E.g. original A, B with settings [loc, B, A] gives an
        /// empty list, and [loc, A] gives [A]. Settings with no content names and a non-empty
        /// original also give an empty list, which the caller treats as unchanged.
        /// </summary>
        private ArrayList GetNewContent(ArrayList origContents, Zallavio.SearchEngine.Documents.Document curDoc, ArrayList newSettings, Zallavio.SearchEngine.Index.DocumentIndex docIndex, Hashtable conts)
        {
            bool found = false;
            int count = 0;
            bool changed = false;

            if (newSettings.Count - 1 == origContents.Count)
            {
                foreach (Zallavio.SearchEngine.DataAccess.ContentCategoryRecord row in origContents)
                {
                    found = false;
                    for (int j = 1; j < newSettings.Count; j++)
                    {
                        if (row.Name == (string)newSettings[j])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        count++;
                    }
                }
                if (count != origContents.Count) changed = true;
            }
            else
            {
                changed = true;
            }

            ArrayList newContentAssignment = new ArrayList();
            if (changed)
            {
                for (int i = 1; i < newSettings.Count; i++)
                {
                    // A name missing from conts adds a null entry, because the Hashtable returns
                    // null and the as cast keeps it.
                    Zallavio.SearchEngine.DataAccess.ContentCategoryRecord rec = conts[(string)newSettings[i]] as Zallavio.SearchEngine.DataAccess.ContentCategoryRecord;
                    newContentAssignment.Add(rec);
                }
            }
            return newContentAssignment;
        }

        internal Zallavio.SearchEngine.DataAccess.ContentCategoryRecord[] GetContentCategories()
        {
            return indexer.GetContentCategoryRecords();
        }

        #region Location edition section

        /// <summary>
        /// Returns the data-access result unchanged; the document list is invalidated before the
        /// write and the index reopened after it.
        /// </summary>
        internal bool UpdateLocationCategory(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord rec)
        {
            InvalidateDocList();
            bool retVal = indexer.DataAccess.UpdateLocationCategory(rec);
            ReopenIndex(); // connect again after our update has changed the file, otherwise when we do the like search for the location with the same name the location id will be wrong.
            return retVal;
        }

        internal Zallavio.SearchEngine.DataAccess.ContentCategoryRecord GetContentCategory(string name)
        {
            return indexer.DataAccess.GetContentCategoryRecord(name);
        }

        internal bool UpdateContentCategory(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord rec)
        {
            InvalidateDocList();
            bool retVal = indexer.DataAccess.UpdateContentCategory(rec);
            ReopenIndex(); // connect again after our update has changed the file, otherwise when we do the like search for the location with the same name the location id will be wrong.
            return retVal;
        }

        internal void RemoveLocation(string locationName)
        {
            indexer.RemoveLocation(locationName);
        }

        internal void RemoveContent(string locationName)
        {
            indexer.RemoveContent(locationName);
        }

        #endregion

        #region Location Additions

        internal void AddLocation(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord rec)
        {
            indexer.AddLocation(rec);
        }

        internal Zallavio.SearchEngine.DataAccess.LocationCategoryRecord GetLocationCategory(string name)
        {
            return indexer.DataAccess.GetLocationCategoryRecord(name);
        }

        #endregion

        /// <summary>
        /// Invalidates the list before the work starts, then runs the assignment on a pool thread
        /// and calls onFinish there with onlyUnassigned forwarded; no reopen follows, unlike most
        /// writes here.
        /// </summary>
        internal void AutoAssignLocations(bool onlyUnassigned, ThreadStart onFinish)
        {
            InvalidateDocList();
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(
            delegate(object delegateState)
            {
                indexer.AutoAssignDocumentLocation(onlyUnassigned);
                onFinish(); 
            }));
        }

        /// <summary>
        /// Same pattern as AutoAssignLocations, for security groups.
        /// </summary>
        internal void AutoAssignSecurityGroups(bool onlyUnassigned, ThreadStart onFinish)
        {
            InvalidateDocList();
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(
            delegate(object delegateState)
            {
                indexer.AutoAssignDocumentSecurityGroup(onlyUnassigned);
                onFinish();
            }));
        }

        internal void AddContent(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord rec)
        {
            indexer.AddContent(rec);
        }

        /// <summary>
        /// Same pattern as AutoAssignLocations, for content categories.
        /// </summary>
        internal void AutoAssignContent(bool onlyUnassigned, ThreadStart onFinish)
        {
            InvalidateDocList();
            ThreadPool.QueueUserWorkItem(new WaitCallback(
                delegate(object delegateState)
                {
                    indexer.AutoAssignDocumentContent(onlyUnassigned);
                    onFinish();
                }));
        }

        /// <summary>
        /// Overwrites the publish settings file in the index directory, whose name comes from
        /// resources, with the text plus a line break; append is false.
        /// </summary>
        void WriteStringToPublishConfigFile(string text)
        {
            using (StreamWriter outputFile = new StreamWriter(Path.Combine(Configuration.IndexDirectory, Properties.Resources.PublishXMLFilename),false))
            {
                outputFile.WriteLine(text);
            }
        }

        /// <summary>
        /// Hashes the ASCII bytes of the key with MD5 and uses the 16-byte result as a TripleDES
        /// key in ECB mode. The plaintext is ASCII encoded, so characters outside ASCII become '?',
        /// and the ciphertext is returned as Base64. Any exception becomes a string starting "Wrong
        /// Input: " instead of being thrown, and callers receive it as if it were ciphertext.
        /// </summary>
        public static String Encrypt(String strToEncrypt, String strKey)
        {
            try
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider objDESCrypto = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                System.Security.Cryptography.MD5CryptoServiceProvider objHashMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;
                string strTempKey = strKey;

                byteHash = objHashMD5.ComputeHash(System.Text.ASCIIEncoding.ASCII.GetBytes(strTempKey));
                objDESCrypto.Key = byteHash;
                objDESCrypto.Mode = System.Security.Cryptography.CipherMode.ECB;
                byteBuff = System.Text.ASCIIEncoding.ASCII.GetBytes(strToEncrypt);
                return System.Convert.ToBase64String(objDESCrypto.CreateEncryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
            }
            catch (Exception ex)
            {
                return "Wrong Input: " + ex.Message;
            }
        }

        /// <summary>
        /// Reverses Encrypt with the same key derivation and mode; failures such as bad Base64 or
        /// bad padding return "Wrong Input: " plus the message instead of throwing.
        /// </summary>
        public static String Decrypt(string strEncrypted, string strKey)
        {
            try
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider objDESCrypto = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                System.Security.Cryptography.MD5CryptoServiceProvider objHashMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] byteHash, byteBuff;
                string strTempKey = strKey;
                byteHash = objHashMD5.ComputeHash(System.Text.ASCIIEncoding.ASCII.GetBytes(strTempKey));
                objDESCrypto.Key = byteHash;
                objDESCrypto.Mode = System.Security.Cryptography.CipherMode.ECB;
                byteBuff = System.Convert.FromBase64String(strEncrypted);
                string strDecrypted = System.Text.ASCIIEncoding.ASCII.GetString(objDESCrypto.CreateDecryptor().TransformFinalBlock(byteBuff, 0, byteBuff.Length));
                objDESCrypto = null;
                return strDecrypted;
            }
            catch (Exception ex)
            {
                return "Wrong Input: " + ex.Message;
            }
        }

        /// <summary>
        /// Publishes the index directory to a local target through the local publisher and returns
        /// the upload result as is.
        /// </summary>
        internal bool Publish(string targetFileName, OneStringDelegate updater, bool sendEmail, string[] existingSlices)
        {
            return ((Publishing.IRemoteStore)new LocalIndexPublishing.LocalIndexPublisher(indexer.Configuration.IndexDirectory, targetFileName, updater)).Upload(existingSlices);
        }

        /// <summary>
        /// The FTP uploader receives its target as one string "server:port@remoteFolder", e.g.
        /// host, 21 and /site give "host:21@/site".
        /// </summary>
        internal bool Publish(string server, int port, string remoteFolder, string user, string pass, OneStringDelegate updater, bool sendEmail, string[] existingSlices)
        {
            return ((Publishing.IRemoteStore)new Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish.FTPUploader(server + ":" + port.ToString() + "@" + remoteFolder, indexer.Configuration.IndexDirectory, user, pass, updater)).Upload(existingSlices);
        }

        /// <summary>
        /// Stores four newline-separated fields, encrypted as one string: the tag "FTP", the target
        /// file name, the send-email flag as "True" or "False", and the test URL. ReadPublishConfig
        /// returns them by position, so the order matters.
        /// </summary>
        public void SavePublishCfgInfo(String targetFileName, bool sendEmail, String testURL)
        {
            WriteStringToPublishConfigFile(Encrypt("FTP\n" + targetFileName + "\n" + sendEmail.ToString() + "\n" + testURL, "PUBLISH_SETTINGS_KEY_PLACEHOLDER"));
        }

        /// <summary>
        /// Stores eight fields in order: tag "FlexiApi", server, port, remote folder, user,
        /// password, send-email flag and test URL; a value containing '\n' would shift the
        /// positions ReadPublishConfig returns.
        /// </summary>
        public void SavePublishCfgInfo(String server, int port, String remoteFolder, String user, String pass, bool sendEmail, String testURL)
        {
            WriteStringToPublishConfigFile(Encrypt("FlexiApi\n" + server + "\n" + port.ToString() + "\n" + remoteFolder + "\n" + user + "\n" + pass + "\n" + sendEmail.ToString() + "\n" + testURL, "PUBLISH_SETTINGS_KEY_PLACEHOLDER"));
        }

        /// <summary>
        /// Returns the decrypted fields split on '\n', or null when the file cannot be opened or
        /// read. A decryption failure gives not null but an array holding the "Wrong Input: " text.
        /// </summary>
        internal string[] ReadPublishConfig(){
            try
		    {
                using (StreamReader sr = new StreamReader(Path.Combine(Configuration.IndexDirectory, Properties.Resources.PublishXMLFilename)))
                {
                    return Decrypt(sr.ReadToEnd(), "PUBLISH_SETTINGS_KEY_PLACEHOLDER").Split(new char[] {'\n'});
                }
		    }
		    catch (Exception)
		    {
                return null;
		    }
        }
        
        /// <summary>
        /// Copies src into dest recursively, overwriting files and reporting each file name through
        /// updater. Entries whose lower-cased full path contains "applicationcontext.xml",
        /// "log4net" or "license" are skipped, whole directories included, and because the full
        /// path is tested, a match in src's own path skips everything. dest itself must exist;
        /// subdirectories are created as needed.
        /// </summary>
        public static void CopyDirectory(string src, string dest, OneStringDelegate updater)
        {         
            foreach (FileSystemInfo fsi in new DirectoryInfo(src).GetFileSystemInfos())
            {
              if (fsi.FullName.ToLower().IndexOf("applicationcontext.xml") == -1 && fsi.FullName.ToLower().IndexOf("log4net") == -1 && !fsi.FullName.ToLower().Contains("license"))
              {
                    string destDir = Path.Combine(dest, fsi.Name);
                    if (fsi is FileInfo)
                    {
                        updater("Exporting " + fsi.Name);
                        File.Copy(fsi.FullName, destDir, true);
                    }
                    else
                    {
                        Directory.CreateDirectory(destDir);
                        CopyDirectory(fsi.FullName, destDir, updater);
                    }
              }
            }
        }

        /// <summary>
        /// Returns whether the central dispatcher reports it is initialised and always overwrites
        /// message with its recorded problems.
        /// </summary>
        internal bool TryGetInitializationStatus(ref string message)
        {
            message = Configuration.CentralEventDispatcher.InitializationProblems;
            return Configuration.CentralEventDispatcher.Initialized;
        }

        /// <summary>
        /// Extracts an embedded zip resource into targetDirectory. The extractor returns one stream
        /// holding the chosen entries back to back, plus parallel lists of start and end offsets
        /// and of names. Entries are written by reading each length in turn, so the order of
        /// outPositions must match the stream order. License and transform files, then web.config
        /// files, are rewritten after extraction.
        /// </summary>
        internal void ExtractResourceArchive(string targetDirectory, string resourceToCopy)
        {
            string versionToCopy = System.Reflection.Assembly.GetAssembly(typeof(Configuration)).FullName;
            // Keeps the assembly full name only up to its first dot.
            versionToCopy = versionToCopy.Substring(0,versionToCopy.IndexOf('.'));

            Zallavio.SearchEngine.Utils.ZipExtractor extractor = new Zallavio.SearchEngine.Utils.ZipExtractor(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Zallavio.SearchEngine.Web.Design.IMT2.Resources."+resourceToCopy+".zip"));

            ArrayList outPositions = new ArrayList(10);
            ArrayList fileNames = new ArrayList(10);
            int curPos = 0;
            // The chooser accepts every entry.
            Stream newStream = extractor.ExtractFiles(new Zallavio.SearchEngine.Utils.ZipExtractor.FileChooser(delegate(String file) { return true; }), outPositions, fileNames);

            foreach (long[] positions in outPositions)
            {
                // Zero-length entries are skipped, but curPos still advances, keeping names
                // aligned with offsets; nothing needs reading from the stream for them because
                // their length is zero.
                if ((positions[1] - positions[0]) > 0)
                {
                    // The entry's directory parts, split on '/', are created under targetDirectory
                    // before the file is opened.
                    foreach (string dir in System.IO.Path.GetDirectoryName(fileNames[curPos].ToString()).Split('/'))
                    {
                        if (!Directory.Exists(Path.Combine(targetDirectory, dir)))
                        {
                            Directory.CreateDirectory(Path.Combine(targetDirectory, dir));
                        }
                    }

                    using (FileStream output = new FileStream(Path.Combine(targetDirectory,fileNames[curPos].ToString()), FileMode.Create))
                    {
                        // The buffer is sized from end minus start offset, filled by one Read
                        // call, and written out at that same length.
                        byte[] extraAdDll = new byte[(positions[1] - positions[0])];

                        newStream.Read(extraAdDll, 0, extraAdDll.Length);
                        output.Write(extraAdDll, 0, extraAdDll.Length);
                    }

                    // Files whose name contains "license.licx" or "transform" are read back, the
                    // namespace prefix replaced by versionToCopy, and the library reference
                    // rewritten to a version taken from versionToCopy after the prefix length. A
                    // '-' becomes '.', e.g. "5-1" gives "5.1"; "v5" becomes "v5.0"; anything else
                    // gets ".2" appended. The file is then overwritten.
                    if (fileNames[curPos].ToString().Contains("license.licx") || fileNames[curPos].ToString().Contains("transform"))
                    {
                        string input;
                        using (StreamReader sr = new StreamReader(Path.Combine(targetDirectory,fileNames[curPos].ToString())))
                        {
                            input = sr.ReadToEnd().Replace("Zallavio.SearchEngine.Web.Design.IMT2", versionToCopy);
                            
                            string licenseVersion = versionToCopy.Substring("Zallavio.SearchEngine.Web.Design.IMT2.".Length);
                            
                            if (licenseVersion.IndexOf('-') > -1)
                            {
                                licenseVersion = licenseVersion.Replace('-', '.');
                            }
                            else if (licenseVersion == "v5")
                            {
                                licenseVersion += ".0";
                            }
                            else
                            {
                                licenseVersion += ".2";
                            }
                            input = input.Replace("Zallavio.SearchEngine, Version=4.2.2", "Zallavio.SearchEngine, Version=" + licenseVersion + ", Culture=neutral, PublicKeyToken=f5d257c2b0612efe");
                        }
                        using (StreamWriter sw = new StreamWriter(Path.Combine(targetDirectory,fileNames[curPos].ToString()), false))
                        {
                            sw.Write(input);
                        }
                    }

                    if (fileNames[curPos].ToString().Contains("web.config"))
                    {
                        string input;
                        using (StreamReader sr = new StreamReader(Path.Combine(targetDirectory,fileNames[curPos].ToString())))
                        {
                            // The license type name is held under a temporary token during the
                            // page rename and restored afterwards, so it keeps its form; text that
                            // already contained the token would also come out as the license name.
                            input = sr.ReadToEnd();

                            input = input.Replace("Zallavio.SearchEngine.Web.Design.IMT2.License", "0123456789ABCDEF");//Inexistent string to be replaced latter

                            input = input.Replace("IndexManagerTool.aspx", "IndexManager.aspx");

                            input = input.Replace("0123456789ABCDEF", "Zallavio.SearchEngine.Web.Design.IMT2.License");//Replace back to original
                        }
                        using (StreamWriter sw = new StreamWriter(Path.Combine(targetDirectory,fileNames[curPos].ToString()), false))
                        {
                            sw.Write(input);
                        }
                    }
                }
                curPos++;
            }
        }

        /// <summary>
        /// Runs the query through a new agent built on the current Configuration, passing null, 1
        /// and 25 along with it.
        /// </summary>
        internal Zallavio.SearchEngine.Search.SearchResult Search(string query)
        {
            Zallavio.SearchEngine.Search.SearchAgent agent = new Zallavio.SearchEngine.Search.SearchAgent("IndexManagerTool", this.Configuration);
            return agent.Search(query, null, 1, 25);
        }

       /// <summary>
       /// Lists the bare file names of .txt files directly in the index directory, except those
       /// whose full path contains "local.settings". The extension is the text after the last dot
       /// and is compared case-sensitively, so "notes.txt" is listed but "notes.TXT" and
       /// "a.txt.bak" are not.
       /// </summary>
       internal System.Collections.Generic.List<string> GetIndexFileNames()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(10);
            foreach(string file in Directory.GetFiles(Configuration.IndexDirectory)){
                if (file.LastIndexOf('.') > -1 && file.Substring(file.LastIndexOf('.') + 1) == "txt" && !file.Contains("local.settings"))
                {
                    list.Add(Path.GetFileName(file));
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the whole file as text with StreamReader's default encoding detection and closes
        /// it before returning.
        /// </summary>
        internal string ReadIndexFile(string value)
        {
            using (StreamReader r = new StreamReader(File.OpenRead(Path.Combine(Configuration.IndexDirectory, value))))
            {
                return r.ReadToEnd();
            }
        }

        /// <summary>
        /// File.Delete does not throw when the named file does not exist.
        /// </summary>
        internal void DeleteIndexFile(string value)
        {
            File.Delete(Path.Combine(Configuration.IndexDirectory, value));
        }
        
        /// <summary>
        /// After deleting, the index is reopened and then the source list and the document list are
        /// invalidated, in that order, so listeners reload from the new connection.
        /// </summary>
        internal void DeleteIndex(bool clearDefaultSecurityGroupsAndLocations)
        {
            indexer.DeleteIndex(clearDefaultSecurityGroupsAndLocations);            
            ReopenIndex();
            InvalidateSourceList();
            InvalidateDocList();
        }

        /// <summary>
        /// Synchronous counterpart of Optimize, with no progress reports or messages.
        /// </summary>
        internal void OptimizeIndex()
        {
            indexer.Optimize();
        }

        /// <summary>
        /// Runs optimisation on a pool thread. The polling thread starts only when updateProgress
        /// is given, reporting OptimizeProgress every 500 ms. When done, ended stops the poller,
        /// then 100 and the message "Optimized" are sent if their delegates are present; ended is a
        /// local captured by both delegates.
        /// </summary>
        internal void Optimize(UpdateProgressDelegate updateProgress, MessageDelegate message)
        {
            bool ended = false;

            if (updateProgress != null)
            {
                new System.Threading.Thread(delegate()
                {
                    while (!ended)
                    {
                        if (!ended) System.Threading.Thread.Sleep(500);
                        if (indexer != null && !ended)
                        {
                            updateProgress(indexer.OptimizeProgress, -1, "");
                        }
                    }
                }).Start();
            }

            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(
            delegate(object delegateState)
            {
                ended = false;
                indexer.Optimize();
                ended = true;
                if (updateProgress != null) updateProgress(100, -1, "");
                if (message != null) message("Optimized");
            }));
        }

        /// <summary>
        /// Removes documents by URL string one at a time, then reopens once and invalidates once,
        /// rather than after each removal.
        /// </summary>
        internal void RemoveDocuments(List<string> itemsToDelete)
        {
            foreach (string curURL in itemsToDelete)
            {
                indexer.RemoveDocument(curURL);
            }
            ReopenIndex(); // Essential for Deleting docs and subsequent searching without rendering an error
            InvalidateDocList();
        }

        /// <summary>
        /// Chooses resume or pause from IsPaused as read at the time of the call.
        /// </summary>
        internal void TogglePause()
        {
            if (indexer.IsPaused) { indexer.Resume(); }
            else { indexer.Pause(); }
        }

        internal Zallavio.SearchEngine.Utils.SecurityGroupRecordList GetSecurityGroupRecords()
        {
            return indexer.GetSecurityGroupRecords();
        }

        internal Zallavio.SearchEngine.DataAccess.SecurityGroupRecord GetSecurityGroup(string name)
        {
            return indexer.GetSecurityGroupRecord(name);
        }

        internal void AddSecurityGroup(Zallavio.SearchEngine.DataAccess.SecurityGroupRecord rec)
        {
            indexer.AddSecurityGroup(rec);
        }

        /// <summary>
        /// Same pattern as UpdateLocationCategory: invalidate, write through data access, reopen,
        /// and return the write result.
        /// </summary>
        internal bool UpdateSecurityGroup(Zallavio.SearchEngine.DataAccess.SecurityGroupRecord rec)
        {
            InvalidateDocList();
            bool retVal = indexer.DataAccess.UpdateSecurityGroup(rec);
            ReopenIndex(); 
            return retVal;
        }

        internal void RemoveSecurityGroup(Zallavio.SearchEngine.DataAccess.SecurityGroupRecord rec)
        {
            // The record is cast to LocationCategoryRecord only to read its Name; the indexer
            // removes the group by name, as IsSecurityGroupUsed also looks it up by name.
            indexer.RemoveSecurityGroup(((Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)rec).Name);
        }

        internal void UpdateDocumentSecurityGroups(Zallavio.SearchEngine.Documents.Document doc)
        {
            indexer.UpdateDocumentSecurityGroups(doc);
            InvalidateDocList();
        }


        internal bool IsSecurityGroupUsed(Zallavio.SearchEngine.DataAccess.SecurityGroupRecord rec)
        {
            return indexer.IsSecurityGroupUsed(((Zallavio.SearchEngine.DataAccess.LocationCategoryRecord)rec).Name);
        }

        /// <summary>
        /// Loads every document in the group with range 0 to int.MaxValue and no filter, removes
        /// the group from each record and writes its groups back. Each update already invalidates
        /// the list, and one more invalidation follows. GetDocs has closed its searcher before this
        /// loop starts.
        /// </summary>
        internal void RemoveSecurityGroupFromDocuments(Zallavio.SearchEngine.DataAccess.SecurityGroupRecord rec)
        {
            int totalCount;
            string filter = "";
            ArrayList docs = GetDocs(0, int.MaxValue, rec, filter, false, out totalCount);
            foreach (Zallavio.SearchEngine.DataAccess.DocumentRecord doc in docs)
            {
                doc.SecurityGroups.Remove(rec);
                UpdateDocumentSecurityGroups(new Zallavio.SearchEngine.Documents.Document(doc, this.Configuration));
            }
            InvalidateDocList();
     
        }

        /// <summary>
        /// Same as RemoveSecurityGroupFromDocuments for a content category, writing back through
        /// UpdateDocumentCategory.
        /// </summary>
        internal void RemoveContentCategoryFromDocuments(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord rec)
        {
            int totalCount;
            string filter = "";
            ArrayList docs = GetDocs(0, int.MaxValue, rec, filter, false, out totalCount);
            foreach (Zallavio.SearchEngine.DataAccess.DocumentRecord doc in docs)
            {
                doc.ContentCategories.Remove(rec);
                UpdateDocumentCategory(new Zallavio.SearchEngine.Documents.Document(doc, this.Configuration));
            }
            InvalidateDocList();
        }

        internal bool IsLocationUsed(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord rec)
        {
            return indexer.IsLocationUsed(rec.Name);
        }

        internal bool IsContentUsed(Zallavio.SearchEngine.DataAccess.ContentCategoryRecord rec)
        {
            return indexer.IsContentUsed(rec.Name);
        }

        /// <summary>
        /// Moves every document in the given location to the record named "/Unassigned", writing
        /// each one back through UpdateDocumentCategories.
        /// </summary>
        internal void ReassignLocation(Zallavio.SearchEngine.DataAccess.LocationCategoryRecord rec)
        {
            Zallavio.SearchEngine.DataAccess.LocationCategoryRecord unassignedRec = GetLocationCategory("/Unassigned");
            int totalCount;
            string filter = "";
            foreach (Zallavio.SearchEngine.DataAccess.DocumentRecord doc in GetDocs(0, int.MaxValue, rec, filter,false, out totalCount))
            {
                doc.LocationCategory = unassignedRec;
                UpdateDocumentCategories(new Zallavio.SearchEngine.Documents.Document(doc, this.Configuration));
            }
            InvalidateDocList();
        }

        /// <summary>
        /// Same body as UpdateDocumentCategory: write the categories, then invalidate the list; one
        /// is private and the other internal.
        /// </summary>
        private void UpdateDocumentCategories(Zallavio.SearchEngine.Documents.Document doc)
        {
            indexer.UpdateDocumentCategories(doc);
            InvalidateDocList();
        }

        internal void UpdateDocumentCategory(Zallavio.SearchEngine.Documents.Document doc)
        {
            indexer.UpdateDocumentCategories(doc);
            InvalidateDocList();
        }

        /// <summary>
        /// Creates local.settings.cfg in the index directory, truncating it if present, and closes
        /// the handle at once so the file is not held open.
        /// </summary>
        internal void CreateIndexFile()
        {
            File.Create(Path.Combine(Configuration.IndexDirectory, "local.settings.cfg")).Close();
        }

        /// <summary>
        /// Invalidates before the synchronous reimport and reopens the index after it.
        /// </summary>
        internal void ReimportIndexableSources()
        {
            this.InvalidateDocList();
            indexer.ReimportIndexableSources();
            ReopenIndex();
        }

        /// <summary>
        /// Closing before reconnecting releases the old connection; ConnectToIndex then builds a
        /// fresh DocumentIndex that reads the index again, which the reads after each write in this
        /// class depend on.
        /// </summary>
        internal void ReopenIndex()
        {
            indexer.Close();
            ConnectToIndex();
        }

        public delegate void FinishedDelegate();
        public delegate void MessageDelegate(string message);
        public delegate void OneStringDelegate(string message);
        internal delegate void ImportErrorDelegate(object sender, ExceptionEventArgs e);
        /// <summary>
        /// As the callers show, percent may carry an item count or -1, and totalItems is -1 when
        /// there is no total.
        /// </summary>
        public delegate void UpdateProgressDelegate(int percent, int totalItems, string progress);
    }
}
