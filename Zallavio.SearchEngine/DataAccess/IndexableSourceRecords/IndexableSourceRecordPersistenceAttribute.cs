using System;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// Whether sources of a kind are kept with the index, and so offered in the source editors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IndexableSourceRecordPersistenceAttribute : Attribute
    {
        public IndexableSourceRecordPersistenceAttribute(bool isPersisted)
        {
            IsPersisted = isPersisted;
        }

        public bool IsPersisted { get; private set; }

        /// <summary>The attribute of the given kind; throws when the kind has none.</summary>
        public static IndexableSourceRecordPersistenceAttribute GetAttribute(SourceType type)
        {
            IndexableSourceRecordPersistenceAttribute attribute = SourceTypeAttributes.Get<IndexableSourceRecordPersistenceAttribute>(type);
            if (attribute == null)
                throw new ArgumentException("The source type " + type + " has no persistence attribute.");
            return attribute;
        }
    }
}
