using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ApplicationManager
	{
		public static string ApplicationName
		{
			get { return "Remote Desktop Manager"; }
		}

		public static ApplicationDescriptor Descriptor { get; } = new ApplicationDescriptor();

		public static bool IsRemoteDesktopManager
		{
			get { return true; }
		}

		// The user's application-data folder; it follows HOME so that a run or a test can use its own.
		public static string ApplicationDataFolder
		{
			get
			{
				var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Application Support", ApplicationName);
				Directory.CreateDirectory(folder);
				return folder;
			}
		}
	}
}
