/*
 * A null entry is refused; otherwise the history right alone decides, whatever the entry is.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class SecurityRoleService
	{
		public static bool CanViewConnectionHistory(Connection connection)
		{
			return connection != null && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ActionViewSessionHistory);
		}
	}
}
