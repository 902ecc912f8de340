using System;
using System.Linq;
using AppKit;
using Client.Mac.Controls;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Starts the application: options, registration state and data source, then the main window
	/// and the menu bar built from the menu managers.
	/// </summary>
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		readonly Func<BaseMenuManager[]> createMenuManagers;

		public AppDelegate(Func<BaseMenuManager[]> createMenuManagers)
		{
			this.createMenuManagers = createMenuManagers;
		}

		public MainWindowController MainWindowController { get; private set; }

		public BaseMenuManager[] MenuManagers { get; private set; }

		public override void DidFinishLaunching(NSNotification notification)
		{
			Amazon.AWSConfigs.InitializeCollections = true;
			OptionManager.LoadOptions();
			RegistrationService.Load();
			ConnectionManager.Open();

			MainWindowController = new MainWindowController();
			BaseMenuManager.MainForm = MainWindowController;
			MainWindowController.SelectionChanged += (sender, e) => RefreshStates();
			OptionManager.OptionsChanged += Refresh;
			UIService.ViewModeChanged += Refresh;
			ConnectionManager.DataSourceChanged += Refresh;
			ToolStripMenuItem.CommandExecuted += Refresh;
			MainWindowController.ShowWindow(this);

			MenuManagers = createMenuManagers();
			RefreshStates();
			LockService.Lock(true);
			RDMOManager.AutomaticSignIn();
		}

		/// <summary>
		/// Lists the sessions again and refreshes the menus.
		/// </summary>
		void Refresh(object sender, EventArgs e)
		{
			MainWindowController.RefreshView(true);
			RefreshStates();
		}

		/// <summary>
		/// Computes the states of every menu, then puts the visible menus into the menu bar.
		/// </summary>
		public void RefreshStates()
		{
			foreach (var manager in MenuManagers)
				manager.SetControlStates();

			var bar = new NSMenu();
			foreach (var menu in MenuManagers.SelectMany(manager => manager.Menus).OfType<ToolStripMenuItem>())
				bar.AddItem(menu.MenuItem);
			NSApplication.SharedApplication.MainMenu = bar;
		}
	}
}
