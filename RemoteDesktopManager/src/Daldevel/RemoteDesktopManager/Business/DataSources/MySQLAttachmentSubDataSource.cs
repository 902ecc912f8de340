
/*
 * Marks MySQL databases as supporting attachments, including private ones, through fixed true
 * overrides; everything else comes from the database attachment base.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class MySQLAttachmentSubDataSource : DatabaseAttachmentSubDataSource    
    {
        public MySQLAttachmentSubDataSource()
            : base()
        {
        }

        public override bool IsPrivateAttachmentSupported
        {
            get { return true; }
        }

        public override bool IsSupported
        {
            get { return true; }
        }
    }
}
