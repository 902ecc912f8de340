/*
 * Gives the running OS version and the Sierra version, 10.12, to compare it against.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Helpers
{
	public static class SystemHelper
	{
		public static Version OSXSierra { get; } = new Version(10, 12);

		public static Version GetOSXVersion()
		{
			return Environment.OSVersion.Version;
		}
	}
}
