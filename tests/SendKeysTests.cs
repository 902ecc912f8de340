/*
 * Checks that SendKeys turns a known key name into a key-down and key-up pair on the NSApplication
 * output. It also checks that an unknown braced key prints nothing there and writes an error line
 * to the LogService log file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager.Kernel;
using Xunit;

namespace Tests
{
    public class SendKeysTests
    {
        [Fact]
        public void KnownKeysReachTheKeyboardAndUnknownAreLogged()
        {
            using var home = new TempHome();
            var output = new StringWriter();
            NSApplication.Output = output;
            SendKeys.Send("f12");
            SendKeys.Send("{Bogus}");
            NSApplication.Output = Console.Out;

            // Only F12 appears because the unknown key adds nothing to the output. Carriage
            // returns are stripped so the expected text matches on either line ending.
            Assert.Equal("KEY DOWN: F12\nKEY UP: F12\n", output.ToString().Replace("\r", ""));
            Assert.Contains("Error: Failed to send keys: '{Bogus}'. Unknown key", File.ReadAllText(LogService.LogFile));
        }
    }
}
