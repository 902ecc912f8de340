using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.Main(args);
		}
	}
}
