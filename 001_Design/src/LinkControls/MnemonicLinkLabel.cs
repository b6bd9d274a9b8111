/*
 * A link label whose access key clicks its first link, but only when it is visible and enabled.
 */
using System.Windows.Forms;

namespace LinkControls
{
	internal class MnemonicLinkLabel : LinkLabel
	{
		protected override bool ProcessMnemonic(char charCode)
		{
			if (Visible && Enabled && base.ProcessMnemonic(charCode))
			{
				// With no links, the key is reported unhandled.
				if (base.Links.Count == 0)
				{
					return false;
				}
				OnLinkClicked(new LinkLabelLinkClickedEventArgs(base.Links[0]));
				return true;
			}
			return false;
		}
	}
}
