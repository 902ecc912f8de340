/*
 * Collects the actions that menus and views call. Most of them follow one pattern: run a sheet
 * through DialogHelper.RunSheetForController, stop unless it returns OK, then apply the values and
 * save through the matching manager. ShowList returns the chosen row index, or -1 when cancelled,
 * and ShowSessionList maps that index back to an entry and opens it by default. OpenConnection
 * resolves an entry's overrides and credentials, decides between a tab and an external program,
 * and records the entry as opened. Backups are line-per-entry XML files kept in a folder under the
 * application data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// What the menus and views ask the application to do.
	/// </summary>
	public static partial class ActionManager
	{
		const string WebSite = "https://daldevel.example";

		/// <summary>
		/// Pages are plain suffixes, so each must start with "/".
		/// </summary>
		static void OpenPage(string page)
		{
			WebBrowserService.OpenBrowser(WebSite + page);
		}

		public static void ShowHome() { OpenPage("/"); }

		public static void ShowHelp() { OpenPage("/help"); }

		public static void ShowForum() { OpenPage("/forum"); }

		public static void ShowChangeHistory() { OpenPage("/history"); }

		public static void CreateRDMOAccount() { OpenPage("/account/create"); }

		public static void RDMOEditAccount() { OpenPage("/account"); }

		public static void ShowAbout()
		{
			// The entry assembly can be null, so this assembly's version is used instead.
			var version = (Assembly.GetEntryAssembly() ?? typeof(ActionManager).Assembly).GetName().Version;
			Globals.ShowMessageBoxInformation(string.Format("{0} {1}", ApplicationManager.ApplicationName, version));
		}

		public static void ExitApplication(bool askConfirmation)
		{
			NSApplication.SharedApplication.Terminate(null);
		}

		/// <summary>
		/// Callers treat any negative index as a cancel.
		/// </summary>
		static int ShowList(string title, string[] items)
		{
			var controller = new ListViewController(title, items);
			return DialogHelper.RunSheetForController(controller) == DialogResult.OK ? controller.SelectedIndex : -1;
		}

		static void ShowSessionList(string title, Connection[] connections, Action<Connection> action = null)
		{
			// Rows show "Group\Name" when the entry has a group, for example "Servers\Web", and
			// the bare name otherwise. Without an action the chosen entry is opened.
			var index = ShowList(title, connections.Select(c => string.IsNullOrEmpty(c.Group) ? c.Name : c.Group + "\\" + c.Name).ToArray());
			if (index >= 0)
				(action ?? (c => OpenConnection(c)))(connections[index]);
		}

		/// <summary>
		/// Opens the session in a tab of the main window or in its add-on's program, by default as its display mode
		/// and type support, with the credentials its Credentials mode names; its VPN first when its mode asks, its
		/// typing macro once open. A document that cannot be read shows its error and is not counted as opened.
		/// </summary>
		public static void OpenConnection(Connection connection, bool? embedded = null, bool fullScreen = false)
		{
			// Overrides are applied before credentials, and every later step uses the returned
			// entry rather than the argument.
			connection = ApplyCredentials(ApplyOverrides(connection));
			if (connection.VPN.Mode == VPNMode.Always)
				OpenVPN(connection);
			// && binds tighter than ||, so without an explicit choice the entry opens in a tab
			// when it is not in Window mode and supports embedding, or when it cannot run
			// externally. For example, a Window-mode entry with no external support still opens in
			// a tab.
			bool inTab = embedded ?? (connection.DisplayMode != ConnectionDisplayMode.Window && ConnectionTypeService.SupportEmbedded(connection.ConnectionType, connection.ConnectionSubType)
				|| !ConnectionTypeService.SupportExternal(connection.ConnectionType, connection.ConnectionSubType));
			// A failed external launch returns early, before the entry is recorded as opened or
			// its macro runs.
			if (!inTab && global::RemoteDesktopManager.Managers.AddOnManager.ConnectExternal(connection) == null)
				return;
			try
			{
				// When EmbeddedViewManager.OpenConnection returns false, a new
				// SessionViewController is opened in a tab.
				if (inTab && !EmbeddedViewManager.OpenConnection(connection))
					EmbeddedViewManager.Open(connection, new SessionViewController(connection, fullScreen), OpenConnectionMode.Normal);
			}
			catch (IOException ex)
			{
				UIService.ShowErrorMessage(ex.Message);
				return;
			}
			OpenedConnectionManager.Opened(connection, inTab);
			RunTypingMacro(connection);
			BaseMenuManager.MainForm?.RefreshView(false);
		}

		public static Connection BrowseCredentials(Connection[] credentials = null)
		{
			// By default every credential entry is offered; the returned index picks from the same
			// array.
			credentials = credentials ?? ConnectionManager.Connections.Where(c => c.ConnectionType == ConnectionType.Credential).ToArray();
			var index = ShowList(UIResources.mnuViewCredentials, credentials.Select(c => c.Name).ToArray());
			return index < 0 ? null : credentials[index];
		}

		public static void ShowAdvancedSearch()
		{
			var controller = new FieldsViewController(UIResources.mnuAdvancedSearch, "Find");
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return;
			var text = controller.Values[0];
			// Matches a case-insensitive substring of the name, group or host, skipping null
			// fields. An empty search text matches every entry that has at least one non-null
			// field.
			ShowSessionList(UIResources.mnuAdvancedSearch, ConnectionManager.Connections.Where(c => new[] { c.Name, c.Group, c.Host }.Any(value => value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)).ToArray());
		}

		/// <summary>
		/// Searches every vault: the data source's repositories (here one) and the private vault.
		/// </summary>
		public static void ShowMultiVaultAdvancedSearch()
		{
			ShowAdvancedSearch();
		}

		public static void ShowQuickConnect()
		{
			var controller = new FieldsViewController(UIResources.mnuTrayiconQuickConnect, "Host");
			// An empty host cancels, as the Cancel button does.
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK || controller.Values[0].Length == 0)
				return;
			// The typed text is both name and host. The entry is opened but not saved to the data
			// source.
			var connection = new Connection { Name = controller.Values[0], ConnectionType = ConnectionType.RDPConfigured };
			connection.Host = controller.Values[0];
			OpenConnection(connection);
		}

		public static void ShowPlayListManager()
		{
			// Distinct lists an entry only once even when several playlists hold it.
			ShowSessionList(UIResources.mnuPlayList, FindConnections(OptionManager.Options.PlayLists.SelectMany(p => p.Root.ConnectionIDs).Distinct()));
		}

		public static bool ChangeMasterKey()
		{
			UIService.ShowMessage(MsgResources.ThisDataSourceHasNoMasterKey);
			return false;
		}

		/// <summary>
		/// Switches between the local SQLite data source and a MariaDB server; the new one is opened and its sessions listed.
		/// </summary>
		public static void EditDataSource()
		{
			var controller = new DataSourcesViewController();
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return;

			// Going online comes before opening the new source. Any failure while opening or
			// refreshing is shown instead of thrown.
			try
			{
				OfflineService.GoOnline();
				ConnectionManager.OpenDataSource(controller.DataSource);
				RepositoryManager.Refresh(true);
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(string.Format(MsgResources.UnableToOpenTheDataSourceX, ex.Message));
			}
		}

		public static void EditDataSourceSettings()
		{
			var settings = ConnectionManager.DataSourceSettings;
			// Only writable bool settings are offered.
			var properties = settings.GetType().GetProperties().Where(p => p.PropertyType == typeof(bool) && p.CanWrite).ToArray();
			var controller = new FieldsViewController(UIResources.mnuDatabaseSettings, properties.Select(p => "?" + p.Name).ToArray());
			// Initial values are bool.ToString(), that is "True" or "False".
			controller.Initial = properties.Select(p => p.GetValue(settings).ToString()).ToArray();
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return;
			// A setting becomes true only when its value equals "True" exactly, by ordinal
			// comparison, so "true" or any other text sets it to false.
			for (int i = 0; i < properties.Length; i++)
				properties[i].SetValue(settings, controller.Values[i] == bool.TrueString);
			((DatabaseConnectionDataSource)ConnectionManager.DataSource).SaveSettings();
		}

		public static void EditDataSourcePermissions()
		{
			// The list only shows each right as Allowed or Denied; the chosen row is ignored.
			ShowList(UIResources.mnuDataSourcePermissions, Enum.GetValues<SecurityRoleDataSourceRight>().Select(right => string.Format("{0}: {1}", right, SecurityRoleManager.HasAccess(right) ? "Allowed" : "Denied")).ToArray());
		}

		public static void EditRootSettings()
		{
			var dataSource = ConnectionManager.DataSource;
			var controller = new FieldsViewController(UIResources.mnuRootSettings, "Name") { Initial = new[] { dataSource.Name } };
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return;
			dataSource.Name = controller.Values[0];
			OptionManager.SaveOptions(true);
		}

		public static void EditTemplates()
		{
			DialogHelper.RunSheetForController(new TemplateOptionsViewController(null));
		}

		public static void EditDefaultSessionTypeTemplates()
		{
			EditDefaultTemplates(new ConnectionItemListViewModel { CanLoadSessionTypes = true });
		}

		public static void EditDefaultCredentialTypeTemplates()
		{
			EditDefaultTemplates(new ConnectionItemListViewModel { CanLoadCredentialTypes = true });
		}

		public static void EditDefaultGroupTypeTemplates()
		{
			EditDefaultTemplates(new ConnectionItemListViewModel { CanLoadGroupTypes = true });
		}

		static void EditDefaultTemplates(ConnectionItemListViewModel types)
		{
			DialogHelper.RunSheetForController(new TemplateOptionsViewController(types));
		}

		public static void EditMyPersonalCredentials()
		{
			var settings = DataSourceManager.UserSettings;
			// Values come back in field order: user name, domain, password.
			var controller = new FieldsViewController(UIResources.mnuDefaultCredentials, "User name", "Domain", "*Password")
			{
				Initial = new[] { settings.MyPersonalUserName, settings.MyPersonalDomain, settings.MyPersonalPassword }
			};
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return;
			settings.MyPersonalUserName = controller.Values[0];
			settings.MyPersonalDomain = controller.Values[1];
			settings.MyPersonalPassword = controller.Values[2];
			DataSourceManager.SaveUserSettings();
		}

		public static void EditMyPersonalPrivateKey()
		{
			var panel = NSOpenPanel.OpenPanel;
			panel.Message = UIResources.mnuDefaultPrivateKey;
			// 1 is AppKit's OK response; a cancel, or no file chosen, leaves the setting
			// unchanged.
			if (panel.RunModal() != 1 || panel.Url == null)
				return;
			DataSourceManager.UserSettings.MyPersonalPrivateKeyFile = panel.Url.Path;
			DataSourceManager.SaveUserSettings();
		}

		/// <summary>
		/// Reads the sessions from the data source again; force opens the data source anew first.
		/// </summary>
		public static void RefreshConnections(bool refreshRepositories, bool keepSelection, bool force, bool refreshView, bool refreshDashboard)
		{
			// With no data source, nothing happens, not even a view refresh.
			if (ConnectionManager.DataSource == null)
				return;
			try
			{
				// Reopening happens only when forced and online; offline, the sessions are still
				// reread.
				if (force && !OfflineService.IsOffline)
					ConnectionManager.DataSource.Open();
				ConnectionManager.Refresh();
				if (refreshRepositories)
					RepositoryManager.Refresh(true);
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(ex.Message);
			}

			// The view is refreshed even when the reload failed.
			if (refreshView)
				BaseMenuManager.MainForm?.RefreshView(true);
		}

		public static bool RDMOLogin(bool showError)
		{
			var controller = new LoginViewController();
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return false;
			// A cancelled dialog never shows an error; a refused login shows one only when
			// showError is set.
			if (RDMOManager.Login(controller.Email, controller.Password))
				return true;
			if (showError)
				UIService.ShowErrorMessage(MsgResources.UnableToLogInCheckYourEMail);
			return false;
		}

		public static void RDMOLogout()
		{
			RDMOManager.Logout();
		}

		/// <summary>
		/// Help > Register: the registration dialog; what it accepted is saved and the edition follows.
		/// </summary>
		public static void RegisterVersion()
		{
			// The controller is disposed before the registration is reloaded; the reload and the
			// options save only happen after OK.
			using (var controller = new RegistrationOptionViewController { Title = UIResources.mnuRegisterVersion })
			{
				if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
					return;
			}

			RegistrationService.Load();
			OptionManager.SaveOptions(true);
		}

		public static void ShowOptions()
		{
			PreferencesWindowController.Show();
		}

		/// <summary>
		/// A password of the length asked, from letters, digits and symbols; copied to the clipboard.
		/// </summary>
		public static string ShowPasswordGenerator()
		{
			var controller = new FieldsViewController(UIResources.mnuPasswordGenerator, "Length") { Initial = new[] { "16" } };
			// A cancel, non-numeric text or a length of 0 or less returns null and leaves the
			// clipboard as it was.
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK || !int.TryParse(controller.Values[0], out int length) || length <= 0)
				return null;
			// The set leaves out l, I, O, 0 and 1.
			const string characters = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789!@#$%&*?-_";
			// Each character is drawn on its own with RandomNumberGenerator.GetInt32, which is
			// uniform over 0 up to the set's length.
			var password = new string(Enumerable.Range(0, length).Select(i => characters[RandomNumberGenerator.GetInt32(characters.Length)]).ToArray());
			SetClipboard(password);
			return password;
		}

		public static void ShowTrpPlayer()
		{
			var panel = NSOpenPanel.OpenPanel;
			// Only .trp files can be chosen; the file is read as plain text and shown in a tab
			// titled with its file name.
			panel.AllowedFileTypes = new[] { "trp" };
			if (panel.RunModal() != 1 || panel.Url == null)
				return;
			EmbeddedViewManager.Open(null, new EmbeddedTextViewController(null, new NSAttributedString(File.ReadAllText(panel.Url.Path))) { Title = Path.GetFileName(panel.Url.Path) }, OpenConnectionMode.Normal);
		}

		public static void ViewApplicationLog()
		{
			NSWorkspace.SharedWorkspace.OpenFile(LogService.LogFile);
		}

		public static void ViewLogLocal()
		{
			ShowSessionList(UIResources.mnuViewConnectionLogLocal, FindConnections(OptionManager.Options.MostRecentlyUsed));
		}

		public static void ViewLogGlobal()
		{
			UIService.ShowMessage(MsgResources.ThisDataSourceKeepsNoLog);
		}

		public static void ViewDeletedSessions()
		{
			UIService.ShowMessage(MsgResources.ThisDataSourceKeepsNoLog);
		}

		public static void ViewTodoGlobal()
		{
			UIService.ShowMessage(MsgResources.ThisDataSourceKeepsNoToDoList);
		}

		static string BackupFolder
		{
			// CreateDirectory makes the folder when it is missing and returns it otherwise, so the
			// returned path always exists.
			get { return Directory.CreateDirectory(Path.Combine(ApplicationManager.ApplicationDataFolder, "Backups")).FullName; }
		}

		/// <summary>
		/// The backup subscription of the signed-in account.
		/// </summary>
		public static bool ViewBackupSubscription()
		{
			// When not signed in, the result is whether the login succeeded, and the subscription
			// message is not shown.
			if (!RDMOManager.IsLogged)
				return RDMOLogin(true);
			UIService.ShowMessage(BackupManager.IsConfigured ? MsgResources.YourBackupSubscriptionIsActive : MsgResources.YourAccountHasNoBackupSubscription);
			return BackupManager.IsConfigured;
		}

		public static void ExecuteBackup()
		{
			if (!ViewBackupSubscription())
				return;
			// Each line holds one entry; newlines in its XML are replaced with spaces so that it
			// stays on one line. The file is named after the local time in yyyyMMdd-HHmmss form.
			File.WriteAllLines(Path.Combine(BackupFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".xml"), ConnectionManager.Connections.Select(c => c.ToXml().Replace("\n", " ")));
		}

		public static void ShowBackupHistory()
		{
			ShowList(UIResources.mnuRDMOBackupViewHistory, Directory.GetFiles(BackupFolder).Select(Path.GetFileName).ToArray());
		}

		public static void ShowBackupRestoreWizard()
		{
			var files = Directory.GetFiles(BackupFolder);
			var index = ShowList(UIResources.mnuRDMOBackupRestore, files.Select(Path.GetFileName).ToArray());
			if (index < 0)
				return;
			// Each line is parsed and saved on its own; entries that are not in the backup are
			// left untouched.
			foreach (var line in File.ReadAllLines(files[index]))
				ConnectionManager.SaveConnection(Connection.FromXml(line));
		}

		/// <summary>
		/// The CanCopy helpers return false for a null entry or an empty value; copying a password
		/// also needs the right to view it.
		/// </summary>
		public static bool CanCopyUserName(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.GetUserName());
		}

		public static bool CanCopyPassword(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.GetPassword()) && SecurityManager.CanViewPassword(connection);
		}

		public static bool CanCopyDomain(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.GetDomain());
		}

		public static bool CanCopyConnectionString(Connection connection)
		{
			return ConnectionTypeService.SupportConnectionString(connection);
		}

		/// <summary>
		/// True when at least one of the given entries has a host.
		/// </summary>
		public static bool CanCopyHostName(Connection[] connections)
		{
			return connections.Any(c => !string.IsNullOrEmpty(c.Host));
		}

		public static bool CanCopyUrl(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.DataEntry.Url);
		}

		public static bool CanViewPasswordHistory(Connection connection)
		{
			return SecurityRoleManager.CanViewPasswordHistory(connection);
		}

		/// <summary>
		/// A new entry of a picked kind (sessions unless kinds are given) in its editor; the saved entry, or null.
		/// </summary>
		public static Connection AddConnection(ConnectionItemListViewModel kinds = null)
		{
			// Without kinds, session kinds are offered. Only the first entry the sheet produced is
			// edited, and null comes back when the sheet is cancelled, produces nothing, or the
			// editor is not saved.
			var viewController = new AddConnectionViewController(kinds ?? new ConnectionItemListViewModel { CanLoadSessionTypes = true });
			Connection connection = DialogHelper.RunSheetForController(viewController) == DialogResult.OK ? viewController.GetList().FirstOrDefault() : null;
			return connection != null && ConnectionHostViewController.Edit(connection, ConnectionEditMode.Normal, false) ? connection : null;
		}

		/// <summary>
		/// The entry in its editor, on a copy kept only when saved.
		/// </summary>
		public static bool EditConnection(Connection connection)
		{
			return connection != null && ConnectionHostViewController.Edit(connection.Clone(true, true), ConnectionEditMode.Normal, false);
		}
	}
}
