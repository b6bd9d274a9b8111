namespace Zallavio.SearchEngine.Admin {
    using System;
    using Zallavio.SearchEngine.DataAccess;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// The home page sends an index of an older format here, to be converted to the current one.
    /// </summary>
    public class UpgradeIndex : AdminWebPage {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label MessageLabel;
        protected System.Web.UI.WebControls.Button UpgradeButton;

        protected void Page_Load(object sender, System.EventArgs e) {
            Setup();
            if(!IsPostBack) {
                // Only the older v2010 format is offered an upgrade. Any other unreadable format
                // hides the button.
                if(IndexConvertor.Isv2010IndexFormat(IndexDirectory.AbsoluteFilePath)) {
                    // The path is HTML-encoded because a Label writes its text as markup.
                    MessageLabel.Text = "The index in " + HttpUtility.HtmlEncode(IndexDirectory.FlexiPath) + " is of an older format. Upgrade it to the current format to work with it here.";
                }
                else {
                    MessageLabel.Text = "The index in " + HttpUtility.HtmlEncode(IndexDirectory.FlexiPath) + " is of a format that this version can neither read nor upgrade. Choose another index directory on the home page.";
                    UpgradeButton.Visible = false;
                }
            }
        }

        protected void UpgradeButton_Click(object sender, System.EventArgs e) {
            IndexConvertor.Convertv2010(IndexDirectory.AbsoluteFilePath);
            // Passing true ends the response here, so nothing after the redirect runs.
            Response.Redirect("default.aspx", true);
        }
    }
}
