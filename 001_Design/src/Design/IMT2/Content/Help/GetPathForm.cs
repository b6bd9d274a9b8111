/*
 * Modal dialog that asks for a folder path. OK copies the text box into the public path field and
 * closes with DialogResult.OK. Cancel closes with DialogResult.Cancel and leaves path as it was,
 * so callers should read path only after ShowDialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help
{
	public class GetPathForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox TextBox2;
        private Button Button4;
		private System.Windows.Forms.Button Button1;
		/// <summary>
		/// Filled only by the OK handler, so on a new form it stays null until OK is clicked.
		/// </summary>
		public string path;

		public GetPathForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
       
		private void Button1_Click(object sender, EventArgs e)
		{
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// InitializeComponent wires Button4, captioned "OK ", to this handler. The text is taken
		/// exactly as typed, with no trimming or checking.
		/// </summary>
		private void Button2_Click(object sender, EventArgs e)
		{
            path = TextBox2.Text;
            DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

	
		#region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.TextBox2 = new System.Windows.Forms.TextBox();
            this.Button4 = new System.Windows.Forms.Button();
            this.Button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(221, 41);
            this.label1.TabIndex = 0;
            this.label1.Text = "Folder:";
            // 
            // TextBox2
            // 
            this.TextBox2.Location = new System.Drawing.Point(239, 22);
            this.TextBox2.Name = "TextBox2";
            this.TextBox2.Size = new System.Drawing.Size(432, 22);
            this.TextBox2.TabIndex = 1;
            // 
            // Button4
            // 
            this.Button4.Location = new System.Drawing.Point(678, 22);
            this.Button4.Name = "Button4";
            this.Button4.Size = new System.Drawing.Size(75, 23);
            this.Button4.TabIndex = 2;
            this.Button4.Text = "OK ";
            this.Button4.UseVisualStyleBackColor = true;
            this.Button4.Click += new System.EventHandler(this.Button2_Click);
            // 
            // Button1
            // 
            this.Button1.Location = new System.Drawing.Point(759, 22);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(75, 23);
            this.Button1.TabIndex = 3;
            this.Button1.Text = "Cancel";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // GetPathForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(853, 67);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.Button4);
            this.Controls.Add(this.TextBox2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "GetPathForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Give absolute path to folder";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
