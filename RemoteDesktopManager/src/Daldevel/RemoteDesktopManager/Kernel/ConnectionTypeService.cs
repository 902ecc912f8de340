/*
 * Decides from an entry's type and subtype which features it offers. A type counts as a session
 * when it is not one of the fixed entry types, so add-on sessions and any unlisted type are
 * sessions. Remote-desktop features follow membership in the terminal-services list. For add-on
 * sessions the subtype is parsed as a GUID to find the add-on, and a subtype that does not parse
 * or names no loaded add-on gives no support.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// What each kind of entry supports on this client.
	/// </summary>
	public static class ConnectionTypeService
	{
		static readonly ConnectionType[] entryTypes = { ConnectionType.Group, ConnectionType.DataEntry, ConnectionType.Credential, ConnectionType.Document, ConnectionType.Contact, ConnectionType.SessionTool, ConnectionType.MacroScriptTool, ConnectionType.VPNFile };
		static readonly ConnectionType[] terminalServicesTypes = { ConnectionType.RDPConfigured, ConnectionType.RDPFile, ConnectionType.RdpCustomFile, ConnectionType.TerminalServices, ConnectionType.FreeRDP };

		public static bool IsSessionType(ConnectionType type)
		{
			return Array.IndexOf(entryTypes, type) < 0;
		}

		public static bool SupportTerminalServices(ConnectionType type)
		{
			return Array.IndexOf(terminalServicesTypes, type) >= 0;
		}

		static BaseSessionAddOn3 AddOn(ConnectionType type, string subType)
		{
			Guid addOnID;
			return type == ConnectionType.AddOn && Guid.TryParse(subType, out addOnID) ? AddOnManager.FindSessionAddOn(addOnID) : null;
		}

		/// <summary>
		/// Opened in a tab of the main window: a document, or a session, an add-on's as its add-on says.
		/// </summary>
		public static bool SupportEmbedded(ConnectionType type, string subType)
		{
			// Add-on sessions take their answer from the add-on alone, even though IsSessionType
			// would count them as sessions.
			return type == ConnectionType.AddOn ? AddOn(type, subType)?.SupportEmbedded == true : type == ConnectionType.Document || IsSessionType(type);
		}

		/// <summary>
		/// Opened in its own application, through the session's add-on: as the add-on says, or when it has a program of its own.
		/// </summary>
		public static bool SupportExternal(ConnectionType type, string subType)
		{
			BaseSessionAddOn3 addOn = AddOn(type, subType);
			// Reflection finds the most derived public ConnectExternal, and a declaring type other
			// than the base class means the add-on overrides it.
			return addOn != null && (addOn.SupportExternal || addOn.GetType().GetMethod(nameof(addOn.ConnectExternal)).DeclaringType != typeof(BaseSessionAddOn3));
		}

		public static bool SupportEmbedded(ConnectionType type, string subType, int subMode)
		{
			// The subMode overloads ignore subMode and give the same answer as the two-argument
			// forms.
			return SupportEmbedded(type, subType);
		}

		public static bool SupportExternal(ConnectionType type, string subType, int subMode)
		{
			return SupportExternal(type, subType);
		}

		public static bool SupportDualMonitor(ConnectionType type, string subType)
		{
			return SupportTerminalServices(type);
		}

		public static bool SupportConsole(ConnectionType type, string subType)
		{
			return SupportTerminalServices(type);
		}

		public static bool SupportNoConsole(ConnectionType type, string subType)
		{
			return SupportTerminalServices(type);
		}

		public static bool SupportFullScreen(ConnectionType type, string subType)
		{
			return SupportEmbedded(type, subType);
		}

		public static bool SupportLogOff(ConnectionType type, string subType)
		{
			return SupportTerminalServices(type);
		}

		public static bool SupportNoCredentialLogon(ConnectionType type, string subType)
		{
			return SupportTerminalServices(type);
		}

		public static bool SupportNoCredentialLogon(Connection[] connections)
		{
			// An empty array gives false; otherwise every entry must support it.
			return connections.Length > 0 && connections.All(c => SupportNoCredentialLogon(c.ConnectionType, c.ConnectionSubType));
		}

		public static bool SupportUserSettings(ConnectionType type, string subType)
		{
			return IsSessionType(type);
		}

		public static bool SupportConnectionString(Connection connection)
		{
			// A null entry gives false.
			return connection != null && SupportTerminalServices(connection.ConnectionType);
		}
	}
}
