using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class UIService
	{
		static ViewMode viewMode;

		/// <summary>
		/// Raised when the main window is to list the sessions of another view mode.
		/// </summary>
		public static event EventHandler ViewModeChanged;

		public static ViewMode ViewMode
		{
			get { return viewMode; }
			set
			{
				viewMode = value;
				ViewModeChanged?.Invoke(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The sessions the main window lists in the current view mode.
		/// </summary>
		public static Connection[] GetViewModeConnections(Connection[] connections)
		{
			switch (ViewMode)
			{
				case ViewMode.Favorite:
					return connections.Where(FavoriteManager.IsLocalFavorite).ToArray();
				case ViewMode.MostRecent:
					return OptionManager.Options.MostRecentlyUsed.Select(id => connections.FirstOrDefault(c => c.ID == id)).Where(c => c != null).ToArray();
				case ViewMode.Opened:
					return connections.Where(OpenedConnectionManager.Connections.Contains).ToArray();
				case ViewMode.Private:
					return new Connection[0];
				default:
					return connections;
			}
		}

		/// <summary>
		/// Logs the error and, unless logOnly, shows it in an alert; true when it was shown.
		/// </summary>
		public static bool ShowErrorMessage(string message, bool logOnly = false)
		{
			LogService.LogError(message);
			return !logOnly && ShowAlert(message);
		}

		public static void ShowWarningMessage(string message, bool logOnly = false)
		{
			LogService.LogDebug(message, DebugLevel.Warning);
			if (!logOnly)
			{
				ShowAlert(message);
			}
		}

		public static void ShowValidationMessage(string message)
		{
			ShowAlert(message);
		}

		public static void ShowMessage(string message)
		{
			ShowAlert(message);
		}

		public class OfflinePasswordResult
		{
			public bool Canceled { get; set; }

			public bool Cleared { get; set; }

			public string Password { get; set; }
		}

		/// <summary>
		/// Asks for the offline password. Clear, when allowed, gives up the offline data it protects:
		/// the offline cache is deleted.
		/// </summary>
		public static OfflinePasswordResult ShowOfflinePassword(string message, bool allowClear)
		{
			var field = new NSSecureTextField { Identifier = "txtOfflinePassword" };
			using (var alert = new NSAlert { MessageText = Properties.UIResources.lblOfflinePassword, InformativeText = message ?? string.Empty, AccessoryView = field })
			{
				alert.AddButton("OK");
				alert.AddButton("Cancel");
				if (allowClear)
					alert.AddButton("Clear");
				var code = alert.RunModal();
				if (code == 1002)
					File.Delete(OfflineService.CacheFile);
				return new OfflinePasswordResult { Canceled = code != 1000 && code != 1002, Cleared = code == 1002, Password = field.StringValue };
			}
		}

		public static bool ShowAlert(string message, string informativeText = null)
		{
			using (var alert = new NSAlert { MessageText = message, InformativeText = informativeText ?? string.Empty })
			{
				alert.RunModal();
			}

			return true;
		}

		/// <summary>
		/// Asks the update server for the newest version and tells whether this one is it.
		/// </summary>
		public static void CheckForUpdate()
		{
			var running = (Assembly.GetEntryAssembly() ?? typeof(UIService).Assembly).GetName().Version.ToString();
			var latest = Servers.UpdateServer.GetLatestVersion(ApplicationManager.ApplicationName, running);
			if (Version.Parse(latest) > Version.Parse(running))
				ShowMessage(string.Format(Properties.MsgResources.VersionXIsAvailable, latest));
			else
				ShowMessage(string.Format(Properties.MsgResources.YouHaveTheLatestVersionX, running));
		}

		public static void ShowDiagnosticManager()
		{
			var dataSource = ConnectionManager.DataSource;
			ShowAlert(Properties.UIResources.mnuDiagnostic, string.Join(Environment.NewLine,
				"Application: " + ApplicationManager.ApplicationName,
				"Operating system: " + Environment.OSVersion,
				"Runtime: " + Environment.Version,
				"Data source: " + (dataSource == null ? "-" : dataSource.TypeName + " " + dataSource.Name),
				"Sessions: " + ConnectionManager.Connections.Length,
				"Offline: " + OfflineService.IsOffline,
				"Application data: " + ApplicationManager.ApplicationDataFolder));
		}

		public static bool ShowOnePasswordMyAccountSettings()
		{
			return ShowAlert(Properties.UIResources.mnuOnePassword, Properties.MsgResources.OnePasswordEntriesAreReadThroughTheOnePasswordApplication);
		}
	}
}
