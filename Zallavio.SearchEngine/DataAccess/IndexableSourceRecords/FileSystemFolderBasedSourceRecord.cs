using System.Collections;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// A folder of this machine (the location) whose files are served under a virtual path URL (the query).
    /// </summary>
    public class FileSystemFolderBasedSourceRecord : IndexableSourceRecord
    {
        /// <summary>The "more options" key of the pattern of the file names that are imported.</summary>
        public const string FilePatternOption = "File pattern";

        public FileSystemFolderBasedSourceRecord(string folder, string virtualPath, string extensionData)
            : base(SourceType.FileSystem, folder, virtualPath, "", "", extensionData)
        {
        }

        public string GetFolder()
        {
            return Location;
        }

        /// <summary>The URL that the folder's files are indexed under.</summary>
        public string GetVirtualPath()
        {
            return Query;
        }

        public string GetFilePattern()
        {
            string pattern = GetExtensionData()[FilePatternOption] as string;
            return string.IsNullOrEmpty(pattern) ? "*" : pattern;
        }

        protected override Hashtable GetDefaultExtensionData()
        {
            Hashtable data = new Hashtable();
            data[FilePatternOption] = "*";
            return data;
        }
    }
}
