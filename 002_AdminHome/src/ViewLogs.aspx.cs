/*
 * Lists the .txt files in the configured index directory as link buttons, shows the clicked one in
 * LogViewTextBox and deletes it on request. The links are rebuilt on every load, which lets their
 * Command events fire on postback. The chosen file name lives in Session through currentFile,
 * which LogLink_Command sets and DeleteBT_Click clears.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Zallavio.SearchEngine.Admin
{
	public class ViewLogs : AdminWebPage
	{
		protected System.Web.UI.WebControls.HyperLink Hyperlink2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.TextBox LogViewTextBox;
		protected System.Web.UI.WebControls.Button DeleteBT;
		protected System.Web.UI.WebControls.Label deleteLabel;
		protected System.Web.UI.WebControls.PlaceHolder LogListPlaceHolder;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            Setup();
            EnsureList();
            // Delete is enabled only if a file was chosen earlier in this session and not yet
            // deleted.
            DeleteBT.Enabled = this.currentFile.Length > 0;
		}

		private void EnsureList()
		{
            LogListPlaceHolder.Controls.Clear();
			string[] logFiles = Directory.GetFiles(Configuration.IndexDirectory);
            LogListPlaceHolder.Controls.Add(new LiteralControl("<br>"));
            foreach (string logFile in logFiles)
			{
				// The text after the last dot must be exactly "txt", so the test is case-sensitive
				// and "LOG.TXT" is not listed.
				if (logFile.IndexOf('.') > -1 && logFile.Substring(logFile.LastIndexOf('.') + 1) == "txt")
				{
                    LogListPlaceHolder.Controls.Add(new LiteralControl("<br>"));
					LinkButton logLink = new LinkButton();
					string logName;
					if (logFile.LastIndexOf(Path.DirectorySeparatorChar) > -1)
						logName = logFile.Substring(logFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
					else
						logName = logFile;
					logLink.Text = logName;
					logLink.Enabled = true;
					logLink.Command += new CommandEventHandler(LogLink_Command);
                    LogListPlaceHolder.Controls.Add(logLink);
				}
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

        }
		#endregion

        /// <summary>
        /// Never returns null: a missing Session entry is first set to an empty string.
        /// </summary>
        private string currentFile
        {
            get
            {
                if (this.Session["ViewLogs_currentFile"] == null)
                    currentFile = "";
                return this.Session["ViewLogs_currentFile"].ToString();
            }
            set
            {
                this.Session["ViewLogs_currentFile"] = value;
            }
        }

        /// <summary>
        /// Re-enables every link, then disables the clicked one to mark the file on display. The
        /// link text is the bare file name, which is joined to the index directory to read the
        /// whole file.
        /// </summary>
        private void LogLink_Command(object sender, CommandEventArgs e)
        {
            foreach (Control control in LogListPlaceHolder.Controls)
            {
                if (control is LinkButton)
                    (control as LinkButton).Enabled = true;
            }
            LinkButton clickedLink = (LinkButton)sender;
            currentFile = clickedLink.Text;
            clickedLink.Enabled = false;
            using (StreamReader r = new StreamReader(Path.Combine(Configuration.IndexDirectory, currentFile)))
            {
                LogViewTextBox.Text = r.ReadToEnd();
            }
            DeleteBT.Enabled = true;
        }

        protected void DeleteBT_Click(object sender, System.EventArgs e)
        {
            try
            {
                File.Delete(Path.Combine(Configuration.IndexDirectory, currentFile));
                currentFile = "";
                LogViewTextBox.Text = "";
                DeleteBT.Enabled = false;
            }
            catch (Exception ex)
            {
                deleteLabel.Text = "Sorry, couldn't delete because: " + ex.Message;
            }

            // The list was built in Page_Load before the file was deleted, so it is rebuilt here
            // to drop the deleted file's link.
            Setup();
            EnsureList();
        }
	}
}
