/*
 * Compares a remote index listing, taken from an IRemoteStore, with the files in a local
 * directory, and decides what to fetch and which remote files are stale.
 * CheckRemoteDirectoriesPresent fetches the listing once and caches it, together with a flag and a
 * missing-files result. DownloadMissing and GetOlderIndexFiles run that check only if it has not
 * happened yet. So every later call on the same instance reuses the first listing, while still
 * looking at the local disk afresh.
 */
using Zallavio.SearchEngine.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Download
{
    internal class RemoteIndexDownloader
    {
        private Publishing.IRemoteStore remoteStore;
        private string directoryWhereFilesAreStored;
        private Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.Logger logger;
        private bool checkedFilesUpToDate;
        private bool filesMissing = true;
        private string[] filesInIndex;

        public RemoteIndexDownloader(Publishing.IRemoteStore remoteStore, string directoryWhereFilesAreStored,
            Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.Logger logger)
        {
            this.remoteStore = remoteStore;
            this.directoryWhereFilesAreStored = directoryWhereFilesAreStored;
            this.logger = logger;
        }

        public bool CheckRemoteDirectoriesPresent()
        {
            //get remote index directory listing:
            logger.Log("Opening connection to uploadWebpage and getting directory listing...");
            filesInIndex = this.remoteStore.GetRemoteIndexDirectoryList();
            string[] localFiles = Directory.GetFiles(directoryWhereFilesAreStored);

            //check that all files are there
            bool upToDate = false;
            // A remote name counts as present only if some local file has exactly that name
            // (case-sensitive, with the path stripped from the local side only). The loop stops at
            // the first absent name, so the result is true only if every name is present, and
            // false for an empty listing.
            foreach (string remoteFileName in filesInIndex)
            {
                upToDate = false;
                foreach (string localFileName in localFiles)
                {
                    if (Path.GetFileName(localFileName) == remoteFileName)
                    {
                        upToDate = true;
                    }
                }
                if (!upToDate)
                    break; //there are as yet undownloaded files, so no need to check further.
            }
            checkedFilesUpToDate = true;
            filesMissing = !upToDate;
            return upToDate;
        }

        public bool DownloadMissing()
        {
            if (!checkedFilesUpToDate)
                CheckRemoteDirectoriesPresent();

            // A null or empty listing returns true without calling the store, whatever the check
            // found.
            if (filesInIndex == null || filesInIndex.Length == 0)
            {
                logger.Log("Stopping because files are all up to date");
                return true;
            }

            if (filesMissing)
            {
                logger.Log("Downloading all the files");
                return remoteStore.Download(filesInIndex);
            }
            else
            {
                logger.Log("Downloading only needed files");
                List<string> idxFiles = new List<string>(10);
                // When every listed name already exists locally, only names ending in "idx" (in
                // any case) are fetched; for example, a listing of segments_3, _3.cfs and main.IDX
                // fetches just main.IDX.
                foreach(string remoteFile in filesInIndex)
                {
                    if (remoteFile.ToLowerInvariant().EndsWith("idx")) //the only idx file should be the updated one from import, rest are unchanged, we only need this one.
                        idxFiles.Add(remoteFile);
                }
                return remoteStore.Download(idxFiles.ToArray());
            }
        }

        public string[] GetOlderIndexFiles()
        {
            if(!checkedFilesUpToDate)
                CheckRemoteDirectoriesPresent();

            List<string> olderFilesToDelete = new List<string>(10);
            foreach (string file in filesInIndex)
            {
                // Because \w also allows letters and underscores, names such as segments_ab or
                // _x.tmp match too, while main.idx does not; the entry added is the remote string
                // as listed, not just its file name.
                if (System.Text.RegularExpressions.Regex.IsMatch(Path.GetFileName(file), "^(segments_\\w+|_\\w+\\..+)$") && !File.Exists(Path.Combine(directoryWhereFilesAreStored, Path.GetFileName(file)))) //is an index file (segments_N, _N.*) that the local index no longer holds, so of the older one
                { 
                    olderFilesToDelete.Add(file);
                }
            }

            return olderFilesToDelete.ToArray();
        }
    }
}
