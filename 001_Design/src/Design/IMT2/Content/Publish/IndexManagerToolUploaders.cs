/*
 * Transfers search-index files between a source folder and a destination, either by copying them
 * into a folder or by sending them to an FTP location. Both classes implement the same
 * remote-store interface. Both skip names listed in `existingSlices` and filter out helper
 * executables and log files. The FTP class chains one asynchronous `WebClient` transfer per file:
 * each completion event starts the next transfer. Meanwhile the calling thread polls the shared
 * counter and success flag once a second, for up to an hour. `_Files`, `_Counter`, `WC` and the
 * flags are shared by the caller and the event handlers, so an instance can run only one transfer
 * at a time.
 */
#pragma warning disable IDE1006 // Naming Styles

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Zallavio.SearchEngine.Web.Design.IMT2;

namespace LocalIndexPublishing
{
    /// <summary>
    /// Remote store backed by a folder reachable through the file system; downloading is not
    /// supported.
    /// </summary>
    internal class LocalIndexPublisher : Publishing.IRemoteStore
    {
        string _Source;
        string _DestinationFolder;
        IndexModel.OneStringDelegate _Logger;

        public LocalIndexPublisher(string source, string destinationFolder, IndexModel.OneStringDelegate logger)
        {
            _Source=source;
            _DestinationFolder=destinationFolder;
            _Logger=logger;
        }

        /// <summary>
        /// Returns full paths of the files directly in the destination folder; subfolders are not
        /// listed.
        /// </summary>
        public string[] GetRemoteIndexDirectoryList()
        {
            return Directory.GetFiles(_DestinationFolder);
        }

        /// <summary>
        /// Deletes in order and stops at the first failure, returning false; files deleted before
        /// that point stay deleted.
        /// </summary>
        public bool Delete(string[] files)
        {
            try
            {
                foreach(var file in files)
                {
                    File.Delete(file);
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Failures are logged and rethrown, so callers get the exception rather than false.
        /// </summary>
        public bool Upload(string[] existingSlices)
        {
            try
            {
                CopyDirectory(_Source, _DestinationFolder, _Logger, existingSlices, _DestinationFolder);
                return true;
            }
            catch(Exception e)
            {
                _Logger("Task upload aborted, exception: "+e.Message+"\r\n"+e.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Recursive copy; `destinationFolder` stays the top-level target through every recursion
        /// level, while `dest` follows the current subfolder.
        /// </summary>
        public static void CopyDirectory(string src, string dest, IndexModel.OneStringDelegate logger, string[] existingSlices, string destinationFolder)
        {
            // Trailing backslashes are trimmed so that "C:\idx\" and "C:\idx" compare equal below.
            if(src.EndsWith(@"\"))
            {
                src=src.Substring(0,src.Length-1);
            }

            if(dest.EndsWith(@"\"))
            {
                dest=dest.Substring(0,dest.Length-1);
            }

            // A case-insensitive match of source and destination means copying onto itself, so
            // nothing is done.
            if(src.ToLower()==dest.ToLower())
                return;

            var dir=new DirectoryInfo(src);
            int copyAttempts = 0;
            bool retry = true;
            foreach(var entry in dir.GetFileSystemInfos())
            {
                // These are substring tests on the full path, so a folder whose path contains one
                // of these names is skipped along with everything inside it.
                if(entry.FullName.ToLower().IndexOf(@"ftputil.exe")==-1
                   && entry.FullName.ToLower().IndexOf(@"gstoolutil.exe")==-1
                   && !entry.FullName.ToLower().Contains("content_change_audit")
                   )
                {
                    string newDestination = Path.Combine(dest, entry.Name);
                    // Matching is exact and case-sensitive on the bare entry name, and it applies
                    // to folders as well as files.
                    if(existingSlices==null||-1==Array.IndexOf(existingSlices, Path.GetFileName(entry.FullName)))
                    {
                        if(entry is FileInfo)
                        {
                            copyAttempts = 0;
                            retry = true;
                            // Up to 20 attempts, 100 ms apart. For a locked file, attempts 1–19
                            // each log and sleep, and failure on attempt 20 rethrows, after
                            // roughly 1.9 s of waiting.
                            while(retry && copyAttempts++ < 20)
                            {
                                try
                                {
                                    logger("Copying "+entry.Name);
                                    File.Copy(entry.FullName,newDestination,true);
                                    retry=false;
                                }
                                catch(Exception e)
                                {
                                    logger("Copying "+entry.Name+" exception: "+e.Message);
                                    if(copyAttempts==20)
                                        throw;
                                    Thread.Sleep(100);
                                    retry=true;
                                }
                            }
                        }
                        else if(Path.GetDirectoryName(src.ToLower()) != Path.GetDirectoryName(destinationFolder.ToLower()))
                        {
                            Directory.CreateDirectory(newDestination);
                            CopyDirectory(entry.FullName, newDestination, logger, existingSlices, destinationFolder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always throws `NotSupportedException`.
        /// </summary>
        public bool Download(string[] filesToGet)
        {
            throw new NotSupportedException();
        }
    }
}

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish
{
    public partial class FTPUploader : Publishing.IRemoteStore
    {
        string _DestinationFolder;
        string _IndexDirectory;
        string _FtpUsername;
        string _FtpPassword;
        IndexModel.OneStringDelegate _Logger;
        string[] _Files;
        int _Counter;
        System.Net.WebClient WC;
        bool success;
        bool downloading;
        private int _ProgressLogged;

        public FTPUploader(string uploadFtpUrl, string indexDirectory, string uploadFtpUsername, string uploadFtpPassword, IndexModel.OneStringDelegate logger)
        {
            // The trailing slash lets a bare file name be appended directly when each resource URL
            // is built.
            if(!uploadFtpUrl.EndsWith(@"/"))
            {
                uploadFtpUrl+=@"/";
            }
            _DestinationFolder = ToFtpUrl(uploadFtpUrl);
            _IndexDirectory = indexDirectory;
            _FtpUsername = uploadFtpUsername;
            _FtpPassword = uploadFtpPassword;
            _Logger = logger;
        }

        /// <summary>
        /// Linear, exact, case-sensitive comparison.
        /// </summary>
        bool Contains(string fileName, string[] fileNames)
        {
            foreach(string name in fileNames)
            {
                if(name==fileName)
                {
                    return true;
                }
            }
            return false;
        }

        public bool Upload(string[] existingSlices)
        {
            try
            {
                success = true;
                WC=new System.Net.WebClient();
                WC.Credentials= new System.Net.NetworkCredential(_FtpUsername, _FtpPassword);
                WC.UploadProgressChanged += UploadProgressCallback;
                WC.UploadFileCompleted += UploadFileCompletedEventHandler;

                // Only top-level files of the index directory are considered.
                _Files = Directory.GetFiles(_IndexDirectory);
                // The counter starts at -1 because each "next" call increments it before use.
                _Counter = -1;

                List<string> specificFiles = new List<string>(20);
                foreach(string f in _Files)
                {
                    if((existingSlices==null || !Contains(Path.GetFileName(f),existingSlices)))
                    {
                        // Excludes the FTP helper and any path containing the republisher log file
                        // name, compared case-insensitively.
                        if(!f.ToLower().EndsWith(@"ftputil.exe")
                        && !f.ToLower().Contains(Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher.Logger.logFileName.ToLower()))
                        {
                            specificFiles.Add(f);
                        }
                    }        
                }
                _Files = specificFiles.ToArray();

                // Swaps the first index.ics with the last entry so it is uploaded last, e.g. [a,
                // index.ics, b] becomes [a, b, index.ics].
                for(int i=0;i<_Files.Length;i++)
                {
                    if(Path.GetFileName(_Files[i])==@"index.ics"&&i<_Files.Length-1)
                    {
                        string lastFile = _Files[_Files.Length-1];
                        _Files[_Files.Length-1]=_Files[i];
                        _Files[i]=lastFile;
                        break;
                    }
                }

                uploadNextContinuedByEvent();
                int secondsToWait = 3600;
                // Each iteration sleeps one second, so 3600 iterations give about one hour before
                // giving up with false. The loop ends once the last completion pushes `_Counter`
                // to `_Files.Length`, or once a handler clears `success`.
                while(_Counter<_Files.Length && success)
                {                           
                    Thread.Sleep(1000);

                    secondsToWait--;
                    if(secondsToWait == 0)
                    {
                        _Logger("Stop task");
                        return false;
                    }
                }
               
                return success;
            }
            catch(Exception e)
            {
                _Logger("Task upload aborted, exception: "+e.Message+"\r\n"+e.StackTrace);
                throw;
            }
            finally
            {
                // Disposal happens on every exit path, including the timeout return, while a
                // transfer may still be in progress.
                if(WC!=null)
                    WC.Dispose();
            }
        }

        /// <summary>
        /// Runs when `WebClient` raises its completion event and writes `success`, which the
        /// polling loop reads. On failure the chain stops because the next upload is not started.
        /// </summary>
        private void UploadFileCompletedEventHandler(object sender, System.Net.UploadFileCompletedEventArgs e)
        {                    
            success=!e.Cancelled && e.Error==null;

            if(!success)
            {
                _Logger(e.Error.Message);
                return;
            }
            uploadNextContinuedByEvent();
        }

        private void uploadNextContinuedByEvent()
        {
            // Once the counter reaches the file count, no transfer starts and the polling loop
            // sees completion; with an empty list this happens on the first call.
            _Counter++;
            if(_Counter<_Files.Length && success)
            {
                // The remote name is only the file name, placed directly under the destination
                // URL.
                string resourceUri = _DestinationFolder+Path.GetFileName(_Files[_Counter]);

                _Logger("Uploading "+_Files[_Counter]+" to "+resourceUri);
                WC.UploadFileAsync(new Uri(resourceUri), _Files[_Counter]);
            }
        }

        /// <summary>
        /// Logs only multiples of 10 and suppresses a repeat of the last logged value. For example,
        /// 3, 10, 10, 17, 20 logs "10%" and "20%" once each. `_ProgressLogged` is shared across
        /// files and across uploads and downloads.
        /// </summary>
        private void UploadProgressCallback(Object sender, System.Net.UploadProgressChangedEventArgs e)
        {
            if(e.ProgressPercentage%10 == 0 //log only every X% 
                && e.ProgressPercentage != _ProgressLogged) //don't log duplicates
            {
                _Logger("Upload progress "+e.ProgressPercentage.ToString()+"%");
                _ProgressLogged = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// Mirrors `Upload`, but exceptions are logged and turned into a false result instead of
        /// being rethrown.
        /// </summary>
        public bool Download(string[] filesToGet)
        {
            try
            {
                // The entries are names relative to the index directory; the remote URL uses only
                // their file-name part.
                _Files = filesToGet;
                downloading = true;
                WC=new System.Net.WebClient();
                WC.Credentials= new System.Net.NetworkCredential(_FtpUsername, _FtpPassword);
                WC.DownloadProgressChanged += DownloadProgressCallback;
                WC.DownloadFileCompleted += DownloadFileCompletedEventHandler;

                // Same -1 start as in `Upload`, for the same pre-increment reason.
                _Counter = -1;        
                downloadNextContinuedByEvent();
                int secondsToWait = 3600;
                while(_Counter<_Files.Length && downloading)
                {
                    Thread.Sleep(1000);

                    secondsToWait--;
                    if(secondsToWait == 0)
                    {
                        _Logger("Stop task");
                        return false;
                    }
                }

                // True only if the last completed transfer neither failed nor was cancelled.
                return downloading;
            }
            catch(Exception e)
            {
                _Logger("Task download aborted, exception: "+e.Message+"\r\n"+e.StackTrace);
                return false;
            }
            finally
            {
                if(WC!=null)
                    WC.Dispose();
            }
        }

        private void downloadNextContinuedByEvent()
        {
            _Counter++;
            if(_Counter<_Files.Length && downloading)
            {
                string resourceUri = _DestinationFolder+Path.GetFileName(_Files[_Counter]);

                _Logger("Downloading "+resourceUri);
                // The local target is the index directory combined with the given entry.
                WC.DownloadFileAsync(new Uri(resourceUri), Path.Combine(_IndexDirectory,_Files[_Counter]));
            }
        }

        /// <summary>
        /// The chain is advanced even after a failure. The next call then sees `downloading` false,
        /// starts nothing and only increments the counter, which ends the polling loop.
        /// </summary>
        private void DownloadFileCompletedEventHandler(object sender, AsyncCompletedEventArgs e)
        {
            downloading=!e.Cancelled&&e.Error==null;
            downloadNextContinuedByEvent();
        }

        /// <summary>
        /// Uses the same every-10% and no-repeat rule as the upload progress logger.
        /// </summary>
        private void DownloadProgressCallback(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            if(e.ProgressPercentage % 10 == 0 //log only every X% 
                && e.ProgressPercentage != _ProgressLogged) //don't log duplicates
            {
                _Logger("Downloaded "+e.ProgressPercentage.ToString()+"%");
                _ProgressLogged = e.ProgressPercentage;
            }
        }
    }
}
