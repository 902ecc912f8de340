/*
 * Tests the data sources behind ConnectionManager: local SQLite on first start, the fallback when
 * the configured source cannot be reached, and MariaDB storage, attachments, security groups and
 * shared settings. MariaDB settings come from RDM_TEST_MARIADB_* environment variables, and each
 * MariaDB() call builds a new, unopened instance. Opening a second instance on the same storage
 * checks that data was truly persisted and not only cached. Tests on the shared MariaDB database
 * delete what they create or toggle settings back.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
    public class DataSourceTests
    {
        /// <summary>
        /// Reads HOST, PORT, DATABASE, USER and PASSWORD from the environment. A missing variable
        /// throws InvalidOperationException, and a PORT that is not a number makes int.Parse throw.
        /// </summary>
        internal static MariaDBConnectionDataSource MariaDB()
        {
            // The message names the script that sets these variables, so a run without them fails
            // with a clear reason.
            string Setting(string name) => Environment.GetEnvironmentVariable("RDM_TEST_MARIADB_" + name) ?? throw new InvalidOperationException("test.sh sets RDM_TEST_MARIADB_" + name);
            return new MariaDBConnectionDataSource { Host = Setting("HOST"), Port = int.Parse(Setting("PORT")), Database = Setting("DATABASE"), UserName = Setting("USER"), Password = Setting("PASSWORD") };
        }

        /// <summary>
        /// Saves through the current data source, then loads through the separate reopened instance
        /// and checks every field. It deletes the session last, so the shared database is left as
        /// before. The Guid in the name keeps repeated runs from clashing.
        /// </summary>
        static Connection SaveAndReload(ConnectionDataSource reopened)
        {
            var connection = new Connection { Name = "Web " + Guid.NewGuid(), Group = "Servers\\Linux", ConnectionType = ConnectionType.SSHShell, Host = "server1" };
            connection.SetUserName("admin");
            ConnectionManager.SaveConnection(connection);
            Assert.Equal(connection.Name, ConnectionManager.FindConnection(connection.ID).Name);

            reopened.Open();
            // Single fails unless the other instance sees exactly this one session.
            Connection loaded = reopened.LoadConnections().Single(c => c.ID == connection.ID);
            Assert.Equal((connection.Name, "Servers\\Linux", ConnectionType.SSHShell, "server1", "admin"), (loaded.Name, loaded.Group, loaded.ConnectionType, loaded.Host, loaded.GetUserName()));
            ConnectionManager.DeleteConnection(loaded);
            Assert.Null(ConnectionManager.FindConnection(connection.ID));
            return loaded;
        }

        [Fact]
        public void FirstStartOpensLocalSQLiteWithFullRightsAndNoUsers()
        {
            using var home = new TempHome();
            Assert.True(ConnectionManager.Open());
            var dataSource = Assert.IsType<SQLiteConnectionDataSource>(ConnectionManager.DataSource);
            Assert.StartsWith(home.Path, dataSource.FileName);
            // Relies on a SQLiteConnectionDataSource with no settings opening the same default
            // file as the one Open chose.
            SaveAndReload(new SQLiteConnectionDataSource());

            SecuritySubDataSource security = ConnectionManager.DataSource.Security;
            // The local source gives full rights (system administrator) but supports no users,
            // security groups or attachments; offline two-factor is supported.
            Assert.Equal((true, false, false, false, true), (security.IsSystemAdministrator, security.IsSupported, security.IsUserSupported, security.IsSecurityGroupSupported, security.IsOfflineTwoFactorSupported));
            Assert.False(dataSource.Attachment.IsSupported);
        }

        [Fact]
        public void AnUnreachableDataSourceIsExplainedAndTheLocalOneStandsInForTheRun()
        {
            using var home = new TempHome();
            var unreachable = MariaDB();
            // Port 1 makes the MariaDB connection fail.
            unreachable.Port = 1;
            OptionManager.Options.DataSource = unreachable;
            var output = new StringWriter();
            (NSApplication.Output, NSApplication.Input) = (output, new StringReader(""));
            // Open returns false and alerts. The current source falls back to SQLite for this run,
            // while the options keep the very same MariaDB object, so the setting is not
            // overwritten.
            Assert.False(ConnectionManager.Open());
            (NSApplication.Output, NSApplication.Input) = (Console.Out, Console.In);
            Assert.StartsWith("ALERT: Unable to open the data source: ", output.ToString());
            Assert.IsType<SQLiteConnectionDataSource>(ConnectionManager.DataSource);
            Assert.Same(unreachable, OptionManager.Options.DataSource);
        }

        [Fact]
        public void MariaDBStoresSessionsAndAttachmentsAndIsKeptInTheSettings()
        {
            using var home = new TempHome();
            // Opening MariaDB this way also stores it in the options: reloading them and calling
            // Open below must pick MariaDB again.
            ConnectionManager.OpenDataSource(MariaDB());
            SaveAndReload(MariaDB());

            OptionManager.LoadOptions();
            Assert.True(ConnectionManager.Open());
            var dataSource = Assert.IsType<MariaDBConnectionDataSource>(DataSourceManager.DataSource);
            Assert.Equal((true, true, false), (dataSource.Security.IsSupported, dataSource.Security.IsRoleSupported, dataSource.Security.IsSystemAdministrator));

            var connection = new Connection { Name = "Docs" };
            ConnectionManager.SaveConnection(connection);
            Assert.True(dataSource.Attachment.IsSupported && dataSource.Attachment.IsPrivateAttachmentSupported);
            // The file name comes from the path's last part, and the MIME type from the extension
            // regardless of case, so ".PDF" gives "application/pdf". The last argument marks the
            // attachment private. It is read back through a fresh instance.
            dataSource.Attachment.Add(connection, "/tmp/Report.PDF", new byte[] { 1, 2, 3 }, true);
            ConnectionAttachment attachment = MariaDB().Attachment.Load(connection).Single();
            Assert.Equal(("Report.PDF", "application/pdf", true), (attachment.FileName, attachment.MimeType, attachment.IsPrivate));
            Assert.Equal(new byte[] { 1, 2, 3 }, attachment.Data);
            ConnectionManager.DeleteConnection(connection);
            // Deleting the session also removes its attachments.
            Assert.Empty(dataSource.Attachment.Load(connection));
        }

        [Fact]
        public void AddAttachmentAsksWhetherItIsPrivateAndTheListMarksIt()
        {
            using var home = new TempHome();
            NSApplication.Init();
            ConnectionManager.OpenDataSource(MariaDB());
            var connection = new Connection { Name = "Docs" };
            ConnectionManager.SaveConnection(connection);
            File.WriteAllText(Path.Combine(home.Path, "a.txt"), "a");
            File.WriteAllText(Path.Combine(home.Path, "b.txt"), "b");
            // Run takes commands separated by semicolons. The first file is marked Private before
            // OK, and the second keeps the default.
            RegistrationTests.Run("choose " + home.Path + "/a.txt; click Private; click OK", () => AttachmentManager.AddAttachment(connection));
            RegistrationTests.Run("choose " + home.Path + "/b.txt; click OK", () => AttachmentManager.AddAttachment(connection));
            // The list prints the session name, then each attachment with its MIME type, and
            // "Private" only where it was set.
            Assert.Contains("Docs\na.txt (text/plain, Private)\nb.txt (text/plain) |", RegistrationTests.Run("", () => AttachmentManager.ViewAttachments(connection)));
            ConnectionManager.DeleteConnection(connection);
        }

        [Fact]
        public void ChangeSecurityGroupKeepsTheGroupChosenFromTheSecurityGroupsOnEachEntry()
        {
            using var home = new TempHome();
            NSApplication.Init();
            ConnectionManager.OpenDataSource(MariaDB());
            var entries = new[] { new Connection { Name = "Admins", ConnectionType = ConnectionType.Group }, new Connection { Name = "Web One" }, new Connection { Name = "Web Two" } };
            foreach (var entry in entries)
                ConnectionManager.SaveConnection(entry);
            // The group's index is looked up at run time, so the script does not depend on where
            // "Admins" sits in the list.
            var chosen = "select " + Array.IndexOf(SecurityManagementViewController.SecurityGroups(), "Admins");
            // entries[1..] is both Web entries and is confirmed. entries[..2] is Admins and Web
            // One, and Cancel must change nothing, so the expected groups are null, "Admins",
            // "Admins".
            RegistrationTests.Run(chosen + "; click OK", () => ActionManager.BatchChangeSecurityGroup(entries[1..]));
            RegistrationTests.Run(chosen + "; click Cancel", () => ActionManager.BatchChangeSecurityGroup(entries[..2]));
            var reopened = MariaDB();
            reopened.Open();
            Assert.Equal(new string[] { null, "Admins", "Admins" }, entries.Select(e => reopened.LoadConnections().Single(c => c.ID == e.ID).SecurityGroup));
            foreach (var entry in entries)
                ConnectionManager.DeleteConnection(entry);
        }

        [Fact]
        public void DataSourceSettingsAreCheckBoxesReadByEveryUserOfTheDataSource()
        {
            using var home = new TempHome();
            NSApplication.Init();
            ConnectionManager.OpenDataSource(MariaDB());
            // The screen is printed before the click, so the box shows unchecked. The click then
            // checks it, OK saves, and another instance of the same database reads the setting as
            // true.
            Assert.Contains("checkbox \"DisableLocalFavorites\" [ ]", RegistrationTests.Run("screen; click DisableLocalFavorites; click OK", ActionManager.EditDataSourceSettings));
            var other = MariaDB();
            other.Open();
            Assert.True(other.Settings.DisableLocalFavorites);
            // Toggles the setting back, so the shared database is left unchecked for later runs.
            RegistrationTests.Run("click DisableLocalFavorites; click OK", ActionManager.EditDataSourceSettings);
        }
    }
}
