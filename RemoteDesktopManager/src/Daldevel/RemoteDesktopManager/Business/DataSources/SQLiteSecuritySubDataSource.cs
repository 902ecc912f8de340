
/*
 * Reports the security capabilities of a SQLite data source as fixed flags. Security itself,
 * users, security groups and Windows authentication are unsupported, while offline two-factor is
 * supported.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLiteSecuritySubDataSource : DatabaseSecuritySubDataSource
    {
        public SQLiteSecuritySubDataSource()
            : base()
        {

        }

        public override bool IsOfflineTwoFactorSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsSecurityGroupSupported
        {
            get
            {
                return false;
            }
        }
        public override bool IsSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This is a constant true. Since user accounts are unsupported, the current user is always
        /// reported as system administrator.
        /// </summary>
        public override bool IsSystemAdministrator
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserSupported
        {
            get
            {
                return false;
            }
        }


        public override bool IsWindowsAuthenticationSupported
        {
            get
            {
                return false;
            }
        }
    }
}
