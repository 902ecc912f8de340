/*
 * Connects the database data source to a MySQL server, defaulting to localhost on port 3306. A new
 * connection string is built from the host, port, database and account properties each time a
 * connection opens, so property changes apply to the next statement. It replaces the base defaults
 * with an administrator check, account listing, password change and table optimizing.
 */
using System;
using System.Linq;
using System.Data.Common;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using MySqlConnector;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Sessions in a MySQL-family database server.
	/// </summary>
	[Serializable]
	public class MySQLConnectionDataSource : DatabaseConnectionDataSource
	{
		public MySQLConnectionDataSource()
		{
			this.Host = "localhost";
			this.Port = 3306;
		}

		public string Host { get; set; }

		public int Port { get; set; }

		public string Database { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public override DataSourceType DataSourceType { get { return DataSourceType.MySQL; } }

		public override string TypeName { get { return TextResources.MySQL; } }

		public override bool IsAdvancedDataSource { get { return true; } }

		public override bool IsDataSourceSettingsSupported { get { return true; } }

		protected override DatabaseAttachmentSubDataSource CreateAttachmentSubDataSource()
		{
			return new MySQLAttachmentSubDataSource();
		}

		protected override DbConnection CreateDbConnection()
		{
			return new MySqlConnection(new MySqlConnectionStringBuilder
			{
				Server = this.Host,
				Port = (uint)this.Port,
				Database = this.Database,
				UserID = this.UserName,
				Password = this.Password
			}.ConnectionString);
		}

		protected override SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new DatabaseSecuritySubDataSource();
		}

		/// <summary>
		/// An administrator may create users on the server.
		/// </summary>
		public override bool IsServerAdministrator()
		{
			// True when the privileges view lists at least one CREATE USER privilege.
			return Convert.ToInt64(this.Execute(command => command.ExecuteScalar(), "SELECT COUNT(*) FROM information_schema.USER_PRIVILEGES WHERE PRIVILEGE_TYPE = 'CREATE USER'")) > 0;
		}

		/// <summary>
		/// The server's accounts: roles or users.
		/// </summary>
		public override string[] GetServerAccounts(bool roles)
		{
			// Roles come back as the bare name and users as name@host, for example "admin@%".
			return this.Query(reader => reader.GetString(0), "SELECT CONCAT(User, IF(is_role = 'Y', '', CONCAT('@', Host))) FROM mysql.user WHERE is_role = @p0 ORDER BY User", roles ? "Y" : "N").ToArray();
		}

		public override void ChangePassword(string password)
		{
			this.ExecuteNonQuery("SET PASSWORD = PASSWORD(@p0)", password);
			// Stored only after the statement succeeds, so later connections log in with the new
			// password and a failed change leaves the old one.
			this.Password = password;
		}

		public override void Pack()
		{
			// Used instead of the base VACUUM, on both session tables.
			this.ExecuteNonQuery("OPTIMIZE TABLE Connections, Attachments");
		}
	}
}
