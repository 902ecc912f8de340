/*
 * Static front over the connection manager's data source, entries and settings. The credential
 * lists filter the entries again on every access and return a new array each time. The wider list
 * also takes in data entries whose common type is Credentials.
 */
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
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

		public static Connection[] Connections
		{
			get { return ConnectionManager.Connections; }
		}

		public static Connection[] Credentials
		{
			get { return Connections.Where(c => c.ConnectionType == ConnectionType.Credential).ToArray(); }
		}

		public static Connection[] CredentialsAndCredentialDataEntries
		{
			get { return Connections.Where(c => c.ConnectionType == ConnectionType.Credential || (c.ConnectionType == ConnectionType.DataEntry && c.DataEntry.CommonConnectionType() == DataEntryConnectionType.Credentials)).ToArray(); }
		}

		public static DataSourceSettings DataSourceSettings
		{
			get { return ConnectionManager.DataSourceSettings; }
		}
	}
}
