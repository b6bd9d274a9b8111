/*
 * Keeps a list of index directory paths in a text file at the web application root, one path per
 * line. GetPaths reads the file and skips lines that look like script or closing tags. AddPath
 * appends a path unless the file already holds it, ignoring case. CanStore reports whether the
 * most recent read or write reached the file.
 */
namespace Zallavio.SearchEngine.Admin {
    using System;
   using System.IO;
    using System.Collections;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Index;
    using Zallavio.SearchEngine.Utils;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Zallavio.SearchEngine.Index.IndexableSources;

    public class IndexDirectoryPathStore{
        Page page;
        /// <summary>
        /// Mapped through the page given to the constructor, so that page must be able to resolve
        /// the path.
        /// </summary>
        string fileName = "~/IndexDirectoryPathStore.txt"; 

        /// <summary>
        /// Will be set to true if the store is opened succesfully, otherwise false.
        /// </summary>
        bool canStore = true;

        public IndexDirectoryPathStore(Page page)        {
                this.page = page;
        }

		  public bool CanStore{
			  get{
				  return canStore;
			  }
		  }

		  /// <summary>
		  /// On any read error, CanStore becomes false and only the lines read before the error are
		  /// returned, which may be none.
		  /// </summary>
		  public string[] GetPaths()
        {
               ArrayList paths = new ArrayList();
                try{
                    using (StreamReader sr = new StreamReader(page.MapPath(fileName)))                        {
                        string line;
                        while ((line = sr.ReadLine()) != null)                            {
                                // Lines containing <script or </ are skipped.
                                if (line.IndexOf("<script") == -1 && line.IndexOf("</") == -1)
                                {
                                    paths.Add(line);
                                }
                        }
                    }
                }catch (Exception){
                    canStore = false;
                }
                return (string[])paths.ToArray(typeof(string));
        }

        public void AddPath(string path){
            try{
                // A failed read here sets CanStore to false, but a successful append below sets it
                // back to true.
                string[] alreadyInFile = this.GetPaths();
                foreach (string existingPath in alreadyInFile){
                    if (existingPath.ToLower() == path.ToLower())
                    {
                        return;
                    }
                }

               // Opened in append mode, so existing paths are kept and the file is created if
               // absent.
               using (System.IO.StreamWriter sw = new System.IO.StreamWriter(page.MapPath(fileName),true))
                {
                    sw.WriteLine(path);
                }
                canStore = true;

            }catch (Exception){
                canStore = false;
            }
        }
    }
}
