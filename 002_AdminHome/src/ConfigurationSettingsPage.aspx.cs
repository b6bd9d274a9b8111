/*
 * Admin page for editing and saving the search configuration. Page_Load builds an EditorControl
 * over this.Configuration on every request, so the OK handler can read the edited values back from
 * it. Saving copies the editor's values into the configuration and restores any password property
 * left blank. The result is then written with a ConfigurationManager for the index directory.
 * Reset only puts a fresh default Configuration into the editor.
 */
namespace Zallavio.SearchEngine.Admin {
   using System;
   using System.Collections;
   using Zallavio.SearchEngine.DataAccess;
   using Zallavio.SearchEngine.Index;
   using Zallavio.SearchEngine.Utils;
   using System.Data;
   using System.Web;
   using System.Web.UI;
   using System.Web.UI.WebControls;
   using System.Web.UI.HtmlControls;
   using Zallavio.SearchEngine.Web.ConfigurationEditor;
   using Zallavio.SearchEngine.Web.ConfigurationEditor.Web;


   public class ConfigurationSettingsPage : AdminWebPage {
      protected System.Web.UI.HtmlControls.HtmlForm Form1;
      private Zallavio.SearchEngine.Web.ConfigurationEditor.Web.EditorControl editor;
      protected System.Web.UI.WebControls.Button okButton;
      protected System.Web.UI.WebControls.Label mesgLabel;
      protected System.Web.UI.WebControls.HyperLink HyperLink1;
      protected System.Web.UI.WebControls.PlaceHolder editors;
      protected System.Web.UI.WebControls.Button defaultButton;

      protected void Page_Load(object sender, System.EventArgs e) {
         Setup();
         // Recreated on each load because dynamically added controls are not kept across
         // postbacks, and okButton_Click depends on it existing.
         editor = new Zallavio.SearchEngine.Web.ConfigurationEditor.Web.EditorControl(this.Configuration);
         editors.Controls.Add(editor);
      }

      #region Web Form Designer generated code
      protected override void OnInit(EventArgs e) {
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
      private void InitializeComponent() {

      }
      #endregion

      protected void okButton_Click(object sender, System.EventArgs e) {
         try {
            //there are SearchUnit level passwords that need to be kept
            //even if empty strings are specified.
            System.Collections.Hashtable valueEditorSet = editor.GetValueEditorSet();
            ICollection editedProperties = valueEditorSet.Keys;

            Hashtable originalPasswordValues = new Hashtable();
            foreach(System.Reflection.PropertyInfo pi in editedProperties) {
               // Every edited property must carry ConfigurationPropertyAttribute, since the first
               // one found is taken by index. Only properties flagged IsPassword have their
               // current value remembered.
               if(((ConfigurationPropertyAttribute)pi.GetCustomAttributes(typeof(ConfigurationPropertyAttribute),true)[0]).IsPassword){
                  originalPasswordValues[pi] = pi.GetValue(this.Configuration, null);
               }
            }

            // The editor's values overwrite this.Configuration here, including any password the
            // user cleared.
            ValueEditorConvertor.ConvertSetToConfiguration(editor.GetValueEditorSet(),
               this.Configuration);

            // A password left blank keeps its earlier value. For example, an empty edit over a
            // stored non-empty password puts the stored one back before saving.
            foreach(System.Reflection.PropertyInfo pi in originalPasswordValues.Keys) {
               if(pi.GetValue(this.Configuration, null).ToString().Length == 0) {
                  pi.SetValue(this.Configuration, originalPasswordValues[pi].ToString(), null);
               }
            }

            // Saving comes after the password restore, so blank password fields are not written
            // over stored ones.
            ConfigurationManager cm = new ConfigurationManager(IndexDirectory.AbsoluteFilePath);
            cm.SaveSettings(this.Configuration);
            this.mesgLabel.Text = "Settings saved.";
         }
         catch(UnableToParseException ex) {
            // Parse messages are HTML-encoded before display; InvalidOperationException messages
            // are shown as they are. Any other exception leaves the handler unhandled.
            this.mesgLabel.Text = HttpUtility.HtmlEncode(ex.Message);
         }
         catch(System.InvalidOperationException ex){
            this.mesgLabel.Text = ex.Message;
         }

      }

      protected void defaultButton_Click(object sender, System.EventArgs e) {
         // Only the editor receives the defaults; nothing is written to disk until okButton_Click
         // saves.
         this.editor.Configuration = new Configuration();
         this.mesgLabel.Text = "Settings reset to default values.";
      }
   }
}
