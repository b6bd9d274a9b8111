using System;

namespace Zallavio.SearchEngine.DataAccess
{
    /// <summary>
    /// A row of a category table (locations, contents, security groups). A record that is not yet in
    /// its table has an ID below 0; adding it writes the new ID into it. Records are equal when their IDs are.
    /// </summary>
    [Serializable]
    public abstract class CategoryRecord
    {
        /// <summary>The ID of the default record that each table holds.</summary>
        public const int DefaultID = 1;

        protected CategoryRecord()
        {
            ID = -1;
            Name = "";
        }

        public int ID { get; set; }

        public string Name { get; set; }

        /// <summary>A copy of this record.</summary>
        public CategoryRecord Clone()
        {
            return (CategoryRecord)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            CategoryRecord other = obj as CategoryRecord;
            if (other == null || other.GetType() != GetType())
                return false;
            if (ID < 0 || other.ID < 0)
                return ReferenceEquals(this, other);
            return ID == other.ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
