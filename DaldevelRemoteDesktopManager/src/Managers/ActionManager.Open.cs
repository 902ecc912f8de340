using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using RemoteDesktopManager.Managers;
using Servers;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The Open variants of the session menu, the items of opened sessions and the sessions' VPN.
	/// </summary>
	public static partial class ActionManager
	{
		// The programs that VPN > Open started, by VPN entry.
		static readonly Dictionary<string, Process> vpns = new Dictionary<string, Process>();

		/// <summary>
		/// Opens a copy of each session, changed for that opening only.
		/// </summary>
		public static void OpenConnections(Connection[] connections, Action<Connection> change)
		{
			foreach (Connection connection in connections)
			{
				Connection opening = connection.Clone(true, false);
				change(opening);
				OpenConnection(opening);
			}
		}

		/// <summary>
		/// The opening uses the user name and password of the credential entry, or none.
		/// </summary>
		public static void SetCredentials(Connection opening, Connection credential)
		{
			opening.CredentialSource = CredentialSourceMode.RDM;
			opening.SetUserName(credential?.GetUserName());
			opening.SetPassword(credential?.GetPassword());
			opening.SetDomain(credential?.GetDomain());
		}

		/// <summary>
		/// A copy of the session with the credentials its Credentials mode names: the linked entry's (a password
		/// manager entry chosen from the list gives its user name), My Default Credentials or the embedded credential.
		/// Its own credentials, and the modes whose source this client does not hold, leave the session as it is.
		/// </summary>
		static Connection ApplyCredentials(Connection connection)
		{
			UserSettings settings = DataSourceManager.UserSettings;
			Connection credential = connection.CredentialSource switch
			{
				CredentialSourceMode.Session => connection.CredentialConnection,
				CredentialSourceMode.MyPersonalCredential => new Connection { ConnectionType = ConnectionType.Credential, Credentials = { UserName = settings.MyPersonalUserName, Domain = settings.MyPersonalDomain, Password = settings.MyPersonalPassword } },
				CredentialSourceMode.EmbeddedCredential => new Connection { ConnectionType = ConnectionType.Credential, Credentials = connection.Credentials },
				_ => null
			};
			if (credential == null)
				return connection;
			Connection opening = connection.Clone(true, false);
			SetCredentials(opening, credential);
			if (!string.IsNullOrEmpty(connection.CredentialDynamicValue) && CredentialTypeService.SupportCredentialDynamicValue(credential.ID, false))
				opening.SetUserName(PasswordManagerServer.GetEntries(credential.Credentials.VaultFile).FirstOrDefault(e => e.Id == connection.CredentialDynamicValue)?.UserName);
			return opening;
		}

		public static void OpenWithCredentialEntry(Connection[] connections)
		{
			Connection credential = BrowseCredentials();
			if (credential != null)
				OpenConnections(connections, c => SetCredentials(c, credential));
		}

		/// <summary>
		/// Opens the session with a chosen template's settings; it keeps its ID, name, folder and host.
		/// </summary>
		public static void OpenWithTemplate(Connection connection)
		{
			Connection[] templates = TemplateService.Templates;
			int index = ShowList(UIResources.mnuOpenFromTemplate, templates.Select(TemplateService.GetTemplateName).ToArray());
			if (index < 0)
				return;
			Connection opening = templates[index];
			(opening.ID, opening.Name, opening.Group, opening.Host) = (connection.ID, connection.Name, connection.Group, connection.Host);
			OpenConnection(opening);
		}

		public static void OpenWithAlternateHost(Connection connection)
		{
			int index = ShowList(UIResources.mnuOpenPromptAlternateHost, connection.AlternateHostList);
			if (index >= 0)
				OpenConnections(new[] { connection }, c => c.Host = connection.AlternateHostList[index]);
		}

		public static void OpenSharedFolders(Connection connection)
		{
			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("smb://" + connection.Host));
		}

		/// <summary>
		/// Closes the tabs of the sessions: their sessions end.
		/// </summary>
		public static void CloseConnections(Connection[] connections)
		{
			Close(connections.SelectMany(EmbeddedViewManager.ViewsOf).ToArray());
		}

		static void Close(IEmbeddedView[] views)
		{
			foreach (IEmbeddedView view in views)
				EmbeddedViewManager.Close(view);
		}

		public static void FocusConnection(Connection connection)
		{
			EmbeddedViewManager.Open(connection, EmbeddedViewManager.ViewsOf(connection)[0]);
		}

		/// <summary>
		/// Opens the session in a new tab, then closes its old tabs.
		/// </summary>
		public static void Reconnect(Connection connection)
		{
			IEmbeddedView[] views = EmbeddedViewManager.ViewsOf(connection);
			OpenConnection(connection, true);
			Close(views);
		}

		/// <summary>
		/// SendKeys takes one key a call, so the macro is sent key by key: a braced name or a single character.
		/// </summary>
		public static void RunTypingMacro(Connection connection)
		{
			foreach (Match key in Regex.Matches(connection.Events.AfterConnectionTypingMacro ?? string.Empty, @"\{[^}]*\}|."))
				SendKeys.Send(key.Value);
		}

		/// <summary>
		/// Starts the program of the session's VPN entry through its add-on, unless it runs.
		/// </summary>
		public static void OpenVPN(Connection connection)
		{
			Connection vpn = ConnectionManager.FindConnection(connection.VPN.ConnectionID);
			if (vpn == null || vpns.TryGetValue(vpn.ID, out Process running) && !running.HasExited)
				return;
			Process process = AddOnManager.FindVPNAddOn(vpn.VPN.ApplicationSubType)?.Connect();
			if (process != null)
				vpns[vpn.ID] = process;
		}

		public static void CloseVPN(Connection connection)
		{
			if (vpns.Remove(connection.VPN.ConnectionID ?? string.Empty, out Process process) && !process.HasExited)
				process.Kill();
		}
	}
}
