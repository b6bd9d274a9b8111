using System;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// The help texts of a source kind's fields in the source editors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IndexableSourceFieldHelpAttribute : Attribute
    {
        public IndexableSourceFieldHelpAttribute(string locationHelp, string queryHelp, string uniqueHelp, string resultURLHelp)
        {
            LocationHelp = locationHelp;
            QueryHelp = queryHelp;
            UniqueHelp = uniqueHelp;
            ResultURLHelp = resultURLHelp;
        }

        public string LocationHelp { get; private set; }

        public string QueryHelp { get; private set; }

        public string UniqueHelp { get; private set; }

        public string ResultURLHelp { get; private set; }

        /// <summary>The attribute of the given kind, or null when it has none.</summary>
        public static IndexableSourceFieldHelpAttribute GetAttribute(SourceType type)
        {
            return SourceTypeAttributes.Get<IndexableSourceFieldHelpAttribute>(type);
        }
    }
}
