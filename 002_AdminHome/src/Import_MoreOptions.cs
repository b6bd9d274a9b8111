/*
 * Shows one editor for each entry of a more-options extension-data table, which
 * MoreOptionsControl.GetData looks up by the ID request parameter, and saves the edited values
 * back under the same ID. Page_Load rebuilds the editors and an OK/Cancel row inside a table on
 * every request. This lets posted values reach the editors before OKButton_Click reads them
 * through GetValueEditorSet. Both buttons then register a script that closes the window. Import2
 * names this page as the target of its more-options button.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Web;
using Zallavio.SearchEngine.Web.ConfigurationEditor;

namespace Zallavio.SearchEngine.Admin
{
	/// <summary>
	/// Summary description for Import_MoreOptions.
	/// </summary>
	public class Import_MoreOptions : System.Web.UI.Page
	{
		/// <summary>
		/// Editors keyed by property name, filled by AddEditors and read by GetValueEditorSet.
		/// </summary>
		private Hashtable propertyControls = new Hashtable();

		#region controls
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		private Button OKButton = new Button();
		private Button CancelButton = new Button();
		private string controlID;
		
		#endregion

		private Hashtable extensionData
		{
			// Fetched afresh on every read, using the ID taken in Page_Load.
			get {return Zallavio.SearchEngine.Web.ConfigurationEditor.Web.MoreOptionsControl.GetData(controlID,Page);}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Must be set before AddEditors, which reads extensionData through it.
			controlID = Page.Request.Params["ID"];

			this.FindControl("Form1").Controls.Add(new LiteralControl("<table border='0'>"));
			// Editors are recreated on every request, postbacks included, so ASP.NET can load
			// their posted values before the click handlers run.
			AddEditors();
			OKButton.Text = "OK";
			OKButton.Click += new System.EventHandler(OKButton_Click);
			CancelButton.Text = "Cancel";
			CancelButton.Click += new System.EventHandler(CancelButton_Click);
			this.FindControl("Form1").Controls.Add(new LiteralControl("<tr><td colspan='2'>&nbsp;</td></tr>")); 
		    this.FindControl("Form1").Controls.Add(new LiteralControl("<tr>")); 
			this.FindControl("Form1").Controls.Add(new LiteralControl("<td colspan='2' align='center'>")); 
			this.FindControl("Form1").Controls.Add(OKButton); 
			this.FindControl("Form1").Controls.Add(new LiteralControl("&nbsp;")); 
			this.FindControl("Form1").Controls.Add(CancelButton); 
			this.FindControl("Form1").Controls.Add(new LiteralControl("</td>")); 
			this.FindControl("Form1").Controls.Add(new LiteralControl("</tr>")); 
			this.FindControl("Form1").Controls.Add(new LiteralControl("</table>"));
		}

		#region AddEditors()
		private void AddEditors()
		{
			ArrayList keys = new ArrayList(extensionData.Keys);
			// Sorted so that the editors appear in alphabetical key order.
			keys.Sort();
			foreach(string name in keys)
			{
				object value = extensionData[name];

				ConfigurationPropertyAttribute attribute;
				// ArrayList values get a LIST attribute with string items; every other value is
				// described as a LITERAL.
				if(value is System.Collections.ArrayList)
				{
					attribute = new ConfigurationPropertyAttribute("",null,"",ConfigurationPropertyAttribute.DataType.LIST,null,null,null,typeof(string));
				}
				else
				{
					attribute = new ConfigurationPropertyAttribute("",null,"",ConfigurationPropertyAttribute.DataType.LITERAL,null,null,null,null);
				}
				Control editor=null;
				
				
				#region determine type of property value and add editor
				// The first editor type whose IsEditorForType accepts the value's type wins,
				// checked in this order: text, boolean, list, hashtable, enum.
				if(TextValueEditor.IsEditorForType(value.GetType()))
				{
					editor = new TextValueEditor(attribute);
				}
				else if (BooleanValueEditor.IsEditorForType(value.GetType()))
				{
					editor = new BooleanValueEditor(attribute);
				}
				else if (ListValueEditor.IsEditorForType(value.GetType()))
				{
					editor = new ListValueEditor(attribute);
				}
				else if (HashtableValueEditor.IsEditorForType(value.GetType()))
				{
					editor = new HashtableValueEditor(attribute);
				}
				else if (EnumValueEditor.IsEditorForType(value.GetType()))
				{
					editor = new EnumValueEditor(Enum.GetNames(value.GetType()),value.GetType(), null);
				}
				#endregion
				
				// A value that no editor accepts gets no control, so it is absent from what
				// OKButton_Click saves.
				if(editor != null)
				{
					propertyControls.Add(name,editor);
					((IValueEditor)editor).LabelText = name;
					((IValueEditor)editor).Value = value;
					Page.FindControl("Form1").Controls.Add(editor);
				}					
			}
		}
		#endregion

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

		#region okButton_click
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// Replaces the stored data with only the entries that had editors, then closes the
			// window.
			MoreOptionsControl.SetData(controlID,GetValueEditorSet(),Page);
			ScriptRegisterWrapper.RegisterClientScriptBlock(this.Page, "Closer","<script type='text/javascript'>close();</script>");
		}
		#endregion

		#region cancel button click
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			// Closes the window without saving.
			ScriptRegisterWrapper.RegisterClientScriptBlock(this.Page, "Closer","<script type='text/javascript'>close();</script>");
		}
		#endregion

		#region GetValueEditorSet
		/// <summary>
		/// Builds a new table of the editors' current values, keyed by property name.
		/// </summary>
		public Hashtable GetValueEditorSet()
		{
			Hashtable setData = new Hashtable();
			foreach(string key in propertyControls.Keys)
			{
				setData.Add(key,((IValueEditor)propertyControls[key]).Value);
			}
			return setData;
		}
	}
	#endregion
}
