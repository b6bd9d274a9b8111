using Zallavio.SearchEngine.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Download
{
    internal class RemoteIndexDownloader
    {
        private Publishing.IRemoteStore indexManager;
        private string directoryWhereFilesAreStored;
        private Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.Logger logger;
        private bool checkedFilesUpToDate;
        private bool upToDate = true;
        private string[] filesInIndex;

        public RemoteIndexDownloader(Publishing.IRemoteStore ftpIndexManager, string directoryWhereFilesAreStored,
            Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.Logger logger)
        {
            this.indexManager = ftpIndexManager;
            this.directoryWhereFilesAreStored = directoryWhereFilesAreStored;
            this.logger = logger;
        }

        public bool CheckRemoteDirectoriesPresent()
        {
            //get remote index directory listing:
            logger.Log("Opening connection to uploadWebpage and getting directory listing...");
            filesInIndex = this.indexManager.GetRemoteIndexDirectoryList();
            string[] localFiles = Directory.GetFiles(directoryWhereFilesAreStored);

            //check that all files are there
            bool upToDate = false;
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
            this.upToDate = !upToDate;
            return upToDate;
        }

        public bool DownloadMissing()
        {
            if (!checkedFilesUpToDate)
                CheckRemoteDirectoriesPresent();

            if (filesInIndex == null || filesInIndex.Length == 0)
            {
                logger.Log("Stopping because files are all up to date");
                return true;
            }

            if (upToDate)
            {
                logger.Log("Downloading all the files");
                return indexManager.Download(filesInIndex);
            }
            else
            {
                logger.Log("Downloading only needed files");
                List<string> idxFiles = new List<string>(10);
                foreach(string remoteFile in filesInIndex)
                {
                    if (remoteFile.ToLowerInvariant().EndsWith("idx")) //the only idx file should be the updated one from import, rest are unchanged, we only need this one.
                        idxFiles.Add(remoteFile);
                }
                return indexManager.Download(idxFiles.ToArray());
            }
        }

        public string[] GetNumericDirectories()
        {
            if(!checkedFilesUpToDate)
                CheckRemoteDirectoriesPresent();

            List<string> olderFilesToDelete = new List<string>(10);
            foreach (string file in filesInIndex)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(Path.GetFileName(file), "^(segments_\\w+|_\\w+\\..+)$") && !File.Exists(Path.Combine(directoryWhereFilesAreStored, Path.GetFileName(file)))) //is an index file (segments_N, _N.*) that the local index no longer holds, so of the older one
                { 
                    olderFilesToDelete.Add(file);
                }
            }

            return olderFilesToDelete.ToArray();
        }
    }
}
