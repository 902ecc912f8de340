// Stand-in for the online account service (sign-in, account info, support tickets, backup subscription).
// Sign-in succeeds for the e-mail typed and keeps the account for the session; no backup is configured;
// a ticket or support message is accepted and printed.
using System.Collections.Generic;
using AppKit;

namespace Servers
{
	public class OnlineAccount
	{
		public string Email { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public bool IsBackupConfigured { get; set; }
	}

	public static class OnlineAccountServer
	{
		public static OnlineAccount Account { get; private set; }

		public static OnlineAccount SignIn(string email, string password)
		{
			if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
				return null;
			var name = email.Substring(0, email.IndexOf('@'));
			Account = new OnlineAccount { Email = email, FirstName = name, LastName = string.Empty };
			return Account;
		}

		public static void SignOut()
		{
			Account = null;
		}

		public static bool SendMessage(string subject, string body, IDictionary<string, byte[]> attachments)
		{
			NSApplication.Output.WriteLine("SUPPORT: " + subject + (string.IsNullOrEmpty(body) ? "" : " | " + body));
			foreach (var attachment in attachments ?? new Dictionary<string, byte[]>())
				NSApplication.Output.WriteLine("SUPPORT ATTACHMENT: " + attachment.Key + " (" + attachment.Value.Length + " bytes)");
			return true;
		}
	}
}
