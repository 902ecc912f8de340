using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SecurityManager
	{
		/// <summary>
		/// Import and export move whole sets of entries: an administrator's right. Entries themselves are
		/// added, edited, moved and deleted by any user of the open data source; none is deleted from
		/// the read-only offline cache.
		/// </summary>
		public static bool CanExport
		{
			get { return IsAdministrator; }
		}

		public static bool CanImport
		{
			get { return IsAdministrator; }
		}

		public static bool CanMove
		{
			get { return ConnectionManager.IsReady; }
		}

		public static bool CanViewInformations
		{
			get { return ConnectionManager.IsReady; }
		}

		public static bool CanViewPassword(Connection connection)
		{
			return connection != null;
		}

		public static bool EnableAdd(Connection connection, bool isRootSelected)
		{
			return ConnectionManager.IsReady;
		}

		public static bool EnableDelete(Connection connection)
		{
			return ConnectionManager.IsReady && OfflineService.IsOnlineOrWritableOffline;
		}

		public static bool EnableEdit(Connection connection)
		{
			return ConnectionManager.IsReady;
		}

		public static bool IsAdministrator
		{
			get { return SecurityService.IsAdministrator; }
		}

		public static bool HasSecurityManagement()
		{
			return SecurityService.HasSecurityManagement();
		}
	}

	public static class SecurityRoleManager
	{
		/// <summary>
		/// Rights come with roles, which only an administrator grants here; an administrator has them all.
		/// </summary>
		public static bool CanViewPasswordHistory(Connection connection)
		{
			return SecurityManager.CanViewPassword(connection);
		}

		public static bool HasAccess(SecurityRoleDataSourceRight right)
		{
			return SecurityService.IsAdministrator;
		}
	}

	public static class PolicyManager
	{
		public static Policy Policy { get; } = new Policy();
	}

	public static class PrivateConnectionManager
	{
		public static bool IsCurrent
		{
			get { return PrivateConnectionService.IsCurrent; }
		}

		public static bool IsSupported
		{
			get { return PrivateConnectionService.IsSupported; }
		}
	}

	public static class FavoriteManager
	{
		/// <summary>
		/// Favourites are kept in this computer's options.
		/// </summary>
		public static bool AllowLocalFavorites
		{
			get { return true; }
		}

		public static bool IsCurrent
		{
			get { return UIService.ViewMode == ViewMode.Favorite; }
		}

		public static bool IsLocalFavorite(Connection connection)
		{
			return connection != null && OptionManager.Options.LocalFavorites.Contains(connection.ID);
		}
	}

	public static class MRUConnectionManager
	{
		const int Size = 10;

		public static bool IsCurrent
		{
			get { return UIService.ViewMode == ViewMode.MostRecent; }
		}

		public static void Add(Connection connection)
		{
			var ids = OptionManager.Options.MostRecentlyUsed;
			ids.Remove(connection.ID);
			ids.Insert(0, connection.ID);
			if (ids.Count > Size)
				ids.RemoveRange(Size, ids.Count - Size);
			OptionManager.SaveOptions(false);
		}
	}

	public static class TodoManager
	{
		public static bool IsSupported
		{
			get { return ConnectionManager.DataSource != null && ConnectionManager.DataSource.Todo.IsSupported; }
		}
	}

	public static class RepositoryManager
	{
		static Repository[] repositories;

		/// <summary>
		/// The repositories of the data source; one, the default, where repositories are not supported.
		/// </summary>
		public static Repository[] Repositories
		{
			get
			{
				if (repositories == null)
					Refresh(false);
				return repositories;
			}
		}

		public static void Refresh(bool notify)
		{
			repositories = new[] { new Repository { Name = ConnectionManager.DataSource?.Name ?? string.Empty } };
		}
	}
}
