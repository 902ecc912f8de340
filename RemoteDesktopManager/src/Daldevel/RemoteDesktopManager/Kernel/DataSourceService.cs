/*
 * Static front that passes on the connection manager's current data source.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class DataSourceService
	{
		public static ConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
		}
	}
}
