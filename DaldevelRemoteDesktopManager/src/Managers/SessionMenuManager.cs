/*
 * Sets the Visible and Enabled flags of the session context menu's items from the current
 * selection and from the application's state. The one override reads the selection source and
 * stops when there is no source or no data source. Otherwise it builds a ConnectionControlStates
 * snapshot once and derives shared flags from it: check-out fulfilment, offline permission, and
 * the credential copy option. It then assigns item groups in turn: data entry, check in/out, open,
 * view, edit, batch edit, tools, favorites, tree view and clipboard. Some items read flags already
 * assigned to other items, so the order of assignments matters. Helper calls for labels,
 * import/export, an empty action entry and separator cleanup run at fixed points.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Client;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class SessionMenuManager : BaseMenuManager
	{
		/// <summary>
		/// Reads every menu decision from one ConnectionControlStates snapshot plus global managers
		/// (offline, security roles, options, private vault). It returns nothing and works only by
		/// changing item properties. Any item it does not touch keeps the state it had before the
		/// call.
		/// </summary>
		protected override void InternalSetControlStates()
		{
			// The source is read into a local once, and the snapshot and the later root-selection
			// checks use that value.
			IConnectionSource source = Source;

			// With no source or no data source there is nothing to evaluate. The method returns
			// before any item is touched, so the menu keeps its earlier flags.
			if (source == null || ConnectionManager.DataSource == null)
				return;


			// The snapshot is built once from the source, so every item below is judged against
			// the same selection.
			ConnectionControlStates states = new ConnectionControlStates(source);


			// IsReady gates actions that need a live connection. IsReadyOrOffline also admits
			// offline mode and is used for playlist and add-connection items.
			bool isConnectionValid = IsReady;
			bool isConnectionValidWithOffline = IsReadyOrOffline;

			// Labels are set from the current connections before any visibility is decided.
			SetControlLabels(states.CurrentConnections, states);


			bool spaceToLowerCase = false;
		
			// This is true for every credential copy option except OnlyUserName. It gates the
			// combined user-name-and-password copy items.
			bool hasAccessCopyUserNamePassword = OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.OnlyUserName;
			// This is true for every option except OnlyUserNameAndPassword. It gates the separate
			// user-name and password copy items.
			bool hasAccessCopyPasswordOnly = OptionManager.Options.CredentialCopyOption != CredentialCopyOptionMode.OnlyUserNameAndPassword;
		
			bool containsCheckedOut = states.ContainsCheckedOut;
		
			// The ternary binds last, so the whole OR is the condition. Example: an entry checked
			// out by another user, with no group or root selected, gives false. The same entry
			// inside a selected group falls through to states.IsRequiredCheckOutFulfilled.
			bool requiredCheckOutFulfilled = !states.ContainsCheckedOutByOtherUser || states.IsGroupSelected || states.IsRootSelected ? states.IsRequiredCheckOutFulfilled : false;
		
			// This reads as (IsAllowOffline and offline) or online. Online it is always true.
			// Offline it is true only when the selection allows offline use.
			bool isOnlineOrOfflineAllowed = states.IsAllowOffline && OfflineManager.IsOffline || !OfflineManager.IsOffline;
		
			// enable / Disable
		
		
			MnuDataEntryOpenUrl.Visible = states.CanOpenUrl;
			// The URL item needs one data entry with a non-empty Url. It checks both the raw
			// IsRequiredCheckOutFulfilled and the other-user-aware flag. The IsSingle test comes
			// first, so SingleConnection is dereferenced only for a single selection.
			MnuDataEntryOpenUrl.Enabled = states.CurrentConnectionSupported && states.IsDataEntry && (states.IsSingle &&
			                                                                                         !string.IsNullOrEmpty(
				                                                                                         states.SingleConnection
					                                                                                         .DataEntry
					                                                                                         .Url)) && states
				                              .IsRequiredCheckOutFulfilled && requiredCheckOutFulfilled;

			// The combined copy shows only when both user name and password can be copied, and not
			// for data entries whose common type is Credentials. The IsDataEntry test
			// short-circuits before Connection.DataEntry is read.
			MnuDataEntryCopyUserNameAndPassword.Visible = hasAccessCopyUserNamePassword && states.CanCopyUserName &&
			                                              states.CanCopyPassword && states
				                                              .IsDataEntry && states.Connection.DataEntry
				                                              .CommonConnectionType() !=
			                                              DataEntryConnectionType.Credentials;
			// Visibility depends on entry kind and rights, while enabling depends only on
			// check-out, so a visible item can still be greyed out.
			MnuDataEntryCopyUserNameAndPassword.Enabled = requiredCheckOutFulfilled;

			// User-name copy for data entries is not restricted by connection type, unlike the two
			// password-related items around it.
			MnuDataEntryCopyUserName.Visible = hasAccessCopyPasswordOnly && states.CanCopyUserName && states.IsDataEntry;
			MnuDataEntryCopyUserName.Enabled = requiredCheckOutFulfilled;

			// As with the combined copy, Credentials-type data entries hide the separate password
			// copy.
			MnuDataEntryCopyPassword.Visible = hasAccessCopyPasswordOnly && states.CanCopyPassword && states.IsDataEntry &&
			                                   states.Connection.DataEntry.CommonConnectionType() !=
			                                   DataEntryConnectionType.Credentials;
			// Enabling repeats CanCopyPassword on top of the check-out requirement.
			MnuDataEntryCopyPassword.Enabled = states.CanCopyPassword && requiredCheckOutFulfilled;
		
			// Grouping: single selection AND (data entry with a non-empty after-connection typing
			// macro OR a macro script tool) AND the MacroRun right. A multi-selection never
			// qualifies.
			bool hasTypingMacro = states.IsSingle && (states.IsDataEntry && !string.IsNullOrEmpty(states.SingleConnection.Events.AfterConnectionTypingMacro)
				||
				states.IsMacroScriptTool) && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.MacroRun);
		
			// The same flag drives visibility and enabling. Enabling also needs the current
			// connection type to be supported.
			MnuDataEntryRunTypingMacro.Visible = hasTypingMacro;
			MnuDataEntryRunTypingMacro.Enabled = states.CurrentConnectionSupported && hasTypingMacro;
			// The separator follows the macro item only for data entries, not for macro script
			// tools.
			SepDataEntryRunTypingMacro.Visible = hasTypingMacro && states.IsDataEntry;
		
			// The run-from-list item is visible whenever the application mode allows it, whatever
			// is selected.
			MnuDataEntryRunTypingMacroFromList.Visible = ApplicationManager.IsRemoteDesktopManager;
			// Documents get a looser rule. A document whose own required check-out is met can run
			// from the list even when another user holds a check-out.
			MnuDataEntryRunTypingMacroFromList.Enabled = states.SupportOpen &&
			                                             (requiredCheckOutFulfilled || (states.IsDocument &&
			                                                                            states
				                                                                            .IsRequiredCheckOutFulfilled));
		
			MnuOpenConnection.Visible = states.SupportOpen;
			// Administrators can open the connection even when the check-out requirement is not
			// met.
			MnuOpenConnection.Enabled = states.CurrentConnectionSupported && states.SupportOpen && (requiredCheckOutFulfilled || SecurityManager.IsAdministrator);
		
			// Check-in and check-out are offered only when the manager is ready, state tracking is
			// supported, a connection is selected, check-out is possible, and the app is online.
			bool hasAccessCheckOutIn = isConnectionValid && ConnectionStateManager.IsSupported && states.HasConnection &&
			                           states.CanCheckOut && !OfflineManager.IsOffline;


			// Check-in shows for the current user's own check-outs. A distant check-in of someone
			// else's check-out needs the DistantCheckIO right and exactly one non-group
			// connection. Example: two selected entries checked out by another user hide the item,
			// even with the right.
			MnuCheckIn.Visible = !states.IsRootSelected && hasAccessCheckOutIn && containsCheckedOut && (states.ContainsCurrentUserCheckOut || (SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DistantCheckIO) && states.CurrentConnections.Length == 1 && !states.IsGroupSelected));			
			// Enabling does not repeat the single-selection limit, because visibility already
			// applies it.
			MnuCheckIn.Enabled = states.ContainsCurrentUserCheckOut || SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.DistantCheckIO);
		
			// Grouping: !containsCheckedOut OR ((several connections OR group) AND no check-out by
			// the current user). Example: one entry already checked out hides Check Out. A group
			// holding other users' check-outs but none of yours still shows it.
			MnuCheckOut.Visible = !states.IsRootSelected && hasAccessCheckOutIn && (!containsCheckedOut || (states.CurrentConnections.Length > 1 || states.IsGroupSelected) && !states.ContainsCurrentUserCheckOut) && states.ContainsCheckOutReadyEntry && states.CanCheckOutChildConnectionManually;
		
			MnuDefaultOpenConnection.Enabled = states.HasConnection;
		
			// IsSingle and IsDocument are tested first, so SingleConnection.Document is read only
			// for a single document.
			MnuExportDocument.Visible = states.IsSingle && states.IsDocument && states.SingleConnection.Document.AllowExport;
		
			MnuUpdateDocument.Visible = isConnectionValid && states.IsSingle && states.IsDocument;
			// Updating a document is blocked offline, for documents with embedded attachment data,
			// and for the FileExists data mode. The Connection null test precedes the Document
			// access.
			MnuUpdateDocument.Enabled = isConnectionValid && states.CanEdit && states.IsSingle && states.IsDocument && !states.HasEmbeddedDataInAttachment && !OfflineManager.IsOffline && states.Connection != null && states.Connection.Document.DocumentDataMode != DocumentDataMode.FileExists && requiredCheckOutFulfilled ;
		
			// Both data-entry separators share one condition and appear or vanish together.
			SepDataEntry.Visible = states.IsDataEntry && states.HasConnection && !states.IsRootSelected;
			SepDataEntry2.Visible = states.IsDataEntry && states.HasConnection && !states.IsRootSelected;
		
		
			// The view item covers data entries, groups and contacts. Enabling adds only the
			// connection-type support check.
			MnuDataEntryView.Visible = states.IsDataEntry || states.IsGroupSelected || states.IsContact;
			MnuDataEntryView.Enabled = states.CurrentConnectionSupported && (states.IsDataEntry || states.IsGroupSelected || states.IsContact);
		
			MnuDataEntryExternalView.Visible = states.CanOpenUrl;
			// The external and embedded views both need one data entry with a non-empty Url, like
			// the open-URL item above.
			MnuDataEntryExternalView.Enabled = states.CurrentConnectionSupported && states.IsDataEntry && states.IsSingle && !string.IsNullOrEmpty(states.SingleConnection.DataEntry.Url);
		
			MnuDataEntryEmbeddedView.Visible = states.CanOpenUrl;
			MnuDataEntryEmbeddedView.Enabled = states.CurrentConnectionSupported && states.IsDataEntry && states.IsSingle && !string.IsNullOrEmpty(states.SingleConnection.DataEntry.Url);
		
		
			// The data-entry password view is for a single entry. The generic password view below
			// covers the remaining kinds.
			MnuDataEntryPasswordView.Visible = states.IsDataEntry && states.IsSingle && states.CanCopyPassword;
			MnuDataEntryPasswordView.Enabled = states.CurrentConnectionSupported && states.CanCopyPassword && requiredCheckOutFulfilled;
		
			// This is shown for non-data-entry selections: one credential entry, one session or
			// document with a copyable password, or a group whose password can be copied.
			MnuPasswordView.Visible = !states.IsDataEntry && ((states.IsCredentials && states.IsSingle && states.CanCopyPassword) || (states.IsSessionTypeOrDocument && states.IsSingle && states.CanCopyPassword) || (states.IsGroupSelected && states.CanCopyPasswordWithGroup));
		
			// Enabling reuses the visibility disjunction, adding type support and the check-out
			// requirement.
			MnuPasswordView.Enabled = (states.CurrentConnectionSupported && ((states.IsCredentials && states.IsSingle && states.CanCopyPassword) || (states.IsSessionTypeOrDocument && states.IsSingle && states.CanCopyPassword) || (states.IsGroupSelected && states.CanCopyPasswordWithGroup))) && requiredCheckOutFulfilled;
		
			MnuActions.Visible = false;
			MnuActions.Enabled = states.CurrentConnectionSupported && states.SupportOpen && states.IsSingle;
		
			SepLoggedActions.Visible = true;
			// Open appears for session-type selections. Enabling needs type support, open support
			// and check-out.
			MnuOpen.Visible = states.IsSessionType;
			MnuOpen.Enabled = states.CurrentConnectionSupported && states.SupportOpen && (requiredCheckOutFulfilled);
		
			// Running the typing macro needs one session with a non-empty after-connection macro.
			// Visibility and enabling both test this, and enabling also needs type support.
			MnuRunTypingMacro.Visible = states.IsSessionType && states.IsSingle && !string.IsNullOrEmpty((states.SingleConnection.Events.AfterConnectionTypingMacro));
			MnuRunTypingMacro.Enabled = states.CurrentConnectionSupported && states.IsSessionType && states.IsSingle && !string.IsNullOrEmpty((states.SingleConnection.Events.AfterConnectionTypingMacro));
		
			// Log-off is allowed for zero or one selection, or when the option to disable it on
			// multi-selection is off. Example: three selected with the option on gives false.
			bool isLogOffActivated = states.CurrentConnections.Length <= 1 || !OptionManager.Options.RDPLogOffDisableOnMultipleSelection;
		
			// Log-off also needs an entry that supports log-off, can be closed and has log-off
			// enabled.
			MnuLogOff.Visible = !states.IsDataEntry && (states.SupportLogOff && states.CanCloseConnection && states.LogOffEnabled && isLogOffActivated);
		
			// The focus check is made once over all current connections and reused for visibility
			// and enabling.
			bool canFocus = ConnectionManager.CanFocusConnection(states.CurrentConnections);
		
			MnuFocus.Visible = !states.IsDataEntry && canFocus;
			MnuFocus.Enabled = states.CurrentConnectionSupported && canFocus;
		
			// Close shows and enables on the same flag. Reconnect reads MnuClose.Enabled below, so
			// this assignment must come first.
			bool closeEnabled = !states.IsDataEntry && states.CanCloseConnection;
		
			MnuClose.Visible = closeEnabled;
			MnuClose.Enabled = closeEnabled;
		
			// Close-all needs a selected group with more than one closable connection. Count()
			// here is the LINQ extension over the connection array.
			MnuCloseAll.Visible = ApplicationService.IsRemoteDesktopManager && states.IsGroupSelected && ConnectionManager.CanCloseConnections(states.CurrentConnections) && states.CurrentConnections.Count() > 1;
			// Log-off-all shares the group and application-mode requirement. Enabling follows the
			// same multi-selection log-off rule.
			MnuLogOffAll.Visible = ApplicationService.IsRemoteDesktopManager && states.IsGroupSelected && ConnectionManager.CanLogOffConnections(states.CurrentConnections);
		
			MnuLogOffAll.Enabled = isLogOffActivated;
		
			// Reconnect shows only for a connection opened embedded, and its enabling follows the
			// Close item.
			MnuReconnect.Visible = !states.IsDataEntry && OpenedConnectionManager.IsOpenedEmbedded(states.Connection);
			MnuReconnect.Enabled = states.CurrentConnectionSupported && MnuClose.Enabled;
			// The separator follows Reconnect's enabled state, not its visibility.
			SepReconnect.Visible = MnuReconnect.Enabled;
		
			SepActions.Visible = false;

		
			// Both override items require the data source settings to allow that kind of specific
			// settings. Enabling also needs a selection that supports overrides, outside the
			// private vault, with offline use permitted.
			MnuEditConnectionOverride.Visible = ConnectionOverrideService.ConnectionLocalOverrideEnabled && ConnectionManager.DataSourceSettings.AllowUserSpecificSettings;
			MnuEditConnectionOverride.Enabled = ConnectionOverrideService.ConnectionUserOverrideEnabled && states.HasOverrideAvailableSelection && ConnectionManager.DataSourceSettings.AllowUserSpecificSettings && !PrivateConnectionManager.IsCurrent && isOnlineOrOfflineAllowed;
		
			MnuEditConnectionLocalOverride.Visible = ConnectionOverrideService.ConnectionLocalOverrideEnabled && ConnectionManager.DataSourceSettings.AllowLocalSpecificSettings;
			// The local override also requires the check-out condition, which the user override
			// does not.
			MnuEditConnectionLocalOverride.Enabled = ConnectionOverrideService.ConnectionLocalOverrideEnabled && states.HasOverrideAvailableSelection && ConnectionManager.DataSourceSettings.AllowLocalSpecificSettings && !PrivateConnectionManager.IsCurrent && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed;
		
		
			// The View submenu works for one selection or a group.
			MnuView.Enabled = states.IsSingle || states.IsGroupSelected;

			// Saving as a template needs a live connection, a non-root non-empty selection outside
			// an external repository, a writable state, and the CreateTemplate right.
			MnuSaveAsTemplate.Visible = isConnectionValid && !states.IsRootSelected && !states.CurrentConnectionsWithGroups.IsNullOrEmpty() && !states.IsExternalRepository && OfflineManager.IsOnlineOrWritableOffline && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.CreateTemplate);
		
			MnuSwitchConnectionRepository.Visible = states.IsExternalRepository;
			// Select-and-open applies to one connection in an external repository whose type
			// supports opening. The null test guards the ConnectionType read.
			MnuSelectAndOpen.Visible = states.IsExternalRepository && states.IsSingle && (states.Connection != null) &&
			                           ConnectionTypeManager.SupportOpen(states.Connection.ConnectionType, states.Connection.ConnectionSubType);
			MnuViewDetails.Enabled = states.CurrentConnectionSupported && OfflineService.IsOnlineOrWritableOffline;
		
			// To-do items are hidden for child selections and external repositories. Enabling
			// needs a writable state and no private vault.
			MnuViewTodo.Visible = TodoManager.IsSupported && !states.IsExternalRepository && (states.IsSingle || states.IsGroupSelected) && !states.IsChildSelected;
			MnuViewTodo.Enabled = OfflineManager.IsOnlineOrWritableOffline && (states.IsSingle || states.IsGroupSelected) && TodoManager.IsSupported && !PrivateConnectionManager.IsCurrent;
		
			// Adding a to-do is enabled only for a single selection, although a group also makes
			// the item visible.
			MnuAddTodo.Enabled = OfflineService.IsOnlineOrWritableOffline && states.IsSingle && ConnectionService.DataSource.Todo.IsSupported && !PrivateConnectionService.IsCurrent;
			MnuAddTodo.Visible = TodoManager.IsSupported && (states.IsSingle || states.IsGroupSelected) && !states.IsChildSelected;
		
		
			// Information view is hidden for external repositories and, when enabled, needs one
			// selection that is not a session script tool.
			MnuViewInformation.Visible = !states.IsExternalRepository && SecurityManager.CanViewInformations;
			MnuViewInformation.Enabled = states.CurrentConnectionSupported && states.IsSingle && !states.IsSessionScriptTools;
		
			SepViewConsole.Visible = !states.IsDataEntry && states.IsSingle;
		
			// Server actions (event, process, task, registry, printer, program, service, share)
			// and server tools (terminal server, hypervisors) are gated by separate rights.
			// External repositories get neither.
			bool isServerActionGranted = !states.IsExternalRepository && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ActionServerView);
			bool isServerToolGranted = !states.IsExternalRepository && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ToolServerView);
		
			SepViewManagement.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			// Enabled is computed first because the next line folds it into Visible. The item
			// stays hidden when the selected connections do not support terminal services.
			MnuViewTerminalServer.Enabled = states.HasConnection && CheckTerminalServiceSupport(states.CurrentConnections);
			MnuViewTerminalServer.Visible = isServerToolGranted && states.AllowRemoteTools && !states.IsDataEntry && MnuViewTerminalServer.Enabled;
		
			// Hypervisor items are enabled only for one connection whose meta-information marks
			// that server type. Their visibility then depends on that enabled value.
			MnuViewHyperVServer.Enabled = states.IsSingle && states.HasConnection && states.Connection.MetaInformation.IsHyperVServer && states.AllowRemoteTools;
			MnuViewHyperVServer.Visible = isServerToolGranted && !states.IsDataEntry && states.IsSingle && MnuViewHyperVServer.Enabled;
		
			// Each remote-action item below follows the same pattern. Enabled needs one connection
			// that allows remote tools, and Visible needs the action right on a single
			// non-data-entry selection.
			MnuViewRemoteEvent.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemoteEvent.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			MnuViewRemoteProcess.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemoteProcess.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			MnuViewRemoteTask.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemoteTask.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			MnuViewRemoteRegistry.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			// Registry visibility alone also repeats the remote-tools permission.
			MnuViewRemoteRegistry.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle && states.AllowRemoteTools;
		
			// The remote tools submenu shows for session types with the action right, without the
			// single-selection test.
			MnuViewRemoteTools.Visible = isServerActionGranted && states.IsSessionType;
		
			MnuViewRemotePrinter.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemotePrinter.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			MnuViewRemoteProgram.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemoteProgram.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			MnuViewRemoteService.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemoteService.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			MnuViewRemoteShare.Enabled = states.IsSingle && states.HasConnection && states.AllowRemoteTools;
			MnuViewRemoteShare.Visible = isServerActionGranted && !states.IsDataEntry && states.IsSingle;
		
			// Same Enabled-then-Visible order as the Hyper-V item, keyed on the XenServer marker.
			MnuViewXenServer.Enabled = states.IsSingle && states.HasConnection && states.Connection.MetaInformation.IsXenServer && states.AllowRemoteTools;
			MnuViewXenServer.Visible = isServerToolGranted && !states.IsDataEntry && states.IsSingle && MnuViewXenServer.Enabled;
		
			// Same pattern, keyed on the VMware server marker.
			MnuViewVMwareHostSystem.Enabled = states.IsSingle && states.HasConnection && states.Connection.MetaInformation.IsVMwareServer && states.AllowRemoteTools;
			MnuViewVMwareHostSystem.Visible = isServerToolGranted && !states.IsDataEntry && states.IsSingle && MnuViewVMwareHostSystem.Enabled;
		
			// The settings null test runs before PasswordHistory is read. A history depth of zero
			// hides the item.
			MnuViewPasswordHistory.Visible = ConnectionManager.DataSourceSettings != null && SecurityRoleManager.CanViewPasswordHistory(states.Connection) && ConnectionManager.DataSourceSettings.PasswordHistory > 0;
			MnuViewPasswordHistory.Enabled = ActionManager.CanViewPasswordHistory(states.ConnectionWithGroup);
		
			// Connection history needs a log that supports version history. It is enabled for one
			// connection or a group, outside the private vault.
			MnuViewConnectionHistory.Visible = SecurityRoleService.CanViewConnectionHistory(states.Connection) && ConnectionManager.DataSource.Log.IsVersionHistorySupported;
			MnuViewConnectionHistory.Enabled = states.CurrentConnectionSupported && (states.IsSingle && states.HasConnection || states.IsGroupSelected) && !PrivateConnectionService.IsCurrent;
		
			MnuViewAttachments.Visible = AttachmentManager.IsSupported;
			// Attachments are online-only and private-vault-free. They apply to openable entries,
			// data entries, credentials or groups, for one selection or a group.
			MnuViewAttachments.Enabled = AttachmentManager.IsSupported && !OfflineManager.IsOffline && !PrivateConnectionManager.IsCurrent && (states.SupportOpen || states.IsDataEntry || states.IsCredentials || states.IsGroupSelected) && (states.IsSingle || states.IsGroupSelected);
		
			MnuViewSessionLog.Visible = ConnectionManager.DataSource.Log.IsSupported;
			// The ConnectionWithGroup null test guards the GroupDetails read. Virtual groups and
			// users without the ActionViewSessionHistory right get a disabled item.
			MnuViewSessionLog.Enabled = ConnectionManager.DataSource.Log.IsSupported && !OfflineManager.IsOffline && states.ConnectionWithGroup != null && !states.ConnectionWithGroup.GroupDetails.IsVirtual && !PrivateConnectionManager.IsCurrent && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ActionViewSessionHistory);

		
			//Menu - Open ---------------------------------
		
			const bool showOpenMenuItems = true;
		
			// The Open submenu items are shown or hidden only; their Enabled flags are not changed
			// here. Embedded and external open are hidden for external repositories.
			MnuOpenEmbeddedConnection.Visible = showOpenMenuItems && states.SupportOpenEmbedded && requiredCheckOutFulfilled && !states.IsExternalRepository;
			// The console and no-console items depend on the connection's current Console flag, so
			// at most one of them is visible.
			MnuOpenConsoleConnection.Visible = showOpenMenuItems && states.IsSingle && states.HasConnection && !states.Connection.Console && ConnectionTypeService.SupportConsole( states.Connection.ConnectionType, states.Connection.ConnectionSubType ) && requiredCheckOutFulfilled;
			MnuOpenNoConsoleConnection.Visible = showOpenMenuItems && states.IsSingle && states.HasConnection && states.Connection.Console && ConnectionTypeService.SupportNoConsole( states.Connection.ConnectionType, states.Connection.ConnectionSubType ) && requiredCheckOutFulfilled;
			MnuOpenExternalConnection.Visible = showOpenMenuItems && states.SupportOpenExternal && requiredCheckOutFulfilled && !states.IsExternalRepository;
			MnuOpenFullScreenConnection.Visible = showOpenMenuItems && states.IsSingle && states.HasConnection && ConnectionTypeService.SupportFullScreen( states.Connection.ConnectionType, states.Connection.ConnectionSubType ) && requiredCheckOutFulfilled;
			
			// This checks no-credential logon across all current connections. The console variant
			// below needs one connection supporting both logon and console.
			MnuOpenNoCredentialLogon.Visible = showOpenMenuItems && states.CurrentConnections != null && ConnectionTypeService.SupportNoCredentialLogon( states.CurrentConnections ) && requiredCheckOutFulfilled;
			MnuOpenConsoleNoCredentialLogon.Visible = showOpenMenuItems && states.IsSingle && states.HasConnection && ConnectionTypeService.SupportNoCredentialLogon( states.Connection.ConnectionType, states.Connection.ConnectionSubType ) && ConnectionTypeService.SupportConsole( states.Connection.ConnectionType, states.Connection.ConnectionSubType )  && requiredCheckOutFulfilled;
			
			// Prompt-for-alternate-host needs a non-empty alternate host list on one connection.
			MnuOpenPromptAlternateHost.Visible = showOpenMenuItems && states.IsSingle && states.HasConnection && !states.Connection.AlternateHostList.IsNullOrEmpty() && requiredCheckOutFulfilled;
		
			MnuOpenFromTemplate.Visible = showOpenMenuItems && states.IsSingle && states.HasConnection && states.IsSessionType && states.SupportOpen && requiredCheckOutFulfilled;
			// From-credential-entry allows any selection size, unlike from-template, which needs
			// one connection.
			MnuOpenFromCredentialEntry.Visible = showOpenMenuItems && states.CurrentConnections != null && states.IsSessionType && states.SupportOpen && requiredCheckOutFulfilled;

			// Share folders need one connection with a non-empty host, and the same flag drives
			// both Visible and Enabled.
			bool openFolderShare = showOpenMenuItems && states.IsSingle && states.HasConnection && !string.IsNullOrEmpty(states.Connection.Host) && requiredCheckOutFulfilled;
		
			MnuOpenShareFolders.Visible = openFolderShare;
			MnuOpenShareFolders.Enabled = openFolderShare;
		
			// Grouping: (openable and not a document) OR (a group whose VPN mode is not None).
			bool hasVPN = (states.SupportOpen && !states.IsDocument || (states.IsGroupSelected && states.ConnectionWithGroup != null && states.ConnectionWithGroup.VPN.Mode != VPNMode.None));
			bool isVPNVisible = states.IsVPNVisible && hasVPN;
			MnuVPN.Enabled = states.CurrentConnectionSupported && isVPNVisible;
			// VPN visibility also requires the check-out condition, while its enabled state does
			// not.
			MnuVPN.Visible = isVPNVisible && requiredCheckOutFulfilled;
		
			MnuOpenNoVPN.Visible = isVPNVisible;
			// Open-without-VPN needs a single connection whose VPN mode is neither None nor NoVPN.
			// Open and close VPN below accept NoVPN.
			MnuOpenNoVPN.Enabled = states.CurrentConnectionSupported && states.IsSingle && states.Connection != null && states.Connection.VPN.Mode != VPNMode.None && states.Connection.VPN.Mode != VPNMode.NoVPN;
		
			MnuVPNOpen.Enabled = states.CurrentConnectionSupported && states.IsSingle && states.Connection != null && states.Connection.VPN.Mode != VPNMode.None;
			MnuVPNClose.Enabled = states.CurrentConnectionSupported && states.IsSingle && states.Connection != null && states.Connection.VPN.Mode != VPNMode.None ;

			// Edit Menu
			MnuCloneConnection.Visible = !states.IsRootSelected && states.ConnectionWithGroup != null && states.CanAdd && !states.HasEmbeddedDataInAttachment && !states.HasCrossDepartmentGroup;
		
			// The edit item and properties are hidden for external repositories.
			MnuEditConnection.Visible = !states.IsExternalRepository;

			// Grouping: supported AND (((single non-root OR group non-root OR CanEditRoot) AND
			// CanEdit) OR (root selected AND CanEditRoot)) AND check-out AND offline-allowed.
			// Example: a root with CanEditRoot true and CanEdit false passes through the second
			// branch.
			MnuEditConnection.Enabled = states.CurrentConnectionSupported && ((states.IsSingle && !source.IsConnectionRootSelected || states.IsGroupSelected && !source.IsConnectionRootSelected || states.CanEditRoot) && states.CanEdit || source.IsConnectionRootSelected && states.CanEditRoot) && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed;
		
			MnuModify.Enabled = requiredCheckOutFulfilled;
			
			SepProperties.Visible = VisiblePropertiesOption();
			MnuProperties.Visible = VisiblePropertiesOption() && !states.IsExternalRepository;
			// Properties reuse MnuEditConnection.Enabled, so that item must be assigned first. A
			// root-edit right enables Properties without the check-out or offline conditions.
			MnuProperties.Enabled = MnuEditConnection.Enabled || (Source.IsConnectionRootSelected && RootConnectionService.CanEditRoot );
		
			// The tools group's enabled state is set here because the loop over its drop-down
			// items reads it later.
			MnuToolsGroup.Enabled = states.CurrentConnectionSupported && ConnectionManager.IsReadyOrOffline;

			MnuBatchEdit.Enabled = states.HasConnection && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed;
		
			// Each batch-edit sub-item needs batch editing enabled and excludes session script
			// tools. The security group item also needs data-source security support and no
			// private vault.
			MnuBatchEditChangeCredential.Enabled = states.BatchEditEnabled && !states.IsSessionScriptTools ;
			MnuBatchEditChangeHostName.Enabled = states.BatchEditEnabled && !states.IsSessionScriptTools;
			MnuBatchEditResetCredential.Enabled = states.BatchEditEnabled && !states.IsSessionScriptTools;
			MnuBatchEditResetPassword.Enabled = states.BatchEditEnabled && !states.IsSessionScriptTools;
			MnuBatchEditSecurityGroup.Enabled = (states.BatchEditEnabled && ConnectionManager.DataSource.Security.IsSupported && !PrivateConnectionManager.IsCurrent && !states.IsSessionScriptTools);
		
			SepBatchEdit.Visible = !states.IsDataEntry;

			MnuBatchEditSession.Visible = !states.IsDataEntry;
			// Session batch editing uses the separate open-related batch flag.
			MnuBatchEditSession.Enabled = states.BatchEditOpenEnabled && !states.IsSessionScriptTools;

			MnuBatchEditGeneral.Visible = !states.IsDataEntry;
			MnuBatchEditGeneral.Enabled = states.BatchEditEnabled && !states.IsSessionScriptTools;

			SepBatchAction.Visible = ApplicationService.IsRemoteDesktopManager;
		
			// Batch actions need a non-root selection that can be edited, and share one flag for
			// Visible and Enabled.
			bool showBatchActions = states.HasConnection && !states.IsRootSelected && states.CanEdit;

			MnuBatchEditBatchActions.Visible = showBatchActions;
			MnuBatchEditBatchActions.Enabled = showBatchActions;
		
			MnuBatchEditConnectionOverride.Visible = !states.IsDataEntry;

			// This is true for zero or several selections. For exactly one, it needs a session
			// type that supports user settings. states.Connection is read only in that
			// single-selection case.
			bool supportUserProfile = states.CurrentConnections.Length != 1 || (states.IsSessionType && ConnectionTypeService.SupportUserSettings(states.Connection.ConnectionType, states.Connection.ConnectionSubType));
		
			// Batch user and local override share the profile check. They differ in the override
			// switch and the settings flag they read.
			MnuBatchEditConnectionOverride.Enabled = ConnectionOverrideService.ConnectionUserOverrideEnabled && states.CurrentConnections.Length > 0 && states.HasConnection && supportUserProfile && ConnectionService.DataSourceSettings != null && ConnectionService.DataSourceSettings.AllowUserSpecificSettings && !PrivateConnectionService.IsCurrent;
		
			MnuBatchEditConnectionLocalOverride.Enabled = ConnectionOverrideService.ConnectionLocalOverrideEnabled && states.CurrentConnections.Length > 0 && states.HasConnection && supportUserProfile && ConnectionService.DataSourceSettings != null && ConnectionService.DataSourceSettings.AllowLocalSpecificSettings && !PrivateConnectionService.IsCurrent;

			// Moving needs either current connections or a current group, plus edit and move
			// rights.
			MnuMoveToAnotherGroup.Enabled = (states.CurrentConnections.Length > 0 || source.CurrentGroupConnection != null) && states.CanEdit && SecurityManager.CanMove;
			
			// Group shortcuts are offered for plain non-root, non-child, non-group selections
			// where the user can both edit and add.
			bool canShowGroupShortcut = !states.IsRootSelected && (states.CurrentConnections.Length > 0 || source.CurrentGroupConnection != null) && states.CanEdit && states.CanAdd && !states.IsChildSelected && !states.IsGroupSelected;
			MnuCreateGroupShortcut.Visible = canShowGroupShortcut;
			MnuCreateGroupShortcut.Enabled = canShowGroupShortcut && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed;

			MnuSortEntries.Visible = states.IsGroupSelected;
			// Sorting is enabled only when connections are selected, though the item shows for any
			// selected group.
			MnuSortEntries.Enabled = states.CurrentConnections.Length > 0 && requiredCheckOutFulfilled;
		

			// Playlist items appear only in the application mode checked here, and otherwise
			// follow ready-or-offline or add/edit rights.
			MnuPlayListManager.Visible = ApplicationManager.IsRemoteDesktopManager;
			MnuPlayListManager.Enabled = isConnectionValidWithOffline;
		
			SepPlayList2.Visible = ApplicationManager.IsRemoteDesktopManager;
		
			MnuPlayList.Visible = ApplicationManager.IsRemoteDesktopManager && VisiblePlayListOption() && isConnectionValidWithOffline;
			MnuCreatePlayList.Enabled = states.CanAdd;
			MnuCreatePlayList.Visible = ApplicationManager.IsRemoteDesktopManager;
		
			MnuAddToPlayList.Enabled = states.CurrentConnections.Length > 0 && states.CanEdit;
			MnuAddToPlayList.Visible = ApplicationManager.IsRemoteDesktopManager;
		
			// Server log entries need log support to show, and a connection, no private vault and
			// online state to be enabled.
			MnuAddServerLog.Visible = ConnectionService.DataSource.Log.IsSupported && ApplicationManager.IsRemoteDesktopManager;
			MnuAddServerLog.Enabled = states.HasConnection && !PrivateConnectionService.IsCurrent && !OfflineService.IsOffline;

			// Deleting accepts connections or a current group. Security must allow deleting the
			// group-aware connection, with no cross-department group and the check-out condition
			// met.
			MnuDeleteConnection.Enabled = (states.CurrentConnections.Length > 0 || source.CurrentGroupConnection != null) && SecurityManager.EnableDelete(states.ConnectionWithGroup) && !states.HasCrossDepartmentGroup && requiredCheckOutFulfilled;

		
			// Parenting is offered only for a connection that is neither a child nor a parent.
			// Unparenting below needs a child, so the two are mutually exclusive.
			MnuParent.Visible = (SecurityManager.IsAdministrator || PrivateConnectionManager.IsCurrent) && states.HasConnection && !states.Connection.IsChild && states.Connection.Children.Length == 0 && SubConnectionManager.IsSupported;
			MnuParent.Enabled = states.HasConnection && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed && states.CanEdit;
		
			// The template item shows only when at least one template exists. Both the template
			// and import items are enabled only when the private vault credential policy allows.
			MnuAddFromTemplate.Visible = isConnectionValid && states.CanAdd && TemplateManager.Templates.Count != 0;
			MnuAddFromTemplate.Enabled = states.IsAllowedByPrivateVaultCredentialPolicy;
			
			MnuAddFromImport.Visible = isConnectionValid && states.CanAdd && SecurityManager.CanImport;
			MnuAddFromImport.Enabled = states.IsAllowedByPrivateVaultCredentialPolicy;
		
			MnuAddConnection.Visible = true;
			// Adding a connection works offline too, unlike the entry, group and other add items
			// below, which need IsReady.
			MnuAddConnection.Enabled = isConnectionValidWithOffline && states.CanAdd;

			MnuAddEntry.Visible = !states.IsExternalRepository;
			// Children cannot receive new entries or groups.
			MnuAddEntry.Enabled = isConnectionValid && states.CanAdd && !states.IsChildSelected;
		
			MnuAdd.Enabled = isConnectionValid && states.CanAdd && !states.IsChildSelected;

			MnuAddGroup.Enabled = isConnectionValid && states.CanAdd && !states.IsChildSelected;
		
		
			MnuAddCredential.Visible = true;
			// Each always-visible add item carries its own enabled rule. Documents are also barred
			// in the private vault and by the private vault credential policy.
			MnuAddCredential.Enabled = isConnectionValid && OfflineManager.IsOnlineOrWritableOffline && states.CanAdd;
		
			MnuAddDocument.Visible = true;
			MnuAddDocument.Enabled = isConnectionValid && OfflineManager.IsOnlineOrWritableOffline && !PrivateConnectionManager.IsCurrent && states.CanAdd && states.IsAllowedByPrivateVaultCredentialPolicy;

			MnuAddContact.Visible = true;
			MnuAddContact.Enabled = isConnectionValid && OfflineManager.IsOnlineOrWritableOffline && states.CanAdd;

			MnuAddDataEntry.Visible = true;
			MnuAddDataEntry.Enabled = isConnectionValid && OfflineManager.IsOnlineOrWritableOffline && states.CanAdd;
		
			MnuAddAttachment.Visible = !states.IsRootSelected;
			// A single connection needs the attachment manager's add/edit/delete permission, while
			// a selected group qualifies directly. Either way, attachments must be supported,
			// online and outside the private vault.
			MnuAddAttachment.Enabled = isConnectionValid && (states.IsSingle && states.HasConnection && AttachmentManager.CanAddEditDelete(states.SingleConnection) || states.IsGroupSelected) && AttachmentManager.IsSupported && !PrivateConnectionManager.IsCurrent && !OfflineManager.IsOffline && states.IsAllowedByPrivateVaultCredentialPolicy;
		
			MnuAddSessionScriptTool.Visible = true;
			MnuAddSessionScriptTool.Enabled = isConnectionValid && OfflineManager.IsOnlineOrWritableOffline && states.CanAdd && states.IsAllowedByPrivateVaultCredentialPolicy;

			MnuAddApplicationTool.Visible = false;
		
			MnuRenameConnection.Visible = !spaceToLowerCase;
			MnuRenameConnection.Enabled = !spaceToLowerCase && states.CanEdit && (states.IsSingle && states.HasConnection && !source.IsConnectionRootSelected || states.IsGroupSelected && !source.IsConnectionRootSelected) && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed;
			
			SepAddItemTools.Visible = true;
			SepAddItemTemplates.Visible = true;
		
			// Import and export items are delegated to a helper that receives the same snapshot.
			SetControlStatesForImportExport(states);
		
			// The tools group shows for non-data-entry selections. Its enabled state was set
			// earlier.
			MnuToolsGroup.Visible = !states.IsDataEntry;
		
			// Tools need a supported selection with a non-null connection and a host among the
			// current connections.
			bool showToolsActions = states.CurrentSelectionSupported && states.CurrentConnections.Length > 0 && states.Connection != null && HasHost(states.CurrentConnections);

			MnuContinuousPingConnection.Enabled = showToolsActions;
			// Each native tool's visibility is decided per connection, keyed by the string stored
			// in the item's Tag. A non-string Tag passes null.
			MnuContinuousPingConnection.Visible = SessionToolManager.IsNativeSessionToolVisible(states.Connection, MnuContinuousPingConnection.Tag as string);
		
			MnuPingConnection.Enabled = showToolsActions;
			MnuPingConnection.Visible = SessionToolManager.IsNativeSessionToolVisible(states.Connection, MnuPingConnection.Tag as string);
				
			MnuQuickConnect.Visible = true;
			MnuQuickConnect.Enabled = true;
		
			MnuTraceRouteConnection.Enabled = showToolsActions;
			MnuTraceRouteConnection.Visible = SessionToolManager.IsNativeSessionToolVisible(states.Connection, MnuTraceRouteConnection.Tag as string);
		
			MnuServerHomePage.Enabled = false;
			MnuServerRemoteManagement.Enabled = false;
		
			// The inventory report needs single-execution tools to be available, and its
			// visibility also needs the inventory report to be allowed.
			MnuInventoryReport.Enabled = states.ToolSingleExecuteAreAvailable;
			MnuInventoryReport.Visible = SessionToolManager.IsNativeSessionToolVisible(states.Connection, MnuInventoryReport.Tag as string) && states.AllowInventoryReport;
			// Unparenting needs a child connection. Its enabled rule matches the parent item.
			MnuUnParent.Visible = (SecurityManager.IsAdministrator || PrivateConnectionManager.IsCurrent) && states.HasConnection && states.Connection.IsChild;
			MnuUnParent.Enabled = states.HasConnection && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed && states.CanEdit;
		
			// Wake-on-LAN is enabled for any openable connection selection, and its visibility is
			// per-connection like the other native tools.
			MnuWakeOnLan.Enabled = states.CurrentConnections.Length > 0 && states.HasConnection && states.SupportOpen;
			MnuWakeOnLan.Visible = SessionToolManager.IsNativeSessionToolVisible(states.Connection, MnuWakeOnLan.Tag as string);
		
		
		
			// Dynamic tool items carry their tool Connection in Tag, and items with any other Tag
			// are left unchanged. A session-launcher selection shows every such tool; otherwise
			// each tool's own visibility rule applies.
			foreach (IToolStripMenuItem item in dynamicSessionToolMenus)
			{
				Connection conn = item.Tag as Connection;
				if (conn != null)
				{
					// This reads the source's group-aware connection, not the snapshot, and is
					// recomputed for each item although it does not vary.
					bool isSessionLauncher = source.CurrentConnectionWithGroup != null && source.CurrentConnectionWithGroup.ConnectionType == ConnectionType.SessionLauncher;
					item.Visible = isSessionLauncher || SessionToolManager.IsSessionToolVisible(states.Connection, conn);
				}
			}

			// Items tagged with a Connection take the group's enabled state outright. Others are
			// ANDed, so one already disabled above stays disabled, but any item is disabled when
			// the group is.
			foreach (IToolStripMenuItem item in MnuToolsGroup.DropDownItems)
			{
				if (item.Tag is Connection)
				{
					item.Enabled = MnuToolsGroup.Enabled;
				}
				else
				{
					item.Enabled &= MnuToolsGroup.Enabled;
				}

			}
		
			// Favorites
			bool isFavorite = FavoriteManager.IsLocalFavorite(states.ConnectionWithGroup);
		
			// Local favorites need a non-root, non-child, non-empty selection, with favorites
			// allowed and not disabled by settings. They are also unavailable in the private
			// vault, offline, or when the favorite option is hidden.
			bool visibleFavoriteAction = !states.IsRootSelected && !states.IsChildSelected && states.CurrentConnectionsWithGroups.Length > 0 && FavoriteManager.AllowLocalFavorites && !ConnectionManager.DataSourceSettings.DisableLocalFavorites && !PrivateConnectionManager.IsCurrent && !OfflineManager.IsOffline && VisibleFavoriteOption();
		
			// Add and remove show opposite sides of isFavorite, so at most one is visible.
			MnuAddToLocalFavorites.Visible = !isFavorite && visibleFavoriteAction;
			MnuRemoveFromLocalFavorites.Visible = isFavorite && visibleFavoriteAction;
			// Add and remove share one enabled rule over openable entries, data entries or
			// credentials.
			MnuAddToLocalFavorites.Enabled = states.CurrentConnectionSupported && !ConnectionManager.DataSourceSettings.DisableLocalFavorites && states.HasConnection  && (states.SupportOpen || states.IsDataEntry || states.IsCredentials) && !states.IsChildSelected && !PrivateConnectionManager.IsCurrent;
			MnuRemoveFromLocalFavorites.Enabled = states.CurrentConnectionSupported && !ConnectionManager.DataSourceSettings.DisableLocalFavorites && states.HasConnection && (states.SupportOpen || states.IsDataEntry || states.IsCredentials) && !states.IsChildSelected && !PrivateConnectionManager.IsCurrent;
		
			//Status
			MnuStatus.Visible =  (states.HasConnection || states.IsGroupSelected) && !states.IsRootSelected && requiredCheckOutFulfilled && isOnlineOrOfflineAllowed && states.CanEdit;
			// Editing status is enabled without the check-out or offline conditions that the
			// parent Status item uses for its visibility.
			MnuStatusEdit.Enabled = (states.HasConnection || states.IsGroupSelected) && states.CanEdit && !states.IsRootSelected;
		
			//Treeview
			MnuExpandAll.Visible = IsTreeSource;
			MnuExpandAll.Enabled = ConnectionManager.IsReadyOrOffline;

			MnuCollapseAll.Visible = IsTreeSource;
			MnuCollapseAll.Enabled = ConnectionManager.IsReadyOrOffline;
		
			SepTreeView.Visible = IsTreeSource;
		
			// Paste needs a ready, writable, non-offline regular list (not favorites, recent or
			// opened) and add rights. It needs import rights or the private vault, and no
			// private-vault import ban when in the private vault.
			bool hasImportAccess = ConnectionManager.IsReady && !FavoriteManager.IsCurrent && !MRUConnectionManager.IsCurrent && !OpenedConnectionManager.IsCurrent && !OfflineManager.IsOffline && 
			                       SecurityManager.EnableAdd(states.ConnectionWithGroup, states.IsRootSelected) && 
			                       (SecurityManager.CanImport || PrivateConnectionManager.IsCurrent) && 
			                       (!PolicyManager.Policy.DisableImportInPrivateVault || !PrivateConnectionManager.IsCurrent) && states.IsAllowedByPrivateVaultCredentialPolicy;
		
			// Copy needs a ready manager, a non-empty selection, and export rights or the private
			// vault.
			bool hasExportAccess = ConnectionManager.IsReady && !states.CurrentConnectionsWithGroups.IsNullOrEmpty() && 
			                       (SecurityManager.CanExport || PrivateConnectionManager.IsCurrent);

			// Inside the private vault password viewing is always allowed. Elsewhere it needs both
			// view-password and edit rights on the current connection.
			bool allowViewPassword = PrivateConnectionManager.IsCurrent ||  (SecurityManager.CanViewPassword(states.CurrentConnection) && SecurityManager.EnableEdit(states.CurrentConnection));
			
			// Clipboard
		
			MnuClipboard.Enabled = ConnectionManager.IsReadyOrOffline;
		
			// The connection-string item's visibility depends on type support, and its enabling on
			// the action manager.
			MnuClipboardConnectionString.Visible = ConnectionTypeService.SupportConnectionString(states.ConnectionWithGroup);
			MnuClipboardConnectionString.Enabled = states.CurrentConnectionSupported && ActionManager.CanCopyConnectionString(states.ConnectionWithGroup);
		
			// Host copy hides for data entries, the root, and empty selections. Its enabling
			// checks whether host names can be copied from all current connections.
			MnuClipboardHost.Visible = !states.IsDataEntry && !states.IsRootSelected && !states.CurrentConnections.IsNullOrEmpty();
			MnuClipboardHost.Enabled = states.CurrentConnectionSupported && ActionManager.CanCopyHostName(states.CurrentConnections) && requiredCheckOutFulfilled;
		
			MnuClipboardUrl.Visible = states.IsSingle;
			MnuClipboardUrl.Enabled = states.CurrentConnectionSupported && ActionManager.CanCopyUrl(states.SingleConnection) && requiredCheckOutFulfilled;
		
			// The non-data-entry credential copies use the group-aware flags and the same
			// option-derived switches as the data-entry copies.
			MnuClipboardUserNameAndPassword.Visible = hasAccessCopyUserNamePassword && !states.IsDataEntry && states.IsSingle && states.CanCopyUserNameWithGroup && states.CanCopyPasswordWithGroup;
			MnuClipboardUserNameAndPassword.Enabled = states.CurrentConnectionSupported && states.ConnectionWithGroup != null && states.CanCopyUserNameWithGroup && states.CanCopyPasswordWithGroup && requiredCheckOutFulfilled;
		
			MnuClipboardPassword.Visible = hasAccessCopyPasswordOnly && !states.IsDataEntry && states.IsSingle && states.CanCopyPasswordWithGroup;
			MnuClipboardPassword.Enabled = states.CurrentConnectionSupported && states.ConnectionWithGroup != null && states.CanCopyPasswordWithGroup && requiredCheckOutFulfilled;

			MnuClipboardUserName.Visible = hasAccessCopyPasswordOnly && !states.IsDataEntry && states.IsSingle && states.CanCopyUserNameWithGroup;
			MnuClipboardUserName.Enabled = states.CurrentConnectionSupported && states.ConnectionWithGroup != null && states.CanCopyUserNameWithGroup && requiredCheckOutFulfilled;

			// The domain item needs a group-aware connection with a copyable domain and the
			// check-out condition. Data entries show it only when they allow domain copy.
			bool canCopyDomain = states.ConnectionWithGroup != null && ActionManager.CanCopyDomain(states.ConnectionWithGroup) && requiredCheckOutFulfilled;
			MnuClipboardDomain.Visible = canCopyDomain && states.IsSingle && (!states.IsDataEntry || states.CanCopyDomain);
			MnuClipboardDomain.Enabled = states.CurrentConnectionSupported && canCopyDomain;
		
		
			// The credentials separator appears only for non-data-entry selections with a
			// connection.
			SepClipboardCredentials.Visible = !states.IsDataEntry && states.HasConnection;
		
			// For data entries, the copy-entry separator appears only when the first custom
			// clipboard text is set.
			SepClipboardCopyEntry.Visible = states.HasConnection && (!states.IsDataEntry || !string.IsNullOrEmpty(states.CustomClipboard1Text));

			SepClipboardCustom.Visible = !string.IsNullOrEmpty(states.CustomClipboard1Text);
		
			// Each custom slot shows when its text is non-empty. Text and image are assigned even
			// when the slot is hidden.
			MnuClipboardCustom1.Visible = !string.IsNullOrEmpty(states.CustomClipboard1Text);
			MnuClipboardCustom1.Text = states.CustomClipboard1Text;
			MnuClipboardCustom1.LargeImage = states.CustomClipboard1LargeImage;
		
			MnuClipboardCustom2.Visible = !string.IsNullOrEmpty(states.CustomClipboard2Text);
			MnuClipboardCustom2.Text = states.CustomClipboard2Text;
			MnuClipboardCustom2.LargeImage = states.CustomClipboard2LargeImage;
		
			MnuClipboardCustom3.Visible = !string.IsNullOrEmpty(states.CustomClipboard3Text);
			MnuClipboardCustom3.Text = states.CustomClipboard3Text;
			MnuClipboardCustom3.LargeImage = states.CustomClipboard3LargeImage;
		
			MnuClipboardCopy.Visible = true;
			// Copy needs both export access and password viewing. Paste depends only on import
			// access.
			MnuClipboardCopy.Enabled = hasExportAccess && allowViewPassword;
		
			MnuClipboardPaste.Visible = true;
			MnuClipboardPaste.Enabled = hasImportAccess;

			SepView.Visible = true;

			// The hardware management items need a connection whose tools report support, and the
			// null test guards the Tools read.
			MnuIntelAMT.Visible = states.Connection != null && states.Connection.Tools.IntelAMTIsSupported;
			MnuIntelAMT.Enabled = states.CurrentConnectionSupported && states.Connection != null && states.Connection.Tools.IntelAMTIsSupported;
			MnuIntelAMTSep.Visible = states.Connection != null && states.Connection.Tools.IntelAMTIsSupported;

			AddActionNone();

			// This is called last, so it sees the final Visible values of every item and separator
			// set above.
			EnsureNoDoubleSeparator(MnuOpen);
		}
	}
}
