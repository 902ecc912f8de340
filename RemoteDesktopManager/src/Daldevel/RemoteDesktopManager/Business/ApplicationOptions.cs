using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The user's options, saved as XML by OptionManager.
	/// </summary>
	public class ApplicationOptions
	{
		public CredentialCopyOptionMode CredentialCopyOption { get; set; }

		/// <summary>
		/// The data source to open, with its settings; none means the local SQLite data source.
		/// </summary>
		public ConnectionDataSource DataSource { get; set; }

		/// <summary>
		/// Hash of the application password that unlocks a locked application; none means it cannot be locked.
		/// </summary>
		public string ApplicationLogon { get; set; }

		public bool HideDetailsPanel { get; set; }

		public bool HideNavigationPanel { get; set; }

		public bool RDPLogOffDisableOnMultipleSelection { get; set; }

		public bool ShowDashboardSectionPane { get; set; }

		public string RegistrationSerial { get; set; }

		public string RegistrationName { get; set; }

		public string RegistrationEmail { get; set; }

		public bool UseDefaultRegistration { get; set; }

		public bool EditionSelected { get; set; }

		public bool DontShowFreeUpgradePeriodOver { get; set; }

		public OfflineSecurity OfflineSecurity { get; set; }

		/// <summary>
		/// The hash of the offline password; saved as OfflinePasswordHash.
		/// </summary>
		[XmlIgnore]
		public SecureString OfflinePassword { get; set; }

		public string OfflinePasswordHash
		{
			get { return StringUtils.FromSecureString(this.OfflinePassword); }
			set { this.OfflinePassword = StringUtils.ToSecureString(value); }
		}

		public bool PromptForOfflineAccess { get; set; }

		public string GoogleAuthenticatorAccountNameOverride { get; set; }

		/// <summary>
		/// What File > Lock asks for besides the application password: the Yubikey, the authenticator
		/// secret, the fingerprint.
		/// </summary>
		public string LockYubikey { get; set; }

		public string LockGoogleAuthenticatorKey { get; set; }

		public bool LockProtectWithFingerprint { get; set; }

		public bool RDMOAutomaticSignIn { get; set; }

		/// <summary>
		/// The online account last signed in, which Automatic Sign In signs in with at start.
		/// </summary>
		public string RDMOEmail { get; set; }

		public string RDMOPassword { get; set; }

		/// <summary>
		/// IDs of the sessions marked favorite on this computer.
		/// </summary>
		public System.Collections.Generic.List<string> LocalFavorites { get; set; } = new System.Collections.Generic.List<string>();

		/// <summary>
		/// The play lists: each a name and the IDs of its sessions.
		/// </summary>
		public System.Collections.Generic.List<Workspace> PlayLists { get; set; } = new System.Collections.Generic.List<Workspace>();

		/// <summary>
		/// This computer's overrides of entries, applied when they are opened.
		/// </summary>
		public System.Collections.Generic.List<Connection> ConnectionOverrides { get; set; } = new System.Collections.Generic.List<Connection>();

		/// <summary>
		/// IDs of the sessions opened last, the most recent first.
		/// </summary>
		public System.Collections.Generic.List<string> MostRecentlyUsed { get; set; } = new System.Collections.Generic.List<string>();
	}
}
