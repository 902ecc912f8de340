using System.IO;
using System.Linq;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// Offline mode: the sessions of a server data source are kept in a local cache and listed
	/// from it, read-only, until the application goes online again.
	/// </summary>
	public static class OfflineService
	{
		public static bool IsOffline { get; private set; }

		public static bool IsOnlineOrWritableOffline
		{
			get { return !IsOffline; }
		}

		public static string CacheFile
		{
			get { return Path.Combine(ApplicationManager.ApplicationDataFolder, "Offline.xml"); }
		}

		/// <summary>
		/// Only a server data source has an offline cache; a local file is always at hand.
		/// </summary>
		public static bool AllowOffline(OfflineMode mode)
		{
			return ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsAdvancedDataSource;
		}

		public static void GoOffline(ConnectionDataSource dataSource)
		{
			if (dataSource == null || IsOffline || !AskOfflinePassword())
				return;
			new XElement("Offline", ConnectionManager.Connections.Select(connection => XElement.Parse(connection.ToXml()))).Save(CacheFile);
			IsOffline = true;
			ConnectionManager.Refresh();
		}

		/// <summary>
		/// Enhanced security with the prompt asks for the offline password, checked against its hash.
		/// </summary>
		static bool AskOfflinePassword()
		{
			if (OptionManager.Options.OfflineSecurity != OfflineSecurity.EnhancedSecurity || !OptionManager.Options.PromptForOfflineAccess)
				return true;
			var result = UIService.ShowOfflinePassword(string.Empty, false);
			return !result.Canceled && EncryptionService.CreateHash(result.Password) == StringUtils.FromSecureString(OptionManager.Options.OfflinePassword);
		}

		public static void GoOnline()
		{
			if (!IsOffline)
				return;
			IsOffline = false;
			ConnectionManager.Refresh();
		}

		/// <summary>
		/// Enhanced security keeps the hash of the offline password, which a later change must be
		/// given first; default security keeps none.
		/// </summary>
		public static void ChangeOfflineSecurity(OfflineSecurity security, string password, bool promptForOfflineAccess)
		{
			if (security == OfflineSecurity.DefaultSecurity)
				OptionManager.Options.OfflinePassword = null;
			else if (!string.IsNullOrEmpty(password))
				OptionManager.Options.OfflinePassword = StringUtils.ToSecureString(EncryptionService.CreateHash(password));
		}

		public static Connection[] LoadCache()
		{
			if (!File.Exists(CacheFile))
				return new Connection[0];
			return XElement.Load(CacheFile).Elements().Select(element => Connection.FromXml(element.ToString())).ToArray();
		}
	}
}
