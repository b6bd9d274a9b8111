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
		private Hashtable propertyControls = new Hashtable();

		#region controls
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		private Button OKButton = new Button();
		private Button CancelButton = new Button();
		private string controlID;
		
		#endregion

		private Hashtable _extension
		{
			get {return Zallavio.SearchEngine.Web.ConfigurationEditor.Web.MoreOptionsControl.GetData(controlID,Page);}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			controlID = Page.Request.Params["ID"];

			this.FindControl("Form1").Controls.Add(new LiteralControl("<table border='0'>"));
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
			ArrayList keys = new ArrayList(_extension.Keys);
			keys.Sort();
			foreach(string s in keys)
			{
				object o = _extension[s];

				ConfigurationPropertyAttribute att;
				if(o is System.Collections.ArrayList)
				{
					att = new ConfigurationPropertyAttribute("",null,"",ConfigurationPropertyAttribute.DataType.LIST,null,null,null,typeof(string));
				}
				else
				{
					att = new ConfigurationPropertyAttribute("",null,"",ConfigurationPropertyAttribute.DataType.LITERAL,null,null,null,null);
				}
				Control retVal=null;
				retVal=null;
				
				
				#region determine type of property value and add editor
				if(TextValueEditor.IsEditorForType(o.GetType()))
				{
					retVal = new TextValueEditor(att);
				}
				else if (BooleanValueEditor.IsEditorForType(o.GetType()))
				{
					retVal = new BooleanValueEditor(att);
				}
				else if (ListValueEditor.IsEditorForType(o.GetType()))
				{
					retVal = new ListValueEditor(att);
				}
				else if (HashtableValueEditor.IsEditorForType(o.GetType()))
				{
					retVal = new HashtableValueEditor(att);
				}
				else if (EnumValueEditor.IsEditorForType(o.GetType()))
				{
					retVal = new EnumValueEditor(Enum.GetNames(o.GetType()),o.GetType(), null);
				}
				#endregion
				
				if(retVal != null)
				{
					propertyControls.Add(s,retVal);
					((IValueEditor)retVal).LabelText = s;
					((IValueEditor)retVal).Value = o;
					Page.FindControl("Form1").Controls.Add(retVal);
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
			MoreOptionsControl.SetData(controlID,GetValueEditorSet(),Page);
			ScriptRegisterWrapper.RegisterClientScriptBlock(this.Page, "Closer","<script type='text/javascript'>close();</script>");
		}
		#endregion

		#region cancel button click
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			ScriptRegisterWrapper.RegisterClientScriptBlock(this.Page, "Closer","<script type='text/javascript'>close();</script>");
		}
		#endregion

		#region GetValueEditorSet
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
