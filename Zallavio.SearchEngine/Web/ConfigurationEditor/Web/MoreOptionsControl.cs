using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Web
{
    /// <summary>
    /// A button that opens the "more options" page (<see cref="TargetPage"/>?ID=) in a pop-up window.
    /// The options (a source's extension data) are kept in the session under the control's ID,
    /// where the pop-up page reads and writes them with the static <see cref="GetData"/> and <see cref="SetData(string, Hashtable, Page)"/>.
    /// </summary>
    public class MoreOptionsControl : Control
    {
        private const string SessionPrefix = "MoreOptions_";

        public bool Enabled { get; set; }

        public string Text { get; set; }

        public string TargetPage { get; set; }

        /// <summary>
        /// The key under which this control's options are kept (the pop-up's ID query parameter).
        /// </summary>
        public string DataID
        {
            get { return Page.GetType().Name + "_" + ClientID; }
        }

        /// <summary>
        /// The options now kept for this control.
        /// </summary>
        public Hashtable Data
        {
            get { return GetData(DataID, Page); }
        }

        /// <summary>
        /// Keeps the given options for this control; null keeps the ones it has.
        /// </summary>
        public void SetData(Hashtable data)
        {
            if (data != null)
                SetData(DataID, data, Page);
        }

        public static Hashtable GetData(string id, Page page)
        {
            return page.Session[SessionPrefix + id] as Hashtable;
        }

        public static void SetData(string id, Hashtable data, Page page)
        {
            page.Session[SessionPrefix + id] = data;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string url = TargetPage + "?ID=" + HttpUtility.UrlEncode(DataID);
            writer.Write("<input type=\"button\" id=\"" + ClientID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Text) + "\"");
            if (!Enabled)
                writer.Write(" disabled=\"disabled\"");
            writer.Write(" data-id=\"" + HttpUtility.HtmlAttributeEncode(DataID) + "\"");
            writer.Write(" onclick=\"window.open('" + HttpUtility.JavaScriptStringEncode(url) + "','moreOptions','width=500,height=400,scrollbars=yes,resizable=yes');\" />");
        }
    }
}
