using ResourceDecoding;

namespace StartupHelpers
{
    /// <summary>
    /// Prepares what the designer-made forms need before they build their controls: the string table
    /// that ResourceCipher reads their texts from is loaded once, so that a missing table shows at once.
    /// </summary>
    internal static class StartupInitializer
    {
        private static bool initialized;

        public static void Initialize()
        {
            // Later calls do nothing.
            if (initialized)
                return;
            // The returned text is discarded; only loading the table matters here.
            ResourceCipher.GetString(47030);
            initialized = true;
        }
    }
}
