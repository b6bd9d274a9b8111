/*
 * Lists, adds, edits and removes location categories, each with a name and a root. Each list entry
 * is the text "name -> root", except the default unassigned-documents location, which is listed by
 * name alone. The list is built on the first request and kept in Session["locationNameRoot"]; each
 * handler takes it back from session, changes it along with the store and rebinds the list box.
 * Because entries are plain strings, names are recovered by cutting at " ->", and removals delete
 * entries by their list box position. The default location can't be edited or removed, and a
 * location still used by indexed documents is kept, with a message.
 */
namespace Zallavio.SearchEngine.Admin
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Web.UI.WebControls;

	using Zallavio.SearchEngine.DataAccess;
	using Zallavio.SearchEngine.Index;
	/// <summary>
	/// This page edits the location categories.
	/// </summary>
    public class ManageLocationCategories : AdminWebPage
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox TBLocationName;
        protected System.Web.UI.WebControls.TextBox TBLocationRoot;
        protected System.Web.UI.WebControls.Button BAddLocation;
        protected System.Web.UI.WebControls.Button BRemoveLocation;
        protected System.Web.UI.WebControls.ListBox LBUri;
        protected System.Web.UI.WebControls.Label LLocation;
        protected System.Web.UI.WebControls.Label LRoot;
        protected System.Web.UI.WebControls.Button BEditLocation;
        protected System.Web.UI.WebControls.Label LMessage;
        protected System.Web.UI.WebControls.HyperLink HyperLink1;
        protected System.Web.UI.WebControls.PlaceHolder Help1PH;
        protected System.Web.UI.WebControls.PlaceHolder Help2PH;
        protected CategoryAutoSet CategoryAutoSet1;

        /// <summary>
        /// Filled only on the first request; the handlers swap in the session copy.
        /// </summary>
        private ArrayList locationNameRoot = new ArrayList();

        

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Setup();//so we know we have a configuration available

            Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp _help1 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
            _help1.HelpText = "The name of a location category.  Documents can be assigned to one location.";
            this.Help1PH.Controls.Add(_help1);

            Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp _help2 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
            _help2.HelpText = "When a document is added to the index it is automatically assigned to a location category with the longest matching root.  Eg. if location1 has a root 'http://host/d1/d2' and location2 has a root 'http://host/d1' and a document is added with URL 'http://host/d1/d2/index.html' then it will be assigned to location1. If a document with URL 'http://host/d1/1.html' is added, it will be assigned to location2. ";
            this.Help2PH.Controls.Add(_help2);

            this.CategoryAutoSet1.Configuration = this.Configuration; // -> this sets the datasource for the control, before the datasource is refreshed in !IsPostBack block below.
            this.CategoryAutoSet1.Type = Zallavio.SearchEngine.Admin.CategoryAutoSet.CategoryType.Location;

            if (!Page.IsPostBack)
            {
                // The handlers read this back and cast it to XmlDataAccess.
                Session["dataAccess"] = this.DataAccess;

                this.DataAccess.Open();

                //gets any locations, then puts them into collections
                ArrayList _loadedLocations = this.DataAccess.GetLocationCategories();

                _loadedLocations.Sort(new LocationSorter());

                foreach (LocationCategoryRecord _record in _loadedLocations)
                {
                    // The default location is listed by its bare name, so its list item Value
                    // equals DefaultLocationName. The edit and remove handlers compare against
                    // that value directly.
                    if (_record.Name != Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments.DefaultLocationName)
                        locationNameRoot.Add(_record.Name + " -> " + _record.Root);
                    else
                        locationNameRoot.Add(_record.Name);
                }

                Session["locationNameRoot"] = locationNameRoot;
                LBUri.DataSource = locationNameRoot;
                LBUri.DataBind();
                this.DataAccess.Close();
            }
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


		protected void BAddLocation_Click(object sender, System.EventArgs e)
		{
			dataAccess =  (XmlDataAccess) Session["dataAccess"];
			locationNameRoot = (ArrayList) Session["locationNameRoot"];

			LMessage.Text = "";

			if (TBLocationName.Text != "" )
			{

				this.DataAccess.Open();
				// The duplicate test reads the current records from the store and compares names
				// exactly and case-sensitively. Roots are not compared, so two locations may share
				// a root.
				ArrayList _loadedLocations = dataAccess.GetLocationCategories();
				bool _locationExists = false;
				// Check for existence.
				foreach ( LocationCategoryRecord _location in _loadedLocations )
					if (_location.Name == TBLocationName.Text)
						_locationExists = true;

				if ((! _locationExists))
				{
                    // Only the name is required; an empty root is accepted and stored as it is.
                    LocationCategoryRecord _record = LocationCategoryRecord.CreateLocationCategoryRecord(TBLocationName.Text, TBLocationRoot.Text);

					dataAccess.AddLocation( _record );
					// Built in the same "name -> root" form that Page_Load uses, so
					// GetCategoryNameFromValue can split it back.
					locationNameRoot.Add(TBLocationName.Text + " -> " + TBLocationRoot.Text );
					locationNameRoot.Sort();
					LBUri.DataSource = locationNameRoot;
					LBUri.DataBind();
				}
                else
                {
                    LMessage.Text = "The new location already exists in the database, and has not been added.";
                }

				dataAccess.Close();
				TBLocationName.Text = "";
				TBLocationRoot.Text = "";

                this.DataAccess.Close();
			}

		}



		protected void BRemoveLocation_Click(object sender, System.EventArgs e)
		{
			LMessage.Text = "";

			dataAccess = (XmlDataAccess) Session["dataAccess"];
			locationNameRoot = (ArrayList) Session["locationNameRoot"];

            this.DataAccess.Open();


            if (LBUri.SelectedItem != null)
            {
                // In a multi-select list box SelectedIndex is the lowest selected index, so only
                // later items need scanning.
                int _index = LBUri.SelectedIndex;

                //gather all the locations to be removed
                Hashtable _locationsToRemove = new Hashtable();
                // Maps each location name to its list box position, which RemoveSelectedLocations
                // uses to delete the cached entry.
                bool _containsDefault = false;
                string _locationName = GetCategoryNameFromValue(LBUri.SelectedItem.Value);
                if (_locationName != Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments.DefaultLocationName)
                    _locationsToRemove.Add(_locationName, _index);
                else
                    _containsDefault = true;

                // The post-increment compares the old index and then moves on. With five items and
                // index 1, the body sees 2, 3 and 4, and the loop stops once the old value reaches
                // 4.
                while (_index++ < (LBUri.Items.Count - 1))
                {
                    ListItem _item = LBUri.Items[_index];
                    _locationName = GetCategoryNameFromValue(_item.Value);
                    if (_item.Selected)
                    {
                        if (_locationName != Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments.DefaultLocationName)
                            _locationsToRemove.Add(_locationName, _index);
                        else
                            _containsDefault = true;
                    }

                }
                RemoveSelectedLocations(_locationsToRemove);

                if (_containsDefault)
                {
                    // Appended after RemoveSelectedLocations has run, so it follows any in-use
                    // message.
                    LMessage.Text += "The 'Default' location can't be removed";
                }
            }
            else
            {
                LMessage.Text = "Please, select a location first.";
            }

            // Runs even when nothing was selected, so the list box is always rebound.
            Session["locationNameRoot"] = locationNameRoot;
            dataAccess.Close();
            LBUri.DataSource = locationNameRoot;
            LBUri.DataBind();
            TBLocationName.Text = "";
            TBLocationRoot.Text = "";
		}
        /// <summary>
        /// Removes from the store each location that no indexed document uses, then drops the
        /// matching cached entries, and appends a message naming those still in use. The positions
        /// come from the list box, which was bound from locationNameRoot, so they index that list.
        /// </summary>
        private void RemoveSelectedLocations(Hashtable locAndIndexesToBeRemoved)
        {
            StringBuilder _locationsInUse = new StringBuilder();
            ArrayList _removed = new ArrayList();
            DocumentIndex _doci = new Zallavio.SearchEngine.Index.DocumentIndex(this.Configuration);
            try
            {
                this.DataAccess.Open();
                // Hashtable key order is not defined, which is why the collected positions are
                // sorted before they are used.
                foreach (string _locName in locAndIndexesToBeRemoved.Keys)
                {
                    if (!_doci.IsLocationUsed(_locName))
                    {
                        _doci.RemoveLocation(_locName, false);
                        _removed.Add(locAndIndexesToBeRemoved[_locName]);
                    }
                    else
                    {
                        _locationsInUse.Append(_locName);
                        _locationsInUse.Append(",");
                    }
                }
                _removed.Sort();
                // Removing from the highest position down keeps the lower positions valid. For
                // positions 1 and 3 in a list of five, 3 goes first; removing 1 first would move
                // the old entry 3 to position 2.
                for (int i = (_removed.Count - 1); i >= 0; i--)
                    locationNameRoot.RemoveAt(Convert.ToInt32(_removed[i]));
                if (_locationsInUse.Length > 0)
                    LMessage.Text += "The location category(s): '" + _locationsInUse.ToString().Substring(0, _locationsInUse.Length - 1) + "' can only be removed after documents assigned to them are reassigned.";
            }
            finally
            {
                // Closes the store and the document index even if a removal throws.
                this.DataAccess.Close();
                _doci.Close();
            }
        }

        private string GetCategoryNameFromValue(string itemValue)
        {
            if (itemValue.IndexOf(" ->") > -1)
                return itemValue.Substring(0, itemValue.IndexOf(" ->"));
            return itemValue;
        }
				

		private void BGoBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("default.aspx");
		}

		protected void BEditLocation_Click(object sender, System.EventArgs e)
		{
			LMessage.Text = "";
			string _selectedValue = "";
			if (LBUri.SelectedItem != null )
			{
				if (TBLocationName.Text == "")
				{
					LMessage.Text = "The edited location name is empty, therefore it wasn't saved";
				}
				else if (LBUri.SelectedItem.Value != Zallavio.SearchEngine.DataAccess.IndexableSourceRecords.UnassignedDocuments.DefaultLocationName)
				{
					_selectedValue = LBUri.SelectedItem.Value;
			
					dataAccess = (XmlDataAccess) Session["dataAccess"];
					locationNameRoot = (ArrayList) Session["locationNameRoot"];

                    this.DataAccess.Open();
					// The record is fetched by its old name, and both name and root are
					// overwritten from the text boxes, so an empty root box clears the root.
					LocationCategoryRecord _record = this.DataAccess.GetLocationCategoryRecord(GetCategoryNameFromValue(_selectedValue));
					_record.Name = TBLocationName.Text;
					_record.Root = TBLocationRoot.Text;
										
					bool _edited = this.DataAccess.UpdateLocationCategory(_record);
					// A false update is reported as a name already in the database.
					if (_edited)
					{
						// Find and replace the content name from the content name collection
						int _ind = -1;

						for (int i=0; i<locationNameRoot.Count; i++)
						{
							// Matches the whole "name -> root" text of the selected entry. The
							// replacement is rebuilt in that form and the list is sorted again.
							if (locationNameRoot[i].ToString() == _selectedValue)
							{
								_ind = i;
							}
						}
						if (_ind > -1)
						{
							locationNameRoot.RemoveAt(_ind);
							locationNameRoot.Add(TBLocationName.Text + " -> " + TBLocationRoot.Text);
						}
						locationNameRoot.Sort();
							
						//Rebind
						Session["locationNameRoot"] = locationNameRoot;
						LBUri.DataSource = locationNameRoot;
						LBUri.DataBind();
					}
					else
					{
						LMessage.Text = "The edited location name is already in the database, therefore it wasn't saved";
					}

                    this.DataAccess.Close();
				}
				else
				{
					LMessage.Text = "The 'Default' location can't be edited";
				}
				TBLocationName.Text = "";
				TBLocationRoot.Text = "";
				// Clears the selection after the edit, whatever its outcome.
				LBUri.SelectedIndex = -1;
			}
			else
			{
				LMessage.Text = "Select a location category you wish to edit first please.";
			}

		}
	}
}
