using System;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class WebBrowserService
	{
		/// <summary>
		/// Opens a web address, or a file path, in the default browser.
		/// </summary>
		public static void OpenBrowser(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && !uri.IsFile)
				NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(url));
			else
				NSWorkspace.SharedWorkspace.OpenFile(url);
		}
	}
}
