using System;
using System.Collections.Generic;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Data.Security;
using Daldevel.RemoteDesktopManager.Kernel;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// VPN add-on entry for TheGreenBow; its other path properties and connection list always return
	/// empty values.
	/// </summary>
	public class TheGreenBowVPNAddOn : BaseVPNAddOn3
	{
		#region Fields

		public const string ADDON_ID = "{8EF45E41-D957-43a9-9B12-07EB6C07665F}";
		private const string APPLICATION_NAME = "TheGreenBow IPSEC VPN Client";
		#endregion

		public TheGreenBowVPNAddOn()
		{
		}

		/// <summary>
		/// Where the application is installed, looked for as a session add-on's is; empty when it is not.
		/// </summary>
		public static string ApplicationPath { get { return InstallationPathService.GetFullPathForApplication(APPLICATION_NAME); } }

		public static string InstallationPath { get { return string.Empty; } }

		public static string TempConnectionPath { get { return string.Empty; } }

		public static string TempFileName { get { return string.Empty; } }

		public override string AddOnDescription { get { return "TheGreenbow IPSec VPN Client, you must have this application installed and licence "; } }

		public override Guid AddOnID { get { return new Guid(ADDON_ID); } }

		public override IImage LargeImage { get { return Daldevel.RemoteDesktopManager.Properties.Resources.VPNTheGreenBowVPNLarge; } }

		public override string Name { get { return "IPSec TheGreenBow VPN"; } }

		public override IImage SmallImage { get { return Daldevel.RemoteDesktopManager.Properties.Resources.VPNTheGreenBowVPNSmall; } }

		public override Process Connect()
		{
			return Start(ApplicationPath, APPLICATION_NAME);
		}

		/// <summary>
		/// Always returns a new empty list; both arguments are ignored.
		/// </summary>
		public static List<string> GetConnections(string encryptedPassword, bool forceRefresh)
		{
			return new List<string>();
		}
}
}
