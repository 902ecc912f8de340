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

		public Connection()
		{
			this.ID = Guid.NewGuid().ToString();
			this.Name = string.Empty;
			this.Group = string.Empty;
		}

		public string ID { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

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

		public bool ShouldSerializeHost()
		{
			return this.AddOn4 == null;
		}

		public string GetUserName()
		{
			return this.AddOn4 != null ? this.AddOn4.GetUserName(this.AddOnSettings) : this.UserName;
		}

		public string GetPassword()
		{
			return this.AddOn4 != null ? this.AddOn4.GetPassword(this.AddOnSettings) : this.Password;
		}

		public void SetUserName(string userName)
		{
			if (this.AddOn4 != null)
			{
				this.AddOnSettings = this.AddOn4.SetUserName(this.AddOnSettings, userName);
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

			this.Domain = domain;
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
