using System;
using System.Reflection;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// The labels of a source kind's fields in the source editors; a null label means the field does not apply.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IndexableSourceFieldsAttribute : Attribute
    {
        public IndexableSourceFieldsAttribute(string locationText, string queryText, string uniqueText, string resultURLText, bool moreOptions, string locationDefaultValue)
        {
            LocationText = locationText;
            QueryText = queryText;
            UniqueText = uniqueText;
            ResultURLText = resultURLText;
            MoreOptions = moreOptions;
            LocationDefaultValue = locationDefaultValue;
        }

        public string LocationText { get; private set; }

        public string QueryText { get; private set; }

        public string UniqueText { get; private set; }

        public string ResultURLText { get; private set; }

        /// <summary>Whether the kind has extension options ("More Options").</summary>
        public bool MoreOptions { get; private set; }

        public string LocationDefaultValue { get; private set; }

        /// <summary>The attribute of the given kind, or null when it has none.</summary>
        public static IndexableSourceFieldsAttribute GetAttribute(SourceType type)
        {
            return SourceTypeAttributes.Get<IndexableSourceFieldsAttribute>(type);
        }
    }

    internal static class SourceTypeAttributes
    {
        internal static T Get<T>(SourceType type) where T : Attribute
        {
            FieldInfo field = typeof(SourceType).GetField(type.ToString());
            if (field == null)
                return null;
            return (T)Attribute.GetCustomAttribute(field, typeof(T));
        }
    }
}
