/*
 * Static front that passes on the application manager's IsRemoteDesktopManager flag unchanged.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class ApplicationService
	{
		public static bool IsRemoteDesktopManager
		{
			get { return ApplicationManager.IsRemoteDesktopManager; }
		}
	}
}
