using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// A query box whose button sends the query to <see cref="ResultPageURL"/> (as ?query=),
    /// where a <see cref="SearchResult"/> shows the hits.
    /// </summary>
    public class SearchBox : CompositeControl
    {
        private readonly TextBox queryBox = new TextBox();
        private readonly Button searchButton = new Button();

        public SearchBox()
        {
            queryBox.ID = "query";
            queryBox.Columns = 40;
            searchButton.ID = "search";
            searchButton.Text = "Search";
            searchButton.Click += new EventHandler(SearchButton_Click);
        }

        /// <summary>The page that shows the results.</summary>
        public string ResultPageURL { get; set; }

        protected override void CreateChildControls()
        {
            Controls.Add(queryBox);
            Controls.Add(new LiteralControl(" "));
            Controls.Add(searchButton);
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            if (queryBox.Text.Trim().Length == 0)
                return;
            Page.Response.Redirect(ResultPageURL + "?" + SearchResult.QueryParameter + "=" + HttpUtility.UrlEncode(queryBox.Text.Trim()), true);
        }
    }
}
