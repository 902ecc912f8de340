using System.Xml.Serialization;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Where sessions are stored. Its settings are kept as XML (see ConnectionManager); Open must
	/// be called before sessions are loaded, saved or deleted.
	/// </summary>
	[XmlInclude(typeof(SQLiteConnectionDataSource)), XmlInclude(typeof(MySQLConnectionDataSource)), XmlInclude(typeof(MariaDBConnectionDataSource))]
	public abstract class ConnectionDataSource
	{
		private SecuritySubDataSource security;

		public string Name { get; set; }

		public virtual IImage DashboardImageLarge { get { return null; } }

		public virtual DataSourceType DataSourceType { get { return DataSourceType.Fake; } }

		public virtual IImage ImageLarge { get { return null; } }

		public virtual IImage ImageSmall { get { return null; } }

		[XmlIgnore]
		public LogSubDataSource Log { get; } = new LogSubDataSource();

		[XmlIgnore]
		public DataSourceSettings Settings { get; set; } = new DataSourceSettings();

		[XmlIgnore]
		public TodoSubDataSource Todo { get; } = new TodoSubDataSource();

		public SecuritySubDataSource Security
		{
			get
			{
				if (this.security == null)
				{
					this.security = this.CreateSecuritySubDataSource();
					this.security.DataSource = this;
				}

				return this.security;
			}
		}

		public virtual string TypeName { get { return string.Empty; } }

		/// <summary>
		/// A shared server data source, as opposed to a local file.
		/// </summary>
		public virtual bool IsAdvancedDataSource { get { return false; } }

		public virtual BackupConnectionType BackupConnectionType { get { return this.IsAdvancedDataSource ? BackupConnectionType.None : BackupConnectionType.Normal; } }

		public virtual bool IsDataSourceSettingsSupported { get { return false; } }

		public virtual bool SupportDataSourceInfoHtml { get { return true; } }

		public virtual bool SupportMasterKey { get { return false; } }

		public virtual bool SupportMultiVaultSearch { get { return false; } }

		protected virtual SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new SecuritySubDataSource();
		}

		public abstract void Open();

		public abstract Connection[] LoadConnections();

		public abstract void SaveConnection(Connection connection);

		public abstract void DeleteConnection(Connection connection);
	}

	/// <summary>
	/// Sessions kept in an XML file.
	/// </summary>
	public abstract class XmlConnectionDataSource : ConnectionDataSource
	{
	}
}
