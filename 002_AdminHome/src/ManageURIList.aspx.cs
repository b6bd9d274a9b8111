using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using System.Runtime.Remoting.Messaging;

namespace Zallavio.SearchEngine.Admin
{
	public class ManageURIList : AdminWebPage
	{
		private ArrayList documents;
		private ArrayList contentNames;
		private ArrayList locationNames;
		private ArrayList securityNames;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button Bsave;
		protected System.Web.UI.WebControls.Label statusLB;
		protected System.Web.UI.WebControls.DataList DocList;
		protected System.Web.UI.WebControls.Label NoDocLabel;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			Setup();
			string dir="";

			if(!IsPostBack)
			{
				try
				{
					dir=Request.Params["directory"];
					if(dir != null)
					{
						Session["directory"]=dir;
						this.DataAccess.Open();
						documents=this.GetViewDocuments();
						ArrayList contentCategories=(DataAccess.GetLocationCategories());
						locationNames=new ArrayList();
						foreach(LocationCategoryRecord rec in contentCategories)
							locationNames.Add(rec.Name);
						Session["locationRecords"]=contentCategories;
						Session["locationNames"]=locationNames;
						SecurityGroupRecordList categories=(DataAccess.GetSecurityGroups());
						securityNames=new ArrayList();
						foreach(SecurityGroupRecord rec in categories)
							securityNames.Add(rec.Name);
						Session["securityRecords"]=categories;
						Session["securityNames"]=securityNames;
						ArrayList securityCategories=(DataAccess.GetContentCategories());
						contentNames=new ArrayList();
						foreach(ContentCategoryRecord rec in securityCategories)
							contentNames.Add(rec.Name);
						Session["contentNames"]=contentNames;						
						Session["contentRecords"]=securityCategories;
						dataAccess.Close();						
						this.DocList.GridLines=GridLines.Both;
						this.DocList.RepeatDirection=RepeatDirection.Vertical;
						this.DocList.RepeatLayout=RepeatLayout.Table;
						this.DocList.BorderStyle=BorderStyle.Solid;
						this.DocList.CellSpacing=5;
						this.DocList.CellPadding=5;
						this.DocList.DataSource=documents;
						Page.DataBind();
					}
				}
				catch(Exception a)
				{
					string messageP=a.Message;
					throw a;
				}
			}
			else
			{
				ArrayList securityCategories=(ArrayList)Session["locationRecords"];   
				locationNames=(ArrayList)Session["locationNames"];
				contentNames=(ArrayList)Session["contentNames"];
				SecurityGroupRecordList categories=(SecurityGroupRecordList)Session["securityRecords"];   
				securityNames=(ArrayList)Session["securityNames"];
			}
			ScriptRegisterWrapper.RegisterStartupScript(this.Page, "setDir",
				"<script type='text/javascript'>currentDir=\"" + HttpUtility.JavaScriptStringEncode(dir) + "\";top.left.location.reload();</script>");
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
			this.DocList.ItemCreated += new System.Web.UI.WebControls.DataListItemEventHandler(this.DocList_ItemCreated);
		}
		#endregion

		public void Save(object source, System.EventArgs e)
		{
            DocumentIndex index = null;
			try
			{
                ArrayList docsUpdated=new ArrayList();				
                ArrayList uriToRemove = new ArrayList();
				ArrayList updatedDocs=GetViewDocuments();

				index = new DocumentIndex(Configuration);
				foreach(DataListItem item in DocList.Items)
				{
				if (((DocumentRow)item.FindControl("dataRow")).isMarkedForDeletion)
                {                    
					uriToRemove.Add(((DocumentRow)item.FindControl("dataRow")).DocRec.Uri);

                }
				else 
				{	
					Zallavio.SearchEngine.Documents.Document docUpdated = null;
					Zallavio.SearchEngine.Documents.Document rec=((DocumentRow)(item.FindControl("dataRow"))).DocRec;
					foreach(Zallavio.SearchEngine.Documents.Document dd in updatedDocs)
						if(rec.Uri.AbsoluteUri==dd.Uri.AbsoluteUri)
							if(rec.DontIndex!=dd.DontIndex || rec.LocationCategory.Name!=dd.LocationCategory.Name ||
                                !AllContentsMatching(rec, dd) || !AllSecurityGroupsMatching(rec, dd))
									docUpdated=dd;

                    if (docUpdated != null)
                    {
                        docUpdated.LocationCategory = rec.LocationCategory;
                        docUpdated.DontIndex = rec.DontIndex;
						docUpdated.ContentCategories.Clear();
						docUpdated.ContentCategories.AddRange(rec.ContentCategories);
						docUpdated.SecurityGroups.Clear();
						docUpdated.SecurityGroups.AddRange(rec.SecurityGroups);
                        docsUpdated.Add(docUpdated);
                    }
				}
				}

				int docsCount=updatedDocs.Count;
				for(int i=0; i<uriToRemove.Count; i++)
				{
					Uri uri=((Uri)uriToRemove[i]);
					index.RemoveDocument(uri.AbsoluteUri);
					for(int j=0; j<updatedDocs.Count; j++)
						if(uri.AbsoluteUri == ((Zallavio.SearchEngine.Documents.Document)updatedDocs[j]).Uri.AbsoluteUri)
						{
							updatedDocs.RemoveAt(j);
							break;
						}
				}
                if(uriToRemove.Count == docsCount)
                    NoDocLabel.Text = "No documents";

				foreach(Zallavio.SearchEngine.Documents.Document doc in docsUpdated)
                {
                    index.UpdateDocumentCategories(doc);
                    index.UpdateDocumentSecurityGroups(doc);
                }

				DocList.DataSource=updatedDocs;
				DocList.DataBind();
				statusLB.Text="Saved.";
				ScriptRegisterWrapper.RegisterStartupScript(this.Page, "refresh",
					"<script type='text/javascript'>top.left.location.reload();</script>");
				
			}
			finally
			{
				if(index != null)
				    index.Close();
			}
		}

		private void DocList_ItemCreated(object sender, DataListItemEventArgs e)
		{
			// test if we are creating Items or AlternatingItems
			if (e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem)
			{
				((DocumentRow)(e.Item.FindControl("dataRow"))).LocationNames=locationNames;
				((DocumentRow)(e.Item.FindControl("dataRow"))).ContentNames=contentNames;
				((DocumentRow)(e.Item.FindControl("dataRow"))).SecurityGroupNames=securityNames;
			}
		}

		private bool AllContentsMatching(Zallavio.SearchEngine.Documents.Document doc, Zallavio.SearchEngine.Documents.Document item)		
		{
			bool allContentsMatched;
			bool contentFound;
			if (doc.ContentCategories.Count == item.ContentCategories.Count)
			{
				allContentsMatched = true;
				foreach (ContentCategoryRecord catA in doc.ContentCategories)
				{
					contentFound = false;
					foreach (ContentCategoryRecord catB in item.ContentCategories) 
					{					
						if (catA.Name == catB.Name)
							contentFound = true;
					}					
					allContentsMatched = contentFound && allContentsMatched;
				}
			}
			else
			{
				allContentsMatched = false;
			}
			return allContentsMatched;
		}

		private bool AllSecurityGroupsMatching(Zallavio.SearchEngine.Documents.Document doc, Zallavio.SearchEngine.Documents.Document item)
		{
			bool allSecurityGroupsMatched;
			bool securityGroupFound;
			if (doc.SecurityGroups.Count == item.SecurityGroups.Count)
			{
				allSecurityGroupsMatched = true;
				foreach (SecurityGroupRecord securityA in doc.SecurityGroups)
				{
					securityGroupFound = false;
					foreach (SecurityGroupRecord securityB in item.SecurityGroups) 
					{					
						if (securityA.Name == securityB.Name)
							securityGroupFound = true;
					}					
					allSecurityGroupsMatched = securityGroupFound && allSecurityGroupsMatched;
				}
			}
			else
			{
				allSecurityGroupsMatched = false;
			}
			return allSecurityGroupsMatched;
		}
 		
		private ArrayList GetViewDocuments()
		{
			ArrayList ret=new ArrayList();
			bool schemeDomain;
			bool uriPathOrEmpty;
			string[] uriSegments;
			string[] dirSegments;
			string scheme;
			string uriScheme;
			string host;
			string locationUri;
			string uriPathify;
			DocumentIndex di=new DocumentIndex(this.Configuration);
			try
			{
				string dir=(string)Session["directory"];
				ArrayList docs=di.GetIndexedDocuments();
				if (dir.StartsWith("file://") && dir.EndsWith(":"))
					dir = dir + "/";
				Uri locationUrix=new Uri(dir);
				scheme=locationUrix.Scheme;
				foreach(Zallavio.SearchEngine.Documents.Document doc in docs)
				{
					schemeDomain=false;
					uriPathOrEmpty=false;
					Uri uri=doc.Uri;
					uriScheme=uri.Scheme;
					locationUri=locationUrix.PathAndQuery.ToString().ToUpper();
					uriPathify=uri.PathAndQuery.ToString().ToUpper();
					uriSegments=doc.Uri.Segments;
					dirSegments=new Uri(dir).Segments;
					if (scheme == uriScheme && scheme != "file")
					{
						if (uri.Host.ToString().ToUpper()==locationUrix.Host.ToString().ToUpper())
							schemeDomain=true;
						if(uri.Host.ToString().Length>locationUrix.Host.ToString().Length)
							if(locationUrix.Host.ToString().ToUpper().Insert(0,"WWW.")==uri.Host.ToString().ToUpper())
								schemeDomain=true;
					}

					else if(scheme=="file" && uriScheme=="file")
						schemeDomain=true;

					if(schemeDomain)
					{
						if(locationUri==uriPathify)
							uriPathOrEmpty=true;
						else if(dirSegments.Length==uriSegments.Length || dirSegments.Length == uriSegments.Length-1)
						{
							uriPathOrEmpty=true;
							for(int i=0; i<dirSegments.Length; i++)
								uriPathOrEmpty = uriPathOrEmpty && (uriSegments[i].ToUpper()==dirSegments[i].ToUpper() || uriSegments[i].ToUpper()==dirSegments[i].ToUpper()+"/");
							if(dirSegments.Length == uriSegments.Length-1)
								uriPathOrEmpty=uriPathOrEmpty && uriSegments[uriSegments.Length-1].IndexOf(".")>-1;
						}
						else 
							uriPathOrEmpty=false;
					}
					if(schemeDomain&uriPathOrEmpty)
						ret.Add(doc);
				}
			}
			catch(Exception e)
			{
				throw e;
			}	
			finally
			{
				di.Close();
			}
			return ret;			
		}
	}
}
