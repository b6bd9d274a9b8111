using System.ComponentModel;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
	/// <summary>
	/// Help icon that shows its help text in a message box when clicked.
	/// </summary>
	[ToolboxItem(false)]
	public class HelpPopUp : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PictureBox helpPictureBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string helpText = null;
		#region Properties
		public string HelpText
		{
			get
			{
				return helpText;
			}
			set
			{
				helpText = value;
				// Only null hides the icon; an empty string still shows it.
				if(helpText == null)
					helpPictureBox.Visible = false;
				else
					helpPictureBox.Visible = true;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public HelpPopUp()
		{
            // The picture starts hidden and appears only once HelpText is set to a non-null value.
            InitializeComponent();
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpPopUp));
			helpPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(helpPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// helpPictureBox
			// 
			helpPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("helpPictureBox.Image")));
			helpPictureBox.Location = new System.Drawing.Point(0, 0);
			helpPictureBox.Name = "helpPictureBox";
			helpPictureBox.Size = new System.Drawing.Size(16, 16);
			helpPictureBox.TabIndex = 0;
			helpPictureBox.TabStop = false;
			helpPictureBox.Visible = false;
			helpPictureBox.Click += new System.EventHandler(HelpImage_Clicked);
			// 
			// HelpPopUp
			// 
			this.Controls.Add(helpPictureBox);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "HelpPopUp";
			this.Size = new System.Drawing.Size(16, 16);
			((System.ComponentModel.ISupportInitialize)(helpPictureBox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Control Event Handling
		private void HelpImage_Clicked(object sender, System.EventArgs e)
		{
			// The icon is clickable only while visible, so HelpText is non-null here. CRLF pairs
			// become single LF characters before display.
			MessageBox.Show(this, HelpText.Replace("\r\n", "\n"), "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion
	}
}
