using System;
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// The security groups of a document, or of a table. Only active groups (ones that are in the
    /// security group table, ID 0 or more) can be added, each once.
    /// </summary>
    [Serializable]
    public class SecurityGroupRecordList : IEnumerable
    {
        private readonly List<SecurityGroupRecord> groups = new List<SecurityGroupRecord>();

        public int Count
        {
            get { return groups.Count; }
        }

        public SecurityGroupRecord this[int index]
        {
            get { return groups[index]; }
        }

        /// <exception cref="CannotAddToListException">The group is not active.</exception>
        public void Add(SecurityGroupRecord record)
        {
            if (record == null || record.ID < 0)
                throw new CannotAddToListException("The security group " + (record == null ? "" : "'" + record.Name + "' ") + "is not active.");
            if (!groups.Contains(record))
                groups.Add(record);
        }

        /// <summary>Adds each group of the other list (see <see cref="Add"/>).</summary>
        public void AddRange(SecurityGroupRecordList records)
        {
            foreach (SecurityGroupRecord record in records)
                Add(record);
        }

        public void Remove(SecurityGroupRecord record)
        {
            groups.Remove(record);
        }

        public bool Contains(SecurityGroupRecord record)
        {
            return groups.Contains(record);
        }

        public void Clear()
        {
            groups.Clear();
        }

        /// <summary>Orders the groups by name, the default group (ID 1) first.</summary>
        public void Sort()
        {
            groups.Sort(delegate(SecurityGroupRecord a, SecurityGroupRecord b)
            {
                if ((a.ID == CategoryRecord.DefaultID) != (b.ID == CategoryRecord.DefaultID))
                    return a.ID == CategoryRecord.DefaultID ? -1 : 1;
                return a.CompareTo(b);
            });
        }

        public IEnumerator GetEnumerator()
        {
            return groups.GetEnumerator();
        }
    }
}
