using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Which tools the session menu offers for the selected entry.
	/// </summary>
	public static class SessionToolManager
	{
		/// <summary>
		/// Of the built-in tools (named by the item's tag) ping and trace route run here, on a session's host;
		/// Wake on LAN and the inventory report need a channel to the host that this client does not have.
		/// </summary>
		public static bool IsNativeSessionToolVisible(Connection connection, string tool)
		{
			return (tool == "Ping" || tool == "ContinuousPing" || tool == "TraceRoute") && HasHost(connection);
		}

		static bool HasHost(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.Host);
		}

		/// <summary>
		/// The inventory of the machine the remote command connection reaches (this computer when it
		/// names no host), as an HTML page opened in the browser.
		/// </summary>
		public static void StartInventoryReport(string title, string tool, string host, string userName, string password, string domain, bool local, RemoteCommandConnection connection)
		{
			if (!local || !string.IsNullOrEmpty(connection.Host))
			{
				Kernel.UIService.ShowErrorMessage(Properties.MsgResources.OnlyThisComputerCanBeInventoried);
				return;
			}

			var rows = new[]
			{
				new[] { "Computer", System.Environment.MachineName },
				new[] { "Operating system", System.Runtime.InteropServices.RuntimeInformation.OSDescription },
				new[] { "Architecture", System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString() },
				new[] { "Processors", System.Environment.ProcessorCount.ToString() },
				new[] { "User", System.Environment.UserName }
			}.Concat(System.IO.DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == System.IO.DriveType.Fixed).Select(d => new[] { "Drive " + d.Name, (d.TotalSize >> 30) + " GB" }));
			var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), tool + "-" + System.Guid.NewGuid().ToString("N") + ".html");
			System.IO.File.WriteAllText(file, DataSourceInformationManager.ToHtml(title, rows));
			Kernel.WebBrowserService.OpenBrowser(file);
		}

		/// <summary>
		/// A session tool applies to sessions with a host.
		/// </summary>
		public static bool IsSessionToolVisible(Connection connection, Connection tool)
		{
			return tool.ConnectionType == ConnectionType.SessionTool && HasHost(connection);
		}
	}
}
