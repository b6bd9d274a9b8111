/*
 * Lets an administrator list, add, rename and remove security groups, each a name plus a root URL.
 * The list shown in LBUri is built from DataAccess only on the first load. It is kept in Session
 * together with the data-access object, and each button handler takes both back from Session,
 * changes the store, then changes and rebinds that same list so list entries and list items stay
 * in step. Removal goes through DocumentIndex, which refuses groups still used by documents, while
 * adding and editing go through the data-access layer. The group named by
 * SecurityGroupRecord.EveryoneGroupName is shown without a root and is kept from editing and
 * removal.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Web;
using Zallavio.SearchEngine.Index;
using System.Text;

namespace Zallavio.SearchEngine.Admin
{
	public class ManageSecurityGroups : AdminWebPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.PlaceHolder Help1PH;
		protected System.Web.UI.WebControls.Label LSecurity;
		protected System.Web.UI.WebControls.TextBox TBSecurityName;
		protected System.Web.UI.WebControls.PlaceHolder Help2PH;
		protected System.Web.UI.WebControls.Label LRoot;
		protected System.Web.UI.WebControls.TextBox TBSecurityRoot;
		protected System.Web.UI.WebControls.Button BAddSecurity;
		protected System.Web.UI.WebControls.Button BEditSecurity;
		protected System.Web.UI.WebControls.Button BRemoveSecurity;
		protected System.Web.UI.WebControls.Label LMessage;
		protected System.Web.UI.WebControls.ListBox LBUri;
		protected CategoryAutoSet CategoryAutoSet1;

        /// <summary>
        /// Display strings bound to LBUri, each in the form "name -&gt; root" except the Everyone
        /// group, which is its bare name. Because this list is the bind source, entry i is list
        /// item i, and RemoveSelectedSecurityGroups relies on that when it removes entries by
        /// position.
        /// </summary>
        private ArrayList securityGroupNameRoot = new ArrayList();
		
		/// <summary>
		/// Help pop-ups and the CategoryAutoSet settings are rebuilt on every request, but the
		/// group list is read from the store only on the first request; postbacks work from the
		/// copy in Session.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
            Setup();
			HelpPopUp help1 = new HelpPopUp();
			help1.HelpText = "The name of a security group.  Documents can be assigned to multiple security groups.";
			Help1PH.Controls.Add(help1);

			HelpPopUp help2 = new HelpPopUp();
			help2.HelpText = "When a document is added to the index it is automatically assigned to a " +
				"security group with the longest matching root.  Eg. if group1 has a root 'http://host/d1/d2' and group2 has a root 'http://host/d1' " +
				"and a document is added with URL 'http://host/d1/d2/index.html' then it will be assigned to group1. " + 
				"If a document with URL 'http://host/d1/1.html' is added, it will be assigned to group2. ";
			Help2PH.Controls.Add(help2);
			
            CategoryAutoSet1.Configuration = Configuration;
            CategoryAutoSet1.Type = CategoryAutoSet.CategoryType.Security;
            
			if(!IsPostBack)
			{
				Session["dataAccess"]=DataAccess;
				DataAccess.Open();
				SecurityGroupRecordList securityGroups = DataAccess.GetSecurityGroups();
				// This sort uses the record list's own ordering, while adds and edits later sort
				// the display strings themselves.
				securityGroups.Sort();
                
				foreach(SecurityGroupRecord s in securityGroups)
				{
                    // Everyone gets no " -> root" part, so GetCategoryNameFromValue returns its
                    // entry unchanged and the edit and remove handlers can recognise it by name.
                    if (s.Name != SecurityGroupRecord.EveryoneGroupName)
                        securityGroupNameRoot.Add (s.Name+" -> "+s.Root);
                    else
                        securityGroupNameRoot.Add(s.Name);						
				}
				Session["securityGroupNameRoot"]=securityGroupNameRoot;
				LBUri.DataSource = securityGroupNameRoot;
				LBUri.DataBind();
				DataAccess.Close();
			}
		}


		private void BGoBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("default.aspx");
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		/// <summary>
		/// Adds a group only when the name box is not empty and no stored group has exactly that
		/// name, compared case-sensitively; an empty name does nothing and shows no message.
		/// </summary>
		protected void BAddSecurity_Click(object sender, System.EventArgs e)
		{
			dataAccess=(XmlDataAccess)Session["dataAccess"];
			securityGroupNameRoot=(ArrayList)Session["securityGroupNameRoot"];
			LMessage.Text=""; 
            if (TBSecurityName.Text != "")
            {
                
                DataAccess.Open();
				
                SecurityGroupRecordList securityGroups = dataAccess.GetSecurityGroups();
                bool exists=false;
                foreach(SecurityGroupRecord r in securityGroups)
                    if(r.Name == TBSecurityName.Text)
                        exists=true;
                
                if(!exists)
                {
                    SecurityGroupRecord rec = 
                        SecurityGroupRecord.CreateSecurityGroupRecord(
                        TBSecurityName.Text,
                        TBSecurityRoot.Text);
                	dataAccess.AddSecurityGroup(rec);
                    // The new entry always takes the "name -> root" form, even when the root box
                    // is empty, and the strings are re-sorted before rebinding.
                    securityGroupNameRoot.Add(TBSecurityName.Text+" -> "+TBSecurityRoot.Text);
                    securityGroupNameRoot.Sort();
                    LBUri.DataSource = securityGroupNameRoot;
                    LBUri.DataBind();
                }
                else
                    LMessage.Text="The new security group already exists in the database, and has not been added.";
    
                dataAccess.Close();
                // The input boxes are cleared whether or not the group was added.
                TBSecurityName.Text="";
                TBSecurityRoot.Text="";
                DataAccess.Close();
                
            }
		}

		/// <summary>
		/// Takes group names mapped to their LBUri positions. Each group still used by indexed
		/// documents is skipped and named in LMessage, and every other group is removed from the
		/// index with its position queued. Positions are sorted and removed from the highest down
		/// so earlier removals don't shift later ones: with positions 1 and 3, removing 3 first
		/// leaves 1 pointing at the same entry, while removing 1 first would move the old entry 3
		/// to 2.
		/// </summary>
		private void RemoveSelectedSecurityGroups(Hashtable groupsAndIndexesToBeRemoved)   
		{
            StringBuilder inUseButNotEmptySecGroups = new StringBuilder();
            ArrayList indexesToRemove = new ArrayList();
            
			DocumentIndex di = new DocumentIndex(this.Configuration);
            try
            {                
                DataAccess.Open();
                foreach(string securityGroup in groupsAndIndexesToBeRemoved.Keys)
                {
                    if(!di.IsSecurityGroupUsed(securityGroup))
                    {
                        di.RemoveSecurityGroup(securityGroup, false);
                        indexesToRemove.Add(groupsAndIndexesToBeRemoved[securityGroup]);
                    }
                    else
                    {
                        inUseButNotEmptySecGroups.Append(securityGroup);
                        // Names are joined with a trailing comma that the Substring below drops,
                        // so "g1,g2," is shown as 'g1,g2'.
                        inUseButNotEmptySecGroups.Append(",");
                    }
                }
                indexesToRemove.Sort();              
                for(int i = indexesToRemove.Count - 1 ; i >= 0; i--) 
                {
                    securityGroupNameRoot.RemoveAt( Convert.ToInt32( indexesToRemove[i] ) );
                }
                if (inUseButNotEmptySecGroups.Length > 0) 
                    LMessage.Text += "The security group(s): '" + inUseButNotEmptySecGroups.ToString().Substring(0, inUseButNotEmptySecGroups.Length - 1) + "' can only be removed after documents assigned to them are reassigned.";
            }
			finally
            {
                // Both the data access and the index are closed even when a removal throws.
                DataAccess.Close();
			    di.Close();
            }
        }
        
		/// <summary>
		/// Collects every selected item: SelectedIndex gives the first selected position, and the
		/// do-while walks the rest up to the last item. With 5 items and the first selection at 2,
		/// it checks 3 and 4 and stops once i reaches 4; with the first selection at 4, i becomes
		/// 5, nothing is checked and the loop ends.
		/// </summary>
		protected void BRemoveSecurity_Click(object sender, System.EventArgs e)
		{
            Hashtable groupsAndIndexesToBeRemoved = new Hashtable();
            bool defaultToBeRemoved = false;
            
			LMessage.Text="";
			
			dataAccess=(XmlDataAccess)Session["dataAccess"];
			securityGroupNameRoot=(ArrayList)Session["securityGroupNameRoot"];
            
            DataAccess.Open();             
            if(LBUri.SelectedItem != null)
            {
                int i = LBUri.SelectedIndex;
                string groupName = GetCategoryNameFromValue(LBUri.SelectedItem.Value);
                // Everyone is never sent for removal; it only sets the flag that adds the message
                // below.
                if (groupName != SecurityGroupRecord.EveryoneGroupName)
                    groupsAndIndexesToBeRemoved.Add(groupName, i);
                else
                    defaultToBeRemoved = true;

                do
                {
                    i++;
                    if (i < LBUri.Items.Count)
                    {
                        ListItem item = LBUri.Items[i];
                        groupName = GetCategoryNameFromValue(item.Value);
                        if (item.Selected)
                        {
                            if (groupName != SecurityGroupRecord.EveryoneGroupName)
                                groupsAndIndexesToBeRemoved.Add(groupName, i);
                            else
                                defaultToBeRemoved = true;
                        }
                    }
                } while (i < LBUri.Items.Count - 1);

                RemoveSelectedSecurityGroups(groupsAndIndexesToBeRemoved);
                if (defaultToBeRemoved)
                    LMessage.Text += "The 'Default' location can't be removed";

            }
            else
                LMessage.Text = "Please, select a location first.";
            
            // The list, which RemoveSelectedSecurityGroups may have shortened, is stored back and
            // rebound even when nothing was selected.
            Session["securityGroupNameRoot"] = securityGroupNameRoot;
            dataAccess.Close();
            LBUri.DataSource = securityGroupNameRoot;
            LBUri.DataBind();
            TBSecurityName.Text = ""; 
            TBSecurityRoot.Text = "";			
		}

        /// <summary>
        /// Returns the category name from an item in the ListBox, where format of item string is "category_name -> uri". 
        /// </summary>
        private string GetCategoryNameFromValue(string itemValue)
        {
            if (itemValue.IndexOf (" ->") > -1)
                return itemValue.Substring(0, itemValue.IndexOf(" ->"));
            else
                return itemValue;
        }

        /// <summary>
        /// Renames and re-roots the selected group. The selected value is compared with the
        /// Everyone name directly, which works because that entry carries no root.
        /// UpdateSecurityGroup reports failure with false, shown to the user as a name that already
        /// exists. On success, the old display string is replaced by a new "name -&gt; root"
        /// string. Once an item was selected, the inputs are cleared and the selection dropped
        /// whatever the outcome.
        /// </summary>
        protected void BEditSecurity_Click(object sender, System.EventArgs e)
        {
            LMessage.Text="";
            string selectedValue = "";
            if(LBUri.SelectedItem != null)
            {
                if (TBSecurityName.Text == "")
                {
                    LMessage.Text = "The edited security group name is empty, therefore it wasn't saved";
                }
                else if (LBUri.SelectedItem.Value != SecurityGroupRecord.EveryoneGroupName)
                {
                    selectedValue = LBUri.SelectedItem.Value;                
                    dataAccess=(XmlDataAccess)Session["dataAccess"];
                    securityGroupNameRoot=(ArrayList)Session["securityGroupNameRoot"];
                    DataAccess.Open();
                    SecurityGroupRecord rec=this.DataAccess.GetSecurityGroupRecord(GetCategoryNameFromValue(selectedValue));
                    rec.Name=TBSecurityName.Text;
                    rec.Root=TBSecurityRoot.Text;
                    bool updateSucceed=this.DataAccess.UpdateSecurityGroup(rec);
                    if(updateSucceed)
                    {
                        //update the list in the session variable
                        int indexToRemove=-1;
                        // Keeps the last position whose string equals the old value; if none
                        // matches, no new string is added either, but the list is still sorted and
                        // rebound.
                        for(int i=0; i<securityGroupNameRoot.Count; i++)
                            if(securityGroupNameRoot[i].ToString()==selectedValue) 
                                indexToRemove=i;
                        if(indexToRemove>-1) 
                        {
                            securityGroupNameRoot.RemoveAt(indexToRemove);
                            securityGroupNameRoot.Add(TBSecurityName.Text + " -> " + TBSecurityRoot.Text);
                        }
                        securityGroupNameRoot.Sort();
                        Session["securityGroupNameRoot"]=securityGroupNameRoot;
                        LBUri.DataSource = securityGroupNameRoot;
                        LBUri.DataBind();
                    }
                    else
                    {
                        LMessage.Text="The edited location name is already in the database, therefore it wasn't saved";
                    }
                    DataAccess.Close();
                }
                else
                {
                    LMessage.Text = "The 'Default' location can't be edited";
                }
                TBSecurityName.Text="";
                TBSecurityRoot.Text="";
                LBUri.SelectedIndex=-1;                
            }
            else
            {
                LMessage.Text="Select a location category you wish to edit first please.";
            }
        }
    }
}
