namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Which sessions the main window lists.
	/// </summary>
	public enum ViewMode
	{
		Full,
		Private,
		Opened,
		MostRecent,
		Favorite
	}

	public enum OfflineMode
	{
		SavedSessions
	}

	public enum BackupConnectionType
	{
		None,
		Normal,
		Both
	}

	public enum OpenedConnectionSource
	{
		Local,
		Global
	}

	public enum SessionMenuMode
	{
		Edit,
		ImportExport
	}

	public enum SupportTicket
	{
		DaldevelSupportEmail
	}

	public enum SecurityRoleDataSourceRight
	{
		AccessGlobalLog,
		ActionServerView,
		ActionViewSessionHistory,
		CreateTemplate,
		DataSourceSettings,
		DefaultTemplate,
		DistantCheckIO,
		MacroRun,
		ManageRole,
		ManageUser,
		Report,
		RootSettings,
		ToolServerView,
		ViewDeleted
	}

	public class RDMOEmailAttachment
	{
		public string Name { get; set; }

		public byte[] Bytes { get; set; }
	}

	/// <summary>
	/// Settings an administrator imposes on every user.
	/// </summary>
	public class Policy
	{
		public bool DisableImportInPrivateVault { get; set; }

		public bool DisableMyPersonalCredentials { get; set; }
	}

	/// <summary>
	/// The user's own settings for the credential services and the user's overrides of entries, kept per user.
	/// </summary>
	public class UserSettings
	{
		public string DPSUsername { get; set; }

		public string DPSPassword { get; set; }

		public string KeeperUsername { get; set; }

		public string KeeperPassword { get; set; }

		public string MyPersonalUserName { get; set; }

		public string MyPersonalDomain { get; set; }

		public string MyPersonalPassword { get; set; }

		public string MyPersonalPrivateKeyFile { get; set; }

		public System.Collections.Generic.List<Connection> ConnectionOverrides { get; set; } = new System.Collections.Generic.List<Connection>();
	}

	public class Repository
	{
		public string Name { get; set; }
	}

	/// <summary>
	/// A session that runs commands on a machine; the empty one stands for this computer.
	/// </summary>
	public class RemoteCommandConnection
	{
		public string Host { get; set; }
	}
}
