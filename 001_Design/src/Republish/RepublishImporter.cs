/*
 * Imports content into a DocumentIndex for a given index path and reports the outcome as an
 * ImportResult. The constructor loads the path's configuration, applies app settings for logging
 * and site credentials, and opens the index. Import then starts a progress-logging thread and,
 * when a console is attached, a thread that watches for Esc. It imports either every indexable
 * source or the one matching the URL, optimizes, and closes the index. The shared finished and
 * cancelled flags link the worker threads to Import.
 */
using System;
using Zallavio.SearchEngine.Index;
using System.Configuration;
using System.Collections;
using Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher;
using System.Threading;
using System.Diagnostics;
using Zallavio.SearchEngine.DataAccess;

namespace Republish
{

    internal class RepublishImporter
    {
        private string path;
        private bool finished;
        private bool cancelled = false;
        private DocumentIndex _index;
        private Logger logger;
        private Zallavio.SearchEngine.Configuration  conf;

        public RepublishImporter(string path, Logger log)
        {
            this.logger = log;
            log.Log("Initializing Republisher");
            this.path = path;

            conf = new Zallavio.SearchEngine.Configuration (); //get config settings
            new Zallavio.SearchEngine.ConfigurationManager(path).RetrieveConfiguration (conf);
            conf.IndexDirectory = path; //need to override.

            // A missing "log" setting converts to false, which leaves Logging as loaded.
            if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["log"]))
            {
                conf.Logging = true; //logging only applies to Import()
            }

            if (System.Configuration.ConfigurationManager.AppSettings["websiteCredentials"] != null)
            {
                // The setting holds a user name and password separated by a space; the pair is
                // stored with the "site" setting's value as its key.
                string[] parts = System.Configuration.ConfigurationManager.AppSettings["websiteCredentials"].Split(' ');
                conf.WebsiteCredentials.Add(System.Configuration.ConfigurationManager.AppSettings["site"],
                    new Zallavio.SearchEngine.Utils.ResourceCredentials(parts[0],parts[1]));
            }

            _index = new DocumentIndex(conf); //Open index already - do not call OpenIndex, because then if it throws an exception, Close() will not be called.
        }

        public ImportResult Import(string url)
        {
            finished = false;
            cancelled = false;
            try
            {
                logger.Log("Republishing: " + url);
                Console.WriteLine("\nPress ESC to cancel the operation\n\n");

                //start threads which log progress and check whether the user has requested to cancel

                new Thread(LogProgress).Start(); //starts periodic progress logging

                // The progress thread is not a background thread, so it keeps the process alive
                // until it next wakes and sees finished. The key thread is a background thread and
                // only starts when input is a real console.
                if (!Console.IsInputRedirected) new Thread(CheckConsoleCancelKey) { IsBackground = true }.Start(); //starts keyboard to allow cancel

                ArrayList sources = _index.GetIndexableSourceRecords();
                Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord matchingSource = null;
                int resultsImported = 0;

                // With pubCreateAction set to indexFolder, the url argument is ignored and every
                // indexable source is imported.
                if (System.Configuration.ConfigurationManager.AppSettings["pubCreateAction"] == "indexFolder")
                {
                    logger.Log("Had to import all the websites and files because of configuration in webconfig");

                    //do this for each indexablesource:
                    foreach (Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord  source in sources)
                    {
                        logger.Log("Importing resource: "+source.ToString());
                        resultsImported += _index.Import(source).Count;
                    }
                }
                else
                {
                    foreach (Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.IndexableSourceRecord  source in sources)
                    {
                        // A source matches only when its Location equals url exactly
                        // (case-sensitive), and the first match wins.
                        if (source.Location == url)
                        {                      
                            matchingSource = source;
                            break;
                        }
                    }


                    if (matchingSource == null)
                    {
                        logger.Log("Import did not recognise URL or Path, so it is interpreting new source '" + url + "' as a website and queuing from start page...");
                        resultsImported += _index.ImportWebsite(url).Count;
                    }
                    else
                    {
                        logger.Log("Importing website or directory: " + url+"...");
                        resultsImported += _index.Import(matchingSource).Count;
                    }
                }

                logger.Log("Optimizing Index...");
                _index.Optimize();
                // A successful result still reports whether Esc was pressed; on an exception, the
                // result is a failure with cancelled left false.
                return new ImportResult(true, "Finished import (imported " + resultsImported.ToString() + " files/webpages)",cancelled);

            }
            catch (Exception ex)
            {
                logger.Log("Import failed: " + ex.Message + "" +ex.StackTrace);
                return new ImportResult(false, "Import failed, see the republish log for details");
            }
            finally
            {
                // The progress thread reads this flag only after its current sleep, so it may log
                // once more after the index is closed.
                finished = true; //signals the progress thread to stop.

                _index.Close();

                logger.Log("Finished import... ");
            }            
        }

        public string GetProgressSummary()
        {
            if (_index == null)
                return "";
            return _index.ItemsImported.ToString() +" items imported";
       
        }

        private void LogProgress()
        {
            int shortIntervals = 10; //how many times we want to poll at a fast rate

            while (!finished)
            {
                logger.Log(GetProgressSummary());

                // The counter starts at 10 and is decremented before the test, so polls 1 to 9 are
                // each followed by a 10-second sleep and every later poll by a 1-minute sleep.
                if (--shortIntervals > 0)
                        Thread.Sleep(10 * 1000); //10 sec
                else
                    Thread.Sleep(60 * 1000); //1 min
            }
        }

        private void CheckConsoleCancelKey()
        {
           // Only one key is read: Esc cancels, and any other key ends this thread, so a later Esc
           // is not noticed.
           var keyInfo  = Console.ReadKey();           

           if (keyInfo.Key == ConsoleKey.Escape)
           {
                logger.Log("Cancelling import...");
                cancelled = true;
                _index.Cancel();
           }
        }
    }
}
