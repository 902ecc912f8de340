/*
 * Exposes an entry to Cocoa bindings. EnumValueModel gives pop-up buttons enum members with
 * localized labels. ConnectionModel maps each editable value to an observable key and wraps every
 * write in Change, so bound views update. Derived keys declare what they depend on through
 * KeyPathsForValuesAffecting methods. Related entries (credentials, VPNs) are offered as lazily
 * built arrays of models and are matched by ID. ConnectionJumpModel resolves the jump host from
 * the stored ID on each read.
 */
using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Security.AddOns.Mac.SecureCRT;
using Foundation;
using RemoteDesktopManager.AddOn;

namespace Client.Scaffolds
{
	/// <summary>
	/// An enum member with its label, for pop-up buttons.
	/// </summary>
	public class EnumValueModel : NSObject
	{
		public EnumValueModel(Enum value)
		{
			// The member is stored as its integer, and lookups compare that integer.
			Value = Convert.ToInt32(value);
			// The resource key is the type name and the member joined by "_", such as
			// "VPNMode_None". A missing resource falls back to the member name.
			Text = UIResources.ResourceManager.GetString(value.GetType().Name + "_" + value) ?? value.ToString();
		}

		public int Value { get; private set; }

		public string Text { get; private set; }

		/// <summary>
		/// Pop-up buttons show Description, which is the label.
		/// </summary>
		public override string Description => Text;

		public static NSArray FromEnum<T>() where T : struct, Enum
		{
			// Items keep the order Enum.GetValues returns.
			return NSArray.FromNSObjects(Enum.GetValues<T>().Select(v => (NSObject)new EnumValueModel(v)).ToArray());
		}
	}

	/// <summary>
	/// What the editor binds to: a session's values as observable keys.
	/// </summary>
	public class ConnectionModel : NSObject
	{
		/// <summary>
		/// These arrays are built on first read and kept, so entries added later do not appear in
		/// them.
		/// </summary>
		NSArray availableCredentialConnections;
		NSArray availableVPNConnections;
		NSImage image;

		public ConnectionModel(Connection connection)
		{
			Connection = connection;
			// Each model has its own arrays, and Find returns members of these same arrays, so the
			// selected object is one of the pop-up's items.
			AvailableCredentialModes = EnumValueModel.FromEnum<CredentialSourceMode>();
			AvailableDisplayModes = EnumValueModel.FromEnum<ConnectionDisplayMode>();
			AvailableVPNModes = EnumValueModel.FromEnum<VPNMode>();
			Jump = new ConnectionJumpModel(connection);
		}

		public Connection Connection { get; private set; }

		public NSArray AvailableCredentialModes { get; private set; }

		public NSArray AvailableDisplayModes { get; private set; }

		public NSArray AvailableVPNModes { get; private set; }

		public ConnectionJumpModel Jump { get; private set; }

		public ConnectionVPN VPN => Connection.VPN;

		public override string Description => Connection.Name;

		public string Name
		{
			get => Connection.Name;
			// Every setter goes through Change so that observers of the key are told.
			set => Change("Name", () => Connection.Name = value);
		}

		public string Group
		{
			get => Connection.Group;
			set => Change("Group", () => Connection.Group = value);
		}

		public string TemplateName
		{
			get => Connection.TemplateName;
			set => Change("TemplateName", () => Connection.TemplateName = value);
		}

		public NSImage Image
		{
			// The NSImage is built once from the entry's bytes and named by ImageName; a later
			// change to Connection.Image made elsewhere is not shown.
			get => image ??= Connection.Image == null ? null : new NSImage(NSData.FromArray(Connection.Image)) { Name = Connection.ImageName };
			set => Change("Image", () =>
			{
				image = value;
				// Stores the image's data and name; null clears both.
				Connection.Image = value?.Data?.ToArray();
				Connection.ImageName = value?.Name;
			});
		}

		public string Host
		{
			get => Connection.Host;
			set => Change("Host", () => Connection.Host = value);
		}

		public string UserName
		{
			get => Connection.GetUserName();
			set => Change("UserName", () => Connection.SetUserName(value));
		}

		public string Domain
		{
			get => Connection.GetDomain();
			set => Change("Domain", () => Connection.SetDomain(value));
		}

		public string Password
		{
			get => Connection.GetPassword();
			set => Change("Password", () => Connection.SetPassword(value));
		}

		public string TypingMacro
		{
			get => Connection.Events.AfterConnectionTypingMacro;
			set => Change("TypingMacro", () => Connection.Events.AfterConnectionTypingMacro = value);
		}

		// A chosen file is the document itself; no file leaves the document's text embedded.
		public string DocumentFileName
		{
			get => Connection.Document.FileName;
			set => Change("DocumentFileName", () =>
			{
				Connection.Document.FileName = value;
				// An empty file name switches the document back to Embedded, and any other name
				// switches it to FileExists.
				Connection.Document.DocumentDataMode = string.IsNullOrEmpty(value) ? DocumentDataMode.Embedded : DocumentDataMode.FileExists;
			});
		}

		public string DocumentData
		{
			get => Connection.Document.Data;
			set => Change("DocumentData", () => Connection.Document.Data = value);
		}

		public bool IsEmbeddedDocument => Connection.Document.DocumentDataMode == DocumentDataMode.Embedded;

		/// <summary>
		/// By the KVO keyPathsForValuesAffecting naming, a change to DocumentFileName also notifies
		/// observers of IsEmbeddedDocument.
		/// </summary>
		public static NSSet KeyPathsForValuesAffectingIsEmbeddedDocument() => new NSSet("DocumentFileName");

		public string DataEntryUrl
		{
			get => Connection.DataEntry.Url;
			set => Change("DataEntryUrl", () => Connection.DataEntry.Url = value);
		}

		// What the editor shows of each kind: a session's host (an add-on finds its own), a document's file or text, a data entry's URL, SecureCRT's settings.
		public bool HasHost => ConnectionTypeService.IsSessionType(Connection.ConnectionType) && Connection.AddOn == null;

		public bool IsDocument => Connection.ConnectionType == ConnectionType.Document;

		public bool IsDataEntry => Connection.ConnectionType == ConnectionType.DataEntry;

		public bool IsSecureCRT => Connection.AddOn is SecureCRTAddOn;

		public string SecureCRTSessionName
		{
			get => SecureCRT.SessionName;
			set => ChangeSecureCRT("SecureCRTSessionName", c => c.SessionName = value);
		}

		public string SecureCRTSharedSessionsDirectory
		{
			get => SecureCRT.SharedSessionsDirectory;
			set => ChangeSecureCRT("SecureCRTSharedSessionsDirectory", c => c.SharedSessionsDirectory = value);
		}

		public bool SecureCRTNewTab
		{
			get => SecureCRT.NewTab;
			set => ChangeSecureCRT("SecureCRTNewTab", c => c.NewTab = value);
		}

		public string SecureCRTOtherParameters
		{
			get => SecureCRT.OtherParameters;
			set => ChangeSecureCRT("SecureCRTOtherParameters", c => c.OtherParameters = value);
		}

		/// <summary>
		/// Parsed from the entry's add-on XML on every read, so each getter sees the stored
		/// settings.
		/// </summary>
		SecureCRTConfiguration SecureCRT => SecureCRTConfiguration.FromXml(Connection.AddOnSettings);

		void ChangeSecureCRT(string key, Action<SecureCRTConfiguration> change)
		{
			// One setting is changed on a fresh copy, then the whole XML is written back inside
			// Change.
			SecureCRTConfiguration configuration = SecureCRT;
			change(configuration);
			Change(key, () => Connection.AddOnSettings = configuration.ToXml());
		}

		public EnumValueModel CredentialSourceModeValue
		{
			get => Find(AvailableCredentialModes, (int)Connection.CredentialSource);
			// A null selection stores member 0.
			set => Change("CredentialSourceModeValue", () => Connection.CredentialSource = (CredentialSourceMode)(value?.Value ?? 0));
		}

		public EnumValueModel DisplayModeValue
		{
			get => Find(AvailableDisplayModes, (int)Connection.DisplayMode);
			set => Change("DisplayModeValue", () => Connection.DisplayMode = (ConnectionDisplayMode)(value?.Value ?? 0));
		}

		public ConnectionDisplayMode DisplayMode => Connection.DisplayMode;

		/// <summary>
		/// Observers of DisplayMode are told when DisplayModeValue changes.
		/// </summary>
		public static NSSet KeyPathsForValuesAffectingDisplayMode() => new NSSet("DisplayModeValue");

		/// <summary>
		/// Observers of Connection are told when CredentialConnection or ConnectionSubType changes.
		/// </summary>
		public static NSSet KeyPathsForValuesAffectingConnection() => new NSSet("CredentialConnection", "ConnectionSubType");

		public int ConnectionSubMode
		{
			get => Connection.SubMode;
			set => Change("ConnectionSubMode", () => Connection.SubMode = value);
		}

		public string ConnectionSubType
		{
			get => Connection.ConnectionSubType;
			// A GUID string sets AddOnID; an empty or non-GUID value sets Guid.Empty.
			set => Change("ConnectionSubType", () => Connection.AddOnID = Guid.TryParse(value, out Guid id) ? id : Guid.Empty);
		}

		// The credential entries a linked session can point at.
		public NSArray AvailableCredentialConnections => availableCredentialConnections ??= Models(ConnectionService.Credentials);

		public ConnectionModel CredentialConnection
		{
			// Looked up in the cached list by ID. An entry outside the list gets a new model on
			// each read, which is not one of the list's items.
			get => Find(AvailableCredentialConnections, Connection.CredentialConnectionID)
				?? (Connection.CredentialConnection == null ? null : new ConnectionModel(Connection.CredentialConnection));
			// Null clears the link.
			set => Change("CredentialConnection", () => Connection.CredentialConnectionID = value?.Connection.ID);
		}

		public string CredentialConnectionID => Connection.CredentialConnectionID;

		public EnumValueModel VPNModeValue
		{
			get => Find(AvailableVPNModes, (int)Connection.VPN.Mode);
			set => Change("VPNModeValue", () => Connection.VPN.Mode = (VPNMode)(value?.Value ?? 0));
		}

		// The VPN entries a session can go through.
		public NSArray AvailableVPNConnections => availableVPNConnections ??= Models(ConnectionManager.Connections.Where(c => c.ConnectionType == ConnectionType.VPNFile));

		public ConnectionModel VPNConnection
		{
			get => Find(AvailableVPNConnections, Connection.VPN.ConnectionID);
			set => Change("VPNConnection", () => Connection.VPN.ConnectionID = value?.Connection.ID);
		}

		public string CredentialConnectionGroup
		{
			get => Connection.CredentialConnectionGroup;
			set => Change("CredentialConnectionGroup", () => Connection.CredentialConnectionGroup = value);
		}

		public string CredentialDynamicValue
		{
			get => Connection.CredentialDynamicValue;
			set => Change("CredentialDynamicValue", () => Connection.CredentialDynamicValue = value);
		}

		public string CredentialDynamicDescription
		{
			get => Connection.CredentialDynamicDescription;
			set => Change("CredentialDynamicDescription", () => Connection.CredentialDynamicDescription = value);
		}

		public ConnectionModel PersonalCredentialConnection
		{
			// Builds a new model on each read; an ID that is not found gives a model of a blank
			// entry.
			get => Connection.PersonalCredentialConnectionID == null ? null : new ConnectionModel(ConnectionManager.FindConnection(Connection.PersonalCredentialConnectionID) ?? new Connection());
			set => Change("PersonalCredentialConnection", () => Connection.PersonalCredentialConnectionID = value?.Connection.ID);
		}

		/// <summary>
		/// The credential type, followed by ": " and the user name when there is one, so a type X
		/// with user admin reads "X: admin".
		/// </summary>
		public string EmbeddedCredentialName => Connection.Credentials.CredentialType + (string.IsNullOrEmpty(Connection.Credentials.UserName) ? "" : ": " + Connection.Credentials.UserName);

		public void ResetCredentialsModel()
		{
			// Raises only the notifications so that bound views read EmbeddedCredentialName again
			// after the credentials change.
			Change("EmbeddedCredentialName", () => { });
		}

		static EnumValueModel Find(NSArray values, int value)
		{
			// Copies the array on each call and returns the first member with that integer, or
			// null.
			return values.ToManagedArray<EnumValueModel>().FirstOrDefault(v => v.Value == value);
		}

		static ConnectionModel Find(NSArray models, string id)
		{
			// Matches by entry ID; null when no model wraps that entry.
			return models.ToManagedArray<ConnectionModel>().FirstOrDefault(c => c.Connection.ID == id);
		}

		static NSArray Models(System.Collections.Generic.IEnumerable<Connection> connections)
		{
			return NSArray.FromNSObjects(connections.Select(c => (NSObject)new ConnectionModel(c)).ToArray());
		}

		void Change(string key, Action change)
		{
			// The will notice comes before the write and the did notice after it, so observers can
			// see both the old and the new value.
			WillChangeValue(key);
			change();
			DidChangeValue(key);
		}
	}

	/// <summary>
	/// The jump host a session goes through.
	/// </summary>
	public class ConnectionJumpModel
	{
		readonly Connection connection;

		public ConnectionJumpModel(Connection connection)
		{
			this.connection = connection;
		}

		public Connection JumpConnection
		{
			get => ConnectionManager.FindConnection(connection.JumpConnectionID);
			set => connection.JumpConnectionID = value?.ID;
		}
	}
}
