using System;
using System.Security.Cryptography;
using System.Text;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// Locking the application behind its application password.
	/// </summary>
	public static class LockService
	{
		public static bool CanLockWithApplicationPassword
		{
			get { return !string.IsNullOrEmpty(OptionManager.Options.ApplicationLogon); }
		}

		public static bool CanLockApplication
		{
			get { return CanLockWithApplicationPassword; }
		}

		static string Hash(string password)
		{
			return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
		}

		public static void SaveApplicationLogon(string password)
		{
			OptionManager.Options.ApplicationLogon = Hash(password);
			OptionManager.SaveOptions(true);
		}

		public static void ClearApplicationLogon()
		{
			OptionManager.Options.ApplicationLogon = null;
			OptionManager.SaveOptions(true);
		}

		/// <summary>
		/// Hides the main window until the application password is given; Quit ends the application.
		/// </summary>
		public static void Lock(bool hideWindows)
		{
			if (!CanLockApplication)
				return;

			var mainWindow = NSApplication.SharedApplication.MainWindow;
			if (hideWindows)
				mainWindow?.OrderOut(null);
			while (true)
			{
				var alert = new NSAlert { MessageText = Properties.MsgResources.TheApplicationIsLocked, InformativeText = Properties.MsgResources.EnterTheApplicationPasswordToUnlockIt };
				var password = new NSSecureTextField { Identifier = "password" };
				alert.AccessoryView = password;
				alert.AddButton("Unlock");
				alert.AddButton("Quit");
				if (alert.RunModal() != (nint)(long)NSAlertButtonReturn.First)
				{
					NSApplication.SharedApplication.Terminate(null);
					return;
				}

				if (Hash(password.StringValue) == OptionManager.Options.ApplicationLogon)
					break;
			}

			mainWindow?.MakeKeyAndOrderFront(null);
		}
	}
}
