using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The open data source and its sessions. Which data source to open, with its settings, is
	/// kept in DataSource.xml in the application-data folder; the first start opens the local
	/// SQLite data source.
	/// </summary>
	public static class ConnectionManager
	{
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(ConnectionDataSource));

		public static Connection[] Connections { get; private set; } = new Connection[0];

		public static ConnectionDataSource DataSource { get; private set; }

		public static string DataSourceSettingsFile
		{
			get { return Path.Combine(ApplicationManager.ApplicationDataFolder, "DataSource.xml"); }
		}

		public static bool IsReady
		{
			get { return DataSource != null; }
		}

		public static event EventHandler DataSourceChanged;

		public static void DeleteConnection(Connection connection)
		{
			DataSource.DeleteConnection(connection);
			Refresh();
		}

		public static Connection FindConnection(string id)
		{
			return Connections.FirstOrDefault(connection => connection.ID == id);
		}

		/// <summary>
		/// Opens the data source that the settings name; false (logged) when it cannot be opened.
		/// </summary>
		public static bool LoadDataSource()
		{
			ConnectionDataSource dataSource = new SQLiteConnectionDataSource();
			try
			{
				if (File.Exists(DataSourceSettingsFile))
				{
					using (var stream = File.OpenRead(DataSourceSettingsFile))
					{
						dataSource = (ConnectionDataSource)serializer.Deserialize(stream);
					}
				}

				OpenDataSource(dataSource);
				return true;
			}
			catch (Exception ex)
			{
				LogService.LogError(string.Format("Unable to open the data source {0}: {1}", dataSource.TypeName, ex.Message));
				return false;
			}
		}

		/// <summary>
		/// Opens the data source, makes it the current one and keeps it in the settings.
		/// </summary>
		public static void OpenDataSource(ConnectionDataSource dataSource)
		{
			dataSource.Open();
			Connections = dataSource.LoadConnections();
			DataSource = dataSource;
			using (var stream = File.Create(DataSourceSettingsFile))
			{
				serializer.Serialize(stream, dataSource);
			}

			DataSourceChanged?.Invoke(null, EventArgs.Empty);
		}

		public static void Refresh()
		{
			Connections = DataSource.LoadConnections();
		}

		public static void SaveConnection(Connection connection)
		{
			DataSource.SaveConnection(connection);
			Refresh();
		}
	}
}
