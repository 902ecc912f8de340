/*
 * Presents a MariaDB data source by inheriting everything from the MySQL data source and
 * overriding only its display name, its DataSourceType value, the security sub data source it
 * creates, and its three images. Code that switches on DataSourceType or shows TypeName sees
 * MariaDB, while the rest of the behaviour comes from the MySQL base.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    public class MariaDBConnectionDataSource : MySQLConnectionDataSource      
    {
        public MariaDBConnectionDataSource()
            : base()
        {
        }

        public override string TypeName
        {
            get
            {
                return Daldevel.RemoteDesktopManager.TextResources.MariaDB;
            }
        }
    

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.MariaDB; }
        }

        /// <summary>
        /// Overrides the MySQL base's factory so that this data source gets the MariaDB security
        /// sub data source.
        /// </summary>
        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new MariaDBSecuritySubDataSource();
        }

        public override Core.Graphics.IImage DashboardImageLarge
        {
            get { return Daldevel.RemoteDesktopManager.Managers.ImageResources.DashboardMariaDBLarge; }
        }

        public override Core.Graphics.IImage ImageLarge
        {
            get { return Daldevel.RemoteDesktopManager.Managers.ImageResources.DataSourceMariaDBLarge; }          
        }

        public override Core.Graphics.IImage ImageSmall
        {
            get { return Daldevel.RemoteDesktopManager.Managers.ImageResources.DataSourceMariaDBSmall; }
        }
      
    }

  
}
