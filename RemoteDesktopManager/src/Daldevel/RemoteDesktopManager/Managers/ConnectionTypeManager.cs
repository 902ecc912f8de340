/*
 * Reports whether a connection type and subtype can be opened at all. The answer is true when
 * ConnectionTypeService supports opening it either embedded or externally.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionTypeManager
	{
		public static bool SupportOpen(ConnectionType type, string subType)
		{
			return ConnectionTypeService.SupportEmbedded(type, subType) || ConnectionTypeService.SupportExternal(type, subType);
		}
	}
}
