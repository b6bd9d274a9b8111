using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help
{
    /// <summary>
    /// The Help page: how to work with the Index Manager Tool, and the link to the online help.
    /// </summary>
    [ToolboxItem(false)]
    public class Help2 : ContentControl
    {
        private const string HelpText =
            "The Index Manager Tool builds and manages the search index of one index folder.\r\n\r\n"
            + "Index location: type the folder of the index and press Enter or click Open, or choose it with Browse. "
            + "A folder that does not exist is created, with a new empty index, once you agree. "
            + "The folders you opened are kept in the list for the next time.\r\n\r\n"
            + "Indexed Sources: import web sites, folders of files and database queries into the index; test, edit, "
            + "refresh and delete them; add single documents and browse the indexed documents of each source.\r\n\r\n"
            + "Configuration: the settings of the index, such as robots.txt, crawl logging and the mail server.\r\n\r\n"
            + "Locations, Contents and Document Security Groups: the categories that searches can be narrowed to, "
            + "and which documents belong to them.\r\n\r\n"
            + "Plugin: an assembly whose event handlers the index calls.\r\n\r\n"
            + "Search: try queries on the index. Optimize: merge the index into one part for faster searches.\r\n\r\n"
            + "Publish: copy the index to a folder or an FTP server, and keep those settings for the republisher.\r\n\r\n"
            + "Windows Service: rebuild the index on a schedule. Delete Index: start again from an empty index. "
            + "Logs: the logs written into the index folder.";

        private TextBox txtHelp;
        private LinkLabel lnkOnlineHelp;

        public Help2()
        {
            InitializeComponent();
        }

        private void lnkOnlineHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(Resources.OnlineHelpURL);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The online help could not be opened: " + ex.Message + "\r\nIts address is " + Resources.OnlineHelpURL, "Help");
            }
        }

        private void InitializeComponent()
        {
            this.txtHelp = new TextBox();
            this.lnkOnlineHelp = new LinkLabel();
            this.SuspendLayout();
            // 
            // txtHelp
            // 
            this.txtHelp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtHelp.BackColor = Color.FromArgb(243, 246, 251);
            this.txtHelp.BorderStyle = BorderStyle.None;
            this.txtHelp.Font = new Font("Microsoft Sans Serif", 10F);
            this.txtHelp.Location = new Point(4, 11);
            this.txtHelp.Multiline = true;
            this.txtHelp.Name = "txtHelp";
            this.txtHelp.ReadOnly = true;
            this.txtHelp.ScrollBars = ScrollBars.Vertical;
            this.txtHelp.Size = new Size(1036, 640);
            this.txtHelp.TabIndex = 0;
            this.txtHelp.Text = HelpText;
            // 
            // lnkOnlineHelp
            // 
            this.lnkOnlineHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lnkOnlineHelp.Font = new Font("Microsoft Sans Serif", 10F);
            this.lnkOnlineHelp.Location = new Point(4, 664);
            this.lnkOnlineHelp.Name = "lnkOnlineHelp";
            this.lnkOnlineHelp.Size = new Size(600, 24);
            this.lnkOnlineHelp.TabIndex = 1;
            this.lnkOnlineHelp.TabStop = true;
            this.lnkOnlineHelp.Text = "Online help";
            this.lnkOnlineHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkOnlineHelp_LinkClicked);
            // 
            // Help2
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.lnkOnlineHelp);
            this.Controls.Add(this.txtHelp);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "Help2";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
