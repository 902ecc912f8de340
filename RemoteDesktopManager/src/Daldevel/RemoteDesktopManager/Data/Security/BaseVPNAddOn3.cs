using System.Diagnostics;
using System.IO;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Data.Security
{
	/// <summary>
	/// An add-on that provides a VPN application for sessions.
	/// </summary>
	public abstract class BaseVPNAddOn3 : BaseAddOn
	{
		public override AddOnInfo.AddOnType AddOnType { get { return AddOnInfo.AddOnType.VpnAddOn; } }

		/// <summary>
		/// Starts the VPN's program; when it is not installed, says so and answers null.
		/// </summary>
		public abstract Process Connect();

		/// <summary>
		/// Starts the program of the application installed at path, its executable named as the application.
		/// </summary>
		protected static Process Start(string path, string name)
		{
			string executable = Path.Combine(path, "Contents", "MacOS", name);
			if (string.IsNullOrEmpty(path) || !File.Exists(executable))
			{
				UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, name), false);
				return null;
			}

			return Process.Start(executable);
		}
	}
}
