namespace Zallavio.SearchEngine.Admin {
    using System.Web.UI;

    /// <summary>
    /// Registers a page's scripts (whole script elements) with its ClientScriptManager, once per key.
    /// </summary>
    public class ScriptRegisterWrapper {
        public static void RegisterStartupScript(Page page, string key, string script) {
            // The script passed in must carry its own script element, since addScriptTags is
            // false. The key is scoped to the page type, so a second registration with the same
            // key is ignored.
            page.ClientScript.RegisterStartupScript(page.GetType(), key, script, false);
        }

        public static void RegisterClientScriptBlock(Page page, string key, string script) {
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), key, script, false);
        }
    }
}
