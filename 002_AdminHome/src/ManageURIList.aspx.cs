/*
 * Shows the indexed documents that lie directly in one directory, passed as the "directory"
 * request parameter. The administrator can change each document's location, content categories,
 * security groups and do-not-index flag, or delete it from the index. The first load keeps the
 * directory, the category and group records and their name lists in Session; postbacks take the
 * name lists back so each DocumentRow in DocList can offer them. Save compares each row with a
 * fresh read of the same directory, writes only real changes and deletions to DocumentIndex, then
 * rebinds and reloads the left frame.
 */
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
		/// <summary>
		/// Name lists handed to each DocumentRow when DocList creates an item; on postback they
		/// come from Session rather than from the data store.
		/// </summary>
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
					// Without a directory parameter nothing is read, stored in Session or bound.
					if(dir != null)
					{
						Session["directory"]=dir;
						this.DataAccess.Open();
						documents=this.GetViewDocuments();
						ArrayList locationCategories=(DataAccess.GetLocationCategories());
						locationNames=new ArrayList();
						foreach(LocationCategoryRecord rec in locationCategories)
							locationNames.Add(rec.Name);
						Session["locationRecords"]=locationCategories;
						Session["locationNames"]=locationNames;
						SecurityGroupRecordList securityGroups=(DataAccess.GetSecurityGroups());
						securityNames=new ArrayList();
						foreach(SecurityGroupRecord rec in securityGroups)
							securityNames.Add(rec.Name);
						Session["securityRecords"]=securityGroups;
						Session["securityNames"]=securityNames;
						ArrayList contentCategories=(DataAccess.GetContentCategories());
						contentNames=new ArrayList();
						foreach(ContentCategoryRecord rec in contentCategories)
							contentNames.Add(rec.Name);
						Session["contentNames"]=contentNames;						
						Session["contentRecords"]=contentCategories;
						dataAccess.Close();						
						this.DocList.GridLines=GridLines.Both;
						this.DocList.RepeatDirection=RepeatDirection.Vertical;
						this.DocList.RepeatLayout=RepeatLayout.Table;
						this.DocList.BorderStyle=BorderStyle.Solid;
						this.DocList.CellSpacing=5;
						this.DocList.CellPadding=5;
						this.DocList.DataSource=documents;
						// Page.DataBind binds every control on the page, DocList included, so each
						// row is created through DocList_ItemCreated with the name lists filled in
						// just above.
						Page.DataBind();
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}
			}
			else
			{
				locationNames=(ArrayList)Session["locationNames"];
				contentNames=(ArrayList)Session["contentNames"];
				securityNames=(ArrayList)Session["securityNames"];
			}
			// Runs on every request; dir stays empty on postbacks, so the script then sets
			// currentDir to an empty string before reloading the left frame.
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

		/// <summary>
		/// Re-reads the directory's documents as the saved baseline, then walks the rows. A row
		/// marked for deletion only queues its URI. Any other row whose do-not-index flag, location
		/// name, content categories or security groups differ from the baseline copies its values
		/// onto that baseline document, which is then queued as changed. Rows equal to the baseline
		/// cause no index write.
		/// </summary>
		public void Save(object source, System.EventArgs e)
		{
            DocumentIndex index = null;
			try
			{
                ArrayList changedDocuments=new ArrayList();				
                ArrayList uriToRemove = new ArrayList();
				// GetViewDocuments opens and closes its own DocumentIndex before the one below is
				// created.
				ArrayList viewDocuments=GetViewDocuments();

				index = new DocumentIndex(Configuration);
				foreach(DataListItem item in DocList.Items)
				{
				if (((DocumentRow)item.FindControl("dataRow")).isMarkedForDeletion)
                {                    
					uriToRemove.Add(((DocumentRow)item.FindControl("dataRow")).DocRec.Uri);

                }
				else 
				{	
					Zallavio.SearchEngine.Documents.Document changedDocument = null;
					Zallavio.SearchEngine.Documents.Document editedDocument=((DocumentRow)(item.FindControl("dataRow"))).DocRec;
					// Rows are paired with baseline documents by absolute URI; a row whose URI is
					// not in the baseline is never treated as changed.
					foreach(Zallavio.SearchEngine.Documents.Document viewDocument in viewDocuments)
						if(editedDocument.Uri.AbsoluteUri==viewDocument.Uri.AbsoluteUri)
							if(editedDocument.DontIndex!=viewDocument.DontIndex || editedDocument.LocationCategory.Name!=viewDocument.LocationCategory.Name ||
                                !AllContentsMatching(editedDocument, viewDocument) || !AllSecurityGroupsMatching(editedDocument, viewDocument))
									changedDocument=viewDocument;

                    if (changedDocument != null)
                    {
                        changedDocument.LocationCategory = editedDocument.LocationCategory;
                        changedDocument.DontIndex = editedDocument.DontIndex;
						changedDocument.ContentCategories.Clear();
						changedDocument.ContentCategories.AddRange(editedDocument.ContentCategories);
						changedDocument.SecurityGroups.Clear();
						changedDocument.SecurityGroups.AddRange(editedDocument.SecurityGroups);
                        changedDocuments.Add(changedDocument);
                    }
				}
				}

				// The count is taken before removals so the check below can tell whether every
				// shown document was deleted: 3 shown and 3 marked gives "No documents".
				int docsCount=viewDocuments.Count;
				for(int i=0; i<uriToRemove.Count; i++)
				{
					Uri uri=((Uri)uriToRemove[i]);
					index.RemoveDocument(uri.AbsoluteUri);
					// Drops the first baseline document with the same URI so the rebind below no
					// longer shows it.
					for(int j=0; j<viewDocuments.Count; j++)
						if(uri.AbsoluteUri == ((Zallavio.SearchEngine.Documents.Document)viewDocuments[j]).Uri.AbsoluteUri)
						{
							viewDocuments.RemoveAt(j);
							break;
						}
				}
                if(uriToRemove.Count == docsCount)
                    NoDocLabel.Text = "No documents";

				// Changed documents are written after the deletions, and each one gets both its
				// categories and its security groups rewritten, whichever of them changed.
				foreach(Zallavio.SearchEngine.Documents.Document doc in changedDocuments)
                {
                    index.UpdateDocumentCategories(doc);
                    index.UpdateDocumentSecurityGroups(doc);
                }

				DocList.DataSource=viewDocuments;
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

		/// <summary>
		/// Only item and alternating-item rows get the name lists, each through the DocumentRow
		/// with ID "dataRow".
		/// </summary>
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

		/// <summary>
		/// True when both documents have the same number of content categories and every category
		/// name in doc also appears in item, in any order: {A, B} against {B, A} is true, and {A,
		/// B} against {A, C} is false.
		/// </summary>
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

		/// <summary>
		/// Same test as AllContentsMatching, applied to security group names.
		/// </summary>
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
			string directoryPath;
			string documentPath;
			DocumentIndex di=new DocumentIndex(this.Configuration);
			try
			{
				string dir=(string)Session["directory"];
				ArrayList docs=di.GetIndexedDocuments();
				if (dir.StartsWith("file://") && dir.EndsWith(":"))
					dir = dir + "/";
				Uri directoryUri=new Uri(dir);
				scheme=directoryUri.Scheme;
				foreach(Zallavio.SearchEngine.Documents.Document doc in docs)
				{
					schemeDomain=false;
					uriPathOrEmpty=false;
					Uri uri=doc.Uri;
					uriScheme=uri.Scheme;
					directoryPath=directoryUri.PathAndQuery.ToString().ToUpper();
					documentPath=uri.PathAndQuery.ToString().ToUpper();
					uriSegments=doc.Uri.Segments;
					dirSegments=new Uri(dir).Segments;
					if (scheme == uriScheme && scheme != "file")
					{
						if (uri.Host.ToString().ToUpper()==directoryUri.Host.ToString().ToUpper())
							schemeDomain=true;
						if(uri.Host.ToString().Length>directoryUri.Host.ToString().Length)
							if(directoryUri.Host.ToString().ToUpper().Insert(0,"WWW.")==uri.Host.ToString().ToUpper())
								schemeDomain=true;
					}

					else if(scheme=="file" && uriScheme=="file")
						schemeDomain=true;

					if(schemeDomain)
					{
						if(directoryPath==documentPath)
							uriPathOrEmpty=true;
						else if(dirSegments.Length==uriSegments.Length || dirSegments.Length == uriSegments.Length-1)
						{
							uriPathOrEmpty=true;
							for(int i=0; i<dirSegments.Length; i++)
								uriPathOrEmpty = uriPathOrEmpty && (uriSegments[i].ToUpper()==dirSegments[i].ToUpper() || uriSegments[i].ToUpper()==dirSegments[i].ToUpper()+"/");
							// The one extra segment must contain a dot, so a page like "page.html"
							// passes and a subdirectory name without a dot fails.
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
