/*
 * Two offline security levels, default and enhanced, numbered 0 and 1.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum OfflineSecurity
	{
		DefaultSecurity = 0,
		EnhancedSecurity = 1
	}
}
