/*
 * Drives the started program through text commands passed to
 * NSApplication.SharedApplication.Perform and checks the Edit, Clipboard, Import and Export menus
 * against the saved entries. Each test gets its own instance, whose constructor opens the store,
 * saves three entries and launches an AppDelegate wrapping main in a MenuBarManager. The row
 * numbers given to Select follow the save order: 0 is the RDP session, 1 the credential entry and
 * 2 the web login. Scripted dialog answers are queued on NSApplication.Input before the menu
 * command that opens the dialog.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
    /// <summary>The Edit menu of a started program whose list holds a session, a credential entry and a web login.</summary>
    public sealed class SessionMenuTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this exists before
        /// ConnectionManager.Open. Dispose releases it after each test.
        /// </summary>
        readonly TempHome home = new TempHome();
        /// <summary>
        /// Collects key events, pasteboard writes, alerts and screen dumps for the whole test, so
        /// asserts can search text produced by several commands.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        readonly MainMenuManager main;
        /// <summary>
        /// Read through main on every use, so asserts see the managers main holds at that moment.
        /// </summary>
        SessionMenuManager edit => main.EditMenuManager;
        SessionMenuManager importExport => main.ImportExportMenuManager;

        public SessionMenuTests()
        {
            NSApplication.Init();
            NSApplication.Output = output;
            main = new MainMenuManager();
            // The store is opened before the saves. The save order A, B, C fixes the list rows
            // that every test selects by index.
            ConnectionManager.Open();
            // This macro is what the typing-macro test expects to see as TAB and RETURN key
            // events.
            ConnectionManager.SaveConnection(new Connection { Name = "A Server", ConnectionType = ConnectionType.RDPConfigured, Host = "srv", UserName = "admin", Password = "pw", Events = { AfterConnectionTypingMacro = "{TAB}{ENTER}" } });
            ConnectionManager.SaveConnection(new Connection { Name = "B Admin", ConnectionType = ConnectionType.Credential, Credentials = { UserName = "root", Password = "root-pw" } });
            ConnectionManager.SaveConnection(new Connection { Name = "C Web", ConnectionType = ConnectionType.DataEntry, UserName = "me", Password = "pw", DataEntry = { ConnectionType = DataEntryConnectionType.Credentials, Url = "https://example.org" } });
            // The only manager handed to the delegate is a MenuBarManager over main, which makes
            // main's Edit and Import/Export managers the ones behind the menu bar.
            var app = new AppDelegate(() => new BaseMenuManager[] { new MenuBarManager(main) });
            NSApplication.SharedApplication.Delegate = app;
            // Launch is completed by calling DidFinishLaunching directly with a null notification,
            // after which screen, select and menu commands have a window to act on.
            app.DidFinishLaunching(null);
        }

        public void Dispose()
        {
            // Output goes back to Console.Out before the home is disposed, so later writes no
            // longer land in this test's writer.
            NSApplication.Output = Console.Out;
            home.Dispose();
        }

        void Select(string rows)
        {
            // rows is a space-separated list of indexes; for example, "0 1" selects the session
            // and the credential entry.
            NSApplication.SharedApplication.Perform("select " + rows);
        }

        void Answer(string input, string menu)
        {
            // Each | becomes a line break and a final newline ends the last command, so "select
            // 1|click OK" gives two lines. The reader is set before Perform so the dialog the
            // command opens can read its answers.
            NSApplication.Input = new StringReader(input.Replace("|", "\n") + "\n");
            NSApplication.SharedApplication.Perform(menu);
        }

        [Fact]
        public void CopyItemsFollowTheKindOfTheSelection()
        {
            Select("0");
            // For the RDP session both clipboard copy items show, and the data-entry user name
            // item stays hidden.
            Assert.Equal((true, true, false), (edit.MnuClipboardUserName.Visible, edit.MnuClipboardPassword.Visible, edit.MnuDataEntryCopyUserName.Visible));
            Select("1");
            // The credential entry keeps the user name copy item but hides Open.
            Assert.Equal((true, false), (edit.MnuClipboardUserName.Visible, edit.MnuOpen.Visible));
            Select("2");
            // The web login hides the ordinary user name copy item and shows the data-entry user
            // name item, while the data-entry password item stays hidden.
            Assert.Equal((false, true, false), (edit.MnuClipboardUserName.Visible, edit.MnuDataEntryCopyUserName.Visible, edit.MnuDataEntryCopyPassword.Visible));
            Assert.True(edit.MnuDataEntryOpenUrl.Visible && edit.MnuDataEntryOpenUrl.Enabled);
            // Selecting two rows hides the single-entry copy item and puts the count into the
            // Delete item's text.
            Select("0 1");
            Assert.False(edit.MnuClipboardUserName.Visible);
            Assert.Equal("Delete 2 Entries", edit.MnuDeleteConnection.Text);
        }

        [Fact]
        public void ImportNeedsAReadyOnlineDataSourceAndTheRight()
        {
            Select("0");
            Assert.True(importExport.ImportMenus[0].Enabled);
            // Import follows the data source: enabled while online, disabled after going offline,
            // enabled again after GoOnline, and disabled once the MariaDB source from
            // DataSourceTests is opened.
            OfflineService.GoOffline(ConnectionManager.DataSource);
            Select("1");
            Assert.False(importExport.ImportMenus[0].Enabled);
            OfflineService.GoOnline();
            Select("0");
            Assert.True(importExport.ImportMenus[0].Enabled);
            ConnectionManager.OpenDataSource(DataSourceTests.MariaDB());
            Assert.False(importExport.ImportMenus[0].Enabled);
        }

        [Fact]
        public void UserAndLocalSettingsApplyWhenTheSessionIsOpenedOrEditedAgain()
        {
            var server = ConnectionManager.Connections.Single(c => c.Name == "A Server");
            Select("0");
            // Four scripted lines serve two opens of the same dialog. The first open types Mine
            // and confirms. The second dumps the screen and cancels, and that dump must show Mine
            // in txtName.
            NSApplication.Input = new StringReader("type txtName Mine\nclick OK\nscreen\nclick Cancel\n");
            NSApplication.SharedApplication.Perform("menu Edit > Modify > Edit User Settings…");
            NSApplication.SharedApplication.Perform("menu Edit > Modify > Edit User Settings…");
            Assert.Contains("textField \"Mine\" #txtName", output.ToString());
            // The session is opened once with only the user setting present. It is opened again
            // after the local setting Here is saved.
            ActionManager.OpenConnection(server);
            NSApplication.Input = new StringReader("type txtName Here\nclick OK\n");
            NSApplication.SharedApplication.Perform("menu Edit > Modify > Edit Local Settings…");
            ActionManager.OpenConnection(server);
            NSApplication.SharedApplication.Perform("screen");
            // The screen dump must list a tab labelled Mine and, after it, a selected tab labelled
            // Here.
            Assert.Contains("tab \"Mine\"\n      tab \"Here\" (selected)", output.ToString().Replace("\r", ""));
            // Neither setting renames the saved entry itself, which keeps A Server.
            Assert.Equal("A Server", ConnectionManager.FindConnection(server.ID).Name);
        }

        [Fact]
        public void DeleteAsksBeforeRemovingTheSelectedEntries()
        {
            Select("0 1");
            // Cancel leaves all three entries in place. Delete then removes both selected entries,
            // leaving only C Web.
            Answer("click Cancel", "menu Edit > Delete 2 Entries");
            Assert.Equal(3, ConnectionManager.Connections.Length);
            Answer("click Delete", "menu Edit > Delete 2 Entries");
            Assert.Equal("C Web", Assert.Single(ConnectionManager.Connections).Name);
            // The alert names the selected entries joined by a comma and a space.
            Assert.Contains("ALERT: Do you want to delete A Server, B Admin? |  [Delete, Cancel]", output.ToString());
        }

        [Fact]
        public void MoveAndRenameChangeTheSavedEntries()
        {
            ConnectionManager.SaveConnection(new Connection { Name = "Servers", ConnectionType = ConnectionType.Group });
            // A group entry named Servers is saved and the view rebuilt, so the folder dialog can
            // offer it.
            BaseMenuManager.MainForm.RefreshView(true);
            Select("0 1");
            Answer("select 1|click OK", "menu Edit > Modify > Move to Folder…");
            Select("2");
            // The rename script first submits an empty name, dismisses the resulting required-name
            // alert with OK, and then types Alpha.
            Answer("type name |click OK|click OK|type name Alpha|click OK", "menu Edit > Modify > Rename…");
            // The names are sorted so the check does not depend on list order. Both moved entries
            // must end up in Servers, one of them under its new name.
            Assert.Equal(new[] { "Alpha", "B Admin" }, ConnectionManager.Connections.Where(c => c.Group == "Servers").Select(c => c.Name).OrderBy(n => n));
            Assert.Contains("ALERT: The session name is required.", output.ToString());
        }

        [Fact]
        public void RunTypingMacroTypesTheSessionMacro()
        {
            Select("0");
            NSApplication.SharedApplication.Perform("menu Edit > Run Typing Macro");
            // The session's {TAB}{ENTER} macro produces a press and release of TAB followed by a
            // press and release of RETURN.
            Assert.Equal("KEY DOWN: TAB\nKEY UP: TAB\nKEY DOWN: RETURN\nKEY UP: RETURN\n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void CopyItemsPutTheValuesOfASessionAndOfACredentialEntryOnThePasteboard()
        {
            Select("0");
            foreach (var item in new[] { "Host", "User Name", "Password", "User Name and Password" })
                NSApplication.SharedApplication.Perform("menu Edit > Clipboard > Copy " + item);
            Select("1");
            foreach (var item in new[] { "User Name", "Password" })
                NSApplication.SharedApplication.Perform("menu Edit > Clipboard > Copy " + item);
            // Copying user name and password writes both values in one pasteboard entry separated
            // by a newline, which is why admin and pw appear again on two lines. The credential
            // entry copies root and root-pw from its Credentials.
            Assert.Equal("PASTEBOARD: srv\nPASTEBOARD: admin\nPASTEBOARD: pw\nPASTEBOARD: admin\npw\nPASTEBOARD: root\nPASTEBOARD: root-pw\n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void ExportWithoutCredentialsHoldsNoPassword()
        {
            var file = Path.Combine(home.Path, "export.xml");
            // OK accepts the export dialog as shown, and choose answers the file panel with the
            // target path.
            NSApplication.Input = new StringReader("click OK\nchoose " + file + "\n");
            NSApplication.SharedApplication.Perform("menu File > Export > Export All Sessions…");
            var text = File.ReadAllText(file);
            Assert.Contains("<UserName>root</UserName>", text);
            // The credential entry's user name is exported, but no Password element appears for
            // any entry.
            Assert.DoesNotContain("<Password>", text);
        }

        [Fact]
        public void FocusAndReconnectOnAFolderReachTheOpenedSessionItHoldsAndViewEntryShowsEachSelectedEntry()
        {
            Connection session = ConnectionManager.Connections.Single(c => c.Name == "A Server");
            session.Group = "F";
            ConnectionManager.SaveConnection(session);
            var folder = new Connection { Name = "F", ConnectionType = ConnectionType.Group };
            // A Server is moved into group F, a folder entry F is saved, and a bare web entry D
            // Web is added. The view is then rebuilt before the session is opened.
            ConnectionManager.SaveConnection(folder);
            ConnectionManager.SaveConnection(new Connection { Name = "D Web", ConnectionType = ConnectionType.DataEntry });
            BaseMenuManager.MainForm.RefreshView(true);
            ActionManager.OpenConnection(session);
            Select("3");
            NSApplication.SharedApplication.Perform("menu Edit > Focus");
            NSApplication.SharedApplication.Perform("menu Edit > Reconnect");
            // After Focus and Reconnect on the folder row, the session still has exactly one
            // embedded view and the folder has none.
            Assert.Equal((1, 0), (EmbeddedViewManager.ViewsOf(session).Length, EmbeddedViewManager.ViewsOf(folder).Length));

            Select("1 2");
            // Each selected entry opens its own window in turn, which is why there are two
            // screen-then-OK pairs. The output must name the D Web window and contain no ERROR.
            Answer("screen|click OK|screen|click OK", "menu Edit > View Entry");
            Assert.DoesNotContain("ERROR", output.ToString());
            Assert.Contains("window \"D Web\"", output.ToString());
        }
    }
}
