using System;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Thrown when an index is opened while another writer holds its lock (or a stale lock was left
    /// behind: <see cref="DocumentIndex.UnlockIndexDirectory"/> clears it).
    /// </summary>
    public class IndexLockedException : InvalidOperationException
    {
        public IndexLockedException(string indexDirectory, Exception inner)
            : base("The index in " + indexDirectory + " is locked by another program or operation.", inner)
        {
            IndexDirectory = indexDirectory;
        }

        public string IndexDirectory { get; private set; }
    }
}
