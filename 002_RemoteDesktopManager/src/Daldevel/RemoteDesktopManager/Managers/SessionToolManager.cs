using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Which tools the session menu offers for the selected entry.
	/// </summary>
	public static class SessionToolManager
	{
		/// <summary>
		/// The built-in network tools (named by the item's tag) work on a session's host.
		/// </summary>
		public static bool IsNativeSessionToolVisible(Connection connection, string tool)
		{
			return tool != null && connection != null && !string.IsNullOrEmpty(connection.Host);
		}

		/// <summary>
		/// A session tool applies to sessions with a host.
		/// </summary>
		public static bool IsSessionToolVisible(Connection connection, Connection tool)
		{
			return tool.ConnectionType == ConnectionType.SessionTool && IsNativeSessionToolVisible(connection, tool.Name);
		}
	}
}
