namespace Zallavio.SearchEngine.Web.IndexManagerTool2.Content.Publish.Republisher
{
    /// <summary>
    /// What the republisher is doing or how its last run ended; StateManager keeps it beside the program.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// The first member is the enum's default value, so a state that was never set reads as
        /// Unknown.
        /// </summary>
        Unknown,
        Running,
        Succeeded,
        Failed,
        Cancelled
    }
}
