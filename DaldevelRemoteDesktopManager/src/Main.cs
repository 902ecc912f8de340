/*
 * Starts the application: AppKit is initialised first, then the delegate is given a factory that
 * builds the menu-bar managers, then the event loop runs.
 */
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.SharedApplication.Delegate = new AppDelegate(() => new BaseMenuManager[] { new MenuBarManager(new MainMenuManager()) });
			NSApplication.Main(args);
		}
	}
}
