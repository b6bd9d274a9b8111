using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ResourceDecoding
{
    /// <summary>
    /// Gives the texts that the designer code names by number. GetString and Decode share one key space:
    /// the string table ResourceStrings.txt, shipped beside the program, holds one line per key
    /// (the key, a tab, the text; "\n" stands for a line break).
    /// </summary>
    internal static class ResourceCipher
    {
        public const string TableFileName = "ResourceStrings.txt";

        private static Dictionary<int, string> table;
        private static readonly object tableLock = new object();

        public static string GetString(int key)
        {
            string text;
            if (!Table.TryGetValue(key, out text))
                throw new KeyNotFoundException("The string table " + TableFileName + " has no text for key " + key + ".");
            return text;
        }

        public static string Decode(int key)
        {
            return GetString(key);
        }

        private static Dictionary<int, string> Table
        {
            get
            {
                lock (tableLock)
                {
                    if (table == null)
                        table = Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ResourceCipher).Assembly.CodeBase).LocalPath), TableFileName));
                    return table;
                }
            }
        }

        private static Dictionary<int, string> Load(string path)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Length == 0 || line[0] == '#')
                    continue;
                int tab = line.IndexOf('\t');
                result[int.Parse(line.Substring(0, tab), CultureInfo.InvariantCulture)] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
            return result;
        }
    }
}
