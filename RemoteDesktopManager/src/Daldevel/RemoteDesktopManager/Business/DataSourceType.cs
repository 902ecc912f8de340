/*
 * Storage kinds a data source reports; the MySQL source reports MySQL.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DataSourceType
	{
		Fake,
		SQLite,
		MySQL,
		MariaDB
	}
}
