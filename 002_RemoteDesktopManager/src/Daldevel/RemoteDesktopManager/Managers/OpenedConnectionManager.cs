using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The sessions opened in this run, embedded in a tab or in their own application.
	/// </summary>
	public static class OpenedConnectionManager
	{
		static readonly Dictionary<Connection, bool> opened = new Dictionary<Connection, bool>();

		public static Connection[] Connections
		{
			get { return opened.Keys.ToArray(); }
		}

		public static bool IsOpenedEmbedded(Connection connection)
		{
			return connection != null && opened.TryGetValue(connection, out bool embedded) && embedded;
		}

		public static void Opened(Connection connection, bool embedded)
		{
			opened[connection] = embedded;
			MRUConnectionManager.Add(connection);
		}

		public static void Closed(Connection connection)
		{
			opened.Remove(connection);
		}
	}
}
