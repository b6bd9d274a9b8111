using System.Web;
using System.Web.UI;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// A "?" link that opens the help text in a small window (help.aspx?text=).
    /// </summary>
    public class HelpPopUp : Control
    {
        public string HelpText { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(HelpText))
                return;
            // help.aspx decodes the text once more than the request does, and turns &apos; back into '
            string text = HttpUtility.UrlEncode(HttpUtility.UrlEncode(HelpText.Replace("'", "&apos;")));
            writer.Write("<a href=\"help.aspx?text=" + text + "\" class=\"help\" onclick=\"window.open(this.href,'help','width=360,height=260,scrollbars=yes,resizable=yes');return false;\">?</a>");
        }
    }
}
