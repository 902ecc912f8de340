using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The sessions most recently opened, the latest first.
	/// </summary>
	public static class MRUConnectionManager
	{
		static readonly List<Connection> connections = new List<Connection>();

		public static bool IsCurrent
		{
			get { return UIService.ViewMode == ViewMode.MostRecent; }
		}

		public static Connection[] Connections
		{
			get { return connections.ToArray(); }
		}

		public static void Add(Connection connection)
		{
			connections.Remove(connection);
			connections.Insert(0, connection);
		}
	}
}
