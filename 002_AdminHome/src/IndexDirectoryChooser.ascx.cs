/*
 * Lets an admin type an index directory path, optionally pick one from a drop-down of saved paths,
 * and tell the hosting page through the ChangeIndexDirectory event. A path store is built from the
 * page on every load. The drop-down, its label and the Add button are made visible and filled only
 * when that store reports it can save paths. Picking an entry copies its value into the text box
 * in the browser, without a postback. The Add button saves whatever the text box holds and then
 * rebinds the list.
 */
namespace Zallavio.SearchEngine.Admin
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

	public class IndexDirectoryChooser : System.Web.UI.UserControl
	{
        public string IndexDirectoryPath
        {
            get { return indexDirectoryTB.Text; }
            set { indexDirectoryTB.Text = value; }
        }

        public event EventHandler ChangeIndexDirectory;

        /// <summary>
        /// Warning text shown beside the index directory field
        /// </summary>
        public string Warning
        {
            set
            {
                IndexDirWarningLabel.Text = value;
            }
        }


		protected System.Web.UI.WebControls.TextBox indexDirectoryTB;
		protected System.Web.UI.WebControls.Button changeIndDirBT;
		protected System.Web.UI.WebControls.Label IndexDirWarningLabel;

        private IndexDirectoryPathStore pathStore;
        protected System.Web.UI.WebControls.DropDownList SavedIndexDirectoryPaths;
        protected System.Web.UI.WebControls.Label WorkingWithLabel;
        protected System.Web.UI.WebControls.Button AddBT;
        protected System.Web.UI.WebControls.Label SavedPathsLabel;


		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Rebuilt on each request rather than kept between posts. Page_Load runs before the
            // button click handlers, so they can rely on it being set.
            pathStore = new IndexDirectoryPathStore(this.Page);

            if (!Page.IsPostBack)
            {
                ProcessPathStore();
            }

            // Added on every request, postbacks included. The script uses the text box's ClientID,
            // so it still finds the box when this control sits inside naming containers.
            SavedIndexDirectoryPaths.Attributes.Add("onchange", "document.getElementById('" + indexDirectoryTB.ClientID + "').value=this.options[selectedIndex].value;");
		}

        private void ProcessPathStore()
        {
            ArrayList _paths = new ArrayList(pathStore.GetPaths());
            // A blank first entry makes index 0 mean that no saved path is chosen.
            _paths.Insert(0, " ");

            if (pathStore.CanStore)
            {
                SavedIndexDirectoryPaths.Visible = true;
                SavedPathsLabel.Visible = true;
                AddBT.Visible = true;

                SavedIndexDirectoryPaths.DataSource = _paths;
                SavedIndexDirectoryPaths.DataBind();
            }
        }

        protected void changeIndDirBT_Click(object sender, System.EventArgs e)
        {
            if (ChangeIndexDirectory != null)
                ChangeIndexDirectory(this, EventArgs.Empty);

            // Resets the drop-down to the blank first entry after the event is raised, so no saved
            // path stays shown as chosen.
            if (SavedIndexDirectoryPaths.Visible)
                SavedIndexDirectoryPaths.SelectedIndex = 0;
        }
	

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

        protected void AddBT_Click(object sender, System.EventArgs e)
        {
            if (pathStore.CanStore)
            {
                pathStore.AddPath(IndexDirectoryPath);
                ProcessPathStore();
            }
        }
    }
}
