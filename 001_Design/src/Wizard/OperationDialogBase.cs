namespace Wizard
{
    /// <summary>
    /// A dialog-driven operation of the Indexed sources tab (import, refresh, edit, delete, add a document, view a document):
    /// Start shows its dialog and returns when the dialog closes; IsCompleted tells whether the operation took place.
    /// </summary>
    internal interface OperationDialogBase
    {
        void Start();

        /// <summary>
        /// Start blocks until the dialog closes, so read this after it returns.
        /// </summary>
        bool IsCompleted();
    }
}
