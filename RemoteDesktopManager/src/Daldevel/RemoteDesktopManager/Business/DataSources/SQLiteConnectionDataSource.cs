using System.Data.Common;
using System.IO;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Microsoft.Data.Sqlite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Sessions in a local SQLite file, by default Connections.db in the application-data folder.
	/// </summary>
	public class SQLiteConnectionDataSource : DatabaseConnectionDataSource
	{
		public SQLiteConnectionDataSource()
		{
			this.FileName = Path.Combine(ApplicationManager.ApplicationDataFolder, "Connections.db");
		}

		public string FileName { get; set; }

		public override DataSourceType DataSourceType { get { return DataSourceType.SQLite; } }

		public override string TypeName { get { return TextResources.SQLite; } }

		protected override DbConnection CreateDbConnection()
		{
			return new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = this.FileName }.ConnectionString);
		}

		protected override SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new SQLiteSecuritySubDataSource();
		}

		/// <summary>
		/// A password needs an SQLite library that encrypts; says so when this one does not.
		/// </summary>
		public static void ManagePassword(ConnectionDataSource dataSource)
		{
			var sqlite = dataSource as SQLiteConnectionDataSource;
			if (sqlite != null && string.IsNullOrEmpty(sqlite.Execute(command => command.ExecuteScalar(), "PRAGMA cipher_version") as string))
				Kernel.UIService.ShowMessage(Properties.MsgResources.ThisSQLiteLibraryCannotEncryptTheDataSource);
		}
	}
}
