using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Optimize
{
    /// <summary>
    /// The Optimize page: merges the index into one segment, so that searches read it faster.
    /// Moving to another page is blocked while it runs.
    /// </summary>
    [ToolboxItem(false)]
    public class Optimizer : ContentControl
    {
        private Label lblDescription;
        private Button btnOptimize;
        private ProgressBar progressBar;
        private Label lblStatus;

        public Optimizer()
        {
            InitializeComponent();
        }

        public override void Activate()
        {
            base.Activate();
            if (!blockTabChange)
            {
                lblStatus.Text = "";
                progressBar.Value = 0;
            }
        }

        private void btnOptimize_Click(object sender, EventArgs e)
        {
            if (model == null)
                return;
            blockTabChange = true;
            btnOptimize.Enabled = false;
            progressBar.Value = 0;
            lblStatus.Text = "Optimizing...";
            model.Optimize(new IndexModel.UpdateProgressDelegate(UpdateProgress), new IndexModel.MessageDelegate(OptimizeFinished));
        }

        private void UpdateProgress(int percent, int totalItems, string progress)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new IndexModel.UpdateProgressDelegate(UpdateProgress), new object[] { percent, totalItems, progress });
                return;
            }
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, percent));
        }

        private void OptimizeFinished(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new IndexModel.MessageDelegate(OptimizeFinished), new object[] { message });
                return;
            }
            progressBar.Value = progressBar.Maximum;
            lblStatus.Text = message;
            btnOptimize.Enabled = true;
            blockTabChange = false;
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.btnOptimize = new Button();
            this.progressBar = new ProgressBar();
            this.lblStatus = new Label();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblDescription.Location = new Point(3, 11);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(900, 50);
            this.lblDescription.Text = "Optimizing merges the parts of the index into one, so that searches read it faster. "
                + "Run it after large imports; it can take a while on a large index.";
            // 
            // btnOptimize
            // 
            this.btnOptimize.Location = new Point(4, 70);
            this.btnOptimize.Name = "btnOptimize";
            this.btnOptimize.Size = new Size(196, 23);
            this.btnOptimize.TabIndex = 0;
            this.btnOptimize.Text = "Optimize Index";
            this.btnOptimize.UseVisualStyleBackColor = true;
            this.btnOptimize.Click += new EventHandler(this.btnOptimize_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(4, 104);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(479, 20);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new Point(4, 132);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(479, 33);
            // 
            // Optimizer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnOptimize);
            this.Controls.Add(this.lblDescription);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "Optimizer";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
        }
    }
}
