using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.SharedApplication.Delegate = new AppDelegate(() => new Managers.BaseMenuManager[] { new Managers.SessionMenuManager(Business.SessionMenuMode.Edit) });
			NSApplication.Main(args);
		}
	}
}
