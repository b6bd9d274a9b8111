using System;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// Thrown when a document is added under a licence that does not allow indexing (SearchUnit Lite).
    /// </summary>
    public class CommunityIndexLimitExceededException : Exception
    {
        public CommunityIndexLimitExceededException(string message) : base(message) { }
    }
}
