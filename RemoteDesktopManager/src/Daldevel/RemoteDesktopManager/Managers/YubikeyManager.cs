/*
 * Accepts a one-time password only when the validation server answers exactly "OK".
 */
using Servers;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class YubikeyManager
	{
		public static bool ValidateKey(string otp)
		{
			return YubicoValidationServer.Verify(otp) == "OK";
		}
	}
}
