/*
 * Two common kinds of data entry: web, or credentials.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DataEntryConnectionType
	{
		Web,
		Credentials
	}
}
