using System;
using System.IO;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// Writes operation logs into the index folder, where the Logs tab and the ViewLogs page list them.
    /// </summary>
    public static class Log
    {
        public const string LogExtension = ".txt";

        /// <summary>
        /// Appends an entry to the log named after its title, in the given folder.
        /// The file is started anew once it would grow past maxSize bytes.
        /// </summary>
        public static void WriteLogEntry(string title, string message, string directory, long maxSize)
        {
            Directory.CreateDirectory(directory);
            string path = Path.Combine(directory, MakeFileName(title) + LogExtension);
            bool append = !File.Exists(path) || new FileInfo(path).Length + message.Length < maxSize;
            using (StreamWriter writer = new StreamWriter(path, append))
            {
                writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title);
                writer.WriteLine(message);
                writer.WriteLine();
            }
        }

        /// <summary>
        /// Appends an entry to the general log of the given folder.
        /// </summary>
        public static void WriteLogEntry(string message, string directory)
        {
            WriteLogEntry("Zallavio log", message, directory, 10000000);
        }

        /// <summary>
        /// Appends an entry to the log named after its title, in the folder of the configuration's index.
        /// </summary>
        public static void WriteLogEntry(string title, string message, Configuration configuration)
        {
            WriteLogEntry(title, message, configuration.IndexDirectory, 10000000);
        }

        private static string MakeFileName(string title)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                title = title.Replace(c, '_');
            return title.Replace(' ', '-');
        }
    }
}
