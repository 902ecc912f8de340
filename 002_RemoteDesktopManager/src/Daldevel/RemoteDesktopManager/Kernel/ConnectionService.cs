using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class ConnectionService
	{
		public static ConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
		}

		public static DataSourceSettings DataSourceSettings
		{
			get { return ConnectionManager.DataSourceSettings; }
		}
	}
}
