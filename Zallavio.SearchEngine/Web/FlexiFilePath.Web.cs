using System.IO;
using System.Web.UI;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// The web half of <see cref="FlexiFilePath"/>: "~" paths are resolved against the site of a page.
    /// </summary>
    public partial class FlexiFilePath
    {
        private string _siteRoot;

        public FlexiFilePath(string flexiPath, Page page)
        {
            _flexiPath = flexiPath;
            _type = PathMode.Web;
            UpdateResolver(page);
        }

        /// <summary>
        /// Takes the site folder from the given page, so that "~" paths resolve without a later MapPath.
        /// </summary>
        public void UpdateResolver(Page page)
        {
            _siteRoot = page.Server.MapPath("~/");
        }

        private string GetSitePath(string path)
        {
            return Path.Combine(_siteRoot, path.Substring(1).TrimStart('/', '\\'));
        }
    }
}
