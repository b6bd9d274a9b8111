using System;
using System.Collections.Generic;
using System.IO;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// A list of strings kept between runs of the program, in the user's application data folder,
    /// under the name given. Close writes it back.
    /// </summary>
    public class PersistentStringList : List<string>
    {
        /// <summary>
        /// Built once from the name, e.g. "recent" gives "&lt;ApplicationData&gt;\Zallavio
        /// Search\recent.txt".
        /// </summary>
        private readonly string path;

        public PersistentStringList(string name)
        {
            path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zallavio Search"), name + ".txt");
            // A missing file leaves the list empty.
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    // Empty lines are dropped, so an empty string added to the list does not come
                    // back on the next run.
                    if (line.Length > 0)
                        Add(line);
                }
            }
        }

        public void Close()
        {
            // The folder may not exist before the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, ToArray());
        }
    }
}
