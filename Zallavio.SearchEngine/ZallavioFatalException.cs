using System;

namespace Zallavio.SearchEngine
{
    /// <summary>
    /// Thrown when the index cannot go on with an operation (for instance a corrupt index).
    /// </summary>
    public class ZallavioFatalException : Exception
    {
        public ZallavioFatalException(string message) : base(message) { }

        public ZallavioFatalException(string message, Exception inner) : base(message, inner) { }
    }
}
