using System;
using System.IO;
using Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher;

namespace Republish
{
    /// <summary>
    /// Republisher &lt;indexDir&gt;: runs the republish task (re-import all sources, optimize, publish with the saved
    /// publish settings, test, clean up). Republisher &lt;indexDir&gt; &lt;url&gt;: re-imports the source with that
    /// location (or crawls the URL as a new web site) into the index; ESC cancels.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Exit at once: the importer's key-watching thread would otherwise wait for a key.
            Environment.Exit(Run(args));
        }

        private static int Run(string[] args)
        {
            // Exit codes: 2 for wrong usage, 1 for failure or cancellation, 0 for success.
            if (args.Length < 1 || args.Length > 2)
            {
                Console.WriteLine("Usage: Republisher <indexDir>          republish the index with its saved publish settings");
                Console.WriteLine("       Republisher <indexDir> <url>    re-import the source with that URL or path into the index");
                return 2;
            }
            string indexDir = args[0];
            StateManager stateManager = new StateManager();
            stateManager.SetState(State.Running);
            try
            {
                if (args.Length == 1)
                {
                    // The task keeps its log in the index folder: print what this run added to it.
                    string logFile = Path.Combine(indexDir, Logger.logFileName);
                    // The log's length before the run, so that only the lines this run appends are
                    // read and printed.
                    long logStart = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
                    new RepublishTask().Run(indexDir);
                    string log = "";
                    if (File.Exists(logFile))
                    {
                        using (FileStream stream = File.OpenRead(logFile))
                        {
                            stream.Seek(logStart, SeekOrigin.Begin);
                            log = new StreamReader(stream).ReadToEnd();
                        }
                    }
                    Console.WriteLine(log.Length > 0 ? log : "The republish task could not start; see the log of the index folder.");
                    // Success is judged from the log text: an empty log, or one mentioning
                    // cancellation, failure or a caught exception, counts as failed.
                    bool failed = log.Length == 0 || log.Contains("cancelled") || log.Contains("failed") || log.Contains("Caught exception");
                    stateManager.SetState(failed ? State.Failed : State.Succeeded);
                    return failed ? 1 : 0;
                }
                Zallavio.SearchEngine.Configuration conf = new Zallavio.SearchEngine.Configuration();
                // The saved configuration is read from the index folder, and then IndexDirectory
                // is set to the folder given on the command line.
                new Zallavio.SearchEngine.ConfigurationManager(indexDir).RetrieveConfiguration(conf);
                conf.IndexDirectory = indexDir;
                Logger logger = new Logger(false, true, conf);
                ImportResult result = new RepublishImporter(indexDir, logger).Import(args[1]);
                Console.WriteLine(result.Message);
                // Cancellation is checked before success, so a cancelled import never records
                // Succeeded.
                stateManager.SetState(result.CancelledImport ? State.Cancelled : result.Success ? State.Succeeded : State.Failed);
                return result.Success ? 0 : 1;
            }
            catch (Exception e)
            {
                Console.WriteLine("Republishing failed: " + e.Message);
                // Any exception ends the run as failed, with exit code 1.
                stateManager.SetState(State.Failed);
                return 1;
            }
        }
    }
}
