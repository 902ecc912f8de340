using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The open data source and its sessions. Which data source to open, with its settings, is
	/// kept in the options; the first start opens the local SQLite data source.
	/// </summary>
	public static class ConnectionManager
	{
		public static Connection[] Connections { get; private set; } = new Connection[0];

		public static ConnectionDataSource DataSource { get; private set; }

		public static DataSourceSettings DataSourceSettings
		{
			get { return DataSource?.Settings; }
		}

		public static bool IsReady
		{
			get { return DataSource != null; }
		}

		/// <summary>
		/// Ready, or working from the offline cache.
		/// </summary>
		public static bool IsReadyOrOffline
		{
			get { return IsReady || OfflineService.IsOffline; }
		}

		public static event EventHandler DataSourceChanged;

		/// <summary>
		/// Only sessions embedded in a tab can be closed, focused or logged off from here.
		/// </summary>
		public static bool CanCloseConnections(Connection[] connections)
		{
			return connections.Any(OpenedConnectionManager.IsOpenedEmbedded);
		}

		public static bool CanFocusConnection(Connection[] connections)
		{
			return connections.Length == 1 && OpenedConnectionManager.IsOpenedEmbedded(connections[0]);
		}

		public static bool CanLogOffConnections(Connection[] connections)
		{
			return connections.Any(c => OpenedConnectionManager.IsOpenedEmbedded(c) && ConnectionTypeService.SupportLogOff(c.ConnectionType, c.ConnectionSubType));
		}

		/// <summary>
		/// A child is kept in its parent's record: deleted from it, saved into it.
		/// </summary>
		public static void DeleteConnection(Connection connection)
		{
			Connection parent = ParentOf(connection);
			if (parent == null)
				DataSource.DeleteConnection(connection);
			else
			{
				parent.Children = parent.Children.Where(c => c.ID != connection.ID).ToArray();
				DataSource.SaveConnection(parent);
			}
			Refresh();
		}

		static Connection ParentOf(Connection child)
		{
			return Connections.FirstOrDefault(c => c.Children.Any(other => other.ID == child.ID));
		}

		public static Connection FindConnection(string id)
		{
			return Connections.FirstOrDefault(connection => connection.ID == id);
		}

		/// <summary>
		/// Opens the data source that the options name; when it cannot be opened, says why and opens the local
		/// SQLite data source for this run (the options keep their data source), then answers false.
		/// </summary>
		public static bool Open()
		{
			ConnectionDataSource dataSource = OptionManager.Options.DataSource ?? new SQLiteConnectionDataSource();
			try
			{
				OpenDataSource(dataSource);
				return true;
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToOpenTheDataSourceX, ex.Message));
				Use(new SQLiteConnectionDataSource());
				return false;
			}
		}

		/// <summary>
		/// Opens the data source, makes it the current one and keeps it in the options.
		/// </summary>
		public static void OpenDataSource(ConnectionDataSource dataSource)
		{
			Use(dataSource);
			OptionManager.Options.DataSource = dataSource;
			OptionManager.SaveOptions(false);

			DataSourceChanged?.Invoke(null, EventArgs.Empty);
		}

		static void Use(ConnectionDataSource dataSource)
		{
			dataSource.Open();
			Connections = dataSource.LoadConnections();
			DataSource = dataSource;
		}

		public static void Refresh()
		{
			Connections = OfflineService.IsOffline ? OfflineService.LoadCache() : DataSource.LoadConnections();
		}

		public static void SaveConnection(Connection connection)
		{
			Connection parent = ParentOf(connection);
			if (parent != null)
				parent.Children = parent.Children.Select(c => c.ID == connection.ID ? connection : c).ToArray();
			DataSource.SaveConnection(parent ?? connection);
			Refresh();
		}
	}
}
