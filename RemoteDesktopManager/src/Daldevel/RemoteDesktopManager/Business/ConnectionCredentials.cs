namespace Daldevel.RemoteDesktopManager.Business
{
	public enum CredentialType
	{
		Default = 0,
		LastPass = 1,
		OnePassword = 2
	}

	/// <summary>
	/// The credentials a credential entry or an embedded credential holds; a password manager's
	/// entries are read from its vault file.
	/// </summary>
	public class ConnectionCredentials
	{
		public CredentialType CredentialType { get; set; }

		public string UserName { get; set; }

		public string Domain { get; set; }

		public string Password { get; set; }

		public string VaultFile { get; set; }
	}

	public class ConnectionSync
	{
		public SyncConnectionType SyncType { get; set; }

		public string ConnectionSubType { get; set; }
	}
}
