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
		/// What File > Lock asks for: the hash of the application password (or the computer password
		/// marker), the Yubikey, the authenticator secret, the fingerprint.
		/// </summary>
		public string LockApplicationLogon { get; set; }

		public string LockYubikey { get; set; }

		public string LockGoogleAuthenticatorKey { get; set; }

		public bool LockProtectWithFingerprint { get; set; }
	}
}
