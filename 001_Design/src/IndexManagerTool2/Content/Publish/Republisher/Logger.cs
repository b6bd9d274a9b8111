/*
 * Collects timestamped log lines in memory and, when file output is on, appends each one to
 * republishLog.txt in the index directory. Flush then sends the whole buffer, either by email or
 * as a single entry in the data-access log.
 */
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.WindowsService;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    public class Logger
    {
        bool toEmail;
        bool toFile;
        internal StringBuilder logBuffer = new StringBuilder();
        internal static string logFileName = "republishLog.txt";
        Configuration conf;

        private string GetFullPath()
        {
            return Path.Combine(conf.IndexDirectory, logFileName); 
        }

        public Logger(bool toEmail, bool toFile, Configuration conf)
        {
            this.conf = conf;
            this.toEmail = toEmail;
            this.toFile = toFile;

            // A log file larger than 500,000 bytes is deleted at construction, so the file starts
            // again from empty.
            if (toFile && File.Exists(GetFullPath()) && 
                new FileInfo(GetFullPath()).Length > 500000)//500KB
                File.Delete(GetFullPath());
        }

        public void Log(string message)
        {
            lock (logBuffer)
            {
                string line = DateTime.Now.ToShortDateString() + " - "+ DateTime.Now.ToShortTimeString() + ": " +message;
                
                logBuffer.AppendLine(line);

                // The file is opened in append mode and closed again for every line, inside the
                // lock, so lines written through this logger from several threads do not
                // interleave in the file.
                if (toFile)
                {
                    using (StreamWriter sw = new StreamWriter(GetFullPath(), true))
                        sw.WriteLine(line);
                }
            }
        }

        public void LogPanic(string message)
        {
            Log(message);
            // The message is logged normally and also placed at the head of the buffer, so it
            // leads the flushed body and appears in it twice.
            logBuffer.Insert(0, message + "\n\n");
        }

        public void Flush()
        {
            if (toEmail)
            {
                SendEmail("Republish webpages alert", logBuffer.ToString());
            }
            else
            {
                Zallavio.SearchEngine.DataAccess.Log.WriteLogEntry("Republish webpages alert", "Republish webpages log became full with the " +
                    " following entries: "+logBuffer.ToString(), conf);
            }
        }

        private void SendEmail(string subject, string body)
        {
            Zallavio.SearchEngine.WindowsService.Task.SendEmail(subject, body, conf, -1);
        }
    }
}
