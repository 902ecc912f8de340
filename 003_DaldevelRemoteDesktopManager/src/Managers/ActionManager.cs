using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// What the session menu may do with an entry, and the commands that reach the session editor, import and export.
	/// </summary>
	public static partial class ActionManager
	{
		public static bool CanCopyUserName(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.GetUserName());
		}

		public static bool CanCopyPassword(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.GetPassword()) && SecurityManager.CanViewPassword(connection);
		}

		public static bool CanCopyDomain(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.Domain);
		}

		public static bool CanCopyConnectionString(Connection connection)
		{
			return ConnectionTypeService.SupportConnectionString(connection);
		}

		public static bool CanCopyHostName(Connection[] connections)
		{
			return connections.Any(c => !string.IsNullOrEmpty(c.Host));
		}

		public static bool CanCopyUrl(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.DataEntry.Url);
		}

		public static bool CanViewPasswordHistory(Connection connection)
		{
			return SecurityRoleManager.CanViewPasswordHistory(connection);
		}

		/// <summary>
		/// A new session in the session editor.
		/// </summary>
		public static void AddConnection()
		{
		}

		/// <summary>
		/// The entry in the session editor.
		/// </summary>
		public static void EditConnection(Connection connection)
		{
		}

		/// <summary>
		/// Sessions imported from the files chosen.
		/// </summary>
		public static void Import()
		{
		}

		/// <summary>
		/// The sessions (all when none is given) written to a file.
		/// </summary>
		public static void Export(Connection[] connections)
		{
		}
	}
}
