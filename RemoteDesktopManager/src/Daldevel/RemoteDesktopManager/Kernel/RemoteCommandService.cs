using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class RemoteCommandService
	{
		/// <summary>
		/// Remote management tools need a channel to the Windows host that this client does not have.
		/// </summary>
		public static bool SupportsRemoteCommands(Connection connection)
		{
			return false;
		}
	}
}
