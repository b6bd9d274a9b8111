using System;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// Thrown by <see cref="SecurityGroupRecordList.Add"/> for a security group that is not active,
    /// that is, not (or no longer) in the security group table.
    /// </summary>
    public class CannotAddToListException : Exception
    {
        public CannotAddToListException(string message) : base(message) { }
    }
}
