/*
 * Runs one republish pass for an index directory. It reads the stored publish settings, builds a
 * Logger and a remote store from them, reimports and optimizes the index, and then passes the
 * stale remote index files to the store's Upload. If a test URL is configured and answers, the
 * stale list is computed again and deleted remotely. Failures are recorded with LogPanic so that
 * they head the log, and the finally block flushes the log (when a logger exists) and closes the
 * model.
 */
using Zallavio.SearchEngine.Web.Design.IMT2;
using System;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish;
using Publishing;
using LocalIndexPublishing;
using Download;

namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    public class RepublishTask
    {
        public void Run(string indexDir)
        {
            var model = new IndexModel(indexDir);

            Logger logger = null;
            try
            {
                Configuration conf = model.Configuration;

                // A missing config becomes a single empty field, which falls through to the branch
                // that reports that no publishing method is set.
                string[] publishingInfos = model.ReadPublishConfig() ?? new string[] { "" }; 
              
                bool emailLog = false;
                string uploadAddress = null;
                string ftpUsername = null;
                string ftpPassword = null;
                string localDir = null;
                string testURL = null;

                // For FTP, the fields are: method, local directory, email flag and test URL.
                if (publishingInfos[0] == "FTP")
                {
                    localDir = publishingInfos[1];
                    emailLog = publishingInfos[2] == "True";
                    testURL = publishingInfos[3];
                }
                else if (publishingInfos[0] == "FlexiApi")
                {
                    // For FlexiApi, fields 1 to 3 are joined as "a:b@c" to form the upload
                    // address; they are followed by user name, password, email flag and test URL.
                    uploadAddress = publishingInfos[1];
                    uploadAddress = uploadAddress + ":" + publishingInfos[2];
                    uploadAddress = uploadAddress + "@" + publishingInfos[3];
                    ftpUsername = publishingInfos[4];
                    ftpPassword = publishingInfos[5];
                    emailLog = publishingInfos[6] == "True";
                    testURL = publishingInfos[7];
                }
                else
                {
                    //this means the uploading method is no-longer set. 
                    logger = new Logger((conf.SmtpMailServer != null && conf.SmtpMailServer.Length > 0), true, conf);
                    // Email is used here only when an SMTP server is configured; returning from
                    // inside the try still runs the finally block, which flushes this message.
                    logger.LogPanic("Republishing operation cancelled: Republishing method not set. There is nothing to republish. Please open Index " +
                        "Manager 2 and set the republishing method");
                    return;
                }

                logger = new Logger(emailLog,true, conf);

                IRemoteStore uploader = null;
                // FlexiApi gets the FTPUploader with the joined address and credentials; FTP, the
                // only other method that reaches this point, gets LocalIndexPublisher targeting
                // localDir.
                if (publishingInfos[0] == "FlexiApi")
                {
                    uploader = new Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish.FTPUploader(uploadAddress, conf.IndexDirectory, ftpUsername, ftpPassword,
                        new IndexModel.OneStringDelegate(logger.Log));

                }
                else
                {
                    uploader = new LocalIndexPublisher(conf.IndexDirectory, localDir, new IndexModel.OneStringDelegate(logger.Log));
                }

                
                RemoteIndexDownloader downloader = new RemoteIndexDownloader(uploader, conf.IndexDirectory, logger);
                PageTester pageTester = new PageTester(logger);

                bool success;
                try
                {
                    model.ReimportIndexableSources();
                    model.OptimizeIndex();
                    success = true;
                }
                catch (Exception e)
                {
                    // On failure the model is closed here and again in the finally block, and
                    // success stays false, so no upload is tried.
                    logger.LogPanic("Republishing operation cancelled: Couldn't clear republisher.txt: " + e.Message + ""+e.StackTrace);
                    success = false;
                    model.Close();
                }

                if (success)
                {
                    logger.Log("Downloading index from remote");
                    try
                    {
                        // The list passed to Upload holds the remote index files, matching the
                        // segments or underscore pattern, that are not present locally.
                        success = uploader.Upload(downloader.GetOlderIndexFiles());
                    }
                    catch (Exception e1)
                    {
                        logger.LogPanic("Downloading remote index operation cancelled: Couldn download: " + e1.Message + "" + e1.StackTrace);
                        success = false;
                    }

                            if (success)
                            {
                                // When testURL is empty, nothing below runs, so the older remote
                                // files stay in place.
                                logger.Log("Renaming downloaded index");

                                //use Test URL, as a signal that this has worked as intended - the first test upload
                                if (testURL != null && testURL.Length > 0)
                                {
                                    logger.Log("Testing index upload...");
                                    if(pageTester.RunTest(testURL))
                                    {
                                        logger.Log("Test Passed.");
                                        logger.Log("Deleting previous index.");
                                        // This second GetOlderIndexFiles call reuses the cached
                                        // remote listing but checks the local directory again.
                                        DeleteIndex(logger, uploader, downloader.GetOlderIndexFiles());
                                    }
                                    else
                                    {
                                        logger.LogPanic("Test for fast republish failed for " + testURL +
                                            ". Remotely fetched files stored in: " + conf.IndexDirectory);
                                    }
                                }
                            
                            }else
                            {
                                logger.LogPanic("Failed to download and rename the remote index");
                            }
                    }
                    
                 logger.Log("Finished");
                
                return;
            }
            catch (Exception e)
            {
                if (logger != null)
                {
                    logger.LogPanic("Caught exception: " +e.Message+ " "+e.StackTrace);
                }
                else
                {
                    // With no logger yet, the error is written straight to the data-access log,
                    // with the index directory passed in.
                    DataAccess.Log.WriteLogEntry("Republish task caught exception", "Caught exception while running republish " +
                        "task: " + e.Message + " Stack trace: " + e.StackTrace, indexDir, 10000000);
                }
                return;
            }
            finally
            {
                try
                {
                    // Flush runs whenever a logger exists, so each such run, successful or not,
                    // ends in one email or one data-access log entry.
                    if (logger != null)
                        logger.Flush();
                }
                catch(Exception fe)
                {
                    // If flushing fails, the buffered log text is saved into this data-access log
                    // entry instead.
                    DataAccess.Log.WriteLogEntry("Republish task caught flush exception", "Caught exception while running Flush() in republish " +
                        "task: " + fe.Message + " Stack trace:" + fe.StackTrace +" Log: "+logger.logBuffer.ToString(), indexDir, 10000000);
                }
                model.Close();
            }
        }

        private static void DeleteIndex(Logger logger, IRemoteStore uploader, string[] olderFiles)
        {
            if (uploader.Delete(olderFiles))
            {
                logger.Log("Deleted successfully.");
            }else
            {
                logger.Log("Couldn't delete prior index."); //not bad enough to stop everything
            }
        }
    }
}
