using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService
{
	/// <summary>
	/// What the Windows service tab needs of the process: whether it runs with administrator rights, the shield
	/// on buttons that need them, and starting the tool again (with those rights) on the same index.
	/// </summary>
	internal static class IndexLogic
	{
		/// <summary>
		/// Button message that turns the UAC shield on or off; the 1 passed as lParam below turns
		/// it on.
		/// </summary>
		private const int BCM_SETSHIELD = 0x160C;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		internal static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		public static bool IsRunningAsAdmin()
		{
			if (!IsWindows)
				return Environment.UserName == "root";
			return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
		}

		/// <summary>
		/// Marks a button whose action needs administrator rights (the shield icon on Windows).
		/// </summary>
		public static void ApplyShieldStyle(Button button)
		{
			// The shield is only drawn on buttons the system draws, so the style is set on every
			// platform.
			button.FlatStyle = FlatStyle.System;
			if (IsWindows)
			{
				SendMessage(button.Handle, BCM_SETSHIELD, IntPtr.Zero, new IntPtr(1));
			}
		}

		/// <summary>
		/// Starts the tool again on the given index folder (as administrator when asked, on Windows) and closes this one.
		/// </summary>
		public static void RestartApplication(bool asAdministrator, Control owner, string indexDirectory)
		{
			// A trailing backslash would escape the closing quote when the arguments are parsed,
			// so it is doubled: C:\Index\ is passed as "C:\Index\\" and read back as C:\Index\.
			ProcessStartInfo start = new ProcessStartInfo(Application.ExecutablePath, "\"" + indexDirectory + (indexDirectory.EndsWith("\\") ? "\\" : "") + "\"");
			if (asAdministrator && IsWindows)
			{
				// The runas verb only takes effect through the shell, which shows the elevation
				// prompt.
				start.UseShellExecute = true;
				start.Verb = "runas";
			}
			try
			{
				Process.Start(start);
			}
			catch (System.ComponentModel.Win32Exception e)
			{
				// Declining the elevation prompt also ends here, and this instance stays open.
				MessageBox.Show(owner, e.Message, "The tool could not be started again");
				return;
			}
			// Reached only after the new process started, so the tool is never closed without one
			// taking its place.
			Form form = owner.FindForm();
			if (form != null)
			{
				form.Close();
			}
		}
	}

	/// <summary>
	/// Whether the service can be controlled from here.
	/// </summary>
	internal static class ServiceStatusChecker
	{
		internal static class Checks
		{
			/// <summary>
			/// True where Windows services exist (and need administrator rights to start or stop).
			/// </summary>
			public static bool IsSupported()
			{
				return IndexLogic.IsWindows;
			}

			/// <summary>
			/// True when the tool runs with administrator rights.
			/// </summary>
			public static bool IsElevated()
			{
				return IndexLogic.IsRunningAsAdmin();
			}
		}
	}
}
