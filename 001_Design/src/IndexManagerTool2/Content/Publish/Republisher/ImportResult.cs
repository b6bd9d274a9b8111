namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    /// <summary>
    /// Holds results of a Republish operation.
    /// </summary>
    public class ImportResult
    {
        private bool _success;
        private string _message;
        /// <summary>
        /// Defaults to false, so results built with the two-argument constructor report no
        /// cancellation unless the setter is used later.
        /// </summary>
        private bool _cancelledImport = false;

        /// <summary>
        /// True if the user has cancelled the import with esc.
        /// </summary>
        public bool CancelledImport
        {
            get { return _cancelledImport; }
            set { _cancelledImport = value; }
        }

        /// <summary>
        /// Initializes a new ImportResult.
        /// </summary>
        /// <param name="success"></param>
        /// <param name="message"></param>
        public ImportResult(bool success, string message)
        {

            this._success = success;
            this._message = message;
        }

        /// <summary>
        /// Chains to the two-argument constructor so success and message are set first; only the
        /// cancel flag is added here.
        /// </summary>
        public ImportResult(bool success, string message, bool cancelledImport) : this(success,message)
        {
            _cancelledImport = cancelledImport;
        }

        /// <summary>
        /// True if the import was a success
        /// </summary>
        public bool Success
        {
            get
            {
                return _success;
            }
        }

        /// <summary>
        /// Get a message about the process.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
        }
    }
}
