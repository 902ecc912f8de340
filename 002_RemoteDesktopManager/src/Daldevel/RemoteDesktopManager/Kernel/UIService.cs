using System;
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

		static nint ShowAlert(NSAlertStyle style, string message, string informativeText = null)
		{
			var alert = new NSAlert { AlertStyle = style, MessageText = message ?? string.Empty, InformativeText = informativeText ?? string.Empty };
			alert.AddButton("OK");
			return alert.RunModal();
		}

		public static void ShowMessage(string message)
		{
			ShowAlert(NSAlertStyle.Informational, message);
		}

		public static bool ShowErrorMessage(string message, bool log = true)
		{
			if (log)
				LogService.LogError(message);
			ShowAlert(NSAlertStyle.Critical, message);
			return false;
		}

		/// <summary>
		/// Asks the update server for the newest version and tells whether this one is it.
		/// </summary>
		public static void CheckForUpdate()
		{
			var running = (Assembly.GetEntryAssembly() ?? typeof(UIService).Assembly).GetName().Version.ToString();
			var latest = Servers.UpdateServer.GetLatestVersion(ApplicationManager.ApplicationName, running);
			if (Version.Parse(latest) > Version.Parse(running))
				ShowAlert(NSAlertStyle.Informational, string.Format(Properties.MsgResources.VersionXIsAvailable, latest));
			else
				ShowAlert(NSAlertStyle.Informational, string.Format(Properties.MsgResources.YouHaveTheLatestVersionX, running));
		}

		public static void ShowDiagnosticManager()
		{
			var dataSource = ConnectionManager.DataSource;
			ShowAlert(NSAlertStyle.Informational, Properties.UIResources.mnuDiagnostic, string.Join(Environment.NewLine,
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
			ShowAlert(NSAlertStyle.Informational, Properties.UIResources.mnuOnePassword, Properties.MsgResources.OnePasswordEntriesAreReadThroughTheOnePasswordApplication);
			return true;
		}
	}
}
