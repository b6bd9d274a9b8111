using System;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A content category: a document may belong to several. Auto-assign asks the event-handler
    /// plug-in (<see cref="Configuration.CentralEventDispatcher"/>) for a document's categories.
    /// </summary>
    [Serializable]
    public class ContentCategoryRecord : CategoryRecord
    {
        /// <summary>The name of the default content category (ID 1).</summary>
        public const string DefaultName = "Unassigned";

        public static ContentCategoryRecord CreateContentCategoryRecord(string name)
        {
            ContentCategoryRecord record = new ContentCategoryRecord();
            record.Name = name;
            return record;
        }

        public static ContentCategoryRecord CreateDefaultContentCategoryRecord()
        {
            ContentCategoryRecord record = CreateContentCategoryRecord(DefaultName);
            record.ID = DefaultID;
            return record;
        }
    }
}
