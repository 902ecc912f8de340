/*
 * Drives the connection editor with scripted input, one command per line (type, click, select,
 * set, screen), and checks what ConnectionManager and TemplateService end up holding. Each test
 * gets a fresh TempHome and captured NSApplication output from the constructor, and Dispose
 * restores the console output and removes the home. Alerts are checked as "ALERT:" lines in that
 * output, and Edit's result tells whether the editor saved.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Security.AddOns.Mac.SecureCRT;
using RemoteDesktopManager.AddOn;
using Xunit;

namespace Tests
{
    public sealed class ConnectionEditorTests : IDisposable
    {
        /// <summary>
        /// Created per test instance, because xUnit builds a new class instance for every test, so
        /// each test opens its data in an empty home.
        /// </summary>
        readonly TempHome home = new TempHome();
        readonly StringWriter output = new StringWriter();

        public ConnectionEditorTests()
        {
            NSApplication.Init();
            NSApplication.Output = output;
            ConnectionManager.Open();
        }

        public void Dispose()
        {
            NSApplication.Output = Console.Out;
            home.Dispose();
        }

        /// <summary>
        /// Single also asserts that exactly one saved session has the name; it throws when there is
        /// none or more than one.
        /// </summary>
        static Connection Saved(string name) => ConnectionManager.Connections.Single(c => c.Name == name);

        /// <summary>
        /// Feeds the script as the editor's input and returns the editor's result, which these
        /// tests treat as true when the session or template was saved.
        /// </summary>
        bool Edit(Connection connection, string input, bool template = false)
        {
            NSApplication.Input = new StringReader(input);
            return ConnectionHostViewController.Edit(connection, ConnectionEditMode.Normal, template);
        }

        [Fact]
        public void NewSessionFromTheEditMenuIsSavedOnOk()
        {
            using var started = MainMenuTests.Start();
            ConnectionManager.SaveConnection(new Connection { Name = "Other", Group = "Servers\\Web", ConnectionType = ConnectionType.SSHShell });
            // The scripted picks must produce what the assertion below expects: the RDPConfigured
            // type, the Servers\\Web group that the session saved above created, and tabbed
            // display.
            NSApplication.Input = new StringReader("select 0\nclick OK\ntype txtName Web 1\nclick Choose Folder\nselect 2\nclick OK\nclick Embedded (tabbed)\nclick OK\n");
            NSApplication.SharedApplication.Perform("menu Edit > New Session…");

            // The list is refreshed before reading, so Saved sees the session the menu command
            // stored.
            ConnectionManager.Refresh();
            Connection saved = Saved("Web 1");
            Assert.Equal(("Servers\\Web", ConnectionType.RDPConfigured, ConnectionDisplayMode.Tab), (saved.Group, saved.ConnectionType, saved.DisplayMode));
        }

        [Fact]
        public void DoubleClickInDefaultSettingsEditsTheTemplate()
        {
            using var started = MainMenuTests.Start();
            TemplateService.SaveTemplate(new Connection { TemplateName = "Intranet", ConnectionType = ConnectionType.RDPConfigured });
            // With a template saved, the menu listing must show the templates entry as hidden.
            Assert.Contains("Default Session Templates (hidden)", StartTests.Perform("menu"));

            // doubleclick 0 opens the only template in the list. One OK closes the editor and the
            // other closes the templates list, and the tabbed mode must be stored on the template.
            NSApplication.Input = new StringReader("doubleclick 0\nclick Embedded (tabbed)\nclick OK\nclick OK\n");
            NSApplication.SharedApplication.Perform("menu File > Default Settings > Templates");

            Assert.Equal(ConnectionDisplayMode.Tab, TemplateService.Templates.Single().DisplayMode);
        }

        [Fact]
        public void EmptyNamesAreRefused()
        {
            // Both editors refuse an empty name and return false, each with its own alert text,
            // and nothing is stored in either list.
            Assert.False(Edit(new Connection { ConnectionType = ConnectionType.Web }, "click OK\n"));
            Assert.False(Edit(new Connection { ConnectionType = ConnectionType.Web }, "click OK\n", template: true));

            Assert.Contains("ALERT: The session name is required.", output.ToString());
            Assert.Contains("ALERT: The template name is required.", output.ToString());
            Assert.Empty(ConnectionManager.Connections);
            Assert.Empty(TemplateService.Templates);
        }

        [Fact]
        public void ATemplateKeepsItsNameAsTemplateName()
        {
            // A template's typed name goes to TemplateName, and its Name stays empty.
            Assert.True(Edit(new Connection { ConnectionType = ConnectionType.Web }, "type txtName Intranet\nclick OK\n", template: true));

            Connection template = TemplateService.Templates.Single();
            Assert.Equal(("Intranet", ""), (template.TemplateName, template.Name));
        }

        [Fact]
        public void CredentialModeRules()
        {
            // Links to a credential session ID that does not exist. On OK the editor alerts and,
            // as asserted, saves with the RDM source and an empty credential ID.
            var missing = new Connection { Name = "A", ConnectionType = ConnectionType.SSHShell, CredentialSource = CredentialSourceMode.Session, CredentialConnectionID = Guid.NewGuid().ToString() };
            Assert.True(Edit(missing, "click OK\nclick OK\n"));
            Assert.Contains("ALERT: Unable to find the credentials session", output.ToString());
            Assert.Equal((CredentialSourceMode.RDM, ""), (Saved("A").CredentialSource, Saved("A").CredentialConnectionID));

            var credential = new Connection { Name = "Admin", ConnectionType = ConnectionType.Credential };
            ConnectionManager.SaveConnection(credential);
            // When linked to an existing credential session, the session's own user name, password
            // and domain are cleared on save, and only the link ID remains.
            var linked = new Connection { Name = "B", ConnectionType = ConnectionType.SSHShell, UserName = "bob", Password = "secret", Domain = "corp", CredentialSource = CredentialSourceMode.Session, CredentialConnectionID = credential.ID };
            Assert.True(Edit(linked, "click OK\n"));
            Assert.Equal((credential.ID, "", "", ""), (Saved("B").CredentialConnectionID, Saved("B").UserName, Saved("B").Password, Saved("B").Domain));
        }

        [Fact]
        public void TheFieldsReachTheSavedSessionAndAnAddOnKeepsThemInItsSettings()
        {
            // Each text field reaches its property; the typing macro lands in
            // Events.AfterConnectionTypingMacro.
            Assert.True(Edit(new Connection { ConnectionType = ConnectionType.SSHShell }, "type txtName A\ntype txtHost h\ntype txtUserName bob\ntype txtDomain corp\ntype txtPassword pw\ntype txtTypingMacro {ENTER}\nclick OK\n"));
            Connection ssh = Saved("A");
            Assert.Equal(("h", "bob", "corp", "pw", "{ENTER}"), (ssh.Host, ssh.UserName, ssh.Domain, ssh.Password, ssh.Events.AfterConnectionTypingMacro));

            var secureCrt = new Connection { ConnectionType = ConnectionType.AddOn, AddOnID = new Guid(SecureCRTAddOn.ADDON_ID) };
            // For the SecureCRT add-on, the same user name and password fields, along with the
            // add-on's own fields, are kept in the AddOnSettings XML read back below.
            Assert.True(Edit(secureCrt, "type txtName B\ntype txtSessionName prod\ntype txtSharedSessionsDirectory /s\nclick New tab\ntype txtOtherParameters /x\ntype txtUserName alice\ntype txtPassword pw\nclick OK\n"));
            SecureCRTConfiguration c = SecureCRTConfiguration.FromXml(Saved("B").AddOnSettings);
            Assert.Equal(("prod", "/s", true, "/x", "alice", "pw"), (c.SessionName, c.SharedSessionsDirectory, c.NewTab, c.OtherParameters, c.UserName, c.Password));
        }

        [Fact]
        public void SelectFromListTakesAPasswordManagerEntry()
        {
            string vault = Path.Combine(home.Path, "vault.json");
            // A vault file with two entries; "select 1" picks the second, so the session stores id
            // "2" and name "Mail".
            File.WriteAllText(vault, "[{\"id\": \"1\", \"name\": \"Router\"}, {\"id\": \"2\", \"name\": \"Mail\"}]");
            var lastPass = new Connection { Name = "LP", ConnectionType = ConnectionType.Credential, Credentials = { CredentialType = CredentialType.LastPass, VaultFile = vault } };
            ConnectionManager.SaveConnection(lastPass);
            var session = new Connection { Name = "A", ConnectionType = ConnectionType.SSHShell, CredentialSource = CredentialSourceMode.Session, CredentialConnectionID = lastPass.ID };
            Assert.True(Edit(session, "click Select From List\nselect 1\nclick OK\nclick OK\n"));
            Assert.Equal(("2", "Mail"), (Saved("A").CredentialDynamicValue, Saved("A").CredentialDynamicDescription));
        }

        [Fact]
        public void ChangingTheSubTypeWorksOutTheDisplayModesAgain()
        {
            var azure = new Connection { Name = "A", ConnectionType = ConnectionType.AddOn, AddOnID = new AzureStorageExplorerAddOn().AddOnID };
            // "set" changes the subtype by key path while the editor is open, and each "screen"
            // prints the display mode list. Cancel makes Edit return false.
            Assert.False(Edit(azure, "screen\nset ConnectionModel.ConnectionSubType " + SecureCRTAddOn.ADDON_ID + "\nscreen\nclick Cancel\n"));
            // Line endings are normalized so the check can require that the first list ends the
            // line. The Azure list has only the two embedded modes, and after switching to
            // SecureCRT, External is added.
            Assert.Contains("[Embedded|Embedded (tabbed)]\n", output.ToString().Replace("\r", ""));
            Assert.Contains("[Embedded|Embedded (tabbed)|External]", output.ToString());
        }
    }
}
