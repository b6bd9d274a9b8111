using System;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A security group: a document may belong to several. Auto-assign gives a document the group
    /// with the longest <see cref="LocationCategoryRecord.Root"/> that begins its URL.
    /// </summary>
    [Serializable]
    public class SecurityGroupRecord : LocationCategoryRecord, IComparable
    {
        /// <summary>The name of the default group (ID 1): a document in it is open to everyone.</summary>
        public const string EveryoneGroupName = "Everyone";

        public static SecurityGroupRecord CreateSecurityGroupRecord(string name, string root)
        {
            SecurityGroupRecord record = new SecurityGroupRecord();
            record.Name = name;
            record.Root = root ?? "";
            return record;
        }

        public static SecurityGroupRecord CreateDefaultSecurityGroupRecord()
        {
            SecurityGroupRecord record = CreateSecurityGroupRecord(EveryoneGroupName, "");
            record.ID = DefaultID;
            return record;
        }

        /// <summary>Orders groups by name.</summary>
        public int CompareTo(object obj)
        {
            SecurityGroupRecord other = obj as SecurityGroupRecord;
            if (other == null)
                return 1;
            return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
