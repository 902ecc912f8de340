/*
 * Checks that main menu items show, hide, disable and act according to the data source, the online
 * account, offline mode, the lock and the view state. Start builds a temporary home, resets
 * online, sign-in and view state, saves SSH sessions and launches the app with a full menu bar.
 * Tests then drive it with Perform, queue dialog answers with Modal and read single menu lines
 * with Menu. The MariaDB steps use a server described by RDM_TEST_MARIADB_* variables.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		static string Perform(params string[] lines) => StartTests.Perform(lines);

		static string Modal(string input, params string[] lines)
		{
			// "|" separates dialog answers, and the added newline ends the last one.
			NSApplication.Input = new StringReader(input.Replace("|", "\n") + "\n");
			return Perform(lines);
		}

		/// <summary>
		/// Returns the first menu-dump line whose trimmed text starts with path, so a prefix such
		/// as "ann@" or "[x]" picks the first match; First throws if nothing matches.
		/// </summary>
		static string Menu(string path) => Perform("menu").Replace("\r", "").Split('\n').First(line => line.Trim().StartsWith(path));

		internal static TempHome Start(params string[] sessions)
		{
			var home = new TempHome();
			// Online state, sign-in and view mode are reset so a test never starts offline or
			// signed in.
			OfflineService.GoOnline();
			Servers.OnlineAccountServer.SignOut();
			UIService.ViewMode = ViewMode.Full;
			ConnectionManager.Open();
			foreach (var name in sessions)
				ConnectionManager.SaveConnection(new Connection { Name = name, ConnectionType = ConnectionType.SSHShell });
			Launch();
			return home;
		}

		internal static void Launch()
		{
			NSApplication.Init();
			var app = new AppDelegate(() => new BaseMenuManager[] { new MenuBarManager(new MainMenuManager()) });
			NSApplication.SharedApplication.Delegate = app;
			app.DidFinishLaunching(null);
		}

		[Fact]
		public void StatesFollowDataSourceAndOfflineMode()
		{
			using var home = Start("Web 1");
			// On the local data source, Users is disabled and hidden, Manage Password shows and Go
			// Offline is hidden.
			Assert.EndsWith("Users (disabled) (hidden)", Menu("Users"));
			Assert.Equal("Manage Password", Menu("Manage Password").Trim());
			Assert.EndsWith("(hidden)", Menu("Go Offline"));
			Assert.EndsWith("Reports", Menu("Reports"));

			string Setting(string name) => Environment.GetEnvironmentVariable("RDM_TEST_MARIADB_" + name);
			// The Data Sources dialog reads these answers in order: pick MariaDB, fill host, port,
			// database, user and password, then OK.
			NSApplication.Input = new StringReader(string.Join("\n", "click MariaDB", "type host " + Setting("HOST"), "type port " + Setting("PORT"),
				"type database " + Setting("DATABASE"), "type user " + Setting("USER"), "type password " + Setting("PASSWORD"), "click OK"));
			Perform("menu File > Data Sources");
			Assert.IsType<MariaDBConnectionDataSource>(ConnectionManager.DataSource);
			Assert.Contains("Remote Desktop Manager - " + Setting("DATABASE"), Perform("screen"));
			Assert.Equal("Users (disabled)", Menu("Users").Trim());
			Assert.EndsWith("(hidden)", Menu("Manage Password"));
			Assert.Equal(("Go Offline", "Go Online (hidden)"), (Menu("Go Offline").Trim(), Menu("Go Online").Trim()));

			// The "screen" answer runs inside the modal dialog and shows it asks for a new
			// password.
			Assert.Contains("New password", Modal("screen", "menu Administration > Change Current Password"));
			// A second MariaDB source saves an entry the window has not loaded yet, so only the
			// alternate refresh can bring it in.
			var other = DataSourceTests.MariaDB();
			var shared = new Connection { Name = "Shared " + Guid.NewGuid() };
			other.Open();
			other.SaveConnection(shared);
			Assert.Contains(shared.Name, Perform("menu File > Refresh (alternate)", "screen"));
			var count = ConnectionManager.Connections.Length;
			// Going offline swaps Go Offline and Go Online, hides Users and keeps the same number
			// of entries.
			Perform("menu File > Go Offline");
			Assert.Equal(("Go Offline (hidden)", "Go Online"), (Menu("Go Offline").Trim(), Menu("Go Online").Trim()));
			Assert.EndsWith("(hidden)", Menu("Users"));
			Assert.Equal(count, ConnectionManager.Connections.Length);
			// "select 0" prints nothing, so the concatenation equals the menu line alone: deleting
			// is off while offline.
			Assert.Equal("Delete (disabled)", Perform("select 0") + Menu("Delete").Trim());
			Perform("menu File > Go Online");
			Assert.Equal("Go Offline", Menu("Go Offline").Trim());
			// The database keeps rows between runs, so the entries this test added are deleted.
			foreach (var connection in ConnectionManager.Connections.Where(c => c.Name.StartsWith("Shared ")))
				ConnectionManager.DeleteConnection(connection);
		}

		[Fact]
		public void AccountCommandsSignInAndSendTickets()
		{
			using var home = Start();
			Assert.EndsWith("(hidden)", Menu("Log Out"));
			NSApplication.Input = new StringReader("type email ann@example.com\ntype password x\nclick OK\n");
			Perform("menu File > Online Account > Log In");
			// Once signed in, Log In is disabled and hidden, Log Out shows, and the account's
			// e-mail is a disabled line.
			Assert.Equal(("Log In (disabled) (hidden)", "Log Out", "ann@example.com (disabled)"), (Menu("Log In").Trim(), Menu("Log Out").Trim(), Menu("ann@").Trim()));
			Perform("menu File > Online Account > Automatic Sign In");
			// Options are reloaded from disk, so the check sees the saved setting rather than only
			// memory.
			OptionManager.LoadOptions();
			Assert.True(OptionManager.Options.RDMOAutomaticSignIn);
			Assert.Contains("ALERT: Your account has no backup subscription.", Perform("menu File > Online Backup > View Subscription"));

			// The subject is typed and OK sends the ticket; the second OK answers the dialog that
			// follows.
			Assert.Contains("SUPPORT: Slow", Modal("type subject Slow|click OK|click OK", "menu Help > Support > Submit a Support Ticket"));
			Assert.Contains("SUPPORT ATTACHMENT: RemoteDesktopManager-DataSourceInformation.html", Modal("click OK", "menu File > My Data Source Information", "click Send by E-mail"));
			Perform("menu File > Online Account > Log Out");
			Assert.Equal("Log In", Menu("Log In").Trim());
		}

		[Fact]
		public void HelpToolsAndLockCommandsDoTheirWork()
		{
			using var home = Start("Web 1");
			Assert.Contains("OPEN: https://", Perform("menu Help > Help Online"));
			Assert.Contains("You have the latest version", Modal("click OK", "menu Help > Check for Updates"));
			// The pattern needs exactly 12 characters between the prefix and the line end,
			// matching the requested length.
			Assert.Matches("PASTEBOARD: .{12}\n", Modal("type length 12|click OK", "menu Tools > Password Generator").Replace("\r", ""));
			Assert.Contains("row 3: SecureCRT", Modal("screen|click OK", "menu Tools > Extensions Manager"));
			Assert.Contains("OPEN: " + Path.GetTempPath(), Perform("menu Tools > My Inventory"));
			NSApplication.Input = new StringReader("click OK\n");
			// "click OK" answers the dialog raised by the enterprise check, which then returns
			// false.
			Assert.False(RegistrationService.ValidateEnterprise());

			Assert.EndsWith("(hidden)", Menu("Lock Application"));
			LockService.SaveApplicationLogon("secret");
			Assert.Equal("Lock Application", Menu("Lock Application").Trim());
			NSApplication.Input = new StringReader("type password wrong\nclick Unlock\ntype password secret\nclick Unlock\n");
			// Split yields one more piece than there are matches, so Length - 1 counts the alert;
			// it appears twice across the wrong and the right password.
			Assert.Equal(2, Perform("menu File > Lock Application").Split("ALERT: The application is locked.").Length - 1);
			Assert.NotNull(NSApplication.SharedApplication.MainWindow);
		}

		[Fact]
		public void ViewModesAndWorkspacesReopenSessions()
		{
			using var home = Start("Web 1", "Web 2");
			// The second session is marked as a favorite, so the Favorites view leaves "Web 1"
			// out.
			OptionManager.Options.LocalFavorites.Add(ConnectionManager.Connections[1].ID);
			Assert.DoesNotContain("Web 1", Perform("menu View > Favorites", "screen"));
			Assert.Equal("[x] Favorites", Menu("[x]").Trim());
			Perform("menu View > All Sessions", "menu View > Hide Details");
			Assert.True(OptionManager.Options.HideDetailsPanel);
			Assert.Equal("Show Details", Menu("Show Details").Trim());
			Perform("menu View > Show Dashboard");
			Assert.Equal("Hide Dashboard", Menu("Hide Dashboard").Trim());

			// A workspace holding only the second session is added as a play list, and choosing
			// row 0 opens its tab.
			OptionManager.Options.PlayLists.Add(new Workspace(new WorkspaceSplitItem { ConnectionIDs = { ConnectionManager.Connections[1].ID } }));
			NSApplication.Input = new StringReader("select 0\nclick OK\n");
			Assert.Contains("tab \"Web 2\"", Perform("menu View > Play List", "screen"));
			NSApplication.Input = new StringReader("type name Daily\nclick OK\n");
			// Create Workspace saves the open tab as Daily before Close All empties the window.
			// Choosing Daily from the Workspaces menu then reopens it.
			Perform("menu Workspaces > Create Workspace", "menu Window > Close All");
			Assert.DoesNotContain("tab \"Web 2\"", Perform("screen"));
			Assert.Contains("  Daily", Perform("menu"));
			Assert.Contains("tab \"Web 2\"", Perform("menu Workspaces > Daily", "screen"));
			Assert.Equal(new[] { "Daily" }, WorkspaceManager.GetWorkspaceNames());
		}
	}
}
