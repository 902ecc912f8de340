using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using OtpNet;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// Locking the application behind its application password.
	/// </summary>
	public static class LockService
	{
		/// <summary>
		/// True while the lock waits for its answers: menu items that can lock do not run.
		/// </summary>
		public static bool IsLocked { get; private set; }

		public static bool CanLockWithApplicationPassword
		{
			get { return !string.IsNullOrEmpty(OptionManager.Options.ApplicationLogon); }
		}

		/// <summary>
		/// The computer's own password is asked by the system's authentication, which this lock
		/// does not reach, so it locks only behind a typed application password.
		/// </summary>
		public static bool CanLockApplication
		{
			get { return CanLockWithApplicationPassword && !CanLockWithWindowsPassword; }
		}

		/// <summary>
		/// Saved in place of a typed password when the computer's password unlocks the application.
		/// </summary>
		public static string IntegratedValue
		{
			get { return "[Integrated]"; }
		}

		public static bool CanLockWithWindowsPassword
		{
			get { return OptionManager.Options.ApplicationLogon == EncryptionService.CreateHash(IntegratedValue); }
		}

		public static string Yubikey
		{
			get { return OptionManager.Options.LockYubikey; }
			set { OptionManager.Options.LockYubikey = value; }
		}

		public static bool CanLockWithYubikey
		{
			get { return !string.IsNullOrEmpty(Yubikey); }
		}

		public static string GoogleAuthenticatorKey
		{
			get { return OptionManager.Options.LockGoogleAuthenticatorKey; }
			set { OptionManager.Options.LockGoogleAuthenticatorKey = value; }
		}

		public static bool CanLockWithGoogleAuthenticator
		{
			get { return !string.IsNullOrEmpty(GoogleAuthenticatorKey); }
		}

		public static bool ProtectWithFingerprint
		{
			get { return OptionManager.Options.LockProtectWithFingerprint; }
			set { OptionManager.Options.LockProtectWithFingerprint = value; }
		}

		public static void SaveApplicationLogon(string password)
		{
			OptionManager.Options.ApplicationLogon = EncryptionService.CreateHash(password);
			OptionManager.SaveOptions(true);
		}

		public static void ClearApplicationLogon()
		{
			OptionManager.Options.ApplicationLogon = null;
			OptionManager.SaveOptions(true);
		}

		/// <summary>
		/// Hides the main window until the application password is given, then the Yubikey and the
		/// authenticator code when they are required; Quit ends the application.
		/// </summary>
		public static void Lock(bool hideWindows)
		{
			if (!CanLockApplication)
				return;

			var mainWindow = NSApplication.SharedApplication.MainWindow;
			if (hideWindows)
				mainWindow?.OrderOut(null);
			if (!Ask(Properties.MsgResources.EnterTheApplicationPasswordToUnlockIt, password => EncryptionService.CreateHash(password) == OptionManager.Options.ApplicationLogon)
				|| (CanLockWithYubikey && !Ask(Properties.MsgResources.TouchTheYubikeyToUnlockIt, otp => otp.StartsWith(Yubikey.Substring(0, 12)) && YubikeyManager.ValidateKey(otp)))
				|| (CanLockWithGoogleAuthenticator && !Ask(Properties.MsgResources.EnterTheAuthenticatorCodeToUnlockIt, code => new Totp(Base32Encoding.ToBytes(GoogleAuthenticatorKey)).VerifyTotp(code, out _))))
			{
				NSApplication.SharedApplication.Terminate(null);
				return;
			}

			mainWindow?.MakeKeyAndOrderFront(null);
		}

		/// <summary>
		/// Asks until the answer passes the check; false when Quit is chosen.
		/// </summary>
		static bool Ask(string informativeText, Func<string, bool> check)
		{
			while (true)
			{
				var alert = new NSAlert { MessageText = Properties.MsgResources.TheApplicationIsLocked, InformativeText = informativeText };
				var password = new NSSecureTextField { Identifier = "password" };
				alert.AccessoryView = password;
				alert.AddButton("Unlock");
				alert.AddButton("Quit");
				IsLocked = true;
				var answer = alert.RunModal();
				IsLocked = false;
				if (answer != (nint)(long)NSAlertButtonReturn.First)
					return false;

				if (check(password.StringValue))
					return true;
			}
		}
	}
}
