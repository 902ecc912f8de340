using System.Collections.Generic;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// What is known of a data source, as rows of name and value, or as an HTML page.
	/// </summary>
	public static class DataSourceInformationManager
	{
		public static string[][] GetInformation(ConnectionDataSource dataSource)
		{
			var server = dataSource as MySQLConnectionDataSource;
			var rows = new[]
			{
				new[] { "Name", dataSource.Name },
				new[] { "Type", dataSource.TypeName },
				new[] { "File", (dataSource as SQLiteConnectionDataSource)?.FileName },
				new[] { "Server", server == null ? null : server.Host + ":" + server.Port },
				new[] { "Database", server?.Database },
				new[] { "User", server?.UserName },
				new[] { "Administrator", SecurityService.IsAdministrator.ToString() },
				new[] { "Offline", OfflineService.IsOffline.ToString() },
				new[] { "Sessions", ConnectionManager.DataSource == dataSource ? ConnectionManager.Connections.Length.ToString() : "-" }
			};
			return rows.Where(row => row[1] != null).ToArray();
		}

		public static string Export(ConnectionDataSource dataSource)
		{
			if (dataSource == null)
				return null;
			return ToHtml(dataSource.Name, GetInformation(dataSource));
		}

		/// <summary>
		/// A page with the title and a table of the rows of name and value.
		/// </summary>
		internal static string ToHtml(string title, IEnumerable<string[]> rows)
		{
			var cells = rows.Select(row => string.Format("<tr><th>{0}</th><td>{1}</td></tr>", WebUtility.HtmlEncode(row[0]), WebUtility.HtmlEncode(row[1])));
			return "<html><body><h1>" + WebUtility.HtmlEncode(title) + "</h1><table>" + string.Concat(cells) + "</table></body></html>";
		}
	}
}
