/*
 * Builds the application's main menu bar from menu item wrappers and keeps each item's enabled,
 * visible and checked state in step with registration, connection, offline, security and cloud
 * sign-in state. The constructor runs the Init methods, which fill each submenu, give items names,
 * titles, icons and commands, and wrap the cloud submenus with account rows through the Enrich
 * methods. InternalSetControlStates then recomputes every state section by section from static
 * services, and the Menus property returns only the top-level menus that are left visible. Click
 * handlers mostly forward to those services or open sheets. The Workspaces submenu is rebuilt
 * lazily when it opens, using a stamp of the workspace names and a string Tag on every entry it
 * adds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using AppKit;
using Client;
using Client.Mac.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class MainMenuManager : BaseMenuManager
	{
		/// <summary>
		/// Joined workspace names from the last rebuild. Only RefreshWorkspaces reads and writes
		/// it, comparing it with a freshly built stamp to choose between a full rebuild and a plain
		/// state refresh.
		/// </summary>
		private string workspacesStamp;
		/// <summary>
		/// Each item field, whether typed as the interface or the concrete class, is created as a
		/// ToolStripMenuItem when the manager is constructed, before the Init methods run, so
		/// neither the Init nor the state methods meet a null item. Being readonly, the references
		/// stay fixed for the manager's lifetime and only their properties change.
		/// </summary>
		public readonly IToolStripMenuItem MnuAbout = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuAdmin = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAdvancedSearch = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuAllConnection = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuAuthAnvilPasswordServerAccount = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuChangeCurrentPassword = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuChangeHistory = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuChangeMasterKey = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuCheckVersion = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuCloseAll = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuCloseCurrent = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuConvertTo = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuCyberArkAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuCyberArkAimAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDatabaseSettings = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDataSourcePermissions = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDataSources = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDefaultCredentialTypeTemplates = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDefaultGroupTypeTemplates = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDefaultSessionTypeTemplates = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDefaultSettings = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDiagnostic = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuDPSCredentialsAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuOnePasswordAccountSettings = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuEmailSupport = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuExit = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuExport = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuExtensionsManager = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuExtract = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuFavoriteConnection = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuFile = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuFilterFocus = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuFilterSearch = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuForceRefresh = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuForum = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGoOffline = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGoogleDriveAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuGoOnline = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuHelp = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuHelpOnline = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuHomePage = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuImport = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuKeeperMyAccountSettings = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuLockApplication = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuManagePassword = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuMRUConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuMultiVaultAdvancedSearch = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuMyAccountInfo = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuMyDataSourceInfo = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuMyDefaultCredentials = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuMyDefaultPrivateKey = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuMyInventory = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenedConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenedConnectionGlobal = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuOpenedConnectionLocal = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuOptions = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPackDataSource = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuPasswordAnalyzer = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuPasswordGenerator = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPersonalConnection = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuPleasantPasswordServerAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuPMProUserSettingsManager = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuProfiler = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuQuickConnect = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMO = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackup = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupExecute = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupLogin = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupLogout = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupRestore = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupViewHistory = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupViewSubscription = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRDMOCreateAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRDMOEditAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRDMOLogin = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRDMOLogout = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRefresh = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRegisterVersion = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuReports = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRepository = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuResetLayout = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRoles = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuRootSettings = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSecretServerAccount = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSecurityGroups = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSecurityProvider = new ToolStripMenuItem();
		/// <summary>
		/// Unlike the other items, this one is created with the constructor argument true.
		/// SetFileControlStates shows it only when the master key item or the password management
		/// item is visible.
		/// </summary>
		public readonly IToolStripMenuItem MnuSeparator = new ToolStripMenuItem(true);
		public readonly IToolStripMenuItem MnuSubConnection = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuSupport = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuTeamPassSettingsManager = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuTemplate = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuTemplates = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleDashboard = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleDetails = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuToggleNavigation = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuTools = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuTrpPlayer = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuUsers = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuView = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewConnectionLogGlobal = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewConnectionLogLocal = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewCredentials = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewDeleted = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuViewLog = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewPlayList = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuViewSessionLogs = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuViewTodoGlobal = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuWindow = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuWorkspaces = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuWorkspacesCreate = new ToolStripMenuItem();
		public readonly IToolStripMenuItem MnuWorkspacesManage = new ToolStripMenuItem();
		/// <summary>
		/// SepMyAccountInfo splits the personal credential items from the account settings items in
		/// the My Account Info submenu. SepRDMOBackup is shown only together with the backup
		/// actions, under the same flag.
		/// </summary>
		public readonly ToolStripSeparator SepMyAccountInfo = new ToolStripSeparator();
		public readonly ToolStripSeparator SepRDMOBackup = new ToolStripSeparator();
		/// <summary>
		/// Placed by EnrichRDMOBackupMenu under the backup account rows and shown only while signed
		/// in.
		/// </summary>
		readonly ToolStripSeparator sepRDMOBackupEnriched = new ToolStripSeparator();

		/// <summary>
		/// Holds the workspace items added by the last rebuild. ClearDynamicWorkspaces empties it
		/// but finds what to remove from the submenu by Tag, which is why the workspace separator,
		/// never added to this list, is still removed.
		/// </summary>
		readonly System.Collections.Generic.List<IToolStripMenuItem> dynamicWorkspaceMenus = new System.Collections.Generic.List<IToolStripMenuItem>();

		/// <summary>
		/// Two session menu managers fixed at construction, one in Edit mode and one in
		/// ImportExport mode. Field initializers run before the constructor body, so InitFileMenus
		/// can already read the import and export arrays.
		/// </summary>
		readonly SessionMenuManager editMenuManager = new SessionMenuManager(SessionMenuMode.Edit);
		readonly SessionMenuManager importExportMenuManager = new SessionMenuManager(SessionMenuMode.ImportExport);
		/// <summary>
		/// Admin submenu separators. sepAdmin2 sits before Security Provider and is enabled with
		/// isSupported; sepAdmin sits before View Deleted and its visibility depends on the data
		/// source type.
		/// </summary>
		readonly ToolStripSeparator sepAdmin = new ToolStripSeparator();
		readonly ToolStripSeparator sepAdmin2 = new ToolStripSeparator();
		/// <summary>
		/// Separates Templates from the three per-type template items in Default Settings; no state
		/// method changes it.
		/// </summary>
		readonly ToolStripSeparator sepDefaultTemplates = new ToolStripSeparator();
		readonly ToolStripSeparator sepRDMO = new ToolStripSeparator();
		readonly ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
		/// <summary>
		/// Account rows and the Automatic Sign In toggle inserted by the Enrich methods.
		/// SetAdditionalFileControlStates fills their text, keeps the account rows disabled and
		/// shows them only while signed in.
		/// </summary>
		public readonly ToolStripMenuItem MnuRDMOAccountEmail = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOAccountName = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOAutomaticSignIn = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupAccountEmail = new ToolStripMenuItem();
		public readonly ToolStripMenuItem MnuRDMOBackupAccountName = new ToolStripMenuItem();
		/// <summary>
		/// The top and bottom separators that EnrichRDMOMenu wraps around the core cloud items;
		/// both follow the sign-in state.
		/// </summary>
		private readonly ToolStripSeparator sepRDMOEnriched = new ToolStripSeparator();
		private readonly ToolStripSeparator sepRDMOEnriched2 = new ToolStripSeparator();

		/// <summary>
		/// The body only builds menu structure and calls no state method itself. The Workspaces
		/// submenu holds just Create and Manage until it first opens and RefreshWorkspaces adds the
		/// saved workspaces.
		/// </summary>
		public MainMenuManager()
		{
			// InitFileMenus puts MnuRDMO and MnuRDMOBackup into File while they are still empty.
			// The next two calls fill them and end with their Enrich step, which must stay last
			// because it wraps whatever items those submenus already hold.
			InitFileMenus();
			InitRDMOMenus();
			InitRDMOBackupMenus();
			InitViewMenus();
			InitToolsMenus();
			InitWindowMenus();
			InitHelpMenus();
			// Only hooks the submenu update event; the workspace list itself is filled on demand,
			// not here.
			InitWorkspacesMenus();
		}

		/// <summary>
		/// Ready means both registration and the connection manager are ready. This is stricter
		/// than IsReadyOrOffline, which also accepts an offline connection manager.
		/// </summary>
		public static bool IsReady
		{
			get
			{
				// Registration is tested first and short-circuits, so the connection manager is
				// not queried while registration is not ready.
				if (!RegistrationService.IsReady)
					return false;

				if (!ConnectionManager.IsReady)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Items enabled through this property stay usable while the application works offline.
		/// </summary>
		public static bool IsReadyOrOffline
		{
			get
			{
				if (!RegistrationService.IsReady)
					return false;

				// Only this test differs from IsReady. The state methods use this looser value for
				// items that must keep working offline, such as the external account settings and
				// the playlist.
				if (!ConnectionManager.IsReadyOrOffline)
					return false;

				return true;
			}
		}

		/// <summary>
		/// This class only refreshes this manager's states, first in InternalSetControlStates; none
		/// of the Init methods add its items to a menu.
		/// </summary>
		public SessionMenuManager EditMenuManager
		{
			get { return this.editMenuManager; }
		}

		/// <summary>
		/// Its ImportMenus and ExportMenus arrays become the Import and Export submenus in
		/// InitFileMenus.
		/// </summary>
		public SessionMenuManager ImportExportMenuManager
		{
			get { return this.importExportMenuManager; }
		}

		/// <summary>
		/// Only visible top-level menus are returned, so the menu bar drops Admin when no data
		/// source is set. The Window menu is not part of this list.
		/// </summary>
		public override IToolStripMenuItem[] Menus
		{
			get
			{
				// A new array is built and filtered on every read, so the result follows the
				// Visible flags from the latest state pass. Order is File, View, Tools, Help,
				// Admin. Example: with no data source and the IsRemoteDesktopManager flag off,
				// Admin and Tools are hidden and only File, View and Help are returned.
				return new[]
				{
					this.MnuFile,
					this.MnuView,
					this.MnuTools,
					this.MnuHelp,
					this.MnuAdmin
				}.Where(item => item.Visible).ToArray();
			}
		}

		/// <summary>
		/// The update event fires whenever the submenu is about to be shown. Only an NSMenu sender
		/// triggers a rebuild, and any other sender is ignored.
		/// </summary>
		void MnuWorkspaces_SubMenuWillNeedsUpdate(object sender, EventArgs e)
		{
			if (!(sender is NSMenu))
				return;

			// RefreshWorkspaces returns before touching any state when its IsRemoteDesktopManager
			// check fails, so the submenu then keeps only Create and Manage.
			this.RefreshWorkspaces();
		}

		/// <summary>
		/// Needs a key window whose controller is an ISplitableForm with a tab container. Without
		/// one the click does nothing. The enabling rule in SetFileControlStates checks all but the tab container.
		/// </summary>
		public void MnuWorkspacesCreateClick(object sender, EventArgs args)
		{
			// Null when no window has key status; the click then does nothing at all.
			var keyWindow = NSApplication.SharedApplication.KeyWindow;

			if (keyWindow == null)
				return;

			// An as cast, so a window whose controller is any other type yields null and ends the
			// click quietly, without an error message.
			ISplitableForm splittable = keyWindow.WindowController as ISplitableForm;

			if (splittable == null || splittable.SplitableTabContainer == null)
				return;

			// Converts the container's current split layout into a split item and wraps it in a
			// new Workspace. Nothing is stored until the save below.
			var workspace = new Daldevel.RemoteDesktopManager.Business.Workspace(splittable.SplitableTabContainer.ToWorkspaceSplitItem());
			// A workspace whose root is missing or invalid is rejected with an error before the
			// editor opens, so nothing invalid is ever saved.
			if (workspace.Root == null || !workspace.Root.IsValid())
			{
				// This path returns before the editor sheet opens, so an invalid layout never
				// reaches WorkspaceManager.
				UIService.ShowErrorMessage(MsgResources.TheWorkspaceIsInvalid);
				return;
			}

			// The workspace is saved only when the editor sheet returns OK. Cancelling discards
			// it.
			if (DialogHelper.RunSheetForController(new WorkspaceEditorViewController(workspace), keyWindow) == DialogResult.OK)
			{
				// The new name reaches the menu only when the Workspaces submenu next opens,
				// because RefreshWorkspaces then builds a stamp that differs from the stored one.
				WorkspaceManager.SaveWorkspace(workspace);
			}
		}

		/// <summary>
		/// The manager sheet's result is not checked. A workspace is executed whenever the
		/// controller exposes one after the sheet closes.
		/// </summary>
		public void MnuWorkspacesManageClick(object sender, EventArgs args)
		{
			// A new manager controller is created per click, so no selection carries over from a
			// previous opening.
			var viewController = new WorkspacesManagerViewController();
			DialogHelper.RunSheetForController(viewController);

			// Only the controller's Workspace property decides; whatever the sheet returned, a
			// null value leaves nothing to execute.
			if (viewController.Workspace != null)
			{
				WorkspaceManager.ExecuteWorkspace(viewController.Workspace);
			}
		}

		/// <summary>
		/// Returns true only when the dynamic items were rebuilt. It returns false when the
		/// application is not Remote Desktop Manager or when the names are unchanged.
		/// </summary>
		public bool RefreshWorkspaces()
		{
			if (!RegistrationManager.IsRemoteDesktopManager)
				return false;

			// The names array gives both the order in which items are added and, through Length,
			// whether a separator is added.
			var names = WorkspaceManager.GetWorkspaceNames();
			// The stamp joins every workspace name with the class name as separator, so ["A","B"]
			// gives "AMainMenuManagerB". It changes whenever a name is added, removed, renamed or
			// reordered. It starts as null and string.Join never returns null, so the first call
			// always rebuilds, even when the list is empty and the stamp is "".
			var stamp = string.Join(nameof(MainMenuManager), names);
			// If the names are unchanged, the dynamic items stay as they are and only the enabled
			// and visible states are refreshed. This avoids rebuilding the submenu every time it
			// opens.
			if (stamp == workspacesStamp)
			{
				this.SetControlStates();
				return false;
			}

			// Erase the previous view
			this.ClearDynamicWorkspaces();

			// The stamp is stored only after the old items are cleared, so the stamp always
			// describes what the submenu currently holds.
			this.workspacesStamp = stamp;

			// The separator is added only when at least one workspace exists, so an empty list
			// leaves just the Create and Manage items with no trailing separator.
			if (names.Length > 0)
			{
				// A fresh separator is made on each rebuild. It is not kept in
				// dynamicWorkspaceMenus; its string Tag alone lets ClearDynamicWorkspaces find and
				// remove it on the next rebuild.
				IToolStripSeparator sep = new ToolStripSeparator();
				((IToolStripMenuItem)sep).Tag = "WKSP";
				this.MnuWorkspaces.DropDownItems.Add(sep);
			}

			foreach (var wks in names)
			{
				// Items are appended after Create and Manage. Example: names A and B produce
				// Create, Manage, separator, A, B; a duplicate name would simply add a second item
				// with the same Name and Tag.
				IToolStripMenuItem item = new ToolStripMenuItem();
				item.Name = wks;
				item.Text = wks;
				// Tag holds the workspace name. Workspace_Click uses it to look the workspace up,
				// and ClearDynamicWorkspaces uses its string type to decide what to remove.
				item.Tag = wks;
				// All workspace items share Workspace_Click; the clicked item's Tag tells it which
				// workspace to run.
				item.Command = new Command()
				{
					Target = this,
					Handler = new EventHandler(this.Workspace_Click)
				};
				this.MnuWorkspaces.DropDownItems.Add(item);
				// Added to both the submenu and the tracking list, which ClearDynamicWorkspaces
				// empties on the next rebuild.
				this.dynamicWorkspaceMenus.Add(item);
			}

			// The base SetControlStates is called on this path as well as on the unchanged path,
			// so states are refreshed whether or not the items were rebuilt.
			this.SetControlStates();
			return true;
		}

		/// <summary>
		/// Computes Admin-menu visibility and enabling from data source security support, offline
		/// state, readiness and role rights.
		/// </summary>
		public void SetAdministrationControlStates()
		{
			// The security features count as supported only when a data source exists, reports
			// security support and is not offline. Going offline therefore hides Users, Groups,
			// Roles and Repositories.
			bool isSupported = ConnectionManager.DataSource != null && ConnectionManager.DataSource.Security?.IsSupported == true && !OfflineService.IsOffline;
			// Every narrower flag below starts from isSupported, so none can be true offline or
			// without a data source. Groups also require ConnectionManager.IsReady here, while
			// Users and Roles test readiness only where their Enabled value is set.
			bool isUserSupported = isSupported && ConnectionManager.DataSource?.Security?.IsUserSupported == true;
			bool isSecurityGroupSupported = isSupported && ConnectionManager.DataSource?.Security?.IsSecurityGroupSupported == true && ConnectionManager.IsReady;
			bool isSecurityRoleSupported = isSupported && ConnectionManager.DataSource?.Security?.IsRoleSupported == true;
			// Repository support is read from DataSourceService.DataSource, whereas isSupported
			// itself was computed from ConnectionManager.DataSource.
			bool isRepositorySupported = isSupported && DataSourceService.DataSource?.Security?.IsRepositorySupported == true;
			// Version history needs a ready, online connection whose data source log supports it.
			// This drives the View Deleted item.
			bool isVersionHistorySupported = ConnectionManager.IsReady && ConnectionManager.DataSource?.Log.IsVersionHistorySupported == true && !OfflineService.IsOffline;
			// Snapshot of the static IsReady, which also requires registration; several Enabled
			// lines below use ConnectionManager.IsReady alone instead.
			bool isReady = MainMenuManager.IsReady;

			// Admin appears as soon as any data source is set, but is enabled only when IsReady.
			// This lets the Menus property include it before the connection is up.
			this.MnuAdmin.Visible = ConnectionManager.DataSource != null;
			this.MnuAdmin.Enabled = isReady;

			// Root Settings visibility needs the full view mode and the RootSettings right, while
			// enabling depends only on RootConnectionService.CanEditRoot. Example: in the Favorite
			// view mode the item is hidden whatever the user's rights.
			this.MnuRootSettings.Visible = UIService.ViewMode == ViewMode.Full && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.RootSettings);
			this.MnuRootSettings.Enabled = RootConnectionService.CanEditRoot;
			this.MnuUsers.Visible = isUserSupported;
			// Enabling adds readiness and the ManageUser right on top of user support. Example:
			// online, ready and users supported but no ManageUser right gives a visible but greyed
			// Users item.
			this.MnuUsers.Enabled = isUserSupported && ConnectionManager.IsReady && isSupported && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageUser);
			this.MnuSecurityGroups.Visible = isSecurityGroupSupported;
			// Groups are enabled by administrator status from SecurityService rather than by a
			// role right, unlike Users and Roles.
			this.MnuSecurityGroups.Enabled = isSecurityGroupSupported && ConnectionManager.IsReady && SecurityService.IsAdministrator;
			this.MnuRepository.Visible = isRepositorySupported;
			// Enabling here does not test isRepositorySupported, so the two flags can disagree.
			// Example: ready, online and administrator with no repository support gives Enabled
			// true on an item that stays hidden.
			this.MnuRepository.Enabled = ConnectionManager.IsReady && isSupported && SecurityService.IsAdministrator;
			this.MnuRoles.Visible = isSecurityRoleSupported;
			// Roles follow the same pattern as Users, checked against the ManageRole right
			// instead.
			this.MnuRoles.Enabled = isSecurityRoleSupported && ConnectionManager.IsReady && isSupported && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ManageRole);
			this.sepAdmin2.Enabled = isSupported;
			// This line dereferences DataSourceService.DataSource without a null check, relying on
			// isSupported having already required a non-null ConnectionManager.DataSource.
			this.MnuSecurityProvider.Visible = isSupported && !RegistrationService.IsFreeEdition && SecurityManager.IsAdministrator && DataSourceService.DataSource.DataSourceType != DataSourceType.Fake;
			// Enabling needs only IsReady; the visibility above already requires online support, a
			// non-free edition, administrator rights and a data source type other than Fake.
			this.MnuSecurityProvider.Enabled = isReady;
			// Visibility needs online security support and a data source that supports data source
			// settings; enabling needs readiness and the DataSourceSettings right.
			this.MnuDatabaseSettings.Visible = isSupported && ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsDataSourceSettingsSupported;
			this.MnuDatabaseSettings.Enabled = isSupported && ConnectionManager.IsReady && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DataSourceSettings);
			// Permissions read DataSourceManager.DataSource and need SecurityManager administrator
			// rights to be shown; enabling then needs only IsReady.
			this.MnuDataSourcePermissions.Visible = isSupported && DataSourceManager.DataSource != null && DataSourceManager.DataSource.IsDataSourceSettingsSupported && SecurityManager.IsAdministrator;
			this.MnuDataSourcePermissions.Enabled = isReady;
			this.sepAdmin.Enabled = isSupported;
			// This separator shows only for XML data sources, independent of isSupported, which
			// only controls its enabled state.
			this.sepAdmin.Visible = ConnectionManager.DataSource != null && ConnectionManager.DataSource is XmlConnectionDataSource;
			// Shown only with version history support and the ViewDeleted right. Since that
			// support requires being online, going offline hides the item.
			this.MnuViewDeleted.Visible = isVersionHistorySupported && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ViewDeleted);
			this.MnuViewDeleted.Enabled = isReady;
			// Reports and Pack Data Source are shown on every pass and only their enabling varies:
			// Reports needs the Report right, Pack Data Source administrator status, both with a
			// ready connection.
			this.MnuReports.Visible = true;
			this.MnuReports.Enabled = ConnectionManager.IsReady && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.Report);
			this.MnuPackDataSource.Visible = true;
			this.MnuPackDataSource.Enabled = ConnectionManager.IsReady && SecurityService.IsAdministrator;
			// Enabled requires a ready, online, advanced data source that allows password changes.
			// The && chain stops before Security is read when the data source is null.
			this.MnuChangeCurrentPassword.Enabled = ConnectionManager.IsReady && ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsAdvancedDataSource && ConnectionManager.DataSource.Security.IsChangePasswordAllowed && !OfflineService.IsOffline;
			// This must stay after the Enabled assignment above because it reads that value. The
			// item is shown when usable, or when users are supported even if it is currently
			// disabled.
			this.MnuChangeCurrentPassword.Visible = this.MnuChangeCurrentPassword.Enabled || isUserSupported;
		}

		/// <summary>
		/// Sets items that do not depend on a data source, such as About, Options and Exit, to
		/// always enabled. Account settings are gated by edition.
		/// </summary>
		public void SetApplicationControlStates()
		{
			// Both readiness values are read once, so every item set in this pass sees the same
			// answer.
			bool isReady = IsReady;
			bool isReadyOrOffline = IsReadyOrOffline;
			this.MnuAbout.Enabled = true;
			this.MnuCheckVersion.Enabled = true;
			this.MnuRegisterVersion.Enabled = true;
			this.MnuOptions.Enabled = true;

			// Default settings and Templates share the DefaultTemplate right for visibility, while
			// enabling still waits for IsReady.
			this.MnuDefaultSettings.Visible = SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DefaultTemplate);
			this.MnuDefaultSettings.Enabled = isReady;
			this.MnuTemplates.Visible = SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DefaultTemplate);
			this.MnuTemplates.Enabled = isReady;
			// Session type templates need the IsRemoteDesktopManager flag and a non-free edition;
			// the credential and group type templates need only the non-free edition. All three
			// stay greyed until IsReady.
			this.MnuDefaultSessionTypeTemplates.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuDefaultSessionTypeTemplates.Enabled = isReady;
			this.MnuDefaultCredentialTypeTemplates.Visible = !RegistrationService.IsFreeEdition;
			this.MnuDefaultCredentialTypeTemplates.Enabled = isReady;
			this.MnuDefaultGroupTypeTemplates.Visible = !RegistrationService.IsFreeEdition;
			this.MnuDefaultGroupTypeTemplates.Enabled = isReady;
			// My Account Info is always shown but greyed until IsReady; it holds the personal
			// credential and external account items set below.
			this.MnuMyAccountInfo.Visible = true;
			this.MnuMyAccountInfo.Enabled = isReady;
			// Default credentials add isReady to visibility, unlike the private key item. Example:
			// before readiness, with the IsRemoteDesktopManager flag on, the credentials item is
			// hidden while the private key item shows greyed.
			this.MnuMyDefaultCredentials.Visible = ApplicationManager.IsRemoteDesktopManager && isReady;
			// The personal-credential items are shown by application type but disabled when policy
			// turns off personal credentials.
			this.MnuMyDefaultCredentials.Enabled = isReady && !PolicyManager.Policy.DisableMyPersonalCredentials;
            this.MnuMyDefaultPrivateKey.Visible = ApplicationManager.IsRemoteDesktopManager;
			this.MnuMyDefaultPrivateKey.Enabled = isReady && !PolicyManager.Policy.DisableMyPersonalCredentials;
            this.MnuPMProUserSettingsManager.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			// The third-party account settings below use IsReadyOrOffline, so they can be edited
			// while offline. They are hidden in the free edition.
			this.MnuPMProUserSettingsManager.Enabled = isReadyOrOffline;
			this.MnuPleasantPasswordServerAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuPleasantPasswordServerAccount.Enabled = isReadyOrOffline;
			this.MnuDPSCredentialsAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuDPSCredentialsAccount.Enabled = isReadyOrOffline;
			this.MnuKeeperMyAccountSettings.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuKeeperMyAccountSettings.Enabled = isReadyOrOffline;
            this.MnuOnePasswordAccountSettings.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuOnePasswordAccountSettings.Enabled = isReadyOrOffline;
			this.MnuSecretServerAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuSecretServerAccount.Enabled = isReadyOrOffline;
			// This item is shown only on a development computer, on top of the edition check.
			this.MnuAuthAnvilPasswordServerAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition && SystemService.IsDevelopmentComputer;
			this.MnuAuthAnvilPasswordServerAccount.Enabled = isReadyOrOffline;
			this.MnuTeamPassSettingsManager.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationService.IsFreeEdition;
			this.MnuTeamPassSettingsManager.Enabled = isReadyOrOffline;
			this.MnuGoogleDriveAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuGoogleDriveAccount.Enabled = isReadyOrOffline;
			this.MnuCyberArkAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuCyberArkAccount.Enabled = isReadyOrOffline;
            this.MnuCyberArkAimAccount.Visible = ApplicationManager.IsRemoteDesktopManager && !RegistrationManager.IsFreeEdition;
			this.MnuCyberArkAimAccount.Enabled = isReadyOrOffline;
			this.MnuExit.Enabled = true;
		}

		/// <summary>
		/// Sets the File menu states plus the cloud login, backup and account-info items.
		/// </summary>
		public void SetFileControlStates()
		{
			// Visibility follows DataSourceService.DataSource and enabling needs a ready, online
			// connection, so while offline the item shows greyed.
			this.MnuMyDataSourceInfo.Visible = DataSourceService.DataSource != null;
			this.MnuMyDataSourceInfo.Enabled = ConnectionManager.IsReady && !OfflineService.IsOffline;
			// Refresh and Force Refresh need only a data source, not readiness.
			this.MnuRefresh.Enabled = ConnectionManager.DataSource != null;
			this.MnuForceRefresh.Enabled = ConnectionManager.DataSource != null;
			// Always enabled, so the data source list can be opened even when no data source is
			// set.
			this.MnuDataSources.Enabled = true;
			// Uses the ApplicationService flag; RefreshWorkspaces checks RegistrationManager's
			// flag of the same name.
			this.MnuWorkspaces.Visible = ApplicationService.IsRemoteDesktopManager;
			// Create Workspace needs the key window's controller to be an ISplitableForm. This mirrors part of the
			// guard in MnuWorkspacesCreateClick.
			this.MnuWorkspacesCreate.Enabled = NSApplication.SharedApplication.KeyWindow != null && NSApplication.SharedApplication.KeyWindow.WindowController is ISplitableForm;

			// Offline and online are mutually exclusive. Go Offline shows only when online and
			// ready, and Go Online shows only when already offline. Both are hidden when offline
			// mode is not allowed for saved sessions.
			bool allowOfflineMode = OfflineService.AllowOffline(OfflineMode.SavedSessions);
			this.MnuGoOffline.Visible = allowOfflineMode && !OfflineService.IsOffline && ConnectionManager.IsReady;
			// Both Enabled values use ConnectionManager.IsReady alone. Example: online and ready
			// shows Go Offline enabled with Go Online hidden; once offline only Go Online shows,
			// greyed whenever the connection manager is not ready.
			this.MnuGoOffline.Enabled = ConnectionManager.IsReady;
			this.MnuGoOnline.Visible = allowOfflineMode && OfflineService.IsOffline;
			this.MnuGoOnline.Enabled = ConnectionManager.IsReady;
			// Enabled and visibility both come from LockService.CanLockApplication, which the
			// ShouldEnable callback set in InitFileMenus also reads.
			this.MnuLockApplication.Enabled = LockService.CanLockApplication;
			this.MnuLockApplication.Visible = LockService.CanLockApplication;
			// Login and Create Account show only when signed out, and Logout and Edit Account only
			// when signed in, so exactly one pair is visible.
			this.MnuRDMOLogin.Visible = !RDMOManager.IsLogged;
			this.MnuRDMOLogin.Enabled = !RDMOManager.IsLogged;
			this.MnuRDMOLogout.Visible = RDMOManager.IsLogged;
			this.MnuRDMOLogout.Enabled = RDMOManager.IsLogged;
			this.MnuRDMOCreateAccount.Visible = !RDMOManager.IsLogged;
			this.MnuRDMOCreateAccount.Enabled = !RDMOManager.IsLogged;
			this.MnuRDMOEditAccount.Visible = RDMOManager.IsLogged;
			this.MnuRDMOEditAccount.Enabled = RDMOManager.IsLogged;

			// Backup is shown only when backups are supported and the data source backup type is
			// Normal or Both. DataSourceService.DataSource is read without a null check here,
			// after BackupManager.IsSupported.
			this.MnuRDMOBackup.Visible = BackupManager.IsSupported
				&& (DataSourceService.DataSource.BackupConnectionType == BackupConnectionType.Normal
				|| DataSourceService.DataSource.BackupConnectionType == BackupConnectionType.Both);
			// Only visibility is set for the backup login pair; their enabled flags are not
			// changed here.
			this.MnuRDMOBackupLogin.Visible = !RDMOManager.IsLogged;
			this.MnuRDMOBackupLogout.Visible = RDMOManager.IsLogged;
			// View Subscription stays enabled on every pass and its visibility is not changed
			// here.
			this.MnuRDMOBackupViewSubscription.Enabled = true;

			// The backup actions need a signed-in account with a configured, unexpired backup.
			// Without one only login, logout and View Subscription remain.
			bool mnuRDMOBackupEnable = RDMOManager.IsLogged && BackupManager.IsConfigured && !BackupManager.IsExpired;

			// The separator and the three actions share the flag, so they appear and disappear
			// together.
			this.SepRDMOBackup.Visible = mnuRDMOBackupEnable;
			this.MnuRDMOBackupExecute.Visible = mnuRDMOBackupEnable;
			this.MnuRDMOBackupExecute.Enabled = mnuRDMOBackupEnable;
			this.MnuRDMOBackupViewHistory.Visible = mnuRDMOBackupEnable;
			this.MnuRDMOBackupViewHistory.Enabled = mnuRDMOBackupEnable;
			this.MnuRDMOBackupRestore.Visible = mnuRDMOBackupEnable;
			this.MnuRDMOBackupRestore.Enabled = mnuRDMOBackupEnable;
			// The master key item needs a data source that supports a master key; the password
			// item below needs a SQLite data source, and its is test is false when none is set.
			this.MnuChangeMasterKey.Visible = ConnectionManager.DataSource != null && ConnectionManager.DataSource.SupportMasterKey;
			this.MnuChangeMasterKey.Enabled = ConnectionManager.IsReady;
			this.MnuManagePassword.Visible = ConnectionManager.DataSource is SQLiteConnectionDataSource;
			this.MnuManagePassword.Enabled = ConnectionManager.IsReady;
			// This must follow the two assignments above because it reads their Visible values.
			// The separator hides when neither password item is shown.
			this.MnuSeparator.Visible = this.MnuManagePassword.Visible || this.MnuChangeMasterKey.Visible;
			this.MnuSeparator.Enabled = true;
			// The import and export submenu items are refreshed before their parent menus are set.
			this.ImportExportMenuManager.SetControlStates();
			this.MnuImport.Visible = true;
			// Import and Export are always shown and are enabled only with a ready connection.
			this.MnuImport.Enabled = ConnectionManager.IsReady;
			this.MnuExport.Visible = true;
			this.MnuExport.Enabled = ConnectionManager.IsReady;
			// Runs last so the account items reflect the sign-in state used above.
			this.SetAdditionalFileControlStates();
		}

		/// <summary>
		/// Only the session logs item depends on the IsRemoteDesktopManager flag; the other items
		/// set here are enabled on every pass. Help Online, Support, Change History, Diagnostic and
		/// Profiler get no state in this method.
		/// </summary>
		public void SetHelpControlStates()
		{
			this.MnuHomePage.Enabled = true;
			this.MnuViewLog.Enabled = true;
			this.MnuViewSessionLogs.Enabled = ApplicationManager.IsRemoteDesktopManager;
			this.MnuViewSessionLogs.Visible = ApplicationManager.IsRemoteDesktopManager;
			this.MnuEmailSupport.Enabled = true;
			this.MnuForum.Enabled = true;
		}

		/// <summary>
		/// Sets the Tools menu states, including the password analyzer.
		/// </summary>
		public void SetToolsControlStates()
		{
			// When hidden, Tools also drops out of the Menus property.
			this.MnuTools.Visible = ApplicationService.IsRemoteDesktopManager;
			// Extensions needs a ready connection only, without the registration check that
			// IsReady adds.
			this.MnuExtensionsManager.Enabled = ConnectionManager.IsReady;
			// The analyzer needs readiness plus administrator rights or the private vault being
			// current.
			this.MnuPasswordAnalyzer.Enabled = IsReady && (SecurityManager.IsAdministrator || PrivateConnectionManager.IsCurrent);
			// Visibility copies Enabled, so the assignment above must come first. A disabled
			// analyzer is hidden rather than greyed.
			this.MnuPasswordAnalyzer.Visible = this.MnuPasswordAnalyzer.Enabled;
			// Only visibility is set for My Inventory, and the Password Generator gets no state
			// here.
			this.MnuMyInventory.Visible = ApplicationManager.IsRemoteDesktopManager;
		}

		/// <summary>
		/// Sets the View menu states and the check mark that shows the current view mode.
		/// </summary>
		public void SetViewControlStates()
		{
			// Read once per pass, as in SetApplicationControlStates.
			bool isReady = IsReady;
			bool isReadyOrOffline = IsReadyOrOffline;
			this.MnuAllConnection.Enabled = true;
			// The Checked flags mirror UIService.ViewMode, so at most one of All, Personal, Opened
			// and MRU is checked. Favorites reads FavoriteManager.IsCurrent instead.
			this.MnuAllConnection.Checked = UIService.ViewMode == ViewMode.Full;
			this.MnuPersonalConnection.Enabled = true;
			// The personal vault item needs a data source and private connection support; the view
			// mode items are enabled on every pass and only their visibility and check marks vary.
			this.MnuPersonalConnection.Visible = DataSourceService.DataSource != null && PrivateConnectionService.IsSupported;
			this.MnuPersonalConnection.Checked = UIService.ViewMode == ViewMode.Private;
			this.MnuOpenedConnection.Enabled = true;
			this.MnuOpenedConnection.Visible = ApplicationManager.IsRemoteDesktopManager;
			this.MnuOpenedConnection.Checked = UIService.ViewMode == ViewMode.Opened;
			// The local and global opened-session items set the session source before switching to
			// the Opened view; both need a data source whose log is supported.
			this.MnuOpenedConnectionLocal.Visible = ApplicationManager.IsRemoteDesktopManager && ConnectionManager.DataSource != null && ConnectionManager.DataSource.Log.IsSupported;
			this.MnuOpenedConnectionGlobal.Visible = ApplicationManager.IsRemoteDesktopManager && ConnectionManager.DataSource != null && ConnectionManager.DataSource.Log.IsSupported;
			this.MnuFavoriteConnection.Enabled = true;
			// Example: with ViewMode Full and FavoriteManager.IsCurrent true, both All and
			// Favorites show a check mark.
			this.MnuFavoriteConnection.Checked = FavoriteManager.IsCurrent;
			this.MnuMRUConnection.Enabled = true;
			this.MnuMRUConnection.Checked = UIService.ViewMode == ViewMode.MostRecent;
			this.MnuQuickConnect.Enabled = true;
			this.MnuQuickConnect.Visible = ApplicationManager.IsRemoteDesktopManager;
			this.MnuViewCredentials.Visible = true;
			// Credentials are always listed but greyed until IsReady.
			this.MnuViewCredentials.Enabled = isReady;
			// This flag is true when the global log is unavailable: not ready,
			// no log support, or no AccessGlobalLog right. The local and global log items below
			// are always shown as an exclusive pair.
			var isGlobalLogUnavailable = !(isReady && DataSourceManager.DataSource?.Log.IsSupported == true && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.AccessGlobalLog));
			// Example: ready, log supported and the AccessGlobalLog right hides the local item and
			// shows the global one; without that right the local item shows instead, enabled while
			// ready.
			this.MnuViewConnectionLogLocal.Enabled = isReady;
			this.MnuViewConnectionLogLocal.Visible = isGlobalLogUnavailable;
			// The global log is visible whenever available, but disabled while offline.
			this.MnuViewConnectionLogGlobal.Enabled = !isGlobalLogUnavailable && !OfflineManager.IsOffline;
			this.MnuViewConnectionLogGlobal.Visible = !isGlobalLogUnavailable;
			bool isTodoSupported = TodoManager.IsSupported;
			this.MnuViewTodoGlobal.Enabled = isTodoSupported;
			this.MnuViewTodoGlobal.Visible = isTodoSupported;
			this.MnuViewPlayList.Visible = ApplicationManager.IsRemoteDesktopManager;
			// The playlist uses IsReadyOrOffline, so it stays usable while offline.
			this.MnuViewPlayList.Enabled = isReadyOrOffline;
			this.MnuAdvancedSearch.Visible = true;
			this.MnuAdvancedSearch.Enabled = isReady;
			// Multi-vault search needs data source support and more than one repository or a
			// private vault; it stays hidden while no data source is selected.
			this.MnuMultiVaultAdvancedSearch.Visible = DataSourceManager.DataSource?.SupportMultiVaultSearch == true && (RepositoryManager.Repositories.Length > 1 || PrivateConnectionManager.IsSupported);
			// Example: a data source supporting multi-vault search with two repositories shows the
			// item, greyed until IsReady; with a single repository it shows only if private
			// connections are supported.
			this.MnuMultiVaultAdvancedSearch.Enabled = isReady;
		}

		/// <summary>
		/// Edit states are computed first, then each section. Sections read shared static state
		/// rather than each other's output, except within SetFileControlStates.
		/// </summary>
		protected override void InternalSetControlStates()
		{
			// SetFileControlStates later refreshes the import/export manager as well, so both
			// helper managers are updated on every pass.
			this.EditMenuManager.SetControlStates();
			this.SetAdministrationControlStates();
			this.SetApplicationControlStates();
			this.SetFileControlStates();
			this.SetHelpControlStates();
			this.SetToolsControlStates();
			this.SetViewControlStates();
		}

		private static void mnuChangeHistory_Click(object sender, EventArgs e)
		{
			ActionManager.ShowChangeHistory();
		}

		private static void mnuCheckVersion_Click(object sender, EventArgs e)
		{
			UIService.CheckForUpdate();
		}

		private static void mnuCyberArkAccount_Click(object sender, EventArgs e)
		{
			// Enterprise validation runs before any sheet opens; on failure the handler returns
			// with nothing shown. Several account handlers in this class share this guard.
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new CyberArkMyAccountSettingsViewController());
		}

		private static void mnuCyberArkAimAccount_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new CyberArkAimMyAccountSettingsViewController());
		}

		private static void mnuDPSCredentialsAccount_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			// The DPS and Keeper sheets share one controller type and differ only in image, title
			// and settings fields. Settings are written and saved only when the sheet returns OK.
			using (var controller = new PasswordUserNameMyAccountSettingsViewController(ImageResources.CredentialDPSLarge, BusinessResources.CredentialResolverConnectionType_DPS,
					 DataSourceManager.UserSettings.DPSPassword, DataSourceManager.UserSettings.DPSUsername))
			{
				if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
				{
					// Both values are copied back while the controller is still alive inside the
					// using block, then persisted with a single SaveUserSettings call.
					DataSourceManager.UserSettings.DPSUsername = controller.Username;
					DataSourceManager.UserSettings.DPSPassword = controller.Password;
					DataSourceManager.SaveUserSettings();
				}
			}
		}


		private static void mnuGoogleDriveAccount_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			var viewController = new GoogleDriveMyAccountSettingsViewController();
			// The sheet's result is not checked here.
			DialogHelper.RunSheetForController(viewController);
		}

		private static void mnuKeeperMyAccountSettings_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			using (var controller = new PasswordUserNameMyAccountSettingsViewController(ImageResources.CredentialKeeperLarge, BusinessResources.CredentialResolverConnectionType_Keeper,
					 DataSourceManager.UserSettings.KeeperPassword, DataSourceManager.UserSettings.KeeperUsername))
			{
				// Same OK-only write-back as mnuDPSCredentialsAccount_Click, using the other pair
				// of user settings fields.
				if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
				{
					DataSourceManager.UserSettings.KeeperUsername = controller.Username;
					DataSourceManager.UserSettings.KeeperPassword = controller.Password;
					DataSourceManager.SaveUserSettings();
				}
			}
		}

		/// <summary>
		/// Static handlers such as this one are bound without this in the Init methods and only
		/// forward to a service.
		/// </summary>
		private static void mnuPasswordGenerator_Click(object sender, EventArgs e)
		{
			ActionManager.ShowPasswordGenerator();
		}

		private static void mnuQuickConnect_Click(object sender, EventArgs e)
		{
			ActionManager.ShowQuickConnect();
		}

		private static void mnuViewConnectionLogGlobal_Click(object sender, EventArgs e)
		{
			ActionManager.ViewLogGlobal();
		}

		private static void mnuViewConnectionLogLocal_Click(object sender, EventArgs e)
		{
			ActionManager.ViewLogLocal();
		}

		private static void mnuViewCredentials_Click(object sender, EventArgs e)
		{
			ActionManager.BrowseCredentials();
		}

		private static void mnuViewPlayList_Click(object sender, EventArgs e)
		{
			ActionManager.ShowPlayListManager();
		}

		private static void mnuViewTodoGlobal_Click(object sender, EventArgs e)
		{
			ActionManager.ViewTodoGlobal();
		}

		/// <summary>
		/// Refreshes repositories, the main window list and connections after the sheet closes,
		/// whatever its result. Edits to users, roles, groups or repositories are picked up either
		/// way.
		/// </summary>
		private static void ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType type)
		{
			// Returns without opening anything when security management is unavailable.
			if (!SecurityManager.HasSecurityManagement())
			{
				return;
			}

			using (var controller = new SecurityManagementViewController(type))
			{
				// The result is discarded; the refresh steps below run inside the using block,
				// before the controller is disposed.
				DialogHelper.RunSheetForController(controller);

				// Refresh order is repositories, then the main window's repository list, then
				// connections. RefreshConnections gets true, true, false, true, true here, while
				// the Refresh item passes false, false, false, true, true.
				RepositoryManager.Refresh(true);
				MainForm.RefreshRepositories();
				ActionManager.RefreshConnections(true, true, false, true, true);
			}
		}

		/// <summary>
		/// Removes every submenu entry whose Tag is a string, meaning the workspace items and the
		/// tagged separator. Entries without a string Tag, such as Create and Manage, stay in
		/// place.
		/// </summary>
		void ClearDynamicWorkspaces()
		{
			// Emptied first; the removal loop below relies on Tags, not on this list.
			this.dynamicWorkspaceMenus.Clear();

			// The loop walks backwards so that RemoveAt(i) only shifts entries that have already
			// been visited. Walking forwards would skip the entry after each removal.
			for (int i = this.MnuWorkspaces.DropDownItems.Count - 1; i >= 0; i--)
			{
				var menu = this.MnuWorkspaces.DropDownItems[i];
				// A null entry ends the whole pass, not just this step, so any entries below it
				// are left in place.
				if (menu == null)
					return;

				// Example: Create, Manage, separator, A, B at indices 0 to 4. Walking down removes
				// B, A and the separator, whose Tags are strings, then keeps Manage and Create,
				// which get no Tag in this class.
				if (menu.Tag is string)
				{
					// Inefficient but with a small number of entries should be good enough
					this.MnuWorkspaces.DropDownItems.RemoveAt(i);
				}
			}
		}

		void InitFileMenus()
		{
			// Fixes the File menu order. MnuRDMO and MnuRDMOBackup are added while still empty and
			// filled later in the constructor; the Admin and My Account Info submenus are also
			// built inside this method.
			this.MnuFile.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuGoOffline,
				this.MnuGoOnline,
				this.MnuLockApplication,
				this.MnuMyDataSourceInfo,
				this.MnuRDMO,
				this.MnuRDMOBackup,
				this.MnuRefresh,
				this.MnuForceRefresh,
				this.MnuDataSources,
				this.MnuChangeMasterKey,
				this.MnuManagePassword,
				this.MnuImport,
				this.MnuExport,
				this.MnuOptions,
				this.MnuDefaultSettings,
				this.MnuExit
			});
			this.MnuFile.Name = "mnu505EAEE2";
			this.MnuFile.Text = UIResources.mnuFile;

			this.MnuGoOffline.SvgName = SvgNames.GoOffline;
			this.MnuGoOffline.Name = "mnu968680D7_Offline";
			this.MnuGoOffline.Text = UIResources.mnuGoOffline;
			// Each command pairs this manager as Target with the handler to run on click; every
			// actionable item in the Init methods uses this pattern.
			this.MnuGoOffline.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuGoOffline_Click) };

			this.MnuGoOnline.SvgName = SvgNames.GoOnline;
			this.MnuGoOnline.Name = "mnu98980148_Offline";
			this.MnuGoOnline.Text = UIResources.mnuGoOnline;
			this.MnuGoOnline.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuGoOnline_Click) };
			this.MnuLockApplication.SvgName = SvgNames.Lock;
			this.MnuLockApplication.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.LockTemplate;
			this.MnuLockApplication.Name = "mnu05777DKQJSJ";
			this.MnuLockApplication.Text = UIResources.mnuLockApplication;
			this.MnuLockApplication.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuLockApplication_Click) };
			// ShouldEnable re-evaluates lock availability when the item is queried, on top of the
			// value set in SetFileControlStates.
			this.MnuLockApplication.ShouldEnable = () => { return LockService.CanLockApplication; };

			this.MnuMyDataSourceInfo.SvgName = SvgNames.MyDataSourceInfo;
			this.MnuMyDataSourceInfo.Name = "mnu9725557EJzy1";
			this.MnuMyDataSourceInfo.Text = UIResources.mnuMyDataSourceInfo;
			this.MnuMyDataSourceInfo.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuMyDataSourceInfo_Click) };

			this.MnuMyAccountInfo.SvgName = SvgNames.MyAccountInfo;
			this.MnuMyAccountInfo.Name = "mnu6775uIoA";
			this.MnuMyAccountInfo.Text = UIResources.mnuMyAccountInfo;
			// My Account Info lists the personal credential and private key items, a separator,
			// then the external account settings items.
			this.MnuMyAccountInfo.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuMyDefaultCredentials,
				this.MnuMyDefaultPrivateKey,
				this.SepMyAccountInfo,
				this.MnuDPSCredentialsAccount,
				this.MnuKeeperMyAccountSettings,
				this.MnuOnePasswordAccountSettings,
				this.MnuPMProUserSettingsManager,
				this.MnuPleasantPasswordServerAccount,
				this.MnuSecretServerAccount,
                this.MnuAuthAnvilPasswordServerAccount,
				this.MnuTeamPassSettingsManager,
				this.MnuGoogleDriveAccount,
				this.MnuCyberArkAccount,
				this.MnuCyberArkAimAccount
            });

			this.MnuRefresh.SvgName = SvgNames.Refresh;
			this.MnuRefresh.Name = "mnu7510FF42";
			this.MnuRefresh.KeyEquivalent = "R";
			this.MnuRefresh.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
			this.MnuRefresh.Text = UIResources.mnuRefresh;
			this.MnuRefresh.Command = new Command() { Handler = this.mnuRefresh_Click, Target = this };

			// This is the alternate of Refresh. AppKit shows it in place of Refresh while Shift is
			// held, so both keep the same title and share Cmd+R.
			this.MnuForceRefresh.Alternate = true;
			this.MnuForceRefresh.SvgName = SvgNames.Refresh;
			this.MnuForceRefresh.Name = "mnu851LLMiX";
			this.MnuForceRefresh.KeyEquivalent = "R";
			// Adding Shift to the same key is what pairs this item with Refresh as its alternate.
			this.MnuForceRefresh.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ShiftKeyMask;
			this.MnuForceRefresh.Text = UIResources.mnuRefresh;
			this.MnuForceRefresh.Command = new Command() { Handler = this.mnuForceRefresh_Click, Target = this };

			this.MnuDataSources.SvgName = SvgNames.DataSource;
			this.MnuDataSources.Name = "mnu6136638FF";
			this.MnuDataSources.Text = UIResources.mnuDataSources;
			this.MnuDataSources.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuDataSources_Click) };

			this.MnuChangeMasterKey.SvgName = SvgNames.ChangePassword;
			this.MnuChangeMasterKey.Name = "mnu5927L3D48J";
			this.MnuChangeMasterKey.Text = UIResources.mnuChangeMasterKey;
			this.MnuChangeMasterKey.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuChangeMasterKey_Click) };

			this.MnuManagePassword.SvgName = SvgNames.ChangePassword;
			this.MnuManagePassword.Name = "mnu6391DD8F27";
			this.MnuManagePassword.Text = UIResources.mnuManagePassword;
			this.MnuManagePassword.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuManagePassword_Click) };
			// Admin's children are fixed here in this order; SetAdministrationControlStates
			// decides which of them show.
			this.MnuAdmin.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuRootSettings,
				this.MnuUsers,
				this.MnuSecurityGroups,
				this.MnuRepository,
				this.MnuRoles,
				this.sepAdmin2,
				this.MnuSecurityProvider,
				this.MnuDatabaseSettings,
				this.MnuDataSourcePermissions,
				this.sepAdmin,
				this.MnuViewDeleted,
				this.MnuReports,
				this.MnuPackDataSource,
				this.MnuChangeCurrentPassword
            });
			this.MnuAdmin.Name = "mnu831426737F";
			this.MnuAdmin.Text = UIResources.mnuAdmin;

			this.MnuRootSettings.SvgName = SvgNames.Root;
			this.MnuRootSettings.Name = "mnu856E460F";
			this.MnuRootSettings.Text = UIResources.mnuRootSettings;
			this.MnuRootSettings.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuRootSettings_Click) };

			this.MnuViewDeleted.SvgName = SvgNames.Trash;
			this.MnuViewDeleted.Name = "mnu553W5753";
			this.MnuViewDeleted.Text = UIResources.mnuViewDeleted;
			this.MnuViewDeleted.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuViewDeleted_Click) };

			this.MnuDatabaseSettings.SvgName = SvgNames.DataSourceSettings;
			this.MnuDatabaseSettings.Name = "mnu5437F4010";
			this.MnuDatabaseSettings.Text = UIResources.mnuDatabaseSettings;
			this.MnuDatabaseSettings.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuDatabaseSettings_Click) };

			this.MnuDataSourcePermissions.SvgName = SvgNames.DatasourcePermissions;
			this.MnuDataSourcePermissions.Name = "mnu780I19356";
			this.MnuDataSourcePermissions.Text = UIResources.mnuDataSourcePermissions;
			this.MnuDataSourcePermissions.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuDataSourcePermissions_Click) };

			this.MnuSecurityProvider.SvgName = SvgNames.SecurityProvider;
			this.MnuSecurityProvider.Name = "mnu759FAF3F3";
			this.MnuSecurityProvider.Text = UIResources.mnuSecurityProvider;
			this.MnuSecurityProvider.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuSecurityProvider_Click) };

			this.MnuChangeCurrentPassword.SvgName = SvgNames.ChangePassword;
			this.MnuChangeCurrentPassword.Name = "mnu623I74CD5";
			this.MnuChangeCurrentPassword.Text = UIResources.mnuChangeCurrentPassword;
			this.MnuChangeCurrentPassword.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuChangePassword_Click) };

			this.MnuImport.SvgName = SvgNames.Import;
			this.MnuImport.Name = "mnu6646M15FE";
			this.MnuImport.Text = UIResources.mnuImport;
			// The import and export items come from the import/export manager, so their order and
			// handlers are defined there.
			this.MnuImport.DropDownItems.AddRange(this.ImportExportMenuManager.ImportMenus);

			this.MnuExport.SvgName = SvgNames.Export;
			this.MnuExport.Name = "mnu677D7D528B";
			this.MnuExport.Text = UIResources.mnuExport;
			this.MnuExport.DropDownItems.AddRange(this.ImportExportMenuManager.ExportMenus);

			this.MnuOptions.SvgName = SvgNames.Options;
			this.MnuOptions.Name = "mnu688E364B1A";
			this.MnuOptions.Text = UIResources.mnuPreferences;
			this.MnuOptions.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuOptions_Click) };

			this.MnuPMProUserSettingsManager.SvgName = SvgNames.PMPro;
			this.MnuPMProUserSettingsManager.Name = "mnuR489AD45E39";
			this.MnuPMProUserSettingsManager.Text = UIResources.mnuPMProUserSettingsManager;
			this.MnuPMProUserSettingsManager.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuPMProUserSettingsManager_Click) };

			this.MnuTeamPassSettingsManager.SvgName = SvgNames.Teampass;
			this.MnuTeamPassSettingsManager.Name = "mnuQ751B470EQ";
			this.MnuTeamPassSettingsManager.Text = UIResources.mnuTeamPass;
			this.MnuTeamPassSettingsManager.Command = new Command() {Target = this, Handler = new EventHandler(this.mnuTeamPassSettingsManager_Click)};

			this.MnuPleasantPasswordServerAccount.SvgName = SvgNames.PleasantPasswordServer;
			this.MnuPleasantPasswordServerAccount.Name = "mnuC62214060";
			this.MnuPleasantPasswordServerAccount.Text = UIResources.mnuPleasantPasswordServer;
			this.MnuPleasantPasswordServerAccount.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuPleasantPasswordServerAccount_Click) };

			this.MnuGoogleDriveAccount.SvgName = SvgNames.GoogleDrive;
			this.MnuGoogleDriveAccount.Name = "mnuC624D7C98";
			this.MnuGoogleDriveAccount.Text = UIResources.mnuGoogleDrive;
			this.MnuGoogleDriveAccount.Command = new Command() { Target = this, Handler = new EventHandler(mnuGoogleDriveAccount_Click) };

			this.MnuOnePasswordAccountSettings.SvgName = SvgNames.OnePassword;
			this.MnuOnePasswordAccountSettings.Name = "m6416N7FBB2";
			this.MnuOnePasswordAccountSettings.Text = UIResources.mnuOnePassword;
			this.MnuOnePasswordAccountSettings.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuOnePasswordAccount_Click) };

			this.MnuCyberArkAccount.SvgName = SvgNames.CyberArk;
			this.MnuCyberArkAccount.Name = "aaaaaaaaaxbbb";
			this.MnuCyberArkAccount.Text = UIResources.mnuCyberArk;
			this.MnuCyberArkAccount.Command = new Command() { Target = this, Handler = new EventHandler(mnuCyberArkAccount_Click) };

			this.MnuDPSCredentialsAccount.SvgName = SvgNames.DPS;
			this.MnuDPSCredentialsAccount.Name = "mnuC62214460H";
			this.MnuDPSCredentialsAccount.Text = UIResources.mnuDaldevelPasswordServer;
			this.MnuDPSCredentialsAccount.Command = new Command() { Target = this, Handler = new EventHandler(mnuDPSCredentialsAccount_Click) };

			this.MnuCyberArkAimAccount.SvgName = SvgNames.CyberArkAim;
			this.MnuCyberArkAimAccount.Name = "bbbbbbbbbxddd";
			this.MnuCyberArkAimAccount.Text = UIResources.mnuCyberArkAim;
			this.MnuCyberArkAimAccount.Command = new Command() { Target = this, Handler = new EventHandler(mnuCyberArkAimAccount_Click) };

			this.MnuKeeperMyAccountSettings.SvgName = SvgNames.Keeper;
			this.MnuKeeperMyAccountSettings.Name = "mnuT549BCF9T";
			this.MnuKeeperMyAccountSettings.Text = UIResources.mnuKeeper;
			this.MnuKeeperMyAccountSettings.Command = new Command() { Target = this, Handler = new EventHandler(mnuKeeperMyAccountSettings_Click) };

			this.MnuSecretServerAccount.SvgName = SvgNames.SecretServer;
			this.MnuSecretServerAccount.Name = "mnuC621DFDC3";
			this.MnuSecretServerAccount.Text = UIResources.mnuSecretServer;
			this.MnuSecretServerAccount.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuSecretServerAccount_Click) };

			this.MnuAuthAnvilPasswordServerAccount.SvgName = SvgNames.AuthAnvil;
			this.MnuAuthAnvilPasswordServerAccount.Name = "mnuC4AI14360";
			this.MnuAuthAnvilPasswordServerAccount.Text = UIResources.mnuAuthAnvilPasswordServer;
			this.MnuAuthAnvilPasswordServerAccount.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuAuthAnvilPasswordServerAccount_Click) };

			this.MnuDefaultSettings.Name = "mnu8BDSSB54F";
			this.MnuDefaultSettings.Text = UIResources.gbDefaultSettings;
			// Default Settings groups Templates, a separator and the three per-type template
			// items.
			this.MnuDefaultSettings.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuTemplates,
				this.sepDefaultTemplates,
				this.MnuDefaultSessionTypeTemplates,
				this.MnuDefaultCredentialTypeTemplates,
				this.MnuDefaultGroupTypeTemplates
			});

			this.MnuTemplates.SvgName = SvgNames.Template;
			this.MnuTemplates.Name = "mnu884C3D92";
			this.MnuTemplates.Text = UIResources.mnuTemplates;
			this.MnuTemplates.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuTemplates_Click) };

			this.MnuDefaultSessionTypeTemplates.SvgName = SvgNames.Session;
			this.MnuDefaultSessionTypeTemplates.Name = "mnu9CAJAD0C0";
			this.MnuDefaultSessionTypeTemplates.Text = UIResources.mnuDefaultSessionTypeTemplates;
			this.MnuDefaultSessionTypeTemplates.TextRibbon = BusinessResources.ConnectionType_Session;
			this.MnuDefaultSessionTypeTemplates.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuDefaultSessionTypeTemplates_Click) };

			this.MnuDefaultCredentialTypeTemplates.SvgName = SvgNames.Credentials;
			this.MnuDefaultCredentialTypeTemplates.Name = "mnu05B3CD53";
			this.MnuDefaultCredentialTypeTemplates.Text = UIResources.mnuDefaultCredentialTypeTemplates;
			this.MnuDefaultCredentialTypeTemplates.TextRibbon = BusinessResources.ConnectionType_Credential;
			this.MnuDefaultCredentialTypeTemplates.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuDefaultCredentialTypeTemplates_Click) };

			this.MnuDefaultGroupTypeTemplates.SvgName = SvgNames.Group;
			this.MnuDefaultGroupTypeTemplates.Name = "mnu3234B08EB";
			this.MnuDefaultGroupTypeTemplates.Text = UIResources.mnuDefaultGroupTypeTemplates;
			this.MnuDefaultGroupTypeTemplates.TextRibbon = BusinessResources.ConnectionType_Group;

			this.MnuDefaultGroupTypeTemplates.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuDefaultGroupTypeTemplates_Click) };

			this.MnuMyDefaultCredentials.SvgName = SvgNames.MyPersonalCredentials;
			this.MnuMyDefaultCredentials.Name = "mnu00595C0F";
			this.MnuMyDefaultCredentials.Text = UIResources.mnuDefaultCredentials;
			this.MnuMyDefaultCredentials.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuMyDefaultCredentials_Click) };

            this.MnuMyDefaultPrivateKey.SvgName = SvgNames.MyPersonalPrivateKey;
            this.MnuMyDefaultPrivateKey.Name = "mnuE8777F738";
            this.MnuMyDefaultPrivateKey.Text = UIResources.mnuDefaultPrivateKey;
            this.MnuMyDefaultPrivateKey.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuMyDefaultPrivateKey_Click) };

			this.MnuExit.SvgName = SvgNames.Exit;
			this.MnuExit.Name = "mnu84EE558E98";
			this.MnuExit.Text = UIResources.mnuQuit;
			// Exit, Home Page, Email Support, Forum, Support and About set CanLock to false so
			// that they stay available while the application is locked.
			this.MnuExit.CanLock = false;
			this.MnuExit.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuExit_Click) };

			this.MnuUsers.SvgName = SvgNames.User;
			this.MnuUsers.Name = "mnu9777A080C2";
			this.MnuUsers.Text = UIResources.mnuUsers;
			this.MnuUsers.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuUsers_Click) };
			this.MnuReports.SvgName = SvgNames.Report;
			this.MnuReports.Name = "mnu1008M9420";
			this.MnuReports.Text = UIResources.mnuReports;
			this.MnuReports.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuReports_Click) };
			this.MnuPackDataSource.SvgName = SvgNames.PackDataSource;
			this.MnuPackDataSource.Name = "mnu49E3EAF7";
			this.MnuPackDataSource.Text = UIResources.mnuPackDataSource;
			this.MnuPackDataSource.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuPackDataSource_Click) };

			this.MnuSecurityGroups.SvgName = SvgNames.SecurityGroup;
			this.MnuSecurityGroups.Name = "mnu94G27B37";
			this.MnuSecurityGroups.Text = UIResources.mnuSecurityGroups;
			this.MnuSecurityGroups.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuSecurityGroups_Click) };

			this.MnuRepository.SvgName = SvgNames.Repository;
			this.MnuRepository.Name = "mnu370730121";
			this.MnuRepository.Text = UIResources.mnuRepositories;
			this.MnuRepository.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuRepository_Click) };

			this.MnuRoles.SvgName = SvgNames.Roles;
			this.MnuRoles.Name = "mnu8P05665B17";
			this.MnuRoles.Text = UIResources.mnuRoles;
			this.MnuRoles.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuRoles_Click) };
		}

		void InitHelpMenus()
		{
			// Fixes the Help order. Support is a submenu filled further down with Email Support,
			// Forum, Change History, Diagnostic and Profiler.
			this.MnuHelp.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuHelpOnline,
				this.MnuHomePage,
				this.MnuViewLog,
				this.MnuViewSessionLogs,
				this.MnuSupport,
				this.MnuRegisterVersion,
				this.MnuCheckVersion,
				this.MnuAbout
			});
			this.MnuHelp.Name = "mnu548573197";
			this.MnuHelp.Text = UIResources.mnuHelp;

			this.MnuHelpOnline.SvgName = SvgNames.Help;
			this.MnuHelpOnline.Name = "mnu77727B5K19";
			this.MnuHelpOnline.Text = UIResources.mnuHelpOnline;
			this.MnuHelpOnline.Command = new Command() { Handler = new EventHandler(this.mnuHelpOnlineOnClick), Target = this };
			// Only the key is set; no modifier mask is assigned here, unlike Refresh.
			this.MnuHelpOnline.KeyEquivalent = "?";

			this.MnuHomePage.SvgName = SvgNames.Home;
			this.MnuHomePage.Name = "mnu7388433H18";
			// The title is formatted with the application name at construction time and does not
			// update later.
			this.MnuHomePage.Text = string.Format(UIResources.mnuVisitWebsite, ApplicationManager.ApplicationName);
			this.MnuHomePage.TextRibbon = UIResources.mnuHomePage;
			this.MnuHomePage.CanLock = false;
			this.MnuHomePage.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuHomePage_Click) };

			this.MnuEmailSupport.SvgName = SvgNames.Mail;
			this.MnuEmailSupport.Name = "mnu636B1DEG15";
			this.MnuEmailSupport.Text = UIResources.mnuSubmitTicket;
			this.MnuEmailSupport.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuEmailSupport_Click) };
			this.MnuEmailSupport.CanLock = false;
			// Enabled at construction as well as in SetHelpControlStates, so it is usable before
			// the first state pass.
			this.MnuEmailSupport.Enabled = true;

			this.MnuForum.SvgName = SvgNames.Forum;
			this.MnuForum.Name = "mnu408L2SC15";
			this.MnuForum.Text = UIResources.mnuForum;
			this.MnuForum.CanLock = false;
			this.MnuForum.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuForum_Click) };

			this.MnuChangeHistory.SvgName = SvgNames.ChangeHistory;
			this.MnuChangeHistory.Name = "mnu700R0AE14";
			this.MnuChangeHistory.Text = UIResources.mnuChangeHistory;
			this.MnuChangeHistory.Command = new Command() { Target = this, Handler = new EventHandler(mnuChangeHistory_Click) };

			this.MnuDiagnostic.SvgName = SvgNames.Diagnostic;
			this.MnuDiagnostic.Name = "mnu78J8EE110";
			this.MnuDiagnostic.Text = UIResources.mnuDiagnostic;
			this.MnuDiagnostic.Command = new Command() { Target = this, Handler = new EventHandler(mnuDiagnostic_Click) };

			this.MnuProfiler.SvgName = SvgNames.Profiler;
			this.MnuProfiler.Name = "mnu69603623H";
			this.MnuProfiler.Text = UIResources.mnuProfiler;
			this.MnuProfiler.Command = new Command() { Target = this, Handler = new EventHandler(mnuProfiler_Click) };
			this.MnuSupport.Name = "mnu024350C410";
			this.MnuSupport.Text = UIResources.mnuSupport;
			this.MnuSupport.CanLock = false;
			this.MnuSupport.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuEmailSupport,
				this.MnuForum,
				this.MnuChangeHistory,
				this.MnuDiagnostic,
				this.MnuProfiler
			});

			// Extensions Manager is configured here although it is listed in the Tools menu.
			this.MnuExtensionsManager.SvgName = SvgNames.ExtensionManager;
			this.MnuExtensionsManager.Name = "mnu458D0F5O7";
			this.MnuExtensionsManager.Text = UIResources.mnuExtensionsManager;
			this.MnuExtensionsManager.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuExtensionsManager_Click) };

			this.MnuViewLog.SvgName = SvgNames.ViewApplicationLog;
			this.MnuViewLog.Name = "mnu37119XOSB";
			this.MnuViewLog.Text = UIResources.mnuViewLog;
			this.MnuViewLog.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuViewLog_Click) };
			this.MnuViewSessionLogs.SvgName = SvgNames.SessionInfo;
			this.MnuViewSessionLogs.Name = "mnu281Z003PB";
			this.MnuViewSessionLogs.Text = UIResources.mnuViewSessionLogs;
			this.MnuViewSessionLogs.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuViewSessionLogs_Click) };

			this.MnuRegisterVersion.SvgName = SvgNames.RegisterVersion;
			this.MnuRegisterVersion.Name = "mnu281026BOV";
			this.MnuRegisterVersion.Text = UIResources.mnuRegisterVersion;
			this.MnuRegisterVersion.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuRegisterVersion_Click) };

			this.MnuCheckVersion.SvgName = SvgNames.CheckVersion;
			this.MnuCheckVersion.Name = "mnu110S961F1";
			this.MnuCheckVersion.Text = UIResources.mnuCheckVersion;
			this.MnuCheckVersion.Command = new Command() { Target = this, Handler = new EventHandler(mnuCheckVersion_Click) };
			this.MnuAbout.SvgName = SvgNames.Information;
			this.MnuAbout.Name = "mnu10294X510";
			this.MnuAbout.Text = UIResources.mnuAbout;
			this.MnuAbout.CanLock = false;
			this.MnuAbout.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuAbout_Click) };
		}
		/// <summary>
		/// Builds the cloud backup submenu. The enrich step must run after AddRange because it
		/// prepends account rows to the existing items.
		/// </summary>
		void InitRDMOBackupMenus()
		{
			this.MnuRDMOBackup.Name = "mnuBackup251H643G795";
			this.MnuRDMOBackup.Text = UIResources.mnuRDMOBackup;
			this.MnuRDMOBackup.SvgName = SvgNames.Backup;
			// Core backup items in display order; the enrich step below places the account rows
			// above them.
			this.MnuRDMOBackup.DropDownItems.AddRange(new ToolStripMenuItem[]
			{
				this.MnuRDMOBackupLogin,
				this.MnuRDMOBackupLogout,
				this.MnuRDMOBackupViewSubscription,
				this.SepRDMOBackup,
				this.MnuRDMOBackupExecute,
				this.MnuRDMOBackupViewHistory,
				this.MnuRDMOBackupRestore
			});

			this.MnuRDMOBackupLogin.SvgName = SvgNames.Login;
			this.MnuRDMOBackupLogin.Name = "mnuBackup557USR1352";
			this.MnuRDMOBackupLogin.Text = UIResources.mnuRDMOLogin;
			// Both login items, here and in the cloud menu, share MnuRdmoLoginOnClick.
			this.MnuRDMOBackupLogin.Command = new Command() { Target = this, Handler = new EventHandler(MnuRdmoLoginOnClick) };

			this.MnuRDMOBackupLogout.SvgName = SvgNames.LogOff;
			this.MnuRDMOBackupLogout.Name = "mnuBackup583FQ786314";
			this.MnuRDMOBackupLogout.Text = UIResources.mnuRDMOLogout;
			this.MnuRDMOBackupLogout.Command = new Command() { Target = this, Handler = new EventHandler(MnuRdmoLogoutOnClick) };

			this.MnuRDMOBackupViewSubscription.SvgName = SvgNames.RDMOBackupInfo;
			this.MnuRDMOBackupViewSubscription.Name = "mnuBackup123TXW3091";
			this.MnuRDMOBackupViewSubscription.Text = UIResources.mnuRDMOBackupViewSubscription;
			this.MnuRDMOBackupViewSubscription.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRDMOBackupViewSubscriptionOnClick) };

			this.MnuRDMOBackupRestore.SvgName = SvgNames.RDMOBackupRestore;
			this.MnuRDMOBackupRestore.Name = "mnuBackup148BNG5669";
			this.MnuRDMOBackupRestore.Text = UIResources.mnuRDMOBackupRestore;
			this.MnuRDMOBackupRestore.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRDMOBackupRestoreOnClick) };

			this.MnuRDMOBackupExecute.SvgName = SvgNames.RDMOBackupExecute;
			this.MnuRDMOBackupExecute.Name = "mnuBackup829KNT7175";
			this.MnuRDMOBackupExecute.Text = UIResources.mnuRDMOBackupExecute;
			this.MnuRDMOBackupExecute.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRDMOBackupExecuteOnClick) };

			this.MnuRDMOBackupViewHistory.SvgName = SvgNames.RDMOBackupHistory;
			this.MnuRDMOBackupViewHistory.Name = "mnuBackup517RTH3657";
			this.MnuRDMOBackupViewHistory.Text = UIResources.mnuRDMOBackupViewHistory;
			this.MnuRDMOBackupViewHistory.Command = new Command() { Target = this, Handler = new EventHandler(MnuRdmoBackupViewHistoryOnClick) };

			EnrichRDMOBackupMenu();
		}

		void InitRDMOMenus()
		{
			// Login and Logout, a separator, then Create and Edit Account; SetFileControlStates
			// shows one item of each pair.
			this.MnuRDMO.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuRDMOLogin,
				this.MnuRDMOLogout,
				this.sepRDMO,
				this.MnuRDMOCreateAccount,
				this.MnuRDMOEditAccount
			});
			this.MnuRDMO.SvgName = SvgNames.Cloud;
			this.MnuRDMO.Name = "mnu06545JIFV83IHRV459";
			this.MnuRDMO.Text = UIResources.mnuRDMO;

			this.MnuRDMOLogin.SvgName = SvgNames.Login;
			this.MnuRDMOLogin.Name = "mnu1228012154";
			this.MnuRDMOLogin.Text = UIResources.mnuRDMOLogin;
			this.MnuRDMOLogin.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRdmoLoginOnClick) };
			this.MnuRDMOLogout.SvgName = SvgNames.LogOff;
			this.MnuRDMOLogout.Name = "mnu114041010";
			this.MnuRDMOLogout.Text = UIResources.mnuRDMOLogout;
			this.MnuRDMOLogout.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRDMOLogoutOnClick) };
			this.MnuRDMOCreateAccount.SvgName = SvgNames.CloudCreateAccount;
			this.MnuRDMOCreateAccount.Name = "mnu86161828861";
			this.MnuRDMOCreateAccount.Text = UIResources.mnuRDMOCreateAccount;
			this.MnuRDMOCreateAccount.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRDMOCreateAccountOnClick) };

			this.MnuRDMOEditAccount.SvgName = SvgNames.CloudEditAccount;
			this.MnuRDMOEditAccount.Name = "mnu03645XCC7";
			this.MnuRDMOEditAccount.Text = UIResources.mnuRDMOEditAccount;
			this.MnuRDMOEditAccount.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuRDMOEditAccountOnClick) };

			// Must run after the AddRange above, because it keeps the current items as the middle
			// of the new list.
			EnrichRDMOMenu();
		}

		void InitToolsMenus()
		{
			// Tools order; the Password Generator and Analyzer commands are set below, the
			// Extensions Manager's in InitHelpMenus.
			this.MnuTools.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuExtensionsManager,
				this.MnuPasswordGenerator,
				this.MnuPasswordAnalyzer,
				this.MnuMyInventory
			});
			this.MnuTools.Name = "mnu803O354DZ8";
			this.MnuTools.Text = UIResources.mnuTools;

			this.MnuPasswordGenerator.Name = "mnu416LLF01";
			this.MnuPasswordGenerator.SvgName = SvgNames.PasswordGenerator;
			this.MnuPasswordGenerator.Text = UIResources.mnuPasswordGenerator;
			this.MnuPasswordGenerator.Command = new Command() { Target = this, Handler = new EventHandler(mnuPasswordGenerator_Click) };

			this.MnuPasswordAnalyzer.Name = "mnu84B375F21";
			this.MnuPasswordAnalyzer.SvgName = SvgNames.PasswordAnalyser;
			this.MnuPasswordAnalyzer.Text = UIResources.mnuPasswordAnalyzer;
			this.MnuPasswordAnalyzer.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuPasswordAnalyzer_Click) };

			this.MnuMyInventory.Name = "mnu98136W7122";
			this.MnuMyInventory.SvgName = SvgNames.InventoryReport;
			this.MnuMyInventory.Text = UIResources.mnuMyInventory;
			this.MnuMyInventory.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuMyInventory_Click) };

			this.MnuTrpPlayer.Name = "mnu13487U9218";
			this.MnuTrpPlayer.SvgName = SvgNames.TerminalPlaybackTRP;
			this.MnuTrpPlayer.Text = UIResources.mnuTerminalPlaybackTRP;
			this.MnuTrpPlayer.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuTrpPlayer_Click) };

		}

		void InitViewMenus()
		{
			this.MnuView.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuAllConnection,
				this.MnuPersonalConnection,
				this.MnuOpenedConnection,
				this.MnuMRUConnection,
				this.MnuFavoriteConnection,
				this.MnuViewCredentials,
				this.MnuViewPlayList,
				this.MnuQuickConnect,
				this.toolStripSeparator1,
				this.MnuViewConnectionLogLocal,
				this.MnuViewConnectionLogGlobal,
				this.MnuViewTodoGlobal,
				this.MnuAdvancedSearch,
				this.MnuMultiVaultAdvancedSearch,
				this.MnuFilterFocus,
				this.MnuFilterSearch,
			});
			this.MnuView.Name = "mnu460O238CG17";
			this.MnuView.Text = UIResources.mnuView;
			this.MnuAllConnection.SvgName = SvgNames.Vault;
			this.MnuAllConnection.Name = "mnu60770AIA";
			this.MnuAllConnection.Text = UIResources.mnuAllConnection;
			this.MnuAllConnection.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuAllConnection_Click) };

			this.MnuPersonalConnection.SvgName = SvgNames.PersonalConnection;
			this.MnuPersonalConnection.Name = "mnu66E924MG";
			this.MnuPersonalConnection.Text = UIResources.mnuPrivateVault;
			this.MnuPersonalConnection.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuPersonalConnection_Click) };

			this.MnuAdvancedSearch.SvgName = SvgNames.AdvancedSearch;
			this.MnuAdvancedSearch.Name = "mnu9U4931F21";
			this.MnuAdvancedSearch.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuAdvancedSearch_Click) };
			this.MnuAdvancedSearch.Text = UIResources.mnuAdvancedSearch;

			this.MnuMultiVaultAdvancedSearch.SvgName = SvgNames.MultiVaultAdvancedSearch;
			this.MnuMultiVaultAdvancedSearch.Name = "mnu86P925AU";
			this.MnuMultiVaultAdvancedSearch.Text = UIResources.mnuMultiVaultAdvancedSearch;
			this.MnuMultiVaultAdvancedSearch.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuMultiVaultAdvancedSearch_Click) };

			this.MnuOpenedConnection.SvgName = SvgNames.Run;
			this.MnuOpenedConnection.Name = "mnu278N27A12";
			this.MnuOpenedConnection.Text = UIResources.mnuOpenedConnection;
			this.MnuOpenedConnection.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuOpenedConnection_Click) };

			this.MnuOpenedConnectionLocal.SvgName = SvgNames.Session;
			this.MnuOpenedConnectionLocal.Name = "mnu18A8FF13";
			this.MnuOpenedConnectionLocal.Text = UIResources.mnuOpenedConnectionLocal;
			this.MnuOpenedConnectionLocal.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuOpenedConnectionLocal_Click) };

			this.MnuOpenedConnectionGlobal.SvgName = SvgNames.DataSource;
			this.MnuOpenedConnectionGlobal.Name = "mnu881NX3DD";
			this.MnuOpenedConnectionGlobal.Text = UIResources.mnuOpenedConnectionGlobal;
			this.MnuOpenedConnectionGlobal.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuOpenedConnectionGlobal_Click) };

			this.MnuMRUConnection.SvgName = SvgNames.MRU;
			this.MnuMRUConnection.Name = "mnu91I0Q9K";
			this.MnuMRUConnection.Text = UIResources.mnuMRUConnection;
			this.MnuMRUConnection.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuMRUConnection_Click) };

			this.MnuFavoriteConnection.SvgName = SvgNames.Favorites;
			this.MnuFavoriteConnection.Name = "mnu168H36J";
			this.MnuFavoriteConnection.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuFavoriteConnection_Click) };
			this.MnuFavoriteConnection.Text = UIResources.mnuFavoriteConnection;

			this.MnuViewConnectionLogLocal.SvgName = SvgNames.LocalLog;
			this.MnuViewConnectionLogLocal.Name = "mnu25282F2E";
			this.MnuViewConnectionLogLocal.Command = new Command() { Target = this, Handler = new EventHandler(mnuViewConnectionLogLocal_Click) };
			this.MnuViewConnectionLogLocal.Text = UIResources.mnuViewConnectionLogLocal;

			this.MnuViewConnectionLogGlobal.SvgName = SvgNames.SharedLog;
			this.MnuViewConnectionLogGlobal.Name = "mnu26xx2617";
			this.MnuViewConnectionLogGlobal.Command = new Command() { Target = this, Handler = new EventHandler(mnuViewConnectionLogGlobal_Click) };
			this.MnuViewConnectionLogGlobal.Text = UIResources.mnuViewConnectionLogGlobal;

			this.MnuViewCredentials.SvgName = SvgNames.Credentials;
			this.MnuViewCredentials.Name = "mnu2712AF3D1";
			this.MnuViewCredentials.Text = UIResources.mnuViewCredentials;
			this.MnuViewCredentials.Command = new Command() { Target = this, Handler = new EventHandler(mnuViewCredentials_Click) };

			this.MnuViewTodoGlobal.SvgName = SvgNames.Todo;
			this.MnuViewTodoGlobal.Name = "mnu40350B342";
			this.MnuViewTodoGlobal.Command = new Command() { Target = this, Handler = new EventHandler(mnuViewTodoGlobal_Click) };
			this.MnuViewTodoGlobal.Text = UIResources.mnuViewTodoGlobal;

			this.MnuViewPlayList.SvgName = SvgNames.PlayList;
			this.MnuViewPlayList.Name = "mnu9734P9B12";
			this.MnuViewPlayList.Text = UIResources.mnuPlayList;
			this.MnuViewPlayList.Command = new Command() { Target = this, Handler = new EventHandler(mnuViewPlayList_Click) };

			// Filter Focus and Filter Search share a title; Focus moves to the filter field when
			// possible, while Search always opens the prompt.
			this.MnuFilterFocus.SvgName = SvgNames.Search;
			this.MnuFilterFocus.Name = "mnu2571055G7";
			this.MnuFilterFocus.Text = UIResources.mnuFilter;
			this.MnuFilterFocus.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuFilterFocus_Click) };

			this.MnuFilterSearch.SvgName = SvgNames.Search;
			this.MnuFilterSearch.Name = "mnu2125C39I13";
			this.MnuFilterSearch.Text = UIResources.mnuFilter;
			this.MnuFilterSearch.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuFilterSearch_Click) };

			this.MnuQuickConnect.SvgName = SvgNames.QuickConnect;
			this.MnuQuickConnect.Name = "mnu42N09286";
			this.MnuQuickConnect.Text = UIResources.mnuTrayiconQuickConnect;
			this.MnuQuickConnect.Command = new Command() { Target = this, Handler = new EventHandler(mnuQuickConnect_Click) };

			this.MnuToggleNavigation.SvgName = SvgNames.Navigation;
			this.MnuToggleNavigation.Name = "mnu4885G65881";
			this.MnuToggleNavigation.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.NavigationTemplate;
			this.MnuToggleNavigation.Text = UIResources.mnuHideNavigation;
			this.MnuToggleNavigation.TextRibbon = UIResources.butNavigation;
			this.MnuToggleNavigation.Command = new Command() { Handler = this.MnuToggleNavigationClick, Target = this };

			// The initial toggle titles come from the saved options, so they name the action that
			// will happen.
			this.MnuToggleDetails.Name = "mnu5988883V9";
			if (OptionManager.Options.HideDetailsPanel)
				this.MnuToggleDetails.Text = UIResources.mnuShowDetails;
			else
				this.MnuToggleDetails.Text = UIResources.mnuHideDetails;
			this.MnuToggleDetails.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.DetailsToggleTemplate;
			this.MnuToggleDetails.Command = new Command() { Handler = this.MnuToggleDetailsClick, Target = this };

			this.MnuToggleDashboard.SvgName = SvgNames.Dashboard;
			this.MnuToggleDashboard.Name = "mnu079V6G656";
			// Same rule as the details toggle but keyed on ShowDashboardSectionPane, so a true
			// value gives the Hide title.
			if (OptionManager.Options.ShowDashboardSectionPane)
				this.MnuToggleDashboard.Text = UIResources.mnuHideDashboard;
			else
				this.MnuToggleDashboard.Text = UIResources.mnuShowDashboard;
			this.MnuToggleDashboard.TextRibbon = UIResources.butDashboard;
			this.MnuToggleDashboard.Command = new Command() { Handler = this.MnuToggleDashboardClick, Target = this };
		}

		void InitWindowMenus()
		{
			// Window is built here but left out of the Menus property.
			this.MnuWindow.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuResetLayout,
				this.MnuCloseCurrent,
				this.MnuCloseAll,
			});
			this.MnuWindow.Name = "mnu49380945";
			this.MnuWindow.Text = UIResources.mnuWindow;
			this.MnuCloseCurrent.SvgName = SvgNames.Close;
			this.MnuCloseCurrent.Name = "mnu95728363";
			this.MnuCloseCurrent.Text = UIResources.mnuCloseCurrent;
			this.MnuCloseCurrent.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuCloseCurrent_Click) };

			this.MnuCloseAll.SvgName = SvgNames.CloseAll;
			this.MnuCloseAll.Name = "mnu61609179";
			this.MnuCloseAll.Text = UIResources.mnuCloseAll;
			this.MnuCloseAll.Command = new Command() { Target = this, Handler = new EventHandler(this.mnuCloseAll_Click) };
			this.MnuResetLayout.SvgName = SvgNames.ResetLayout;
			this.MnuResetLayout.Name = "mnu128B0954U";
			this.MnuResetLayout.Text = UIResources.mnuResetLayout;
			this.MnuResetLayout.Command = new Command() { Target = this, Handler = new EventHandler(mnuResetLayout_Click) };
		}

		void InitWorkspacesMenus()
		{
			this.MnuWorkspaces.SvgName = SvgNames.Layout;
			this.MnuWorkspaces.Name = "mnu767H243AE";
			this.MnuWorkspaces.Text = UIResources.mnuWorkspaces;
			// Create and Manage get no Tag, which is what keeps them through
			// ClearDynamicWorkspaces.
			this.MnuWorkspaces.DropDownItems.AddRange(new IToolStripMenuItem[]
			{
				this.MnuWorkspacesCreate,
				this.MnuWorkspacesManage,
			});
			// Hooking this event makes the workspace list rebuild lazily as the submenu opens, not
			// when workspaces are saved.
			this.MnuWorkspaces.SubMenuWillNeedsUpdate += this.MnuWorkspaces_SubMenuWillNeedsUpdate;
			this.MnuWorkspacesCreate.Name = "mnu71MM41RT5";
			this.MnuWorkspacesCreate.Text = UIResources.mnuNewWorkspace;
			this.MnuWorkspacesCreate.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuWorkspacesCreateClick) };

			this.MnuWorkspacesManage.Name = "mnu46K81C67";
			this.MnuWorkspacesManage.Text = UIResources.mnuWorkspacesWithEllipsis;
			this.MnuWorkspacesManage.Command = new Command() { Target = this, Handler = new EventHandler(this.MnuWorkspacesManageClick) };
		}

		void mnuAbout_Click(object sender, EventArgs e)
		{
			ActionManager.ShowAbout();
		}

		void mnuAdvancedSearch_Click(object sender, EventArgs e)
		{
			ActionManager.ShowAdvancedSearch();
		}

		void mnuAllConnection_Click(object sender, EventArgs e)
		{
			// View mode items only set UIService.ViewMode; the check marks follow on the next
			// SetViewControlStates pass.
			UIService.ViewMode = ViewMode.Full;
		}

		void mnuAuthAnvilPasswordServerAccount_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new AuthAnvilPasswordServerMyAccountSettingsViewController());
		}

		private void mnuOnePasswordAccount_Click(object sender, EventArgs eventArgs)
		{
			// Delegates to UIService, unlike the other account items, which open their sheet in
			// the handler.
			UIService.ShowOnePasswordMyAccountSettings();
		}

		void MnuChangeMasterKey_Click(object sender, EventArgs eventArgs)
		{
			ActionManager.ChangeMasterKey();
		}

		void mnuChangePassword_Click(object sender, EventArgs e)
		{
			// Rechecks security management and the password-change permission at click time. The
			// menu state may be stale since the last refresh.
			if (!SecurityService.HasSecurityManagement() || !ConnectionManager.DataSource.Security.IsChangePasswordAllowed)
				return;

			DialogHelper.RunSheetForController(new ChangePasswordViewController(DataSourceManager.DataSource.Security, null));
		}

		void mnuCloseAll_Click(object sender, EventArgs e)
		{
			EmbeddedViewManager.CloseAllEmbeddedView();
		}

		void mnuCloseCurrent_Click(object sender, EventArgs e)
		{
			// The as cast passes null when the active child is not a connection container.
			EmbeddedViewManager.Close(EmbeddedViewManager.ActiveMdiChild as IFormConnectionContainer);
		}

		void mnuDatabaseSettings_Click(object sender, EventArgs e)
		{
			ActionManager.EditDataSourceSettings();
		}

		void mnuDataSourcePermissions_Click(object sender, EventArgs e)
		{
			ActionManager.EditDataSourcePermissions();
		}

		void mnuDataSources_Click(object sender, EventArgs e)
		{
			ActionManager.EditDataSource();
		}

		void mnuDefaultCredentialTypeTemplates_Click(object sender, EventArgs e)
		{
			ActionManager.EditDefaultCredentialTypeTemplates();
		}

		void mnuDefaultGroupTypeTemplates_Click(object sender, EventArgs e)
		{
			ActionManager.EditDefaultGroupTypeTemplates();
		}

		void mnuDefaultSessionTypeTemplates_Click(object sender, EventArgs e)
		{
			ActionManager.EditDefaultSessionTypeTemplates();
		}

		void mnuDiagnostic_Click(object sender, EventArgs e)
		{
			UIService.ShowDiagnosticManager();
		}

		void mnuEmailSupport_Click(object sender, EventArgs e)
		{
			// The confirmation is shown only when the ticket was opened successfully.
			if (RDMOManager.OpenTicket(SupportTicket.DaldevelSupportEmail))
				UIService.ShowMessage(MsgResources.YourTicketHasBeenSubmittedThankYou);
		}

		void mnuExit_Click(object sender, EventArgs e)
		{
			ActionManager.ExitApplication(true);
		}

		void mnuExtensionsManager_Click(object sender, EventArgs e)
		{
			// The extensions controller is disposed as soon as the sheet returns.
			using (var extensionManagerController = new ExtensionsManagerViewController())
			{
				DialogHelper.RunSheetForController(extensionManagerController);
			}
		}

		void mnuFavoriteConnection_Click(object sender, EventArgs e)
		{
			UIService.ViewMode = ViewMode.Favorite;
		}

		void mnuFilterFocus_Click(object sender, EventArgs e)
		{
			// When the filter field cannot take focus, the filter prompt opens instead and no
			// focus is attempted.
			if (!MainForm.CanFocusFilter())
			{
				FilterPromptHelper.ShowFilterPrompt(true);
				return;
			}
			MainForm.FocusFilter();
		}

		void mnuFilterSearch_Click(object sender, EventArgs e)
		{
			FilterPromptHelper.ShowFilterPrompt(true);
		}

		/// <summary>
		/// Force refresh differs from plain refresh only in the third RefreshConnections argument.
		/// </summary>
		void mnuForceRefresh_Click(object sender, EventArgs e)
		{
			ActionManager.RefreshConnections(false, false, true, true, true);
		}

		void mnuForum_Click(object sender, EventArgs e)
		{
			ActionManager.ShowForum();
		}

		void mnuGoOffline_Click(object sender, EventArgs e)
		{
			// Goes offline with the current connection data source.
			OfflineService.GoOffline(ConnectionManager.DataSource);
		}

		void mnuGoOnline_Click(object sender, EventArgs e)
		{
			OfflineService.GoOnline();
		}

		void mnuHelpOnlineOnClick(object sender, EventArgs eventArgs)
		{
			ActionManager.ShowHelp();
		}

		void mnuHomePage_Click(object sender, EventArgs e)
		{
			ActionManager.ShowHome();
		}

		void mnuLockApplication_Click(object sender, EventArgs e)
		{
			LockService.Lock(true);
		}

		void MnuManagePassword_Click(object sender, EventArgs eventArgs)
		{
			SQLiteConnectionDataSource.ManagePassword(ConnectionManager.DataSource);
		}

		void mnuMRUConnection_Click(object sender, EventArgs e)
		{
			UIService.ViewMode = ViewMode.MostRecent;
		}

		void mnuMultiVaultAdvancedSearch_Click(object sender, EventArgs e)
		{
			ActionManager.ShowMultiVaultAdvancedSearch();
		}

		/// <summary>
		/// Opens the data source information view in a tab. Does nothing when no data source is
		/// set.
		/// </summary>
		void mnuMyDataSourceInfo_Click(object sender, EventArgs e)
		{
			if (ConnectionManager.DataSource == null)
				return;

			// The factory result is cast with as, so a controller that is not an IEmbeddedView
			// also leads to the fallback below.
			IEmbeddedView dataSourceInfoView = ViewControllerFactories.DataSourceInfoView.CreateController(ConnectionManager.DataSource) as IEmbeddedView;

			// Falls back to the default view controller when the factory gives nothing usable for
			// this data source.
			if (dataSourceInfoView == null)
				dataSourceInfoView = new DefaultDataSourceInfoViewController(ConnectionManager.DataSource);

			// Null when the view is some other type; then no buttons are added and the toolbar is
			// not hidden.
			DataSourceInfoViewController dataSourceInfoViewController = dataSourceInfoView as DataSourceInfoViewController;

			// The refresh, mail and print buttons are added only for data sources with HTML info.
			// Otherwise the toolbar is hidden.
			if (ConnectionManager.DataSource.SupportDataSourceInfoHtml)
			{
				// They start as null so the DataSourceChanged handler can skip any button that was
				// not created.
				AppKit.NSButton refreshButton = null, mailButton = null, printButton = null;
				if (dataSourceInfoViewController != null)
				{
					if (dataSourceInfoViewController.Toolbar != null)
					{
						refreshButton = dataSourceInfoViewController.Toolbar.AddActionButton((refreshSender, args) =>
							{
								if (dataSourceInfoViewController == null)
									return;

								dataSourceInfoViewController.RefreshInformation();
							}, NSImage.ImageNamed("Button_RefreshIcon"), UIResources.butRefresh);

						mailButton = dataSourceInfoViewController.Toolbar.AddActionButton((mailSender, args) =>
						{
							// Exports the data source current at click time, not the one the view
							// was opened for.
							var info = DataSourceInformationManager.Export(ConnectionManager.DataSource);
							if (string.IsNullOrEmpty(info))
								return;

							// The exported HTML is sent as a named attachment. Nothing is sent
							// when the export is null or empty.
							byte[] buffer = StringUtils.ToBytes(info);
							var attachments = new System.Collections.Generic.List<RDMOEmailAttachment>();
							attachments.Add(new RDMOEmailAttachment() { Name = "RemoteDesktopManager-DataSourceInformation.html", Bytes = buffer });

							// The thank-you message appears only when SendSupportMessage reports
							// success.
							if (RDMOManager.SendSupportMessage(UIResources.mnuMyDataSourceInfo, null, true, attachments))
								UIService.ShowMessage(MsgResources.YourDataSourceInformationHasBeenSentForAnalysisThankYou);

						}, Daldevel.RemoteDesktopManager.Properties.Resources.MailTemplate, UIResources.mnuContactMail);

						printButton = dataSourceInfoViewController.Toolbar.AddActionButton((printSender, args) =>
						{
							var info = DataSourceInformationManager.Export(ConnectionManager.DataSource);
							if (string.IsNullOrEmpty(info))
								return;

							// GetTempFileName creates a file, and ChangeExtension only alters the
							// path string. The HTML is written to a new file beside it, which the
							// browser then opens.
							var tempPath = System.IO.Path.GetTempFileName();
							tempPath = System.IO.Path.ChangeExtension(tempPath, ".html");
							// Written as UTF-8, replacing any file already at the .html path.
							File.WriteAllText(tempPath, info, Encoding.UTF8);
							WebBrowserService.OpenBrowser(tempPath);
						}, Daldevel.RemoteDesktopManager.Properties.Resources.PrinterTemplate, UIResources.lblPrint);
					}
				}

				if (dataSourceInfoViewController != null)
				{
					// The toolbar buttons are enabled only while the view shows the current data
					// source. Switching sources greys them out, because the handlers always export
					// ConnectionManager.DataSource.
					dataSourceInfoViewController.DataSourceChanged += (a, b) =>
					{
						bool enabled = dataSourceInfoViewController.DataSource == ConnectionManager.DataSource;
						if (refreshButton != null)
							refreshButton.Enabled = enabled;
						if (mailButton != null)
							mailButton.Enabled = enabled;
						if (printButton != null)
							printButton.Enabled = enabled;
				};
				}
			}
			else
			{
				if (dataSourceInfoViewController != null)
				{
					if (dataSourceInfoViewController.Toolbar != null)
					{
						// Without HTML info support the toolbar is hidden instead of getting
						// buttons.
						dataSourceInfoViewController.Toolbar.Hidden = true;
					}
				}
			}

			// Opens the view with shouldSelect true and forceNewTab false, passing the data
			// source's ImageSmall as overrideName.
			EmbeddedViewManager.Open(null, dataSourceInfoView, openConnectionMode: OpenConnectionMode.Normal, forceNewTab: false, shouldSelect: true, overrideName: ConnectionManager.DataSource.ImageSmall);
		}

		void mnuMyDefaultCredentials_Click(object sender, EventArgs e)
		{
			ActionManager.EditMyPersonalCredentials();
		}

		void mnuMyDefaultPrivateKey_Click(object sender, EventArgs e)
		{
			ActionManager.EditMyPersonalPrivateKey();
		}

		private void MnuMyInventory_Click(object sender, EventArgs e)
		{
			// Starts the inventory report with empty arguments and a fresh remote command
			// connection.
			SessionToolManager.StartInventoryReport(Properties.UIResources.mnuMyInventory, SessionConstants.ToolInventoryReport, string.Empty, string.Empty, string.Empty, string.Empty, true, new Business.RemoteCommandConnection());
		}

		void mnuOpenedConnection_Click(object sender, EventArgs e)
		{
			UIService.ViewMode = ViewMode.Opened;
		}

		void mnuOpenedConnectionGlobal_Click(object sender, EventArgs e)
		{
			// Sets which opened-sessions source to list before switching to the Opened view, so
			// the view loads with that source.
			DecoratorManager.NavBarControlDecorator.NavigationViewController.NavigationOpenedSessionsViewController.OpenedConnectionSource = OpenedConnectionSource.Global;
			UIService.ViewMode = ViewMode.Opened;
		}

		void mnuOpenedConnectionLocal_Click(object sender, EventArgs e)
		{
			// Same as the global handler, with the local source.
			DecoratorManager.NavBarControlDecorator.NavigationViewController.NavigationOpenedSessionsViewController.OpenedConnectionSource = OpenedConnectionSource.Local;
			UIService.ViewMode = ViewMode.Opened;
		}

		void mnuOptions_Click(object sender, EventArgs e)
		{
			ActionManager.ShowOptions();
		}

		void mnuPackDataSource_Click(object sender, EventArgs e)
		{
			PackDataSourceManager.ShowPackDataSource();
		}

		void mnuPasswordAnalyzer_Click(object sender, EventArgs e)
		{
			DialogHelper.RunSheetForController(new PasswordAnalyzerReportViewController());
		}

		void mnuPersonalConnection_Click(object sender, EventArgs e)
		{
			UIService.ViewMode = ViewMode.Private;
		}

		void mnuPleasantPasswordServerAccount_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new PleasantPasswordServerMyAccountSettingsViewController());
		}

		void mnuPMProUserSettingsManager_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new PMProMyAccountSettingsViewController());
		}

		void mnuProfiler_Click(object sender, EventArgs e)
		{
			ProfileManager.ShowViewer();
		}

		void MnuRDMOBackupExecuteOnClick(object sender, EventArgs e)
		{
			ActionManager.ExecuteBackup();
		}

		void MnuRDMOBackupRestoreOnClick(object sender, EventArgs e)
		{
			ActionManager.ShowBackupRestoreWizard();
		}

		void MnuRdmoBackupViewHistoryOnClick(object sender, EventArgs eventArgs)
		{
			ActionManager.ShowBackupHistory();
		}

		void MnuRDMOBackupViewSubscriptionOnClick(object sender, EventArgs e)
		{
			ActionManager.ViewBackupSubscription();
		}

		void MnuRDMOCreateAccountOnClick(object sender, EventArgs e)
		{
			ActionManager.CreateRDMOAccount();
		}

		void MnuRDMOEditAccountOnClick(object sender, EventArgs e)
		{
			ActionManager.RDMOEditAccount();
		}

		void MnuRdmoLoginOnClick(object sender, EventArgs eventArgs)
		{
			ActionManager.RDMOLogin(true);
		}

		void MnuRdmoLogoutOnClick(object sender, EventArgs eventArgs)
		{
			ActionManager.RDMOLogout();
		}

		void MnuRDMOLogoutOnClick(object sender, EventArgs e)
		{
			ActionManager.RDMOLogout();
		}

		void mnuRefresh_Click(object sender, EventArgs e)
		{
			ActionManager.RefreshConnections(false, false, false, true, true);
		}

		void mnuRegisterVersion_Click(object sender, EventArgs e)
		{
			ActionManager.RegisterVersion();
		}

		void mnuReports_Click(object sender, EventArgs e)
		{
			ReportManager.SelectReport();
		}

		void mnuRepository_Click(object sender, EventArgs e)
		{
			// Repository, Roles, Security Groups and Users each open the shared security
			// management sheet with their own type.
			ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Repositories);
		}

		void mnuResetLayout_Click(object sender, EventArgs e)
		{
			MainForm.ReinitializeWindow();
			MainForm.ReinitializeSplitDetail();
			MainForm.UpdateDataSourceAndRepositoryLocation();
			MainForm.UpdateNavigationTabLocation();
			MainForm.SetToolbarItemsVisibility();
			// Resets the window, split, locations and toolbar, then refreshes the view before
			// redrawing the tab container. The cast assumes MainForm is the main window
			// controller.
			MainForm.RefreshView(true);
			(MainForm as global::RemoteDesktopManager.MainWindowController).SplitableTabContainerViewController.RefreshDisplay();
		}

		void mnuRoles_Click(object sender, EventArgs e)
		{
			ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Roles);
		}

		void mnuRootSettings_Click(object sender, EventArgs e)
		{
			ActionManager.EditRootSettings();
		}

		void mnuSecretServerAccount_Click(object sender, EventArgs e)
		{
			DialogHelper.RunSheetForController(new SecretServerMyAccountSettingsViewController());
		}

		void mnuSecurityGroups_Click(object sender, EventArgs e)
		{
			ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.SecurityGroups);
		}

		void mnuSecurityProvider_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new SecurityProviderViewController());
		}

		void mnuTeamPassSettingsManager_Click(object sender, EventArgs e)
		{
			if (!RegistrationService.ValidateEnterprise())
			{
				return;
			}

			DialogHelper.RunSheetForController(new TeamPassMyAccountSettingsViewController());
		}

		void mnuTemplates_Click(object sender, EventArgs e)
		{
			ActionManager.EditTemplates();
		}

		void MnuToggleDashboardClick(object sender, EventArgs e)
		{
			// The title is reread from the option after the toggle. Example: if ToggleDashboard
			// leaves ShowDashboardSectionPane false, the title becomes the Show text.
			MainForm.ToggleDashboard();

			if (OptionManager.Options.ShowDashboardSectionPane)
				this.MnuToggleDashboard.Text = UIResources.mnuHideDashboard;
			else
				this.MnuToggleDashboard.Text = UIResources.mnuShowDashboard;
		}

		/// <summary>
		/// The menu text is updated after the toggle, from the saved option, so it always names the
		/// next action.
		/// </summary>
		void MnuToggleDetailsClick(object sender, EventArgs e)
		{
			MainForm.ToggleDetails();

			if (OptionManager.Options.HideDetailsPanel)
				this.MnuToggleDetails.Text = UIResources.mnuShowDetails;
			else
				this.MnuToggleDetails.Text = UIResources.mnuHideDetails;
		}

		void MnuToggleNavigationClick(object sender, EventArgs e)
		{
			MainForm.ToggleNavigation();
		}

		void MnuTrpPlayer_Click(object sender, EventArgs e)
		{
			ActionManager.ShowTrpPlayer();
		}

		void mnuUsers_Click(object sender, EventArgs e)
		{
			ShowSecurityManagement(SecurityManagementViewController.SecurityManagementType.Users);
		}

		void mnuViewDeleted_Click(object sender, EventArgs e)
		{
			ActionManager.ViewDeletedSessions();
		}

		void mnuViewLog_Click(object sender, EventArgs e)
		{
			ActionManager.ViewApplicationLog();
		}

		void mnuViewSessionLogs_Click(object sender, EventArgs e)
		{
            SessionLogsManager.ShowSessionLogsWindow();
		}

		/// <summary>
		/// The workspace is resolved by name at click time, so a workspace deleted since the menu
		/// was built is silently ignored.
		/// </summary>
		void Workspace_Click(object sender, EventArgs e)
		{
			var menu = sender as IToolStripMenuItem;
			if (menu == null)
				return;

			// Tag is the workspace name stored in RefreshWorkspaces.
			var workspace = WorkspaceManager.GetWorkspace(menu.Tag as string);
			if (workspace == null)
				return;
			WorkspaceManager.ExecuteWorkspace(workspace);
		}

		/// <summary>
		/// Prepends the account e-mail, name and a separator to the existing backup items. The list
		/// is replaced, so any item added earlier keeps its relative order.
		/// </summary>
		void EnrichRDMOBackupMenu()
		{
			this.MnuRDMOBackup.DropDownItems = new IToolStripMenuItem[]
				{
					this.MnuRDMOBackupAccountEmail,
					this.MnuRDMOBackupAccountName,
					this.sepRDMOBackupEnriched
				}.Concat(this.MnuRDMOBackup.DropDownItems).ToList();

			MnuRDMOBackupAccountEmail.Name = "Backup110XJQ2286";
			// These account rows get a command with no handler. They only display text and are
			// kept disabled.
			MnuRDMOBackupAccountEmail.Command = new Command { Target = this };

			MnuRDMOBackupAccountName.Name = "Backup0PHJSS605";
			MnuRDMOBackupAccountName.Command = new Command { Target = this };
		}

		/// <summary>
		/// Wraps the cloud submenu with account rows and a separator on top, and with a separator
		/// plus Automatic Sign In at the bottom. It relies on InitRDMOMenus having added the core
		/// items first.
		/// </summary>
		void EnrichRDMOMenu()
		{
			// Example: core items Login, Logout, separator, Create, Edit become Email, Name,
			// separator, those five, separator, Automatic Sign In.
			this.MnuRDMO.DropDownItems = new IToolStripMenuItem[]
				{
					this.MnuRDMOAccountEmail,
					this.MnuRDMOAccountName,
					this.sepRDMOEnriched
				}.Concat(this.MnuRDMO.DropDownItems).Concat(new IToolStripMenuItem[]
				{
					this.sepRDMOEnriched2,
					this.MnuRDMOAutomaticSignIn
				}).ToList();

			this.MnuRDMOAccountEmail.Name = "mnu577HEU35";
			// The account rows get a target but no handler, just like the backup rows.
			MnuRDMOAccountEmail.Command = new Command { Target = this };

			this.MnuRDMOAccountName.Name = "mnu79NZIG38";
			MnuRDMOAccountName.Command = new Command { Target = this };

			this.MnuRDMOAutomaticSignIn.Name = "mnu726VFZ93";
			this.MnuRDMOAutomaticSignIn.Text = UIResources.mnuAutomaticSignIn;
			this.MnuRDMOAutomaticSignIn.Command = new Command { Target = this, Handler = new EventHandler(MnuRDMOAutomaticSignInClick) };
		}

		/// <summary>
		/// Flips the check mark and persists it at once. SetAdditionalFileControlStates later
		/// re-reads the saved option, so the two stay in step.
		/// </summary>
		private void MnuRDMOAutomaticSignInClick(object sender, EventArgs args)
		{
			MnuRDMOAutomaticSignIn.Checked = !MnuRDMOAutomaticSignIn.Checked;
			OptionManager.Options.RDMOAutomaticSignIn = MnuRDMOAutomaticSignIn.Checked;
			// The option is saved at once, so the choice persists even if no other option changes.
			OptionManager.SaveOptions(false);
		}

		/// <summary>
		/// Shows the signed-in account's e-mail and name in both the cloud and backup submenus.
		/// These rows are informational and always disabled.
		/// </summary>
		void SetAdditionalFileControlStates()
		{
			if (RDMOManager.IsLogged)
			{
				// Account info is fetched only while the e-mail row is hidden, meaning once per
				// sign-in. The Visible assignment below then suppresses further fetches until a
				// logout hides it again.
				if (!MnuRDMOAccountEmail.Visible)
				{
					var info = RDMOManager.GetAccountInfo();
					// With no account info, all four rows are blanked, so no text from a previous
					// account remains.
					if (info == null)
					{
						this.MnuRDMOAccountEmail.Text = string.Empty;
						this.MnuRDMOAccountName.Text = string.Empty;

						this.MnuRDMOBackupAccountEmail.Text = string.Empty;
						this.MnuRDMOBackupAccountName.Text = string.Empty;
					}
					else
					{
						this.MnuRDMOAccountEmail.Text = info.Email;
						// The name is "First Last". A missing part leaves a stray space, so "Ann"
						// with an empty last name becomes "Ann ".
						this.MnuRDMOAccountName.Text = string.Format("{0} {1}", info.FirstName, info.LastName);

						this.MnuRDMOBackupAccountEmail.Text = info.Email;
						// The backup rows copy the same values, so both submenus show identical
						// account text.
						this.MnuRDMOBackupAccountName.Text = string.Format("{0} {1}", info.FirstName, info.LastName);
					}
				}
			}

			// Signing out hides these rows, so the next sign-in finds the e-mail row hidden and
			// fetches account info again.
			this.sepRDMOEnriched.Visible = RDMOManager.IsLogged;
			this.MnuRDMOAccountEmail.Visible = RDMOManager.IsLogged;
			this.MnuRDMOAccountEmail.Enabled = false;
			this.MnuRDMOAccountName.Visible = RDMOManager.IsLogged;
			this.MnuRDMOAccountName.Enabled = false;
			this.sepRDMOEnriched2.Visible = RDMOManager.IsLogged;
			this.MnuRDMOAutomaticSignIn.Visible = RDMOManager.IsLogged;
			this.MnuRDMOAutomaticSignIn.Enabled = RDMOManager.IsLogged;
			// The check is reread from saved options on each pass, replacing any Checked value
			// that was not saved.
			this.MnuRDMOAutomaticSignIn.Checked = OptionManager.Options.RDMOAutomaticSignIn;

			// The backup rows follow the same sign-in rule as the cloud rows.
			this.sepRDMOBackupEnriched.Visible = RDMOManager.IsLogged;
			this.MnuRDMOBackupAccountEmail.Visible = RDMOManager.IsLogged;
			this.MnuRDMOBackupAccountEmail.Enabled = false;
			this.MnuRDMOBackupAccountName.Visible = RDMOManager.IsLogged;
			this.MnuRDMOBackupAccountName.Enabled = false;

		}
	}
}
