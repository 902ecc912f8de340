// Stand-in for the Yubico OTP validation server, which can't be had here: it checks the form of the
// one-time password (32 to 48 modhex characters, the first 12 naming the key) and refuses a replay.
using System.Collections.Generic;
using System.Linq;

namespace Servers
{
	public static class YubicoValidationServer
	{
		const string ModHex = "cbdefghijklnrtuv";
		static readonly HashSet<string> used = new HashSet<string>();

		// Answers as the server does: OK, BAD_OTP or REPLAYED_OTP.
		public static string Verify(string otp)
		{
			if (otp == null || otp.Length < 32 || otp.Length > 48 || !otp.All(c => ModHex.IndexOf(c) >= 0))
				return "BAD_OTP";

			return used.Add(otp) ? "OK" : "REPLAYED_OTP";
		}
	}
}
