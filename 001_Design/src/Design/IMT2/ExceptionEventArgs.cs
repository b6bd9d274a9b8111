using System;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// Carries an exception that an import ran into (IndexModel.ImportError).
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        private readonly System.Exception exception;

        public ExceptionEventArgs(System.Exception exception)
        {
            this.exception = exception;
        }

        /// <summary>
        /// Returns the exception exactly as given to the constructor, including null; it is a
        /// method, not a property.
        /// </summary>
        public System.Exception Exception()
        {
            return exception;
        }
    }
}
