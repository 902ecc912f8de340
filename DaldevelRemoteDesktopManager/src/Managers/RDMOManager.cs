using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Servers;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The online account: sign-in, account information, support messages.
	/// </summary>
	public static class RDMOManager
	{
		public static bool IsLogged
		{
			get { return OnlineAccountServer.Account != null; }
		}

		/// <summary>
		/// Signs in and keeps the account for Automatic Sign In; the options' listeners hear of it.
		/// </summary>
		public static bool Login(string email, string password)
		{
			if (OnlineAccountServer.SignIn(email, password) == null)
				return false;
			OptionManager.Options.RDMOEmail = email;
			OptionManager.Options.RDMOPassword = password;
			OptionManager.SaveOptions(true);
			return true;
		}

		/// <summary>
		/// At start, once the menus are shown: signs in with the account last signed in when Automatic Sign In is set.
		/// </summary>
		public static void AutomaticSignIn()
		{
			if (OptionManager.Options.RDMOAutomaticSignIn)
				Login(OptionManager.Options.RDMOEmail, OptionManager.Options.RDMOPassword);
		}

		public static void Logout()
		{
			OnlineAccountServer.SignOut();
		}

		public static OnlineAccount GetAccountInfo()
		{
			return OnlineAccountServer.Account;
		}

		/// <summary>
		/// Asks for the subject and message of a ticket and sends it; false when cancelled.
		/// </summary>
		public static bool OpenTicket(SupportTicket ticket)
		{
			var controller = new TicketViewController();
			if (Client.DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK)
				return false;
			return SendSupportMessage(controller.Subject, controller.Message, false, null);
		}

		/// <summary>
		/// Registers with the licence of the signed-in account; refused unless it passes the licence check.
		/// </summary>
		public static bool ApplyUserLicense()
		{
			var serial = IsLogged ? LicenseServer.GetUserLicense(GetAccountInfo().Email) : null;
			if (!RegistrationManager.IsValidLicense(serial))
			{
				Client.Globals.ShowMessageBoxInformation(Properties.MsgResources.YourAccountHasNoValidLicense);
				return false;
			}

			OptionManager.Options.RegistrationSerial = serial;
			return true;
		}

		public static ValidateLicenseOnlineResult SendRegistrationEnterprise(string serial, string email)
		{
			return Enum.Parse<ValidateLicenseOnlineResult>(LicenseServer.ValidateSerial(serial, email));
		}

		public static bool SendSupportMessage(string subject, string message, bool includeSystemInformation, List<RDMOEmailAttachment> attachments)
		{
			if (includeSystemInformation)
				message = (message == null ? string.Empty : message + "\n") + ApplicationManager.ApplicationName + ", " + System.Environment.OSVersion;
			return OnlineAccountServer.SendMessage(subject, message, attachments?.ToDictionary(a => a.Name, a => a.Bytes));
		}
	}

	/// <summary>
	/// The online backup of a local data source, a subscription of the online account.
	/// </summary>
	public static class BackupManager
	{
		public static bool IsSupported
		{
			get { return ConnectionManager.DataSource != null; }
		}

		public static bool IsConfigured
		{
			get { return RDMOManager.IsLogged && RDMOManager.GetAccountInfo().IsBackupConfigured; }
		}

		/// <summary>
		/// Without a subscription there is nothing in force.
		/// </summary>
		public static bool IsExpired
		{
			get { return !IsConfigured; }
		}
	}
}
