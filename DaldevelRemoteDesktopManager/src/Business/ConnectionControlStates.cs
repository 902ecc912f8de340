/*
 * Computes once, at construction, everything a command or menu needs to know about the current
 * selection of an IConnectionSource. The source's entries, group and root flags are read first.
 * The type flags are derived from those, then the support and permission flags. Every property is
 * fixed after construction, so a changed selection needs a new instance. A selected group is
 * appended to CurrentConnectionsWithGroups so that edit, VPN and child checks also cover it.
 */
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One snapshot of a selection: what it holds and what may be done with it. A selected group
	/// stands for the entries it holds.
	/// </summary>
	public class ConnectionControlStates
	{
		/// <summary>
		/// The order matters: CurrentConnections and Connection must be set before any flag that
		/// reads HasConnection or All().
		/// </summary>
		public ConnectionControlStates(IConnectionSource source)
		{
			IsRootSelected = source.IsConnectionRootSelected;
			ConnectionWithGroup = source.CurrentConnectionWithGroup;
			Connection group = source.CurrentGroupConnection;
			// A group counts as selected only when the root is not selected.
			IsGroupSelected = group != null && !IsRootSelected;
			// A null selection becomes an empty array so that the later All and Any calls run; All
			// is true on an empty array, which is why most flags also require HasConnection.
			CurrentConnections = source.CurrentConnections ?? new Connection[0];
			// The group goes last, after the selected entries.
			CurrentConnectionsWithGroups = IsGroupSelected ? CurrentConnections.Concat(new[] { group }).ToArray() : CurrentConnections;
			Connection = CurrentConnections.FirstOrDefault();
			// When no entry is selected, CurrentConnection falls back to the group-aware
			// connection.
			CurrentConnection = Connection ?? ConnectionWithGroup;
			// One entry with a selected group is not single; one entry with no group is.
			IsSingle = CurrentConnections.Length == 1 && !IsGroupSelected;
			SingleConnection = IsSingle ? Connection : null;

			IsDataEntry = All(ConnectionType.DataEntry);
			IsCredentials = All(ConnectionType.Credential);
			IsDocument = All(ConnectionType.Document);
			IsContact = All(ConnectionType.Contact);
			IsSessionType = HasConnection && CurrentConnections.All(c => ConnectionTypeService.IsSessionType(c.ConnectionType));
			IsSessionTypeOrDocument = HasConnection && CurrentConnections.All(c => c.ConnectionType == ConnectionType.Document || ConnectionTypeService.IsSessionType(c.ConnectionType));
			// A single session tool anywhere in the selection is enough; an empty selection gives
			// false.
			IsSessionScriptTools = CurrentConnections.Any(c => c.ConnectionType == ConnectionType.SessionTool);
			IsMacroScriptTool = IsSingle && Connection.ConnectionType == ConnectionType.MacroScriptTool;
			IsChildSelected = CurrentConnectionsWithGroups.Any(c => c.IsChild);

			SupportOpen = HasConnection && CurrentConnections.All(c => ConnectionTypeManager.SupportOpen(c.ConnectionType, c.ConnectionSubType));
			SupportOpenEmbedded = SupportOpen && CurrentConnections.Any(c => ConnectionTypeService.SupportEmbedded(c.ConnectionType, c.ConnectionSubType));
			SupportOpenExternal = SupportOpen && CurrentConnections.Any(c => ConnectionTypeService.SupportExternal(c.ConnectionType, c.ConnectionSubType));
			// An empty selection counts as supported.
			CurrentSelectionSupported = CurrentConnections.All(IsSupported);
			CurrentConnectionSupported = CurrentConnection == null || IsSupported(CurrentConnection);
			SupportLogOff = HasConnection && CurrentConnections.All(c => ConnectionTypeService.SupportLogOff(c.ConnectionType, c.ConnectionSubType));
			LogOffEnabled = ConnectionManager.CanLogOffConnections(CurrentConnections);
			CanCloseConnection = ConnectionManager.CanCloseConnections(CurrentConnections);
			// IsSingle guarantees that Connection is not null before DataEntry.Url is read.
			CanOpenUrl = IsDataEntry && IsSingle && !string.IsNullOrEmpty(Connection.DataEntry.Url);

			CanAdd = SecurityManager.EnableAdd(ConnectionWithGroup, IsRootSelected) && OfflineManager.IsOnlineOrWritableOffline;
			// The group is checked too; an empty selection with no group passes All.
			// BatchEditEnabled therefore adds HasConnection.
			CanEdit = CurrentConnectionsWithGroups.All(SecurityManager.EnableEdit) && OfflineManager.IsOnlineOrWritableOffline;
			CanEditRoot = IsRootSelected && RootConnectionService.CanEditRoot;
			// These get SingleConnection, which is null unless exactly one entry and no group is
			// selected.
			CanCopyUserName = ActionManager.CanCopyUserName(SingleConnection);
			CanCopyPassword = ActionManager.CanCopyPassword(SingleConnection);
			CanCopyDomain = ActionManager.CanCopyDomain(SingleConnection);
			CanCopyUserNameWithGroup = ActionManager.CanCopyUserName(ConnectionWithGroup);
			CanCopyPasswordWithGroup = ActionManager.CanCopyPassword(ConnectionWithGroup);
			BatchEditEnabled = HasConnection && CanEdit;
			BatchEditOpenEnabled = BatchEditEnabled && SupportOpen;
			IsAllowOffline = OfflineManager.IsOnlineOrWritableOffline;
			// The IsSingle guard comes first, so Connection is not null when it is dereferenced.
			HasEmbeddedDataInAttachment = IsSingle && IsDocument && Connection.Document.DocumentDataMode == DocumentDataMode.Attachment;
			HasOverrideAvailableSelection = IsSingle && IsSessionType && ConnectionTypeService.SupportUserSettings(Connection.ConnectionType, Connection.ConnectionSubType);
			IsVPNVisible = CurrentConnectionsWithGroups.Any(c => c.VPN.Mode != VPNMode.None);
			AllowRemoteTools = IsSingle && RemoteCommandService.SupportsRemoteCommands(Connection);
			ToolSingleExecuteAreAvailable = IsSingle && !string.IsNullOrEmpty(Connection.Host);

			// No data source here keeps check-out state: nothing is checked out, so a check-out is never missing.
			CanCheckOut = ConnectionStateManager.IsSupported;
			// Check-out is ready once check-out is supported and at least one entry is selected.
			ContainsCheckOutReadyEntry = CanCheckOut && HasConnection;
			IsRequiredCheckOutFulfilled = true;
			// Manual check-out is blocked when any selected entry, or the selected group, is a
			// child.
			CanCheckOutChildConnectionManually = !IsChildSelected;
		}

		/// <summary>
		/// Requires at least one entry, all of the given type.
		/// </summary>
		bool All(ConnectionType type)
		{
			return HasConnection && CurrentConnections.All(c => c.ConnectionType == type);
		}

		/// <summary>
		/// An add-on session needs its add-on; every other kind is known here.
		/// </summary>
		static bool IsSupported(Connection connection)
		{
			return connection.ConnectionType != ConnectionType.AddOn || connection.AddOn != null;
		}

		public Connection[] CurrentConnections { get; }
		public Connection[] CurrentConnectionsWithGroups { get; }
		public Connection Connection { get; }
		public Connection ConnectionWithGroup { get; }
		public Connection CurrentConnection { get; }
		public Connection SingleConnection { get; }
		/// <summary>
		/// Connection is the first selected entry, so this is false only for an empty selection.
		/// </summary>
		public bool HasConnection { get { return Connection != null; } }
		public bool IsSingle { get; }
		public bool IsGroupSelected { get; }
		public bool IsRootSelected { get; }
		public bool IsChildSelected { get; }
		public bool IsDataEntry { get; }
		public bool IsCredentials { get; }
		public bool IsDocument { get; }
		public bool IsContact { get; }
		public bool IsSessionType { get; }
		public bool IsSessionTypeOrDocument { get; }
		public bool IsSessionScriptTools { get; }
		public bool IsMacroScriptTool { get; }
		/// <summary>
		/// These properties have fixed values and do not depend on the selection.
		/// </summary>
		public bool IsExternalRepository { get { return false; } }
		public bool HasCrossDepartmentGroup { get { return false; } }
		public bool IsAllowedByPrivateVaultCredentialPolicy { get { return true; } }
		public bool SupportOpen { get; }
		public bool SupportOpenEmbedded { get; }
		public bool SupportOpenExternal { get; }
		public bool CurrentSelectionSupported { get; }
		public bool CurrentConnectionSupported { get; }
		public bool SupportLogOff { get; }
		public bool LogOffEnabled { get; }
		public bool CanCloseConnection { get; }
		public bool CanOpenUrl { get; }
		public bool CanAdd { get; }
		public bool CanEdit { get; }
		public bool CanEditRoot { get; }
		public bool CanCopyUserName { get; }
		public bool CanCopyPassword { get; }
		public bool CanCopyDomain { get; }
		public bool CanCopyUserNameWithGroup { get; }
		public bool CanCopyPasswordWithGroup { get; }
		public bool BatchEditEnabled { get; }
		public bool BatchEditOpenEnabled { get; }
		public bool IsAllowOffline { get; }
		public bool HasEmbeddedDataInAttachment { get; }
		public bool HasOverrideAvailableSelection { get; }
		public bool IsVPNVisible { get; }
		public bool AllowRemoteTools { get; }
		/// <summary>
		/// A host's inventory is read through a channel to the remote Windows host that this client does not have.
		/// </summary>
		public bool AllowInventoryReport { get { return false; } }
		public bool ToolSingleExecuteAreAvailable { get; }
		public bool CanCheckOut { get; }
		public bool ContainsCheckedOut { get { return false; } }
		public bool ContainsCurrentUserCheckOut { get { return false; } }
		public bool ContainsCheckedOutByOtherUser { get { return false; } }
		public bool ContainsCheckOutReadyEntry { get; }
		public bool IsRequiredCheckOutFulfilled { get; }
		public bool CanCheckOutChildConnectionManually { get; }
		public string CustomClipboard1Text { get; }
		public string CustomClipboard2Text { get; }
		public string CustomClipboard3Text { get; }
		public IImage CustomClipboard1LargeImage { get; }
		public IImage CustomClipboard2LargeImage { get; }
		public IImage CustomClipboard3LargeImage { get; }
	}
}
