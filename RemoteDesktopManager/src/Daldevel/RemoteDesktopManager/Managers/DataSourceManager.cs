/*
 * Keeps the user's settings, which are read lazily from UserSettings.xml in the application-data
 * folder by XML serialization and written back whole by SaveUserSettings. It also passes the
 * connection data source through from ConnectionManager. The settings live in one static field, so
 * SaveUserSettings writes the same instance that callers have changed.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataSourceManager
	{
		static UserSettings userSettings;

		static string UserSettingsFile
		{
			get { return System.IO.Path.Combine(ApplicationManager.ApplicationDataFolder, "UserSettings.xml"); }
		}

		/// <summary>
		/// The user's own settings (credential services), kept in the application-data folder.
		/// </summary>
		public static UserSettings UserSettings
		{
			get
			{
				if (userSettings == null)
				{
					// The default object is stored before the file is read. If Deserialize throws,
					// the exception reaches the caller, but the field already holds this default,
					// so later reads return it and never retry the file.
					userSettings = new UserSettings();
					if (System.IO.File.Exists(UserSettingsFile))
						using (var stream = System.IO.File.OpenRead(UserSettingsFile))
							userSettings = (UserSettings)new System.Xml.Serialization.XmlSerializer(typeof(UserSettings)).Deserialize(stream);
				}

				return userSettings;
			}
		}

		public static void SaveUserSettings()
		{
			// File.Create empties any existing file first. Reading UserSettings here loads the
			// file from disk if nothing has read it yet.
			using (var stream = System.IO.File.Create(UserSettingsFile))
				new System.Xml.Serialization.XmlSerializer(typeof(UserSettings)).Serialize(stream, UserSettings);
		}

		public static ConnectionDataSource DataSource
		{
			// Returns the same object as ConnectionManager.DataSource on every read; nothing is
			// cached here.
			get { return ConnectionManager.DataSource; }
		}
	}
}
