using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The session menu's clipboard, view and tools commands on the selected entry.
	/// </summary>
	public static partial class ActionManager
	{
		public static void SetClipboard(string text)
		{
			NSPasteboard.GeneralPasteboard.ClearContents();
			NSPasteboard.GeneralPasteboard.SetStringForType(text, NSPasteboard.NSPasteboardTypeString);
		}

		/// <summary>
		/// A terminal services session's host and user name as its connection file writes them.
		/// </summary>
		public static string GetConnectionString(Connection connection)
		{
			return string.Format("full address:s:{0}\nusername:s:{1}", connection.Host, connection.GetUserName());
		}

		public static void ViewPassword(Connection connection)
		{
			UIService.ShowAlert(connection.Name, connection.GetPassword());
		}

		static string Details(Connection connection)
		{
			return string.Format(UIResources.lblEntryDetails, connection.Name, connection.Group, connection.ConnectionType, connection.Host, connection.GetUserName(), connection.GetDomain(), connection.DataEntry.Url, connection.Status, connection.StatusMessage);
		}

		/// <summary>
		/// Text in a tab of the main window, read-only.
		/// </summary>
		static void ShowText(string title, string text)
		{
			EmbeddedViewManager.Open(null, new EmbeddedTextViewController(null, new NSAttributedString(text)) { Title = title });
		}

		public static void ShowDetails(Connection connection)
		{
			ShowText(connection.Name, Details(connection));
		}

		public static void ShowInformation(Connection connection)
		{
			ShowList(connection.Name, string.Format(UIResources.lblEntryInformation, connection.ID, connection.ConnectionType, connection.Group).Split('\n'));
		}

		public static void ViewEntry(Connection connection)
		{
			ShowList(connection.Name, Details(connection).Split('\n'));
		}

		/// <summary>
		/// A data entry's URL in the browser, or in a tab.
		/// </summary>
		public static void OpenUrl(Connection connection, bool embedded)
		{
			if (embedded)
				ShowText(connection.Name, connection.DataEntry.Url);
			else
				WebBrowserService.OpenBrowser(connection.DataEntry.Url);
		}

		public static void ExportDocument(Connection connection)
		{
			var panel = new NSSavePanel { NameFieldStringValue = Path.GetFileName(connection.Document.FileName) ?? connection.Name, CanCreateDirectories = true };
			if (panel.RunModal() == (nint)(long)NSPanelButtonType.Ok)
				File.WriteAllText(panel.Url.Path, connection.Document.GetText());
		}

		public static void UpdateDocument(Connection connection)
		{
			var panel = NSOpenPanel.OpenPanel;
			if (panel.RunModal() != (nint)(long)NSPanelButtonType.Ok)
				return;
			connection.Document.Data = File.ReadAllText(panel.Url.Path);
			ConnectionManager.SaveConnection(connection);
		}

		/// <summary>
		/// Runs the system's tool on each session's host, its output in a tab; a missing tool is reported.
		/// </summary>
		public static void RunNetworkTool(Connection[] connections, string title, string tool, params string[] arguments)
		{
			try
			{
				foreach (var connection in connections.Where(c => !string.IsNullOrEmpty(c.Host)))
					EmbeddedViewManager.Open(null, new ToolViewController(title + " " + connection.Host, tool, arguments.Append(connection.Host)));
			}
			catch (Win32Exception)
			{
				UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, tool));
			}
		}

		/// <summary>
		/// The entries with a typing macro (sessions' after-connection macros, macro script tools); the chosen one's is sent.
		/// </summary>
		public static void RunTypingMacroFromList()
		{
			ShowSessionList(UIResources.mnuDataEntryRunTypingMacroFromList, ConnectionManager.Connections.Where(c => !string.IsNullOrEmpty(c.Events.AfterConnectionTypingMacro)).ToArray(), RunTypingMacro);
		}

		/// <summary>
		/// A tool's output and errors, line by line as they come, in a text tab; closing the tab or quitting ends the tool.
		/// </summary>
		class ToolViewController : EmbeddedTextViewController
		{
			readonly Process process;

			public ToolViewController(string title, string tool, IEnumerable<string> arguments) : base(null, new NSAttributedString(string.Empty))
			{
				Title = title;
				process = Process.Start(new ProcessStartInfo(tool, arguments) { RedirectStandardOutput = true, RedirectStandardError = true });
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => process.Kill();
				process.OutputDataReceived += Received;
				process.ErrorDataReceived += Received;
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
			}

			void Received(object sender, DataReceivedEventArgs e)
			{
				if (e.Data != null)
					BeginInvokeOnMainThread(() => TextAttributedString = new NSAttributedString(TextAttributedString.Value + e.Data + "\n"));
			}

			protected override void Dispose(bool disposing)
			{
				process.Kill();
				base.Dispose(disposing);
			}
		}
	}
}
