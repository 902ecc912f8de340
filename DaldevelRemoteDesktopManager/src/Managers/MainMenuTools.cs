/*
 * Holds small menu actions. ReportManager groups every session by type or by folder and writes an
 * HTML list to a temporary file that the browser opens. PackDataSourceManager packs a database
 * data source and shows the result. ProfileManager shows statistics for the current process, and
 * SessionLogsManager opens the session log folder, creating it first when it is missing.
 * DecoratorManager leads through a chain of single instances to the setting that picks which
 * opened sessions are listed. FilterPromptHelper asks for a new filter text and refreshes the main
 * window with it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Reports on the sessions of the data source, written as an HTML page and opened in the browser.
	/// </summary>
	public static class ReportManager
	{
		/// <summary>
		/// The order matters: index 0 groups by connection type, and any other index groups by
		/// folder.
		/// </summary>
		static readonly string[] Reports = { "Sessions by type", "Sessions by folder" };

		public static void SelectReport()
		{
			var controller = new ListViewController(UIResources.mnuReports, Reports);
			// A negative SelectedIndex means the sheet closed with no report chosen.
			if (DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK || controller.SelectedIndex < 0)
				return;
			// Sessions with a null group share the empty key, and OrderBy sorts that key before
			// every other folder.
			var groups = ConnectionManager.Connections.GroupBy(c => controller.SelectedIndex == 0 ? c.ConnectionType.ToString() : c.Group ?? string.Empty).OrderBy(g => g.Key);
			var html = new StringBuilder("<html><body><h1>" + Reports[controller.SelectedIndex] + "</h1>");
			foreach (var group in groups)
				html.Append("<h2>" + WebUtility.HtmlEncode(group.Key) + "</h2><ul>" + string.Concat(group.Select(c => "<li>" + WebUtility.HtmlEncode(c.Name) + "</li>")) + "</ul>");
			// The "N" format gives 32 hex digits without dashes, so each report gets its own file
			// name in the temp folder.
			var file = Path.Combine(Path.GetTempPath(), "Report-" + Guid.NewGuid().ToString("N") + ".html");
			File.WriteAllText(file, html.Append("</body></html>").ToString());
			WebBrowserService.OpenBrowser(file);
		}
	}

	public static class PackDataSourceManager
	{
		public static void ShowPackDataSource()
		{
			// Both a data source that is not a DatabaseConnectionDataSource (the cast throws) and
			// a failure inside Pack end in the catch below, which shows the exception message.
			try
			{
				((DatabaseConnectionDataSource)ConnectionManager.DataSource).Pack();
				UIService.ShowMessage(MsgResources.TheDataSourceHasBeenPacked);
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(ex.Message);
			}
		}
	}

	/// <summary>
	/// What this run of the application has used.
	/// </summary>
	public static class ProfileManager
	{
		public static void ShowViewer()
		{
			var process = Process.GetCurrentProcess();
			// WorkingSet64 is in bytes, so 104857600 bytes shows as 102400 KB. {0:T} formats the
			// start time with the long time pattern.
			Globals.ShowMessageBoxInformation(string.Format("Started {0:T}, processor time {1}, memory {2} KB, threads {3}",
				process.StartTime, process.TotalProcessorTime, process.WorkingSet64 / 1024, process.Threads.Count));
		}
	}

	public static class SessionLogsManager
	{
		public static string Folder
		{
			// CreateDirectory returns the existing folder or creates it, so every read of Folder
			// yields a path that exists.
			get { return Directory.CreateDirectory(Path.Combine(ApplicationManager.ApplicationDataFolder, "Session Logs")).FullName; }
		}

		public static void ShowSessionLogsWindow()
		{
			NSWorkspace.SharedWorkspace.OpenFile(Folder);
		}
	}

	/// <summary>
	/// The parts of the navigation panel that the menus reach.
	/// </summary>
	public static class DecoratorManager
	{
		/// <summary>
		/// Each level is created once by a get-only initializer, so every path through the chain
		/// reaches the same NavigationOpenedSessionsViewController, and its OpenedConnectionSource
		/// holds for the whole run.
		/// </summary>
		public static NavBarControlDecorator NavBarControlDecorator { get; } = new NavBarControlDecorator();
	}

	public class NavBarControlDecorator
	{
		public NavigationViewController NavigationViewController { get; } = new NavigationViewController();
	}

	public class NavigationViewController
	{
		public NavigationOpenedSessionsViewController NavigationOpenedSessionsViewController { get; } = new NavigationOpenedSessionsViewController();
	}

	/// <summary>
	/// Which opened sessions the Opened view lists: those of this computer or of every user of the data source.
	/// </summary>
	public class NavigationOpenedSessionsViewController
	{
		public OpenedConnectionSource OpenedConnectionSource { get; set; }
	}
}

namespace Client
{
	public static class FilterPromptHelper
	{
		/// <summary>
		/// Asks for the text that filters the session list.
		/// </summary>
		public static void ShowFilterPrompt(bool selectAll)
		{
			var mainWindow = Daldevel.RemoteDesktopManager.Managers.BaseMenuManager.MainForm as global::RemoteDesktopManager.MainWindowController;
			// The dialog is prefilled with the current filter text. When the main form is not a
			// MainWindowController, the initial value is null.
			var controller = new Daldevel.RemoteDesktopManager.FieldsViewController(UIResources.mnuFilter, "Filter") { Initial = new[] { mainWindow?.txtFilter.StringValue } };
			// Without a main window, the method returns before any sheet is shown.
			if (mainWindow == null || DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK)
				return;
			// The first field of the dialog replaces the filter, then the view is refreshed to
			// apply it.
			mainWindow.txtFilter.StringValue = controller.Values[0];
			mainWindow.RefreshView(false);
		}
	}

	public static class SessionConstants
	{
		public const string ToolInventoryReport = "InventoryReport";
	}
}
