/*
 * Accepts an address only when MailAddress parses it, its Address equals the exact input, and its
 * host contains a dot.
 */
using System.Net.Mail;

namespace Client
{
	public static class ValidationHelper
	{
		public static bool IsValidEmail(string email)
		{
			return MailAddress.TryCreate(email, out var address) && address.Address == email && address.Host.Contains(".");
		}
	}
}
