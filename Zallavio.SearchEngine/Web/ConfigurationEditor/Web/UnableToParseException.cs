using System;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// Thrown by a web value editor whose text cannot be read as a value of the edited type.
    /// </summary>
    public class UnableToParseException : Exception
    {
        public UnableToParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
