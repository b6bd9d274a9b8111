using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Commands.CreateIndexFromSource
{
	/// <summary>
	/// Shown in the Indexed sources tab while no index folder is open.
	/// </summary>
	internal class PleaseSelectIndex : UserControl
	{
		public PleaseSelectIndex()
		{
			// Docked to fill with the text centred, so the message stays in the middle however the
			// tab is sized.
			Label message = new Label();
			message.Dock = DockStyle.Fill;
			message.TextAlign = ContentAlignment.MiddleCenter;
			message.Font = new Font("Microsoft Sans Serif", 10f);
			message.Text = "Please open an index folder, or enter the folder of a new index, at the top of the window.";
			// The same back colour as the Configuration page.
			BackColor = Color.FromArgb(243, 246, 251);
			Controls.Add(message);
		}
	}
}

namespace Zallavio.SearchEngine.Web.Design.IMT2.Commands.ImportNewSource
{
	/// <summary>
	/// Shown in the Indexed sources tab while the index has no source and no document.
	/// </summary>
	internal class PleaseImport : UserControl
	{
		public PleaseImport()
		{
			// Built like PleaseSelectIndex, so both placeholder panels look alike.
			Label message = new Label();
			message.Dock = DockStyle.Fill;
			message.TextAlign = ContentAlignment.MiddleCenter;
			message.Font = new Font("Microsoft Sans Serif", 10f);
			message.Text = "The index is empty. Import a web site, a folder or a database with \"Import new source\", or add a single document with \"Add document\".";
			BackColor = Color.FromArgb(243, 246, 251);
			Controls.Add(message);
		}
	}
}
