/*
 * Builds and wires the session menus. Fields create every item once with its localized text. The
 * constructor nests the items into submenus in display order and gives each a click Command. The
 * remaining helpers set labels, enabled states and visibility before a menu shows. Handlers read
 * the selection through Source when clicked, so they act on whatever the main window has selected
 * at that moment, not at construction. The mode passed to the constructor decides whether the Edit
 * menu is offered and whether the favorites, play list and properties options show. Once
 * visibility is set, AddActionNone and EnsureNoDoubleSeparator tidy the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Client.Scaffolds;
using Client.Mac.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class SessionMenuManager
	{
		/// <summary>
		/// Tag of the placeholder items that AddActionNone adds, so it can find and remove them on
		/// its next pass.
		/// </summary>
		const string ActionNone = "ActionNone";

		/// <summary>
		/// Fixed at construction. Menus and the Visible*Option methods compare it with
		/// SessionMenuMode.Edit.
		/// </summary>
		readonly SessionMenuMode mode;

		/// <summary>
		/// Each item is built once through Item, so its text comes from the resources at
		/// construction. The three custom clipboard items start without text.
		/// </summary>
		public readonly ToolStripMenuItem
			MnuActions = Item(UIResources.mnuActions),
			MnuAdd = Item(UIResources.mnuAdd),
			MnuAddApplicationTool = Item(UIResources.mnuAddApplicationTool),
			MnuAddAttachment = Item(UIResources.mnuAddAttachment),
			MnuAddConnection = Item(UIResources.mnuAddConnection),
			MnuAddContact = Item(UIResources.mnuAddContact),
			MnuAddCredential = Item(UIResources.mnuAddCredential),
			MnuAddDataEntry = Item(UIResources.mnuAddDataEntry),
			MnuAddDocument = Item(UIResources.mnuAddDocument),
			MnuAddEntry = Item(UIResources.mnuAddEntry),
			MnuAddFromImport = Item(UIResources.mnuAddFromImport),
			MnuAddFromTemplate = Item(UIResources.mnuAddFromTemplate),
			MnuAddGroup = Item(UIResources.mnuAddGroup),
			MnuAddServerLog = Item(UIResources.mnuAddServerLog),
			MnuAddSessionScriptTool = Item(UIResources.mnuAddSessionScriptTool),
			MnuAddToLocalFavorites = Item(UIResources.mnuAddToLocalFavorites),
			MnuAddToPlayList = Item(UIResources.mnuAddToPlayList),
			MnuAddTodo = Item(UIResources.mnuAddTodo),
			MnuBatchEdit = Item(UIResources.mnuBatchEdit),
			MnuBatchEditBatchActions = Item(UIResources.mnuBatchEditBatchActions),
			MnuBatchEditChangeCredential = Item(UIResources.mnuBatchEditChangeCredential),
			MnuBatchEditChangeHostName = Item(UIResources.mnuBatchEditChangeHostName),
			MnuBatchEditConnectionLocalOverride = Item(UIResources.mnuBatchEditConnectionLocalOverride),
			MnuBatchEditConnectionOverride = Item(UIResources.mnuBatchEditConnectionOverride),
			MnuBatchEditGeneral = Item(UIResources.mnuBatchEditGeneral),
			MnuBatchEditResetCredential = Item(UIResources.mnuBatchEditResetCredential),
			MnuBatchEditResetPassword = Item(UIResources.mnuBatchEditResetPassword),
			MnuBatchEditSecurityGroup = Item(UIResources.mnuBatchEditSecurityGroup),
			MnuBatchEditSession = Item(UIResources.mnuBatchEditSession),
			MnuCheckIn = Item(UIResources.mnuCheckIn),
			MnuCheckOut = Item(UIResources.mnuCheckOut),
			MnuClipboard = Item(UIResources.mnuClipboard),
			MnuClipboardConnectionString = Item(UIResources.mnuClipboardConnectionString),
			MnuClipboardCopy = Item(UIResources.mnuClipboardCopy),
			MnuClipboardCustom1 = new ToolStripMenuItem(),
			MnuClipboardCustom2 = new ToolStripMenuItem(),
			MnuClipboardCustom3 = new ToolStripMenuItem(),
			MnuClipboardDomain = Item(UIResources.mnuClipboardDomain),
			MnuClipboardHost = Item(UIResources.mnuClipboardHost),
			MnuClipboardPassword = Item(UIResources.mnuClipboardPassword),
			MnuClipboardPaste = Item(UIResources.mnuClipboardPaste),
			MnuClipboardUrl = Item(UIResources.mnuClipboardUrl),
			MnuClipboardUserName = Item(UIResources.mnuClipboardUserName),
			MnuClipboardUserNameAndPassword = Item(UIResources.mnuClipboardUserNameAndPassword),
			MnuCloneConnection = Item(UIResources.mnuCloneConnection),
			MnuClose = Item(UIResources.mnuClose),
			MnuCloseAll = Item(UIResources.mnuCloseAll),
			MnuCollapseAll = Item(UIResources.mnuCollapseAll),
			MnuContinuousPingConnection = Item(UIResources.mnuContinuousPingConnection),
			MnuCreateGroupShortcut = Item(UIResources.mnuCreateGroupShortcut),
			MnuCreatePlayList = Item(UIResources.mnuCreatePlayList),
			MnuDataEntryCopyPassword = Item(UIResources.mnuDataEntryCopyPassword),
			MnuDataEntryCopyUserName = Item(UIResources.mnuDataEntryCopyUserName),
			MnuDataEntryCopyUserNameAndPassword = Item(UIResources.mnuDataEntryCopyUserNameAndPassword),
			MnuDataEntryEmbeddedView = Item(UIResources.mnuDataEntryEmbeddedView),
			MnuDataEntryExternalView = Item(UIResources.mnuDataEntryExternalView),
			MnuDataEntryOpenUrl = Item(UIResources.mnuDataEntryOpenUrl),
			MnuDataEntryPasswordView = Item(UIResources.mnuDataEntryPasswordView),
			MnuDataEntryRunTypingMacro = Item(UIResources.mnuDataEntryRunTypingMacro),
			MnuDataEntryRunTypingMacroFromList = Item(UIResources.mnuDataEntryRunTypingMacroFromList),
			MnuDataEntryView = Item(UIResources.mnuDataEntryView),
			MnuDefaultOpenConnection = Item(UIResources.mnuDefaultOpenConnection),
			MnuDeleteConnection = Item(UIResources.mnuDeleteConnection),
			MnuEditConnection = Item(UIResources.mnuEditConnection),
			MnuEditConnectionLocalOverride = Item(UIResources.mnuEditConnectionLocalOverride),
			MnuEditConnectionOverride = Item(UIResources.mnuEditConnectionOverride),
			MnuExpandAll = Item(UIResources.mnuExpandAll),
			MnuExportDocument = Item(UIResources.mnuExportDocument),
			MnuFocus = Item(UIResources.mnuFocus),
			MnuIntelAMT = Item(UIResources.mnuIntelAMT),
			MnuInventoryReport = Item(UIResources.mnuInventoryReport),
			MnuLogOff = Item(UIResources.mnuLogOff),
			MnuLogOffAll = Item(UIResources.mnuLogOffAll),
			MnuModify = Item(UIResources.mnuModify),
			MnuMoveToAnotherGroup = Item(UIResources.mnuMoveToAnotherGroup),
			MnuOpen = Item(UIResources.mnuOpen),
			MnuOpenConnection = Item(UIResources.mnuOpenConnection),
			MnuOpenConsoleConnection = Item(UIResources.mnuOpenConsoleConnection),
			MnuOpenConsoleNoCredentialLogon = Item(UIResources.mnuOpenConsoleNoCredentialLogon),
			MnuOpenEmbeddedConnection = Item(UIResources.mnuOpenEmbeddedConnection),
			MnuOpenExternalConnection = Item(UIResources.mnuOpenExternalConnection),
			MnuOpenFromCredentialEntry = Item(UIResources.mnuOpenFromCredentialEntry),
			MnuOpenFromTemplate = Item(UIResources.mnuOpenFromTemplate),
			MnuOpenFullScreenConnection = Item(UIResources.mnuOpenFullScreenConnection),
			MnuOpenNoConsoleConnection = Item(UIResources.mnuOpenNoConsoleConnection),
			MnuOpenNoCredentialLogon = Item(UIResources.mnuOpenNoCredentialLogon),
			MnuOpenNoVPN = Item(UIResources.mnuOpenNoVPN),
			MnuOpenPromptAlternateHost = Item(UIResources.mnuOpenPromptAlternateHost),
			MnuOpenShareFolders = Item(UIResources.mnuOpenShareFolders),
			MnuParent = Item(UIResources.mnuParent),
			MnuPasswordView = Item(UIResources.mnuPasswordView),
			MnuPingConnection = Item(UIResources.mnuPingConnection),
			MnuPlayList = Item(UIResources.mnuPlayList),
			MnuPlayListManager = Item(UIResources.mnuPlayListManager),
			MnuProperties = Item(UIResources.mnuProperties),
			MnuQuickConnect = Item(UIResources.mnuQuickConnect),
			MnuReconnect = Item(UIResources.mnuReconnect),
			MnuRemoveFromLocalFavorites = Item(UIResources.mnuRemoveFromLocalFavorites),
			MnuRenameConnection = Item(UIResources.mnuRenameConnection),
			MnuRunTypingMacro = Item(UIResources.mnuRunTypingMacro),
			MnuSaveAsTemplate = Item(UIResources.mnuSaveAsTemplate),
			MnuSelectAndOpen = Item(UIResources.mnuSelectAndOpen),
			MnuServerHomePage = Item(UIResources.mnuServerHomePage),
			MnuServerRemoteManagement = Item(UIResources.mnuServerRemoteManagement),
			MnuSortEntries = Item(UIResources.mnuSortEntries),
			MnuStatus = Item(UIResources.mnuStatus),
			MnuStatusEdit = Item(UIResources.mnuStatusEdit),
			MnuSwitchConnectionRepository = Item(UIResources.mnuSwitchConnectionRepository),
			MnuToolsGroup = Item(UIResources.mnuToolsGroup),
			MnuTraceRouteConnection = Item(UIResources.mnuTraceRouteConnection),
			MnuUnParent = Item(UIResources.mnuUnParent),
			MnuUpdateDocument = Item(UIResources.mnuUpdateDocument),
			MnuVPN = Item(UIResources.mnuVPN),
			MnuVPNClose = Item(UIResources.mnuVPNClose),
			MnuVPNOpen = Item(UIResources.mnuVPNOpen),
			MnuView = Item(UIResources.mnuView),
			MnuViewAttachments = Item(UIResources.mnuViewAttachments),
			MnuViewConnectionHistory = Item(UIResources.mnuViewConnectionHistory),
			MnuViewDetails = Item(UIResources.mnuViewDetails),
			MnuViewHyperVServer = Item(UIResources.mnuViewHyperVServer),
			MnuViewInformation = Item(UIResources.mnuViewInformation),
			MnuViewPasswordHistory = Item(UIResources.mnuViewPasswordHistory),
			MnuViewRemoteEvent = Item(UIResources.mnuViewRemoteEvent),
			MnuViewRemotePrinter = Item(UIResources.mnuViewRemotePrinter),
			MnuViewRemoteProcess = Item(UIResources.mnuViewRemoteProcess),
			MnuViewRemoteProgram = Item(UIResources.mnuViewRemoteProgram),
			MnuViewRemoteRegistry = Item(UIResources.mnuViewRemoteRegistry),
			MnuViewRemoteService = Item(UIResources.mnuViewRemoteService),
			MnuViewRemoteShare = Item(UIResources.mnuViewRemoteShare),
			MnuViewRemoteTask = Item(UIResources.mnuViewRemoteTask),
			MnuViewRemoteTools = Item(UIResources.mnuViewRemoteTools),
			MnuViewSessionLog = Item(UIResources.mnuViewSessionLog),
			MnuViewTerminalServer = Item(UIResources.mnuViewTerminalServer),
			MnuViewTodo = Item(UIResources.mnuViewTodo),
			MnuViewVMwareHostSystem = Item(UIResources.mnuViewVMwareHostSystem),
			MnuViewXenServer = Item(UIResources.mnuViewXenServer),
			MnuWakeOnLan = Item(UIResources.mnuWakeOnLan);
		/// <summary>
		/// The separators are fields so the visibility code can reach them by name; the three
		/// unnamed separators in the Open submenu are reachable only through its DropDownItems.
		/// </summary>
		public readonly ToolStripSeparator
			SepActions = new ToolStripSeparator(),
			SepAddItemTemplates = new ToolStripSeparator(),
			SepAddItemTools = new ToolStripSeparator(),
			SepBatchAction = new ToolStripSeparator(),
			SepBatchEdit = new ToolStripSeparator(),
			SepClipboardCopyEntry = new ToolStripSeparator(),
			SepClipboardCredentials = new ToolStripSeparator(),
			SepClipboardCustom = new ToolStripSeparator(),
			SepDataEntry = new ToolStripSeparator(),
			SepDataEntry2 = new ToolStripSeparator(),
			SepDataEntryRunTypingMacro = new ToolStripSeparator(),
			SepLoggedActions = new ToolStripSeparator(),
			SepPlayList2 = new ToolStripSeparator(),
			SepProperties = new ToolStripSeparator(),
			SepReconnect = new ToolStripSeparator(),
			SepTreeView = new ToolStripSeparator(),
			SepView = new ToolStripSeparator(),
			SepViewConsole = new ToolStripSeparator(),
			SepViewManagement = new ToolStripSeparator(),
			MnuIntelAMTSep = new ToolStripSeparator();
		/// <summary>
		/// Private, because callers reach these only through Menus, ImportMenus and ExportMenus.
		/// </summary>
		readonly ToolStripMenuItem mnuEdit = Item(UIResources.mnuEdit),
			mnuImportFile = Item(UIResources.mnuImportFile),
			mnuExportAll = Item(UIResources.mnuExportAll),
			mnuExportSelection = Item(UIResources.mnuExportSelection);

		/// <summary>
		/// Starts as an empty array rather than null.
		/// </summary>
		IToolStripMenuItem[] dynamicSessionToolMenus = new IToolStripMenuItem[0];

		public SessionMenuManager(SessionMenuMode mode)
		{
			this.mode = mode;
			// Argument order is display order. Items such as MnuAdd, MnuModify, MnuBatchEdit and
			// MnuView enter here as entries and receive their own children in the calls below.
			Add(mnuEdit, MnuAddConnection, MnuAdd, MnuEditConnection, MnuProperties, SepProperties, MnuModify, MnuBatchEdit, MnuDeleteConnection,
				SepLoggedActions, MnuOpenConnection, MnuOpen, MnuRunTypingMacro, MnuReconnect, SepReconnect, MnuFocus, MnuClose, MnuCloseAll, MnuLogOff, MnuLogOffAll, MnuCheckIn, MnuCheckOut,
				SepDataEntry, MnuDataEntryView, MnuDataEntryOpenUrl, MnuDataEntryExternalView, MnuDataEntryEmbeddedView, MnuDataEntryCopyUserName, MnuDataEntryCopyPassword, MnuDataEntryCopyUserNameAndPassword, MnuDataEntryPasswordView,
				SepDataEntryRunTypingMacro, MnuDataEntryRunTypingMacro, MnuDataEntryRunTypingMacroFromList, SepDataEntry2,
				MnuPasswordView, MnuClipboard, MnuView, MnuToolsGroup, MnuActions, SepActions, MnuVPN, MnuAddToLocalFavorites, MnuRemoveFromLocalFavorites, MnuStatus, MnuPlayList,
				MnuSwitchConnectionRepository, MnuSelectAndOpen, MnuExportDocument, MnuUpdateDocument, SepTreeView, MnuExpandAll, MnuCollapseAll, SepView);
			// The unnamed separators further down cannot be referenced later, so their visibility
			// is left to EnsureNoDoubleSeparator's pass over the menu they sit in.
			Add(MnuAdd, MnuAddEntry, MnuAddGroup, MnuAddCredential, MnuAddDataEntry, MnuAddDocument, MnuAddContact, MnuAddSessionScriptTool, MnuAddApplicationTool, SepAddItemTools,
				MnuAddFromTemplate, MnuAddFromImport, SepAddItemTemplates, MnuAddAttachment, MnuAddTodo, MnuAddServerLog);
			Add(MnuModify, MnuRenameConnection, MnuCloneConnection, MnuMoveToAnotherGroup, MnuCreateGroupShortcut, MnuSortEntries, MnuParent, MnuUnParent, MnuSaveAsTemplate, MnuEditConnectionOverride, MnuEditConnectionLocalOverride);
			Add(MnuBatchEdit, MnuBatchEditGeneral, MnuBatchEditSession, SepBatchEdit, MnuBatchEditChangeCredential, MnuBatchEditChangeHostName, MnuBatchEditResetCredential, MnuBatchEditResetPassword,
				MnuBatchEditSecurityGroup, MnuBatchEditConnectionOverride, MnuBatchEditConnectionLocalOverride, SepBatchAction, MnuBatchEditBatchActions);
			Add(MnuOpen, MnuDefaultOpenConnection, MnuOpenEmbeddedConnection, MnuOpenExternalConnection, new ToolStripSeparator(), MnuOpenConsoleConnection, MnuOpenNoConsoleConnection, MnuOpenFullScreenConnection,
				new ToolStripSeparator(), MnuOpenNoCredentialLogon, MnuOpenConsoleNoCredentialLogon, MnuOpenFromCredentialEntry, MnuOpenFromTemplate, MnuOpenPromptAlternateHost, new ToolStripSeparator(), MnuOpenShareFolders, MnuOpenNoVPN);
			Add(MnuClipboard, MnuClipboardCopy, MnuClipboardPaste, SepClipboardCopyEntry, MnuClipboardHost, MnuClipboardUrl, MnuClipboardConnectionString, SepClipboardCredentials,
				MnuClipboardUserName, MnuClipboardPassword, MnuClipboardUserNameAndPassword, MnuClipboardDomain, SepClipboardCustom, MnuClipboardCustom1, MnuClipboardCustom2, MnuClipboardCustom3);
			Add(MnuView, MnuViewDetails, MnuViewInformation, MnuViewAttachments, MnuViewPasswordHistory, MnuViewConnectionHistory, MnuViewSessionLog, MnuViewTodo, SepViewConsole,
				MnuViewTerminalServer, MnuViewHyperVServer, MnuViewXenServer, MnuViewVMwareHostSystem, SepViewManagement, MnuViewRemoteTools);
			// MnuViewRemoteTools was placed last in the View submenu above and now gets children
			// of its own, giving a third level: Edit, View, remote tools.
			Add(MnuViewRemoteTools, MnuViewRemoteEvent, MnuViewRemoteProcess, MnuViewRemoteTask, MnuViewRemoteRegistry, MnuViewRemotePrinter, MnuViewRemoteProgram, MnuViewRemoteService, MnuViewRemoteShare);
			Add(MnuToolsGroup, MnuPingConnection, MnuContinuousPingConnection, MnuTraceRouteConnection, MnuWakeOnLan, MnuInventoryReport, MnuServerHomePage, MnuServerRemoteManagement, MnuQuickConnect, MnuIntelAMTSep, MnuIntelAMT);
			Add(MnuVPN, MnuVPNOpen, MnuVPNClose);
			Add(MnuStatus, MnuStatusEdit);
			Add(MnuPlayList, MnuCreatePlayList, MnuAddToPlayList, SepPlayList2, MnuPlayListManager);
			// The tags name the network tool behind each item. "InventoryReport" is the same text
			// as SessionConstants.ToolInventoryReport.
			MnuPingConnection.Tag = "Ping";
			MnuContinuousPingConnection.Tag = "ContinuousPing";
			MnuTraceRouteConnection.Tag = "TraceRoute";
			MnuWakeOnLan.Tag = "WakeOnLan";
			MnuInventoryReport.Tag = "InventoryReport";

			// Every lambda reads Source when the item is clicked. Open(null) passes no embedded
			// choice, so both the main open item and the default open item leave it to each
			// session's type.
			On(MnuOpenConnection, (s, e) => Open(null));
			On(MnuDefaultOpenConnection, (s, e) => Open(null));
			On(MnuOpenEmbeddedConnection, (s, e) => Open(true));
			On(MnuOpenExternalConnection, (s, e) => Open(false));
			// These variants hand the selection and a change to ActionManager.OpenConnections. The
			// console ones differ only in the Console flag, and the no-credential ones in
			// SetCredentials(c, null).
			On(MnuOpenConsoleConnection, (s, e) => OpenWith(c => c.Console = true));
			On(MnuOpenNoConsoleConnection, (s, e) => OpenWith(c => c.Console = false));
			On(MnuOpenFullScreenConnection, (s, e) => Open(true, true));
			On(MnuOpenNoCredentialLogon, (s, e) => OpenWith(c => ActionManager.SetCredentials(c, null)));
			On(MnuOpenConsoleNoCredentialLogon, (s, e) => OpenWith(c => { c.Console = true; ActionManager.SetCredentials(c, null); }));
			On(MnuOpenFromCredentialEntry, (s, e) => ActionManager.OpenWithCredentialEntry(Source.CurrentConnections));
			On(MnuOpenFromTemplate, (s, e) => ActionManager.OpenWithTemplate(Source.CurrentConnectionWithGroup));
			On(MnuOpenPromptAlternateHost, (s, e) => ActionManager.OpenWithAlternateHost(Source.CurrentConnectionWithGroup));
			On(MnuOpenShareFolders, (s, e) => ActionManager.OpenSharedFolders(Source.CurrentConnectionWithGroup));
			On(MnuOpenNoVPN, (s, e) => OpenWith(c => c.VPN.Mode = VPNMode.NoVPN));
			On(MnuVPNOpen, (s, e) => ActionManager.OpenVPN(Source.CurrentConnectionWithGroup));
			On(MnuVPNClose, (s, e) => ActionManager.CloseVPN(Source.CurrentConnectionWithGroup));
			// Close, close all, log off and log off all all close the current selection through
			// the same call.
			On(MnuClose, (s, e) => ActionManager.CloseConnections(Source.CurrentConnections));
			On(MnuCloseAll, (s, e) => ActionManager.CloseConnections(Source.CurrentConnections));
			On(MnuLogOff, (s, e) => ActionManager.CloseConnections(Source.CurrentConnections));
			On(MnuLogOffAll, (s, e) => ActionManager.CloseConnections(Source.CurrentConnections));
			// Focus and reconnect act only on the first selected session, so they need at least
			// one to be selected.
			On(MnuFocus, (s, e) => ActionManager.FocusConnection(Source.CurrentConnections[0]));
			On(MnuReconnect, (s, e) => ActionManager.Reconnect(Source.CurrentConnections[0]));
			On(MnuRunTypingMacro, RunTypingMacroClick);
			On(MnuDataEntryRunTypingMacro, RunTypingMacroClick);
			On(MnuDataEntryRunTypingMacroFromList, (s, e) => ActionManager.RunTypingMacroFromList());
			// Empty hosts are dropped before joining, so the hosts "a", "" and "b" put "a\nb" on
			// the clipboard.
			On(MnuClipboardHost, (s, e) => ActionManager.SetClipboard(string.Join("\n", Source.CurrentConnections.Select(c => c.Host).Where(h => !string.IsNullOrEmpty(h)))));
			On(MnuClipboardUrl, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.DataEntry.Url));
			On(MnuClipboardConnectionString, (s, e) => ActionManager.SetClipboard(ActionManager.GetConnectionString(Source.CurrentConnectionWithGroup)));
			On(MnuClipboardUserName, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetUserName()));
			On(MnuDataEntryCopyUserName, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetUserName()));
			On(MnuClipboardPassword, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetPassword()));
			On(MnuDataEntryCopyPassword, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetPassword()));
			// The user name and password are joined by a newline; the clipboard item and its data
			// entry twin build the same text.
			On(MnuClipboardUserNameAndPassword, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetUserName() + "\n" + Source.CurrentConnectionWithGroup.GetPassword()));
			On(MnuDataEntryCopyUserNameAndPassword, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetUserName() + "\n" + Source.CurrentConnectionWithGroup.GetPassword()));
			On(MnuClipboardDomain, (s, e) => ActionManager.SetClipboard(Source.CurrentConnectionWithGroup.GetDomain()));
			On(MnuPasswordView, (s, e) => ActionManager.ViewPassword(Source.CurrentConnectionWithGroup));
			On(MnuDataEntryPasswordView, (s, e) => ActionManager.ViewPassword(Source.CurrentConnectionWithGroup));
			On(MnuViewDetails, (s, e) => ActionManager.ShowDetails(Source.CurrentConnectionWithGroup));
			On(MnuViewInformation, (s, e) => ActionManager.ShowInformation(Source.CurrentConnectionWithGroup));
			// A single current entry is viewed alone; when there is none, each of
			// CurrentConnections is viewed in turn.
			On(MnuDataEntryView, (s, e) => Array.ForEach(Source.CurrentConnectionWithGroup == null ? Source.CurrentConnections : new[] { Source.CurrentConnectionWithGroup }, ActionManager.ViewEntry));
			On(MnuDataEntryOpenUrl, (s, e) => ActionManager.OpenUrl(Source.CurrentConnectionWithGroup, false));
			// Open URL and external view both pass false; only embedded view passes true.
			On(MnuDataEntryExternalView, (s, e) => ActionManager.OpenUrl(Source.CurrentConnectionWithGroup, false));
			On(MnuDataEntryEmbeddedView, (s, e) => ActionManager.OpenUrl(Source.CurrentConnectionWithGroup, true));
			On(MnuExportDocument, (s, e) => ActionManager.ExportDocument(Source.CurrentConnectionWithGroup));
			On(MnuUpdateDocument, (s, e) => ActionManager.UpdateDocument(Source.CurrentConnectionWithGroup));
			// Ping gets "-c 4", which stops it after four echo requests. Continuous ping has no
			// count, and traceroute gets no extra arguments. Each passes its item's current text.
			On(MnuPingConnection, (s, e) => ActionManager.RunNetworkTool(Source.CurrentConnections, MnuPingConnection.Text, "ping", "-c", "4"));
			On(MnuContinuousPingConnection, (s, e) => ActionManager.RunNetworkTool(Source.CurrentConnections, MnuContinuousPingConnection.Text, "ping"));
			On(MnuTraceRouteConnection, (s, e) => ActionManager.RunNetworkTool(Source.CurrentConnections, MnuTraceRouteConnection.Text, "traceroute"));
			On(MnuQuickConnect, (s, e) => ActionManager.ShowQuickConnect());
			On(MnuAddAttachment, (s, e) => AttachmentManager.AddAttachment(Source.CurrentConnectionWithGroup));
			On(MnuViewAttachments, (s, e) => AttachmentManager.ViewAttachments(Source.CurrentConnectionWithGroup));
			On(MnuAddConnection, (s, e) => ActionManager.AddConnection());
			// Add entry enables every type list. The items below each enable a single kind, such
			// as groups only or credentials only.
			On(MnuAddEntry, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadSessionTypes = true, CanLoadCredentialTypes = true, CanLoadGroupTypes = true, CanLoadDataEntryTypes = true, CanLoadDocumentTypes = true, CanLoadContactTypes = true, CanLoadVPNTypes = true }));
			On(MnuAddGroup, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadGroupTypes = true }));
			On(MnuAddCredential, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadCredentialTypes = true }));
			On(MnuAddDataEntry, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadDataEntryTypes = true }));
			On(MnuAddDocument, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadDocumentTypes = true }));
			On(MnuAddContact, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadContactTypes = true }));
			On(MnuAddSessionScriptTool, (s, e) => ActionManager.AddConnection(new ConnectionItemListViewModel { CanLoadSessionScriptToolTypes = true }));
			// Edit and Properties share one handler, so both open the root settings when the root
			// is selected.
			On(MnuEditConnection, EditConnectionClick);
			On(MnuProperties, EditConnectionClick);
			// Delete, move, copy and export of the selection go through
			// ConnectionControlStates(Source).CurrentConnectionsWithGroups, so they include
			// selected groups. Most other actions take Source.CurrentConnections.
			On(MnuDeleteConnection, (s, e) => ActionManager.DeleteConnections(new ConnectionControlStates(Source).CurrentConnectionsWithGroups));
			On(MnuRenameConnection, (s, e) => ActionManager.RenameConnection(Source.CurrentConnectionWithGroup));
			On(MnuCloneConnection, (s, e) => ActionManager.DuplicateConnection(Source.CurrentConnectionWithGroup));
			On(MnuMoveToAnotherGroup, (s, e) => ActionManager.MoveConnections(new ConnectionControlStates(Source).CurrentConnectionsWithGroups));
			On(MnuCreateGroupShortcut, (s, e) => ActionManager.CreateShortcuts(Source.CurrentConnections));
			On(MnuParent, (s, e) => ActionManager.MakeChildren(Source.CurrentConnections));
			On(MnuUnParent, (s, e) => ActionManager.RemoveParent(Source.CurrentConnections));
			On(MnuSortEntries, (s, e) => ActionManager.SortEntries(Source.CurrentGroupConnection));
			// Falls back to the first selected session when there is no single current entry.
			On(MnuSaveAsTemplate, (s, e) => ActionManager.SaveAsTemplate(Source.CurrentConnectionWithGroup ?? Source.CurrentConnections[0]));
			On(MnuAddFromTemplate, (s, e) => ActionManager.AddFromTemplate());
			// Both add-from-import and the File import item call Import(), which imports into the
			// folder selected in the main window.
			On(MnuAddFromImport, (s, e) => ImportExportManager.Import());
			On(MnuClipboardCopy, (s, e) => ActionManager.CopyConnections(new ConnectionControlStates(Source).CurrentConnectionsWithGroups));
			On(MnuClipboardPaste, (s, e) => ActionManager.PasteConnections());
			On(mnuImportFile, (s, e) => ImportExportManager.Import());
			// Passing null makes Export write every session of the data source.
			On(mnuExportAll, (s, e) => ImportExportManager.Export(null));
			On(mnuExportSelection, (s, e) => ImportExportManager.Export(new ConnectionControlStates(Source).CurrentConnectionsWithGroups));
			// Favorites and status use Selected, so with a group selected they act on the group
			// entry itself.
			On(MnuAddToLocalFavorites, (s, e) => ActionManager.SetFavorite(Selected, true));
			On(MnuRemoveFromLocalFavorites, (s, e) => ActionManager.SetFavorite(Selected, false));
			On(MnuStatusEdit, (s, e) => ActionManager.EditStatus(Selected));
			On(MnuCreatePlayList, (s, e) => ActionManager.CreatePlayList(Source.CurrentConnections));
			On(MnuAddToPlayList, (s, e) => ActionManager.AddToPlayList(Source.CurrentConnections));
			On(MnuPlayListManager, (s, e) => ActionManager.ManagePlayLists());
			On(MnuBatchEditGeneral, (s, e) => ActionManager.BatchEditEntries(Source.CurrentConnections));
			On(MnuBatchEditSession, (s, e) => ActionManager.BatchEditSessionSettings(Source.CurrentConnections));
			On(MnuBatchEditChangeCredential, (s, e) => ActionManager.BatchChangeCredentials(Source.CurrentConnections));
			On(MnuBatchEditChangeHostName, (s, e) => ActionManager.BatchChangeHostName(Source.CurrentConnections));
			On(MnuBatchEditResetCredential, (s, e) => ActionManager.BatchResetCredentials(Source.CurrentConnections, false));
			On(MnuBatchEditResetPassword, (s, e) => ActionManager.BatchResetCredentials(Source.CurrentConnections, true));
			On(MnuBatchEditSecurityGroup, (s, e) => ActionManager.BatchChangeSecurityGroup(Source.CurrentConnections));
			// The list is built at click time from the Batch edit submenu: its ToolStripMenuItem
			// entries that are visible, enabled and have a Command, excluding this item. What runs
			// therefore follows the states set by the last visibility pass.
			On(MnuBatchEditBatchActions, (s, e) => ActionManager.RunBatchAction(MnuBatchEdit.DropDownItems.OfType<ToolStripMenuItem>().Where(i => i != MnuBatchEditBatchActions && i.Visible && i.Enabled && i.Command != null).ToArray()));
			// false edits the shared overrides and true the local ones; the Modify and Batch edit
			// submenus map to the same pair of calls.
			On(MnuEditConnectionOverride, (s, e) => ActionManager.EditOverrides(Source.CurrentConnections, false));
			On(MnuEditConnectionLocalOverride, (s, e) => ActionManager.EditOverrides(Source.CurrentConnections, true));
			On(MnuBatchEditConnectionOverride, (s, e) => ActionManager.EditOverrides(Source.CurrentConnections, false));
			On(MnuBatchEditConnectionLocalOverride, (s, e) => ActionManager.EditOverrides(Source.CurrentConnections, true));
		}

		public override IToolStripMenuItem[] Menus
		{
			// A new array is built on each call; outside Edit mode, no menu is contributed.
			get { return mode == SessionMenuMode.Edit ? new IToolStripMenuItem[] { mnuEdit } : new IToolStripMenuItem[0]; }
		}

		public IToolStripMenuItem[] ImportMenus
		{
			// A fresh array, but the same item instance every time, so enabled states set on
			// mnuImportFile show wherever the caller places it.
			get { return new IToolStripMenuItem[] { mnuImportFile }; }
		}

		public IToolStripMenuItem[] ExportMenus
		{
			// Both items are the fields themselves, so SetControlStatesForImportExport changes
			// what these menus show.
			get { return new IToolStripMenuItem[] { mnuExportAll, mnuExportSelection }; }
		}

		public IConnectionSource Source
		{
			// The main form is read on every access, so Source always follows the current main
			// form.
			get { return MainForm as IConnectionSource; }
		}

		/// <summary>
		/// The selected entries; a selected group itself rather than the entries it holds.
		/// </summary>
		Connection[] Selected
		{
			// With a group and two sessions selected, this yields only the group; with no group,
			// it yields the selected sessions.
			get { return Source.CurrentGroupConnection != null ? new[] { Source.CurrentGroupConnection } : Source.CurrentConnections; }
		}

		/// <summary>
		/// The main window's session list is flat: nothing to expand or collapse.
		/// </summary>
		bool IsTreeSource
		{
			get { return false; }
		}

		bool IsReady
		{
			// Both states come from MainMenuManager, so these menus follow the main menu's
			// readiness.
			get { return MainMenuManager.IsReady; }
		}

		bool IsReadyOrOffline
		{
			get { return MainMenuManager.IsReadyOrOffline; }
		}

		static ToolStripMenuItem Item(string text)
		{
			// Only Text is set; visibility, enabled state, tag and command are left to later code.
			return new ToolStripMenuItem() { Text = text };
		}

		static void Add(IToolStripMenuItem menu, params IToolStripMenuItem[] items)
		{
			// Appends to the existing dropdown, keeping the order given.
			menu.DropDownItems.AddRange(items);
		}

		void On(ToolStripMenuItem item, EventHandler handler)
		{
			// Replaces any earlier Command, so each item has exactly one handler, run with this
			// manager as its target.
			item.Command = new Command() { Target = this, Handler = handler };
		}

		/// <summary>
		/// Opens the selected sessions in a tab or in their add-on's program, by default as their type supports.
		/// </summary>
		void Open(bool? embedded, bool fullScreen = false)
		{
			// Each session is opened by its own call, with the same embedded and full-screen
			// choice for all of them.
			foreach (Connection connection in new ConnectionControlStates(Source).CurrentConnections)
				ActionManager.OpenConnection(connection, embedded, fullScreen);
		}

		void OpenWith(Action<Connection> change)
		{
			ActionManager.OpenConnections(Source.CurrentConnections, change);
		}

		/// <summary>
		/// With nothing selected, the root's settings.
		/// </summary>
		void EditConnectionClick(object sender, EventArgs e)
		{
			// The root check comes first; otherwise the single current connection or group is
			// edited.
			if (Source.IsConnectionRootSelected)
				ActionManager.EditRootSettings();
			else
				ActionManager.EditConnection(Source.CurrentConnectionWithGroup);
		}

		void RunTypingMacroClick(object sender, EventArgs e)
		{
			ActionManager.RunTypingMacro(Source.CurrentConnectionWithGroup);
		}

		void SetControlLabels(Connection[] connections, ConnectionControlStates states)
		{
			// The label switches to the group text whenever a group is selected.
			MnuEditConnection.Text = states.IsGroupSelected ? UIResources.mnuEditGroup : UIResources.mnuEditConnection;
			// With three sessions selected and no group, the label is mnuDeleteX formatted with 3.
			// With a group selected, it stays the single delete label whatever the count.
			MnuDeleteConnection.Text = connections.Length > 1 && !states.IsGroupSelected ? string.Format(UIResources.mnuDeleteX, connections.Length) : UIResources.mnuDeleteConnection;
			// The open label counts the given connections only, with no exception for groups.
			MnuOpenConnection.Text = connections.Length > 1 ? string.Format(UIResources.mnuOpenXConnections, connections.Length) : UIResources.mnuOpenConnection;
		}

		void SetControlStatesForImportExport(ConnectionControlStates states)
		{
			// Import needs a ready source, online mode and the import permission. Export is
			// allowed either by the export permission or when the private data source is current.
			mnuImportFile.Enabled = IsReady && !OfflineManager.IsOffline && SecurityManager.CanImport;
			mnuExportAll.Enabled = IsReady && (SecurityManager.CanExport || PrivateConnectionManager.IsCurrent);
			// Exporting the selection also needs a selection, counting groups, that is neither
			// null nor empty.
			mnuExportSelection.Enabled = mnuExportAll.Enabled && !states.CurrentConnectionsWithGroups.IsNullOrEmpty();
		}

		static bool HasHost(Connection[] connections)
		{
			return ActionManager.CanCopyHostName(connections);
		}

		static bool CheckTerminalServiceSupport(Connection[] connections)
		{
			// The Length check is needed because All returns true for an empty array; without it,
			// nothing selected would count as supported.
			return connections.Length > 0 && connections.All(c => ConnectionTypeService.SupportTerminalServices(c.ConnectionType));
		}

		bool VisibleFavoriteOption()
		{
			// These three options show only in Edit mode.
			return mode == SessionMenuMode.Edit;
		}

		bool VisiblePlayListOption()
		{
			return mode == SessionMenuMode.Edit;
		}

		bool VisiblePropertiesOption()
		{
			return mode == SessionMenuMode.Edit;
		}

		/// <summary>
		/// A submenu left with nothing visible shows a disabled "None" item.
		/// </summary>
		void AddActionNone()
		{
			AddActionNone(mnuEdit);
		}

		static void AddActionNone(IToolStripMenuItem menu)
		{
			// items is the menu's live list, so RemoveAll and Add change the menu itself. Removing
			// earlier placeholders first keeps repeated calls from stacking them.
			List<IToolStripMenuItem> items = menu.DropDownItems;
			items.RemoveAll(i => ActionNone.Equals(i.Tag));
			// Submenus are processed first, so each level gets its own placeholder.
			foreach (IToolStripMenuItem item in items.Where(i => i.DropDownItems.Count > 0))
				AddActionNone(item);
			// A submenu whose only child, say Edit status, is hidden gets one disabled item. A
			// submenu with no children gets none, because Count must be above zero.
			if (items.Count > 0 && !items.Any(i => i.Visible && !(i is IToolStripSeparator)))
				items.Add(new ToolStripMenuItem() { Text = UIResources.mnuActionNone, Enabled = false, Tag = ActionNone });
		}

		/// <summary>
		/// Hides separators that would show first, last or next to another visible separator.
		/// </summary>
		static void EnsureNoDoubleSeparator(IToolStripMenuItem menu)
		{
			// previous tracks the last visible item. For [sep, A, sep, sep, B, sep], the first
			// separator hides (nothing before it), A shows, the next separator shows, the one
			// after hides (it follows a visible separator), B shows, and the last separator shows
			// until the check after the loop hides it, leaving A, sep, B.
			IToolStripMenuItem previous = null;
			foreach (IToolStripMenuItem item in menu.DropDownItems)
			{
				if (item is IToolStripSeparator)
					item.Visible = previous != null && !(previous is IToolStripSeparator);
				if (item.Visible)
					previous = item;
			}
			// A visible separator that ends the menu is hidden. Consecutive separators were
			// already hidden, so only this one can be last.
			if (previous is IToolStripSeparator)
				previous.Visible = false;
		}
	}
}
