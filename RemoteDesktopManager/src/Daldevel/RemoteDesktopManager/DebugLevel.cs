/*
 * Two debug levels, warning and error, in that order.
 */
namespace Daldevel.RemoteDesktopManager
{
	public enum DebugLevel
	{
		Warning,
		Error
	}
}
