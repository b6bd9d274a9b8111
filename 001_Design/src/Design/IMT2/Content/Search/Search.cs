using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Search
{
    /// <summary>
    /// The Search page: tries a query on the index and shows the first page of hits.
    /// </summary>
    [ToolboxItem(false)]
    public class Search : ContentControl
    {
        private Label lblQuery;
        private TextBox txtQuery;
        private Button btnSearch;
        private Label lblTotal;
        private DataGridView gridResults;

        public Search()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            gridResults.DataSource = null;
            lblTotal.Text = "";
        }

        private void RunSearch()
        {
            if (model == null)
                return;
            string query = txtQuery.Text.Trim();
            if (query.Length == 0)
            {
                MessageBox.Show(this, "Please enter the words to search for.", "Search", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ShowResult(model.Search(query));
        }

        private void ShowResult(Zallavio.SearchEngine.Search.SearchResult result)
        {
            DataTable table = new DataTable();
            table.Columns.Add("URL");
            table.Columns.Add("Title");
            table.Columns.Add("Summary");
            foreach (Zallavio.SearchEngine.Search.SearchHit hit in result.Hits)
                table.Rows.Add(hit.Url, hit.Title, hit.Summary);
            gridResults.DataSource = table;
            lblTotal.Text = result.TotalHits == 0 ? "No documents match \"" + result.Query + "\"."
                : "Documents 1 to " + result.Hits.Count + " of " + result.TotalHits + " matching \"" + result.Query + "\".";
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            RunSearch();
        }

        private void txtQuery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                RunSearch();
            }
        }

        private void InitializeComponent()
        {
            this.lblQuery = new Label();
            this.txtQuery = new TextBox();
            this.btnSearch = new Button();
            this.lblTotal = new Label();
            this.gridResults = new DataGridView();
            ((ISupportInitialize)this.gridResults).BeginInit();
            this.SuspendLayout();
            // 
            // lblQuery
            // 
            this.lblQuery.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblQuery.Location = new Point(3, 14);
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.Size = new Size(60, 20);
            this.lblQuery.Text = "Query:";
            // 
            // txtQuery
            // 
            this.txtQuery.Font = new Font("Microsoft Sans Serif", 10F);
            this.txtQuery.Location = new Point(66, 11);
            this.txtQuery.Name = "txtQuery";
            this.txtQuery.Size = new Size(560, 23);
            this.txtQuery.TabIndex = 0;
            this.txtQuery.KeyDown += new KeyEventHandler(this.txtQuery_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new Point(634, 11);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(100, 24);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // lblTotal
            // 
            this.lblTotal.Location = new Point(4, 44);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new Size(700, 20);
            // 
            // gridResults
            // 
            this.gridResults.AllowUserToAddRows = false;
            this.gridResults.AllowUserToDeleteRows = false;
            this.gridResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.gridResults.BackgroundColor = Color.White;
            this.gridResults.Location = new Point(4, 68);
            this.gridResults.Name = "gridResults";
            this.gridResults.ReadOnly = true;
            this.gridResults.RowHeadersVisible = false;
            this.gridResults.Size = new Size(1040, 652);
            this.gridResults.TabIndex = 2;
            // 
            // Search
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.gridResults);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtQuery);
            this.Controls.Add(this.lblQuery);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "Search";
            this.Size = new Size(1051, 727);
            ((ISupportInitialize)this.gridResults).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
