using System.Collections;
using System.IO;
using System.IO.Compression;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>Reads the files of a zip archive (such as one shipped as a resource of a program).</summary>
    public class ZipExtractor
    {
        /// <summary>Decides whether a file of the archive (by its path in the archive) is extracted.</summary>
        public delegate bool FileChooser(string file);

        private readonly Stream archive;

        public ZipExtractor(Stream archive)
        {
            this.archive = archive;
        }

        /// <summary>
        /// Extracts the chosen entries one after the other into the returned stream (at its start). For each chosen
        /// entry, in archive order, <paramref name="outPositions"/> gets a long[] { start, end } of its bytes in that
        /// stream (equal for a folder) and <paramref name="fileNames"/> its path in the archive ('/' between folders).
        /// </summary>
        public Stream ExtractFiles(FileChooser chooser, ArrayList outPositions, ArrayList fileNames)
        {
            MemoryStream output = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(archive, ZipArchiveMode.Read, true))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (!chooser(entry.FullName))
                        continue;
                    long start = output.Position;
                    if (entry.Name.Length > 0)
                    {
                        using (Stream content = entry.Open())
                            content.CopyTo(output);
                    }
                    outPositions.Add(new long[] { start, output.Position });
                    fileNames.Add(entry.FullName);
                }
            }
            output.Position = 0;
            return output;
        }
    }
}
