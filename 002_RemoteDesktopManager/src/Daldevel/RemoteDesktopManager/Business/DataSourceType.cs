namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DataSourceType
	{
		Fake,
		Xml,
		SQLite,
		MySQL,
		MariaDB
	}
}
