using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// The application log: one line an entry in Application.log in the application-data folder.
	/// </summary>
	public static class LogService
	{
		public static string LogFile
		{
			get { return Path.Combine(ApplicationManager.ApplicationDataFolder, "Application.log"); }
		}

		public static void LogDebug(string message, DebugLevel level)
		{
			File.AppendAllText(LogFile, string.Format("{0:u} {1}: {2}{3}", DateTime.Now, level, message, Environment.NewLine));
		}

		public static void LogError(string message)
		{
			LogDebug(message, DebugLevel.Error);
		}
	}
}
