using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.Properties;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.About
{
    /// <summary>
    /// The About page: the product's name and version, read from the program's assembly.
    /// </summary>
    [ToolboxItem(false)]
    public class About : ContentControl
    {
        private PictureBox picLogo;
        private Label lblProduct;
        private Label lblVersion;
        private Label lblLicense;

        public About()
        {
            InitializeComponent();
            Assembly assembly = typeof(About).Assembly;
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            lblProduct.Text = (product != null ? product.Product : assembly.GetName().Name) + " - Index Manager Tool";
            lblVersion.Text = "Version " + assembly.GetName().Version.ToString();
            lblLicense.Text = "Licence: " + new LicenseLevel().Level.ToString();
        }

        private void InitializeComponent()
        {
            this.picLogo = new PictureBox();
            this.lblProduct = new Label();
            this.lblVersion = new Label();
            this.lblLicense = new Label();
            ((ISupportInitialize)this.picLogo).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Image = Resources.logo;
            this.picLogo.Location = new Point(4, 11);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new Size(64, 64);
            this.picLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picLogo.TabStop = false;
            // 
            // lblProduct
            // 
            this.lblProduct.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            this.lblProduct.Location = new Point(80, 11);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new Size(700, 30);
            // 
            // lblVersion
            // 
            this.lblVersion.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblVersion.Location = new Point(80, 46);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(700, 24);
            // 
            // lblLicense
            // 
            this.lblLicense.Font = new Font("Microsoft Sans Serif", 10F);
            this.lblLicense.Location = new Point(80, 74);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new Size(700, 24);
            // 
            // About
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 246, 251);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.picLogo);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.Name = "About";
            this.Size = new Size(1051, 727);
            this.ResumeLayout(false);
        }
    }
}
