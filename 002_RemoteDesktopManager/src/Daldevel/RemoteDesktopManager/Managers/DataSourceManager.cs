using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataSourceManager
	{
		public static ConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
		}
	}
}
