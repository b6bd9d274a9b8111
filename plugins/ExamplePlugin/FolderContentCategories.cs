using System;
using Zallavio.SearchEngine.Documents;

namespace Zallavio.SearchEngine.ExamplePlugin
{
    /// <summary>
    /// Puts each document into the content category named after the first folder of its URL
    /// (http://host/news/today.html is in "news"); a document at the top of its site gets none.
    /// </summary>
    public class FolderContentCategories : IDocumentEventHandler
    {
        public string[] GetContentCategories(Document document)
        {
            string[] segments = document.Uri.Segments;
            if (segments.Length < 3)
                return new string[0];
            return new string[] { Uri.UnescapeDataString(segments[1].TrimEnd('/')) };
        }
    }
}
