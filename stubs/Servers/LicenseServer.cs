// Stand-in for the licence server (online serial validation, trial requests, the licence of an
// online account). The server can't be had here, so it refuses every request.
namespace Servers
{
	public static class LicenseServer
	{
		// Answers with the name of the validation result: a serial is never confirmed.
		public static string ValidateSerial(string serial, string email)
		{
			return "Invalid";
		}

		// Returns whether a trial key was sent to the e-mail: never.
		public static bool RequestTrial(string email)
		{
			return false;
		}

		// Returns the serial attached to the online account: none.
		public static string GetUserLicense(string account)
		{
			return null;
		}
	}
}
