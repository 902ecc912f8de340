/*
 * Outcomes of an online license check: valid, or one of three refusals.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ValidateLicenseOnlineResult
	{
		Valid,
		Invalid,
		InvalidEmail,
		Blacklisted
	}
}
