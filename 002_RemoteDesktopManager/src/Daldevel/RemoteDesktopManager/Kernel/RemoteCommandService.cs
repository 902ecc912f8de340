using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class RemoteCommandService
	{
		/// <summary>
		/// Remote management tools reach Windows hosts, the ones opened through terminal services.
		/// </summary>
		public static bool SupportsRemoteCommands(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.Host) && ConnectionTypeService.SupportTerminalServices(connection.ConnectionType);
		}
	}
}
