/*
 * An overlay that centres an animated image and a label. ShowAfterDelay shows it only after a 100
 * ms timer tick, and a HideLoading call that comes before the tick keeps it hidden.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    [ToolboxItem(false)]
    public class LoadingControl : UserControl
    {
        /// <summary>
        /// HideLoading sets this flag, and the pending tick checks it, so a hide that comes before
        /// the delay wins.
        /// </summary>
        private bool _isStopped;

        private IContainer components = null;
        private Label label1;
        private PictureBox pictureBox1;
        private Panel holder;

        public LoadingControl()
        {
            InitializeComponent();
        }

        public string LabelText
        {
            get { return label1.Text; }
            set { label1.Text = value; }
        }

        private void holder_Resize(object sender, EventArgs e)
        {
            // This is wired to the control's own Resize event. With the designer sizes, the holder
            // lands at ((436-243)/2, (121-41)/2) = (96, 40).
            holder.Left = (Width - holder.Width) / 2;
            holder.Top = (Height - holder.Height) / 2;			
        }

        internal void ShowAfterDelay()
        {
            _isStopped = false;
            // The timer fires only once, because its first tick stops and disposes it. The show
            // happens only if the parent's handle already exists.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Tick += delegate(object sender, EventArgs e)
                          {
                              if (!_isStopped && Parent.IsHandleCreated)
                                  Invoke(new MethodInvoker(delegate { Visible = true; }));
                              t.Stop();
                              t.Dispose();
                          };
            t.Interval = 100;
            t.Start();
        }

        internal void HideLoading()
        {
            _isStopped = true;
            // The flag is set before Invoke, so a tick that has not yet run sees it and skips
            // showing the overlay.
            Invoke(new ThreadStart(delegate
                                       {
                                           Visible = false;
                                       }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.holder = new Panel();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.holder.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(75, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(58, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = string.Empty;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.Loading;
            this.pictureBox1.Location = new Point(30, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(39, 38);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // holder
            // 
            this.holder.Controls.Add(this.pictureBox1);
            this.holder.Controls.Add(this.label1);
            this.holder.Location = new Point(145, 40);
            this.holder.Name = "holder";
            this.holder.Size = new Size(243, 41);
            this.holder.TabIndex = 5;
            // 
            // LoadingControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.Controls.Add(this.holder);
            this.Font = new Font(this.Font.FontFamily, 8.25F);
            this.Name = "LoadingControl";
            this.Size = new Size(436, 121);
            this.Resize += new EventHandler(this.holder_Resize);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.holder.ResumeLayout(false);
            this.holder.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
