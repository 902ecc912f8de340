/*
 * Tracks which connections were opened, keyed by connection ID with a flag telling whether each
 * was opened embedded. It lists them by filtering ConnectionManager's connections against those
 * IDs. Opened also records the connection in the most-recently-used list.
 */
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The sessions opened in this run (by ID), embedded in a tab or in their own application.
	/// </summary>
	public static class OpenedConnectionManager
	{
		/// <summary>
		/// True means embedded and false means external; an ID that is absent means closed, and
		/// reopening overwrites the flag.
		/// </summary>
		static readonly Dictionary<string, bool> opened = new Dictionary<string, bool>();

		public static bool IsCurrent
		{
			get { return UIService.ViewMode == ViewMode.Opened; }
		}

		public static Connection[] Connections
		{
			// The order follows ConnectionManager's list, and IDs of connections no longer in that
			// list are left out silently.
			get { return ConnectionManager.Connections.Where(c => opened.ContainsKey(c.ID)).ToArray(); }
		}

		public static bool IsOpenedEmbedded(Connection connection)
		{
			// A null connection, an unknown ID or an external opening all give false.
			return connection != null && opened.TryGetValue(connection.ID, out bool embedded) && embedded;
		}

		public static void Opened(Connection connection, bool embedded)
		{
			opened[connection.ID] = embedded;
			MRUConnectionManager.Add(connection);
		}

		public static void Closed(Connection connection)
		{
			opened.Remove(connection.ID);
		}
	}
}
