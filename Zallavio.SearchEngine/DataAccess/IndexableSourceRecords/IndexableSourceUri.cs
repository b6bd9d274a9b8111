using System;

namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>
    /// The address given to a database row whose source has no result URL:
    /// http://source{ID}.indexablesource/{unique column}/{value}.
    /// </summary>
    public static class IndexableSourceUri
    {
        private const string HostPrefix = "source";
        private const string HostSuffix = ".indexablesource";

        public static Uri Create(int sourceID, string uniqueColumn, string key)
        {
            return new Uri("http://" + HostPrefix + sourceID + HostSuffix + "/" + Uri.EscapeDataString(uniqueColumn) + "/" + Uri.EscapeDataString(key));
        }

        public static bool UriIsIndexableSource(Uri uri)
        {
            int id;
            return TryGetSourceID(uri, out id);
        }

        /// <summary>The ID of the source the address belongs to; -1 when it is no such address.</summary>
        public static int GetSourceID(Uri uri)
        {
            int id;
            return TryGetSourceID(uri, out id) ? id : -1;
        }

        private static bool TryGetSourceID(Uri uri, out int id)
        {
            id = -1;
            string host = uri.Host.ToLowerInvariant();
            if (!host.StartsWith(HostPrefix) || !host.EndsWith(HostSuffix))
                return false;
            return int.TryParse(host.Substring(HostPrefix.Length, host.Length - HostPrefix.Length - HostSuffix.Length), out id);
        }
    }
}
