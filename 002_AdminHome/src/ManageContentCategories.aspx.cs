/*
 * Lists, adds, renames and removes content categories. On the first request the names are read,
 * sorted, bound to the list box and kept in Session["contentNames"], and the data access object is
 * kept in session too. Each button handler takes both back out of session, opens the store,
 * changes it, updates the cached list and rebinds the list box from it. The category named by
 * ContentCategoryRecord.DefaultName can be neither renamed nor removed. A category that the
 * document index reports as still used is left in place, and a message names it.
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
	/// This page edits the content categories.
	/// </summary>
    public class ManageContentCategories : AdminWebPage
	{

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox TBNewCategory;
		protected System.Web.UI.WebControls.ListBox LBContentCategories;
		protected System.Web.UI.WebControls.Button BAddCategory;
		protected System.Web.UI.WebControls.Button BRemoveCategory;
		protected System.Web.UI.WebControls.Button BEditCategory;
		protected System.Web.UI.WebControls.Label LMessage;
        protected System.Web.UI.WebControls.HyperLink HyperLink1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.PlaceHolder HelpPH;
        protected CategoryAutoSet CategoryAutoSet1;
		

		/// <summary>
		/// Filled only on the first request. The handlers replace it with the list held in session,
		/// so its own contents matter only until that list is stored.
		/// </summary>
		private ArrayList contentNames = new ArrayList();
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            Setup();//so we know we have a configuration available

            Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp _help1 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
            _help1.HelpText = "The name of a content category.  Documents can be assigned to multiple content categories, and users can search within content categories.";
            this.HelpPH.Controls.Add(_help1);

            this.CategoryAutoSet1.Configuration = this.Configuration; // -> this sets the datasource for the control, before the datasource is refreshed in !IsPostBack block below.
            this.CategoryAutoSet1.Type = Zallavio.SearchEngine.Admin.CategoryAutoSet.CategoryType.Content;
            // The auto-set button is enabled only when the configuration names an event handler
            // assembly path; both null and empty disable it.
            if (this.Configuration.EventHandlerAssemblyPath != null && this.Configuration.EventHandlerAssemblyPath.Length > 0)
                this.CategoryAutoSet1.ButtonEnabled = true;
            else
                this.CategoryAutoSet1.ButtonEnabled = false;


            if (!Page.IsPostBack)
			{
				// The handlers read this back and cast it to XmlDataAccess, so the object stored
				// here has to be of that type.
				Session["dataAccess"] = this.DataAccess;
                this.DataAccess.Open();
				
				ArrayList _loadedContentCategories = dataAccess.GetContentCategories();
				// Records are ordered by Name with string CompareTo. Later additions sort the
				// plain name strings with the default comparer instead.
				_loadedContentCategories.Sort(new ContentSorter());
				
				foreach (ContentCategoryRecord _record in _loadedContentCategories)
				{
					contentNames.Add(_record.Name);
				}
				
				Session["contentNames"] = contentNames;
				
				// Data bind
				LBContentCategories.DataSource = contentNames;
				LBContentCategories.DataBind();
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


		protected void BAddCategory_Click(object sender, System.EventArgs e)
		{
			bool _recordExists = false;
			LMessage.Text = "";
			dataAccess = (XmlDataAccess) Session["dataAccess"];

			// An empty box makes the click do nothing beyond clearing the message.
			if (TBNewCategory.Text != "" )
			{
				contentNames = (ArrayList) Session["contentNames"];
				
				// The duplicate test is an exact, case-sensitive match against the cached names,
				// not a query of the store, so "News" and "news" count as different.
				foreach (string _name in contentNames)
					if (_name == TBNewCategory.Text)
						_recordExists = true;

                dataAccess.Open();
				// Only add if we haven't checked for it already.
				if ( ! _recordExists )
				{
                    dataAccess.AddContent( ContentCategoryRecord.CreateContentCategoryRecord(TBNewCategory.Text));

					contentNames.Add(TBNewCategory.Text);
                    // Keeps the list alphabetical, so the new name shows in order rather than at
                    // the end.
                    contentNames.Sort();
					Session["contentNames"] = contentNames;
					// Data bind
					LBContentCategories.DataSource = contentNames;
					LBContentCategories.DataBind();
				}
                else
                {
                    LMessage.Text = "The new category duplicates one already saved in the database, and has not been added.";
                }
                dataAccess.Close();
                TBNewCategory.Text = "";
			}


		}

		protected void BRemoveCategory_Click(object sender, System.EventArgs e)
		{
            // Created before the try so that the finally block can close it whether or not removal
            // throws.
            DocumentIndex _doci = new Zallavio.SearchEngine.Index.DocumentIndex(this.Configuration);
            try
            {
                LMessage.Text = "";
                ArrayList _toBeRemoved = new ArrayList();
                StringBuilder _categoriesInUse = new StringBuilder();

                dataAccess = (XmlDataAccess)Session["dataAccess"];
                contentNames = (ArrayList)Session["contentNames"];

                if (LBContentCategories.SelectedItem != null)
                {
                    dataAccess.Open();
                    // In a multi-select list box SelectedIndex is the lowest selected index, so
                    // the loop below only scans forward from it to pick up the other selected
                    // items.
                    int _index = LBContentCategories.SelectedIndex;

                    //gather all the categories to be removed
                    ListItem _item = LBContentCategories.SelectedItem;
                    bool _containsDefault = false;
                    if (_item.Value != ContentCategoryRecord.DefaultName)
                    {
                        _toBeRemoved.Add(_item);
                    }
                    else
                        _containsDefault = true;
                    // Example: with five items and items 1 and 3 selected, _index starts at 1. The
                    // loop then visits 2, 3 and 4 and adds item 3.
                    while (_index < LBContentCategories.Items.Count - 1)
                    {
                        _index++;
                        _item = LBContentCategories.Items[_index];
                        if (_item.Selected)
                        {
                            if (_item.Value != ContentCategoryRecord.DefaultName)
                            {
                                _toBeRemoved.Add(_item);
                            }
                            else
                                _containsDefault = true;
                        }

                    }

                    // This message is set first; the in-use message further down is appended to it
                    // with +=.
                    if (_containsDefault)
                    {
                        LMessage.Text = "The 'Default' category can't be removed. ";
                    }

                    //remove those gathered that are not used for anything.
                    int _ind;
                    foreach (ListItem _it in _toBeRemoved)
                    {
                        // Only categories that no indexed document uses are removed. The others
                        // are gathered for the message below.
                        if (!_doci.IsContentUsed(_it.Value))
                        {
                            _doci.RemoveContent(_it.Value, false);

                            // Find and remove the content name from the content name collection
                            _ind = -1;
                            // The scan keeps the last matching position in the cached list, and
                            // the entry at that position is dropped.
                            for (int i = 0; i < contentNames.Count; i++)
                            {
                                if ((string)contentNames[i] == _it.Value)
                                {
                                    _ind = i;
                                }
                            }
                            contentNames.RemoveAt(_ind);
                        }
                        else
                        {
                            _categoriesInUse.Append(_it.Value);
                            _categoriesInUse.Append(",");
                        }
                    }
                    // The trailing comma is cut off, so "News,Sport," becomes "News,Sport".
                    if (_categoriesInUse.Length > 0)
                        LMessage.Text += "The content categories: " + _categoriesInUse.ToString().Substring(0, _categoriesInUse.Length - 1) + " can only be removed after removing the documents assigned to them (from the Manage Indexed Documents page).";


                    dataAccess.Close();
                }
                else
                {
                    LMessage.Text = "First select a category please.";
                }

		
                // Runs whether or not anything was selected, so the list box is always rebound
                // from the cached names.
                Session["contentNames"] = contentNames;
                LBContentCategories.DataSource = contentNames;
                LBContentCategories.DataBind();
                TBNewCategory.Text = "";
            }
            finally
            {
                // Closes both the store and the document index even if removal throws.
                dataAccess.Close();
                _doci.Close();
            }
		}

		protected void BEditCategory_Click(object sender, System.EventArgs e)
		{
			LMessage.Text = "";
			if (LBContentCategories.SelectedItem != null)
			{
				string _selectedName = LBContentCategories.SelectedItem.Value;
				dataAccess = (XmlDataAccess) Session["dataAccess"];
				contentNames = (ArrayList) Session["contentNames"];

				// The empty-name check comes before the Default check, so an empty name with
				// Default selected gets the empty-name message.
				if (TBNewCategory.Text == "")
				{
					LMessage.Text = "The edited category name is empty, therefore it wasn't saved";
				}
				else if (_selectedName !=ContentCategoryRecord.DefaultName )
				{
                    dataAccess.Open();
					// The record is looked up by its current name, renamed in place and then
					// written back.
					ContentCategoryRecord _record = dataAccess.GetContentCategoryRecord(_selectedName);
					_record.Name = TBNewCategory.Text;
					
					// A false result is reported to the user as a clash with a name already saved.
					bool _edited = dataAccess.UpdateContentCategory(_record);
					dataAccess.Close();
	
					if (_edited)
					{
						// Find and replace the content name from the content name collection
						int _ind = -1;
						for (int i=0; i<contentNames.Count; i++)
						{
							if (contentNames[i].ToString()==_selectedName )
							{
								_ind = i;
							}
						}
						// If the old name is not found in the cache, nothing is replaced, but the
						// list is still sorted and stored.
						if ( _ind > -1 )
						{
							contentNames.RemoveAt(_ind);
							contentNames.Add(TBNewCategory.Text);
						}
					
						contentNames.Sort();
						//Rebind
						Session["contentNames"] = contentNames;
					}
					else
					{
						LMessage.Text = "The edited category name is already in the database, therefore it wasn't saved";
					}
					dataAccess.Close();
				}
				else
				{
					LMessage.Text = "The 'Default' category can't be edited";
				}
					
				// Rebinding happens on every path where an item was selected, including the
				// empty-name and Default cases.
				LBContentCategories.DataSource = contentNames;
                LBContentCategories.DataBind();
				TBNewCategory.Text = "";
			}
			else
			{
				LMessage.Text = "Select a content category you wish to edit first please.";
			}

		}
			private void BGoBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("default.aspx");
		}
		
		private class ContentSorter : System.Collections.IComparer
		{
			public int Compare(object a, object b)
			{
				// Orders records by Name with string CompareTo. It casts both arguments, so it
				// works only on lists of ContentCategoryRecord.
				return ((ContentCategoryRecord) a).Name.CompareTo(((ContentCategoryRecord) b).Name);
			}
		}

	}
}
