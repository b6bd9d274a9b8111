using System;

namespace Zallavio.SearchEngine.Documents
{
    /// <summary>
    /// Tells that one document of an import could not be read; the import goes on.
    /// </summary>
    public class ReaderExceptionOccurredEventArgs : EventArgs
    {
        public ReaderExceptionOccurredEventArgs(ReaderException exception)
        {
            Exception = exception;
        }

        public ReaderException Exception { get; private set; }

        /// <summary>The address of the document that could not be read.</summary>
        public string Url
        {
            get { return Exception.Url; }
        }

        public string Message
        {
            get { return Exception.Message; }
        }
    }
}

namespace Zallavio.SearchEngine.Index
{
    public delegate void ReaderExceptionOccurredEventHandler(object sender, Zallavio.SearchEngine.Documents.ReaderExceptionOccurredEventArgs e);
}
