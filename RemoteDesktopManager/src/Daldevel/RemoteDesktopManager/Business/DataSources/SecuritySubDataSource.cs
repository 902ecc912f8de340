namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// What a data source's security supports and grants; by default nothing.
	/// </summary>
	public class SecuritySubDataSource
	{
		public ConnectionDataSource DataSource { get; internal set; }

		public virtual bool IsChangePasswordAllowed { get { return false; } }

		public virtual bool IsOfflineTwoFactorSupported { get { return false; } }

		public virtual bool IsRepositorySupported { get { return false; } }

		public virtual bool IsRoleSupported { get { return false; } }

		public virtual bool IsSecurityGroupSupported { get { return false; } }

		public virtual bool IsSupported { get { return false; } }

		public virtual bool IsSystemAdministrator { get { return false; } }

		public virtual bool IsUserSupported { get { return false; } }

		public virtual bool IsWindowsAuthenticationSupported { get { return false; } }
	}

	/// <summary>
	/// Security of a database server: its users, who may change their password; the server
	/// tells whether the signed-in user is an administrator.
	/// </summary>
	public class DatabaseSecuritySubDataSource : SecuritySubDataSource
	{
		private bool? isSystemAdministrator;

		public override bool IsChangePasswordAllowed { get { return true; } }

		public override bool IsSecurityGroupSupported { get { return true; } }

		public override bool IsSupported { get { return true; } }

		public override bool IsSystemAdministrator
		{
			get
			{
				if (this.isSystemAdministrator == null)
				{
					this.isSystemAdministrator = ((DatabaseConnectionDataSource)this.DataSource).IsServerAdministrator();
				}

				return this.isSystemAdministrator.Value;
			}
		}

		public override bool IsUserSupported { get { return true; } }
	}

	/// <summary>
	/// MariaDB security: the database security with the server's roles.
	/// </summary>
	public class MariaDBSecuritySubDataSource : DatabaseSecuritySubDataSource
	{
		public override bool IsRoleSupported { get { return true; } }
	}
}
