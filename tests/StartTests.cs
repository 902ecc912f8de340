/*
 * Starts the application with a test-only menu manager and checks the main window's listing, view
 * modes and filter, plus the menu bar built from that manager. Perform swaps NSApplication.Output
 * for a fresh writer, runs each command and returns only what those commands printed, so each
 * call's text can be checked on its own. The store is opened and an entry saved before Init and
 * launch, so the first screen already lists it.
 */
using System.IO;
using AppKit;
using Client;
using Client.Mac.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		/// <summary>
		/// A single File menu holds Open, a separator and an item whose ShouldEnable always returns
		/// false. It counts clicks on Open and the update events sent by an NSMenu.
		/// </summary>
		class FileMenuManager : BaseMenuManager
		{
			public readonly ToolStripMenuItem File = new ToolStripMenuItem { Text = "File" };
			public readonly ToolStripMenuItem Open = new ToolStripMenuItem { Text = "Open" };
			public readonly ToolStripMenuItem Locked = new ToolStripMenuItem { Text = "Locked", ShouldEnable = () => false };
			public readonly ToolStripSeparator Separator = new ToolStripSeparator();
			public int Clicks, Updates;

			public FileMenuManager()
			{
				File.DropDownItems.AddRange(new IToolStripMenuItem[] { Open, Separator, Locked });
				File.SubMenuWillNeedsUpdate += (sender, e) => Updates += sender is NSMenu ? 1 : 0;
				Open.Command = new Command { Target = this, Handler = (sender, e) => Clicks += sender == Open ? 1 : 0 };
			}

			public override IToolStripMenuItem[] Menus
			{
				get { return new IToolStripMenuItem[] { File }; }
			}

			protected override void InternalSetControlStates()
			{
				// Open is checked once MainForm is set, and the separator shows only while the
				// store holds an entry. The rendered "[x] Open" and "-" confirm both after launch.
				Open.Checked = MainForm != null;
				Separator.Visible = ConnectionManager.Connections.Length > 0;
			}
		}

		internal static string Perform(params string[] lines)
		{
			var output = new StringWriter();
			NSApplication.Output = output;
			foreach (var line in lines)
				NSApplication.SharedApplication.Perform(line);
			return output.ToString();
		}

		[Fact]
		public void StartShowsSessionsAndBuildsMenuBar()
		{
			using (new TempHome())
			{
				ConnectionManager.Open();
				ConnectionManager.SaveConnection(new Connection { Name = "Web 1", Group = "Servers" });
				NSApplication.Init();
				var menus = new FileMenuManager();
				var app = new AppDelegate(() => new BaseMenuManager[] { menus });
				NSApplication.SharedApplication.Delegate = app;
				app.DidFinishLaunching(null);

				var screen = Perform("screen");
				Assert.Contains("Remote Desktop Manager - SQLite", screen);
				Assert.Contains("Web 1", screen);
				UIService.ViewMode = ViewMode.MostRecent;
				Assert.DoesNotContain("Web 1", Perform("screen"));
				UIService.ViewMode = ViewMode.Full;
				Assert.Contains("Servers", Perform("select 0", "screen"));
				Assert.Equal("Web 1", app.MainWindowController.SelectedConnections[0].Name);
				Assert.DoesNotContain("Web 1", Perform("type txtFilter zzz", "screen"));
				// The filter zzz hides Web 1. The menu dump shows Locked as disabled, and
				// rendering it raises exactly one update event.
				Assert.Equal("File\n  [x] Open\n  -\n  Locked (disabled)\n", Perform("menu").Replace("\r", ""));
				Assert.Equal(1, menus.Updates);
				// Locked is disabled, so clicking it adds nothing and Clicks stays at 1.
				Perform("menu File > Open", "menu File > Locked");
				Assert.Equal(1, menus.Clicks);
			}
		}
	}
}
