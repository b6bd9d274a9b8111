/*
 * User control that lets an admin page trigger automatic reassignment of documents to location
 * categories, content categories or security groups. The host sets Type and Configuration.
 * Page_Load uses Type to choose the title and help text, and the button handler uses it to pick
 * the matching DocumentIndex auto-assign method, passing the negated state of the check box.
 * ButtonEnabled lets the host switch the button on or off.
 */
namespace Zallavio.SearchEngine.Admin {
    using System;
    using Zallavio.SearchEngine.DataAccess;
    using Zallavio.SearchEngine.Index;
    using Zallavio.SearchEngine.Utils;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    ///		Summary description for WebUserControl1.
    /// </summary>
    public class CategoryAutoSet : System.Web.UI.UserControl{
			
        protected System.Web.UI.WebControls.PlaceHolder HelpAutoPH;
			
        protected System.Web.UI.WebControls.Label LTitle;
        protected System.Web.UI.WebControls.Label LMessage;
        protected System.Web.UI.WebControls.CheckBox AutoAllCB;
        protected System.Web.UI.WebControls.Button AutoAssignBT;
        public bool ButtonEnabled{
            get{   return this.AutoAssignBT.Enabled;}
            set{   this.AutoAssignBT.Enabled = value;}
        }
        /// <summary>
        /// Selects which of the three auto-assign operations, titles and help texts this control
        /// uses.
        /// </summary>
        public enum CategoryType{
			        Location,
			        Content,
			        Security
        }

        /// <summary>
        /// Defaults to Location, the first enum member, when the host never sets Type.
        /// </summary>
        CategoryType _type;

        public CategoryType Type{
            get{
                return this._type;
            }
            set{
                this._type = value;
            }
        }

        /// <summary>
        /// Must be set by the host before AutoAssignBT_Click runs, because that handler opens a
        /// DocumentIndex with it.
        /// </summary>
        Configuration _Configuration;
        
        public Configuration Configuration{
                set{
                    this._Configuration = value;
                }
                get{
                    return this._Configuration;
                }
                
        }

        /// <summary>
        /// Type has to be assigned before this runs. Any value other than Location or Content falls
        /// through to the security-group title and help text.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e){
            //add the help pop up control and set the text
            Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp helpPopUp = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.HelpPopUp();
            if(this.Type == CategoryType.Location){
                 helpPopUp.HelpText = "Automatically assigns documents to location categories, based on the location root (and any plug-in specified).  Useful when a category has been added after documents have already been imported.  Check the check box to reassign documents that have already been assigned to a category, leave it unchecked to only assign documents that are currently in the default category.";
                 this.LTitle.Text ="Auto assign documents to locations";
            }
            else if (this.Type == CategoryType.Content){
                helpPopUp.HelpText = "Automatically assigns documents to content categories, based on logic from a plug-in specified.  Useful when a category has been added after documents have already been imported.  Check the check box to reassign documents that have already been assigned to a category, leave it unchecked to only assign documents that are currently in the default category.";
				 this.LTitle.Text ="Auto assign documents to contents";
            }
            else{
					 this.LTitle.Text ="Auto assign documents to security groups";
                helpPopUp.HelpText = "Automatically assigns documents to security groups, based on the root (and any plug-in specified).  Useful when a group has been added after documents have already been imported.  Check the check box to reassign documents that have already been assigned to a group, leave it unchecked to only assign documents that are currently in the default group.";
            }

            // The pop-up is created on every load and added to the placeholder, so it is present
            // on postbacks too.
            HelpAutoPH.Controls.Add(helpPopUp);
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e){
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
        private void InitializeComponent(){    

        }
        #endregion

        protected void AutoAssignBT_Click(object sender, System.EventArgs e){
            DocumentIndex di = new DocumentIndex(this.Configuration);
            // The index is closed in finally whichever branch runs and whether or not the assign
            // call throws.
            try{
                if (this.Type == CategoryType.Location){
                    // Checked means reassign everything, so the argument is true only when the box
                    // is clear. The help text describes that case as assigning only documents
                    // still in the default category.
                    di.AutoAssignDocumentLocation(!this.AutoAllCB.Checked);                
                }
                else if (this.Type == CategoryType.Content){
                    di.AutoAssignDocumentContent(!this.AutoAllCB.Checked);
                }
                else if (this.Type == CategoryType.Security){
                    di.AutoAssignDocumentSecurityGroup(!this.AutoAllCB.Checked);
                }
            }
            finally{
                di.Close();
            }
             // Set after the finally block, so the confirmation appears only when the assign call
             // returned without throwing.
             this.LMessage.Text = "Documents have been reassigned.";
        }

    }
}
