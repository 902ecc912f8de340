using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager;
using Xunit;

namespace Tests
{
    public class HostTests
    {
        static string Run(string input, System.Func<DialogResult> dialog, out DialogResult result)
        {
            var output = new StringWriter();
            NSApplication.Init();
            NSApplication.Output = output;
            NSApplication.Input = new StringReader(input);
            try
            {
                result = dialog();
            }
            finally
            {
                NSApplication.Output = System.Console.Out;
                NSApplication.Input = System.Console.In;
            }
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void ExportDialogLoadsItsNibAndItsBindingsWorkBothWays()
        {
            var controller = new SelectExportModeViewController();
            var screens = Run("screen\nclick Use master key\ntype pvMasterKey s3cret\nclick Include credentials\nscreen\nclick OK\n",
                () => DialogHelper.RunSheetForController(controller), out var result);

            Assert.Equal(DialogResult.OK, result);
            Assert.True(controller.IncludeCredentials);
            Assert.True(controller.UseMasterKey);
            Assert.Equal("s3cret", controller.MasterKey);
            Assert.Contains("checkbox \"Use master key\" [ ]\n    RDMPasswordView #pvMasterKey\n      secureTextField \"\" (disabled)", screens);
            Assert.Contains("checkbox \"Use master key\" [x]\n    RDMPasswordView #pvMasterKey\n      secureTextField \"******\"\n", screens);

            var password = controller.View.Subviews.OfType<RDMPasswordView>().Single();
            controller.MasterKey = "other";
            controller.UseMasterKey = false;
            Assert.Equal("other", password.TextField.StringValue);
            Assert.False(password.IsEnabled);

            Run("", () => DialogHelper.RunSheetForController(controller), out result);
            Assert.Equal(DialogResult.Cancel, result);
        }
    }
}
