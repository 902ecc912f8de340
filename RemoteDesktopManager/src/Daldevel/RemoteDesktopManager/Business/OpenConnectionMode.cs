/*
 * Open modes for an entry; Normal is the only one.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OpenConnectionMode
	{
		Normal
	}
}
