using System;
using System.IO;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Data;
using RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A session, stored as XML. An add-on session keeps the add-on's parameters in AddOnSettings;
	/// its host and credentials are read and written through the add-on.
	/// </summary>
	[Serializable]
	public class Connection
	{
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(Connection));

		private string host;

		private Connection[] children = new Connection[0];

		public Connection()
		{
			this.ID = Guid.NewGuid().ToString();
			this.Name = string.Empty;
			this.Group = string.Empty;
		}

		public string ID { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		/// <summary>
		/// The other folders the entry also shows in (Create Shortcut).
		/// </summary>
		public string[] Shortcuts { get; set; } = new string[0];

		/// <summary>
		/// The entry's place in its folder, given by Sort Entries; 0 until then.
		/// </summary>
		public int SortPriority { get; set; }

		public ConnectionType ConnectionType { get; set; }

		public Guid AddOnID { get; set; }

		public string AddOnSettings { get; set; }

		[XmlIgnore]
		public BaseSessionAddOn3 AddOn
		{
			get { return this.ConnectionType == ConnectionType.AddOn ? AddOnManager.FindSessionAddOn(this.AddOnID) : null; }
		}

		private BaseSessionAddOn4 AddOn4 { get { return this.AddOn as BaseSessionAddOn4; } }

		public string Host
		{
			get { return this.AddOn4 != null ? this.AddOn4.GetHost(this.AddOnSettings) : this.host; }
			set { this.host = value; }
		}

		public string Domain { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// An add-on session's sub type is its add-on.
		/// </summary>
		public string ConnectionSubType
		{
			get { return this.AddOnID == Guid.Empty ? string.Empty : this.AddOnID.ToString(); }
		}

		public bool Console { get; set; }

		public string[] AlternateHostList { get; set; }

		public Connection[] Children
		{
			get { return this.children; }
			set
			{
				this.children = value;
				foreach (Connection child in value)
				{
					child.IsChild = true;
				}
			}
		}

		[XmlIgnore]
		public bool IsChild { get; private set; }

		public ConnectionDataEntry DataEntry { get; set; } = new ConnectionDataEntry();

		public ConnectionDocument Document { get; set; } = new ConnectionDocument();

		public ConnectionEvents Events { get; set; } = new ConnectionEvents();

		public ConnectionGroupDetails GroupDetails { get; set; } = new ConnectionGroupDetails();

		public ConnectionMetaInformation MetaInformation { get; set; } = new ConnectionMetaInformation();

		public ConnectionTools Tools { get; set; } = new ConnectionTools();

		public ConnectionVPN VPN { get; set; } = new ConnectionVPN();

		public ConnectionSync Sync { get; set; } = new ConnectionSync();

		public ConnectionCredentials Credentials { get; set; } = new ConnectionCredentials();

		public ConnectionDisplayMode DisplayMode { get; set; }

		public int SubMode { get; set; }

		public string TemplateName { get; set; }

		public byte[] Image { get; set; }

		public string ImageName { get; set; }

		public CredentialSourceMode CredentialSource { get; set; }

		public string CredentialConnectionID { get; set; }

		public string CredentialConnectionGroup { get; set; }

		[XmlIgnore]
		public Connection CredentialConnection
		{
			get { return Managers.ConnectionManager.FindConnection(this.CredentialConnectionID); }
		}

		public string CredentialDynamicValue { get; set; }

		public string CredentialDynamicDescription { get; set; }

		public string PersonalCredentialConnectionID { get; set; }

		public string JumpConnectionID { get; set; }

		public ConnectionStatus Status { get; set; }

		public string StatusMessage { get; set; }

		/// <summary>
		/// One of the data source's security groups (Batch Edit > Change Security Group).
		/// </summary>
		public string SecurityGroup { get; set; }

		/// <summary>
		/// A deep copy through the XML form; a new ID unless keepID, no children unless keepChildren.
		/// </summary>
		public Connection Clone(bool keepID, bool keepChildren)
		{
			Connection clone = FromXml(this.ToXml());
			if (!keepID)
			{
				clone.ID = Guid.NewGuid().ToString();
			}

			if (!keepChildren)
			{
				clone.Children = new Connection[0];
			}

			return clone;
		}

		public bool ShouldSerializeHost()
		{
			return this.AddOn4 == null;
		}

		/// <summary>
		/// A credential entry keeps its user name, domain and password in Credentials.
		/// </summary>
		public string GetUserName()
		{
			return this.AddOn4 != null ? this.AddOn4.GetUserName(this.AddOnSettings) : this.ConnectionType == ConnectionType.Credential ? this.Credentials.UserName : this.UserName;
		}

		public string GetDomain()
		{
			return this.ConnectionType == ConnectionType.Credential ? this.Credentials.Domain : this.Domain;
		}

		public string GetPassword()
		{
			return this.AddOn4 != null ? this.AddOn4.GetPassword(this.AddOnSettings) : this.ConnectionType == ConnectionType.Credential ? this.Credentials.Password : this.Password;
		}

		public void SetUserName(string userName)
		{
			if (this.AddOn4 != null)
			{
				this.AddOnSettings = this.AddOn4.SetUserName(this.AddOnSettings, userName);
			}
			else if (this.ConnectionType == ConnectionType.Credential)
			{
				this.Credentials.UserName = userName;
			}
			else
			{
				this.UserName = userName;
			}
		}

		public void SetPassword(string password)
		{
			if (this.AddOn4 != null)
			{
				this.AddOnSettings = this.AddOn4.SetPassword(this.AddOnSettings, password);
			}
			else if (this.ConnectionType == ConnectionType.Credential)
			{
				this.Credentials.Password = password;
			}
			else
			{
				this.Password = password;
			}
		}

		/// <summary>
		/// Add-on sessions have no domain: false, nothing set.
		/// </summary>
		public bool SetDomain(string domain)
		{
			if (this.AddOn != null)
			{
				return false;
			}

			if (this.ConnectionType == ConnectionType.Credential)
			{
				this.Credentials.Domain = domain;
			}
			else
			{
				this.Domain = domain;
			}

			return true;
		}

		public string ToXml()
		{
			var writer = new StringWriter();
			serializer.Serialize(writer, this);
			return writer.ToString();
		}

		public static Connection FromXml(string xml)
		{
			return (Connection)serializer.Deserialize(new StringReader(xml));
		}
	}
}
