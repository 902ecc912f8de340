/*
 * Tests two add-on paths. The first checks AddOnInfo's change notifications and its XML round
 * trip, in which default values are left out. The second checks a SecureCRT session: it reads its
 * host from a shared-session ini file, keeps the user name and password, fails with an alert while
 * no SecureCRT application can be found, and then starts a process whose command line is checked.
 * The second test changes the static NSApplication output and input and the RDM_APPLICATIONS_PATH
 * variable, which other tests also see because the assembly disables test parallelization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Security.AddOns.Mac.SecureCRT;
using RemoteDesktopManager.AddOn;
using RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
    public class AddOnTests
    {
        /// <summary>
        /// One serializer for AddOnInfo, built once and shared by the test's write and read.
        /// </summary>
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(AddOnInfo));

        [Fact]
        public void AddOnInfoRoundTripsThroughXmlWithItsDefaults()
        {
            var info = new AddOnInfo { Name = "PDF Document", AutoInstall = true };
            var changes = new List<string>();
            // Records each property name raised, in order, so the test can check which
            // notifications a single assignment causes.
            info.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 24, 0, 0, 0, 16 };
            // Assigning the bytes must notify the byte property first and then the ImageSmall
            // image built from it; both names are expected from this one assignment.
            info.ImageSmallBytes = png;
            Assert.Equal(new[] { "ImageSmallBytes", "ImageSmall" }, changes);

            var writer = new StringWriter();
            Serializer.Serialize(writer, info);
            string xml = writer.ToString();
            // Author, AutoInstall and LanguageID hold their defaults here, so the XML must leave
            // them out; AutoInstall = true is not written, which means true is its default.
            Assert.DoesNotContain("<Author", xml);
            Assert.DoesNotContain("<AutoInstall", xml);
            Assert.DoesNotContain("<LanguageID", xml);

            var loaded = (AddOnInfo)Serializer.Deserialize(new StringReader(xml));
            // After reading back, the defaults reappear: LanguageID "EN", AutoInstall true, and
            // TrackPageView derived from the name, so "PDF Document" gives "PDFDocumentPage".
            Assert.Equal(("PDF Document", "EN", true, "PDFDocumentPage"), (loaded.Name, loaded.LanguageID, loaded.AutoInstall, loaded.TrackPageView));
            Assert.NotNull(loaded.ImageSmall);
            // Only the small image was set, so the large one stays null after the round trip.
            Assert.Null(loaded.ImageLarge);
        }

        /// <summary>
        /// Walks up from the test binary folder to the first ancestor that holds
        /// stubs/SecureCRT.app. If no ancestor has it, dir eventually becomes null and the loop
        /// throws NullReferenceException.
        /// </summary>
        static string StubsFolder()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "SecureCRT.app")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs");
        }

        [Fact]
        public void SecureCRTSessionReadsItsProfileKeepsCredentialsAndOpensWithItsCommandLine()
        {
            using var home = new TempHome();
            string sessions = Path.Combine(home.Path, "Shared Sessions");
            Directory.CreateDirectory(Path.Combine(sessions, "Data"));
            // The ini value for Hostname is padded with spaces, and the assertion below expects
            // the trimmed host "web1.example.com" on the connection.
            File.WriteAllText(Path.Combine(sessions, "Data", "web1.ini"), "S:\"Protocol Name\"=SSH2\nS:\"Hostname\"= web1.example.com \n");
            Connection connection = TemplateService.CreateConnection(ConnectionType.AddOn, SecureCRTAddOn.ADDON_ID);
            // The SecureCRT options live as XML in AddOnSettings, not in the connection's own
            // fields.
            connection.AddOnSettings = new SecureCRTConfiguration { NewTab = true, SessionName = "web1", SharedSessionsDirectory = sessions, OtherParameters = "/N" }.ToXml();
            connection.SetUserName("bob");
            connection.SetPassword("p\"w");
            Assert.Equal(("bob", "p\"w", "web1.example.com"), (connection.GetUserName(), connection.GetPassword(), connection.Host));

            var output = new StringWriter();
            (AppKit.NSApplication.Output, AppKit.NSApplication.Input) = (output, new StringReader(""));
            // While RDM_APPLICATIONS_PATH is unset, the application is not found, so
            // ConnectionExternal gives null and the alert text is printed.
            Assert.Null(AddOnManager.ConnectExternal(connection));
            Assert.StartsWith("ALERT: Unable to find the SecureCRT application, make sure it's installed.", output.ToString());

            Environment.SetEnvironmentVariable("RDM_APPLICATIONS_PATH", StubsFolder());
            // Adds a trailing backslash to the sessions folder. The expected arguments quote it
            // without that backslash, so the separator must be dropped when the command line is
            // built.
            connection.AddOnSettings = connection.AddOnSettings.Replace(sessions, sessions + "\\");
            using Process process = AddOnManager.ConnectExternal(connection);
            process.WaitForExit();
            // The variable and the I/O are restored before the last assertion, so a failing
            // assertion does not leave them changed for later tests.
            Environment.SetEnvironmentVariable("RDM_APPLICATIONS_PATH", null);
            (AppKit.NSApplication.Output, AppKit.NSApplication.Input) = (Console.Out, Console.In);
            // Expected order: /t from NewTab, /cfgpath, /s session name, /l user, /p password,
            // then OtherParameters as given. The quote in p"w is escaped, which gives "p\"w".
            Assert.Equal($"/t /cfgpath \"{sessions}\" /s \"web1\" /l \"bob\" /p \"p\\\"w\" /N", process.StartInfo.Arguments);
        }
    }
}
