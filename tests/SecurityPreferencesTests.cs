/*
 * Drives the Security preferences page: the application password and lock, the computer password,
 * offline security with its password prompt, the key setting and Revert. Open shows Preferences
 * and takes the page's controller from the key window. Apply runs ApplyChanges with dialog answers
 * queued and returns what was printed. Controls are changed with StartTests.Perform commands
 * between those calls.
 */
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
	public class SecurityPreferencesTests
	{
		static SecurityPreferencesViewController Open()
		{
			StartTests.Perform("menu File > Preferences");
			// The key window's content must be a tab view with exactly one item; Single and the
			// cast throw otherwise.
			return (SecurityPreferencesViewController)((NSTabView)NSApplication.SharedApplication.KeyWindow.ContentView).Items.Single().ViewController;
		}

		static string Apply(SecurityPreferencesViewController page, bool accepted, string answers = "")
		{
			// The expected result is asserted inside the action, so an apply that is accepted or
			// refused unexpectedly fails the test.
			return RegistrationTests.Run(answers, () => Assert.Equal(accepted, page.ApplyChanges()));
		}

		[Fact]
		public void ApplicationPasswordMustMatchAndThenLocksTheApplication()
		{
			using (MainMenuTests.Start())
			{
				var page = Open();
				StartTests.Perform("click Application password", "type txtApplicationPassword a1", "type txtConfirmApplicationPassword b2");
				Assert.Contains("ALERT: The application password does not match its confirmation.", Apply(page, false));
				StartTests.Perform("type txtConfirmApplicationPassword a1");
				Apply(page, true);
				// These answers try a wrong password, then the right one, so the locked alert is
				// printed twice.
				NSApplication.Input = new System.IO.StringReader("type password b2\nclick Unlock\ntype password a1\nclick Unlock\n");
				Assert.Equal(2, StartTests.Perform("menu File > Lock Application").Split("ALERT: The application is locked").Length - 1);
				// Preferences is shown again; the returned controller is ignored and page keeps
				// serving Apply.
				Open();
				StartTests.Perform("click Computer password");
				Apply(page, true);
				Assert.True(LockService.CanLockWithWindowsPassword);
				StartTests.Perform("click None");
				Apply(page, true);
				Assert.False(LockService.CanLockWithApplicationPassword);
			}
		}

		[Fact]
		public void StartLocksAndWhileLockedOnlyItemsThatCannotLockRun()
		{
			using (MainMenuTests.Start("Web 1"))
			{
				// The logon is saved before Launch, so the app starts locked.
				LockService.SaveApplicationLogon("a1");
				// While locked, Preferences prints as disabled and About still runs; then a wrong
				// and the right password are given.
				var output = RegistrationTests.Run("menu File > Preferences; menu Help > About; click OK; type password b2; click Unlock; type password a1; click Unlock", MainMenuTests.Launch);
				Assert.Contains("File > Preferences (disabled)\nALERT: Remote Desktop Manager", output.Replace("\r", ""));
				Assert.Equal(2, output.Split("ALERT: The application is locked").Length - 1);
				Assert.Contains("Web 1", StartTests.Perform("screen"));
				// Quitting from the lock prompt ends the app, so a later Perform returns false.
				RegistrationTests.Run("click Quit", MainMenuTests.Launch);
				Assert.False(NSApplication.SharedApplication.Perform("screen"));
			}
		}

		[Fact]
		public void GoOfflineAsksTheOfflinePasswordAndAWrongOneStaysOnline()
		{
			using (MainMenuTests.Start())
			{
				// The assignments inside the call set the options and pass those same values on.
				OfflineService.ChangeOfflineSecurity(OptionManager.Options.OfflineSecurity = OfflineSecurity.EnhancedSecurity, "o1", OptionManager.Options.PromptForOfflineAccess = true);
				ConnectionManager.OpenDataSource(DataSourceTests.MariaDB());
				// A wrong offline password raises the alert and leaves the app online.
				Assert.Contains("ALERT: Offline password", RegistrationTests.Run("type txtOfflinePassword bad; click OK", () => NSApplication.SharedApplication.Perform("menu File > Go Offline")));
				Assert.False(OfflineService.IsOffline);
				RegistrationTests.Run("type txtOfflinePassword o1; click OK", () => NSApplication.SharedApplication.Perform("menu File > Go Offline"));
				Assert.True(OfflineService.IsOffline);
			}
		}

		[Fact]
		public void OfflinePasswordGuardsLaterChangesYubikeyFormIsCheckedAndRevertReloads()
		{
			using (MainMenuTests.Start())
			{
				var page = Open();
				// Enhanced security gets matching passwords and the prompt is switched on.
				StartTests.Perform("click Enhanced security", "type txtEnhancedSecurityPassword o1", "type txtConfirmEnhancedSecurityPassword o1", "click Prompt for the offline password");
				Apply(page, true);
				Assert.Equal(OfflineSecurity.EnhancedSecurity, OptionManager.Options.OfflineSecurity);
				StartTests.Perform("click Default security");
				// Leaving enhanced security asks for the offline password; "bad" and then "o1"
				// make the prompt appear twice.
				var asked = Apply(page, true, "type txtOfflinePassword bad; click OK; type txtOfflinePassword o1; click OK");
				Assert.Equal(2, asked.Split("ALERT: Offline password").Length - 1);
				Assert.Equal(OfflineSecurity.DefaultSecurity, OptionManager.Options.OfflineSecurity);
				StartTests.Perform("click Require a Yubikey", "type txtYubikey 12345");
				// A code this short is refused as invalid, and ApplyChanges returns false.
				Assert.Contains("ALERT: The Yubikey is invalid.", Apply(page, false));
				StartTests.Perform("click Enhanced security");
				// Revert reloads the saved choice, Default security, into both the page and its
				// radio buttons.
				Assert.True(page.RevertChanges());
				Assert.Equal(OfflineSecurity.DefaultSecurity, page.SelectedOfflineSecurity);
				Assert.Contains("radio \"Default security\" [x]", StartTests.Perform("screen"));
			}
		}

		[Fact]
		public void TheOfflinePromptIsShownAndSavedAloneAndANewOfflinePasswordIsNotAskedAgain()
		{
			using (MainMenuTests.Start())
			{
				OfflineService.ChangeOfflineSecurity(OptionManager.Options.OfflineSecurity = OfflineSecurity.EnhancedSecurity, "o1", OptionManager.Options.PromptForOfflineAccess = true);
				var page = Open();
				Assert.Contains("checkbox \"Prompt for the offline password\" [x]", StartTests.Perform("screen"));
				StartTests.Perform("click Prompt for the offline password");
				// Turning the prompt off asks once for the current offline password.
				Apply(page, true, "type txtOfflinePassword o1; click OK");
				Assert.False(OptionManager.Options.PromptForOfflineAccess);
				StartTests.Perform("type txtEnhancedSecurityPassword o2", "type txtConfirmEnhancedSecurityPassword o2");
				// The new password o2 applies with no answers queued, as does switching the prompt
				// back on below.
				Apply(page, true);
				StartTests.Perform("click Prompt for the offline password");
				Apply(page, true);
				Assert.True(OptionManager.Options.PromptForOfflineAccess);
			}
		}

		[Fact]
		public void AReenabledYubikeyIsStoredAgainAndRevertDropsATypedApplicationPassword()
		{
			using (MainMenuTests.Start())
			{
				const string otp = "cccccccccccbdefghijklnrtuvcbdefgh";
				var page = Open();
				StartTests.Perform("click Require a Yubikey");
				// With no key stored, requiring one is refused.
				Assert.Contains("ALERT: The Yubikey is invalid.", Apply(page, false));
				LockService.Yubikey = otp;
				LockService.SaveApplicationLogon("a0");
				// Revert reloads the key and logon stored just above.
				page.RevertChanges();
				StartTests.Perform("click Require a Yubikey");
				// Toggling the option off and back on applies both times, and the stored key is
				// unchanged.
				Apply(page, true);
				StartTests.Perform("click Require a Yubikey");
				Apply(page, true);
				Assert.Equal(otp, LockService.Yubikey);
				// A typed password is dropped by Revert, so the stored logon stays the hash of
				// "a0".
				StartTests.Perform("type txtApplicationPassword a1", "type txtConfirmApplicationPassword a1", "click Revert");
				Apply(page, true);
				Assert.Equal(EncryptionService.CreateHash("a0"), OptionManager.Options.ApplicationLogon);
			}
		}
	}
}
