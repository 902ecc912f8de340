namespace Daldevel.RemoteDesktopManager.Services
{
	/// <summary>
	/// The kernel services for code whose namespace cannot reach Daldevel.RemoteDesktopManager.Kernel.
	/// </summary>
	public static class Kernel
	{
		public static Log LogService { get; } = new Log();

		public class Log
		{
			public void LogDebug(string message, DebugLevel level)
			{
				global::Daldevel.RemoteDesktopManager.Kernel.LogService.LogDebug(message, level);
			}
		}
	}
}
