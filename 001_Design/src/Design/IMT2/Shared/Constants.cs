namespace Zallavio.SearchEngine.Web.Design.IMT2.Shared
{
    /// <summary>
    /// The menu labels, the menu image stems and the messages of the main window.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The labels of the menu entries.
        /// </summary>
        public static class Source
        {
            /// <summary>
            /// These are the labels the user sees.
            /// </summary>
            public const string IndexedSources = "Indexed Sources";
            public const string Configuration = "Configuration";
            /// <summary>
            /// NagForm's message names the Locations, Contents, Document Security Groups and
            /// Windows Service pages by these labels, so keep it in step when one changes.
            /// </summary>
            public const string Locations = "Locations";
            public const string Contents = "Contents";
            public const string DocumentSecurityGroups = "Document Security Groups";
            public const string Plugin = "Plugin";
            public const string SearchOptions = "Search";
            public const string Optimizer = "Optimize";
            public const string Publish = "Publish";
            public const string WindowsService = "Windows Service";
            public const string DeleteIndex = "Delete Index";
            public const string Logs = "Logs";
            public const string Help = "Help";
            public const string About = "About";
        }

        /// <summary>
        /// The stems of the menu images: each has a "_Small" and a "_Large" image in Properties.Resources
        /// (spaces read as underscores).
        /// </summary>
        public static class ImageUrl
        {
            /// <summary>
            /// The resource names are the stem with spaces as underscores plus a suffix, e.g.
            /// "Indexed_Sources_Small" and "Indexed_Sources_Large".
            /// </summary>
            public const string IndexedSources = "Indexed Sources";
            public const string ConfigurationOptions = "Configuration";
            public const string Locations = "Locations";
            public const string TextFormats = "Contents";
            public const string Features = "Plugin";
            public const string Preview = "Search";
            public const string OptimizeIndex = "Optimize";
            public const string PublishIndex = "Publish";
            /// <summary>
            /// The stem need not match the label: "Service" gives "Service_Small" and
            /// "Service_Large".
            /// </summary>
            public const string WindowsService = "Service";
            public const string DeleteIndex = "Delete";
            public const string EventLog = "Logs";
            public const string Help = "Help";
            public const string About = "About";
        }

        /// <summary>
        /// Each message pairs with the constant ending in "_title", which is its dialog caption.
        /// </summary>
        public const string No_index_path_stored = "Please enter the folder of the index, or choose it with Browse.";
        public const string Invalid_path_title = "No index location";
        public const string Create_path = "The folder does not exist. Do you want to create it and start a new index there?";
        public const string Create_path_title = "Create index folder";
        public const string Could_not_open_index = "The index in this folder could not be opened: it is not an index of this version.";
        public const string Could_not_open_index_title = "Index not opened";
        /// <summary>
        /// The message warns that the conversion is one way: older versions cannot open the
        /// converted index.
        /// </summary>
        public const string Convert_v2010_to_v3 = "This folder holds an index of the older v2010 format. Do you want to convert it to the current format? Older versions of the program cannot open it afterwards.";
        public const string Convert_v2010_to_v3_title = "Convert index";
    }
}
