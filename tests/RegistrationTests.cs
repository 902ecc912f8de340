/*
 * Covers registration: the Register dialog with a refused trial and an invalid serial, and the
 * registration page's OK check for the enterprise and online-account editions. Run, which other
 * test classes also use, sends NSApplication output to a StringWriter and feeds "; "-separated
 * commands as input lines. It then runs the action and returns everything written; output stays
 * redirected afterwards.
 */
using System.IO;
using System.Linq;
using AppKit;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
	public class RegistrationTests
	{
		internal static string Run(string commands, System.Action action)
		{
			var output = new StringWriter();
			NSApplication.Output = output;
			NSApplication.Input = new StringReader(commands.Replace("; ", "\n"));
			action();
			return output.ToString();
		}

		[Fact]
		public void RegisterShowsTheTrialEditionAndStoresNothingWhenRefused()
		{
			using (MainMenuTests.Start())
			{
				// "screen" prints the dialog; the trial request is refused and dismissed, an
				// invalid serial is typed and refused, then Cancel closes the dialog.
				NSApplication.Input = new StringReader("screen\nclick Request a trial\nclick OK\ntype txtSerialTrial ABCD-1234\nclick OK\nclick OK\nclick Cancel\n");
				var output = StartTests.Perform("menu Help > Register");
				Assert.Contains("radio \"Trial\" [x]", output);
				Assert.Contains("ALERT: The trial request was refused", output);
				Assert.Contains("ALERT: The serial number is not valid.", output);
				Assert.Null(OptionManager.Options.RegistrationSerial);
				// Nothing about registration reaches the options file either.
				Assert.DoesNotContain("<Registration", File.ReadAllText(OptionManager.FileName));
			}
		}

		[Fact]
		public void EnterpriseAndOnlineAccountRegistrationsAreRefused()
		{
			using (new TempHome())
			{
				NSApplication.Init();
				var controller = new RegistrationOptionViewController();
				// Reading View loads the controller's view before its model is used.
				Assert.NotNull(controller.View);
				var model = controller.Model;
				model.Edition = RegistrationOptionModel.RegistrationOptionEdition.Enterprise;
				string Refusal(string name, string email, string serial)
				{
					model.Name = name;
					model.Email = email;
					model.Serial = serial;
					// With no queued answers, OnBeforeOKClick must return false; the text before
					// the first "|" is the alert alone.
					return Run("", () => Assert.False(controller.OnBeforeOKClick())).Split('|')[0];
				}

				Assert.Equal("ALERT: Please enter your name or company name. ", Refusal("", "a@acme.com", "X"));
				// "Trial" is refused as a name just like an empty one.
				Assert.Equal("ALERT: Please enter your name or company name. ", Refusal("Trial", "a@acme.com", "X"));
				Assert.Equal("ALERT: Please enter a valid e-mail. ", Refusal("Acme", "acme", "X"));
				Assert.Equal("ALERT: The serial number is not valid. ", Refusal("Acme", "a@acme.com", "ABCD-1234"));
				model.Edition = RegistrationOptionModel.RegistrationOptionEdition.UseRdmo;
				Assert.Equal("ALERT: Your online account has no valid license. ", Refusal("Acme", "a@acme.com", "ABCD-1234"));
				var options = OptionManager.Options;
				// Every refusal left the registration options unset.
				Assert.True(new[] { options.RegistrationSerial, options.RegistrationName, options.RegistrationEmail }.All(v => v == null));
				Assert.False(options.EditionSelected);
			}
		}
	}
}
