using System;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// A document could not be read (fetched or parsed).
    /// </summary>
    public class ReaderException : Exception
    {
        public ReaderException(string url, string message, Exception innerException)
            : base(message, innerException)
        {
            Url = url;
        }

        public ReaderException(string url, string message)
            : this(url, message, null)
        {
        }

        /// <summary>The address of the document that could not be read.</summary>
        public string Url { get; private set; }
    }
}
