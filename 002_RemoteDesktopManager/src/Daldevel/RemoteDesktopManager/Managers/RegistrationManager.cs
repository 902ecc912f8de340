using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RegistrationManager
	{
		public static bool IsFreeEdition
		{
			get { return RegistrationService.IsFreeEdition; }
		}

		public static bool IsRemoteDesktopManager
		{
			get { return ApplicationManager.IsRemoteDesktopManager; }
		}
	}
}
