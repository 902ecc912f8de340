using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ConnectionDisplayMode
	{
		Embedded = 0,
		Tab = 1,
		Window = 2
	}

	public enum CredentialSourceMode
	{
		RDM = 0,
		Session = 1,
		MyPersonalCredential = 2,
		MyPersonalCredentialFolder = 3,
		PrivateVault = 4,
		EmbeddedCredential = 5
	}

	// An entry's status, kept with it and edited from Edit > Status.
	public enum ConnectionStatus
	{
		Default = 0,
		Disabled = 1,
		Expired = 2,
		Locked = 3,
		Warning = 4
	}

	// How the edited entry is kept: None saves it to the data source, EmbeddedCredential leaves the
	// saving to the entry that embeds it, UserSettings to the caller that keeps it as an override.
	public enum ConnectionOverrideMode
	{
		None = 0,
		EmbeddedCredential = 1,
		UserSettings = 2
	}

	// ConnectionType edits the default settings of a type; InternalUri an entry opened by an internal link.
	public enum ConnectionEditMode
	{
		Normal = 0,
		ConnectionType = 1,
		InternalUri = 2
	}

	public enum VPNApplication
	{
		None = 0,
		AddOn = 1
	}

	public enum SyncConnectionType
	{
		None = 0
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ViewForConnectionTypeAttribute : Attribute
	{
		public ViewForConnectionTypeAttribute(ConnectionType connectionType)
		{
			ConnectionType = connectionType;
		}

		public ConnectionType ConnectionType { get; private set; }
	}

	public class CredentialDynamicParameterBrowseResult
	{
		public bool Result { get; set; }

		public string Value { get; set; }

		public string Description { get; set; }
	}

	public class TreeListNode
	{
		public TreeListNode(string text, object tag, TreeListNode parentNode)
		{
			Text = text;
			Tag = tag;
			ParentNode = parentNode;
		}

		public string Text { get; private set; }

		public object Tag { get; private set; }

		public TreeListNode ParentNode { get; private set; }
	}

	public interface IConnectionTypeDescriptor
	{
		object TypeValue { get; }

		string SubType { get; }

		string Name { get; }
	}

	public class ConnectionTypeDescriptor : IConnectionTypeDescriptor
	{
		public ConnectionTypeDescriptor(object typeValue, string subType, string name)
		{
			TypeValue = typeValue;
			SubType = subType;
			Name = name;
		}

		public object TypeValue { get; private set; }

		public string SubType { get; private set; }

		public string Name { get; private set; }

		public static ConnectionType ToConnectionType(object typeValue)
		{
			return typeValue is ConnectionType ? (ConnectionType)typeValue : typeValue is VPNApplication ? ConnectionType.VPNFile : (ConnectionType)Convert.ToInt32(typeValue);
		}
	}
}
