using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// Tells the index format of a folder and converts the older "v2010" layout. A v2010 index is the
    /// Lucene index of before Lucene 2.1, marked by its un-numbered <c>segments</c> file; the current one
    /// has numbered <c>segments_N</c> files. The category tables, sources and settings are the same in both.
    /// </summary>
    public static class IndexConvertor
    {
        /// <summary>The file that marks a v2010 index.</summary>
        public const string V2010SegmentsFileName = "segments";

        /// <summary>The folder, inside the index folder, that keeps the files of a converted v2010 index.</summary>
        public const string V2010BackupFolderName = "v2010";

        private static readonly Regex V2010FilePattern = new Regex(@"^(segments|deletable|.+\.(cfs|fdt|fdx|fnm|frq|prx|tii|tis|nrm|del|tvx|tvd|tvf|f\d+))$", RegexOptions.IgnoreCase);

        /// <summary>True for a folder with no index or with an index in the current format.</summary>
        /// <exception cref="DirectoryNotFoundException">The folder does not exist.</exception>
        public static bool IsIndexFormatCurrent(string indexDirectory)
        {
            if (!Directory.Exists(indexDirectory))
                throw new DirectoryNotFoundException("The index folder " + indexDirectory + " does not exist.");
            return !Isv2010IndexFormat(indexDirectory);
        }

        public static bool Isv2010IndexFormat(string indexDirectory)
        {
            return File.Exists(Path.Combine(indexDirectory, V2010SegmentsFileName));
        }

        /// <summary>
        /// Converts a v2010 index folder to the current format. The v2010 documents cannot be read by this
        /// version's Lucene, so their files move into the <see cref="V2010BackupFolderName"/> folder and the
        /// index starts empty, keeping its categories, sources and settings: refreshing the sources rebuilds
        /// the documents. The conversion is written into the folder's log.
        /// </summary>
        public static void Convertv2010(string indexDirectory)
        {
            if (!Isv2010IndexFormat(indexDirectory))
                return;
            string backup = Path.Combine(indexDirectory, V2010BackupFolderName);
            Directory.CreateDirectory(backup);
            int moved = 0;
            foreach (string file in Directory.GetFiles(indexDirectory))
            {
                string name = Path.GetFileName(file);
                if (!V2010FilePattern.IsMatch(name))
                    continue;
                string target = Path.Combine(backup, name);
                if (File.Exists(target))
                    File.Delete(target);
                File.Move(file, target);
                moved++;
            }
            Log.WriteLogEntry("The v2010 index was converted to the current format: its " + moved + " index files were moved to "
                + backup + ". Refresh the sources to index their documents again.", indexDirectory);
        }
    }
}
