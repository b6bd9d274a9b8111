namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// Settings of the source editor form.
    /// </summary>
    public static class SourceEditorSettings
    {
        /// <summary>What the source editor is opened for.</summary>
        public enum EditMode
        {
            /// <summary>A new source: its fields can be set and it can be tested and imported.</summary>
            Add,
            /// <summary>A kept source: its fields can be changed and saved; its kind stays.</summary>
            Edit,
            /// <summary>A kept source, read only.</summary>
            View
        }
    }
}
