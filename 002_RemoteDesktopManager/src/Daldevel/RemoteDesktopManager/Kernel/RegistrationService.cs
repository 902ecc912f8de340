using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class RegistrationService
	{
		/// <summary>
		/// True once the registration state has been loaded from the options.
		/// </summary>
		public static bool IsReady { get; private set; }

		public static void Load()
		{
			IsReady = OptionManager.Options != null;
		}
	}
}
