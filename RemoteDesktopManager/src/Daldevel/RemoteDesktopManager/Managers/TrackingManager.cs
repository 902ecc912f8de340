using System;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TrackingManager
	{
		public const string CampaignRegistration = "registration";

		/// <summary>
		/// Opens a page of the web site, telling it which part of the application sent the user.
		/// </summary>
		public static void OpenUrl(string url, string campaign)
		{
			WebBrowserService.OpenBrowser(url + (url.Contains("?") ? "&" : "?") + "utm_campaign=" + Uri.EscapeDataString(campaign));
		}
	}
}
