/*
 * Provides one shared KeyboardSimulator, created when the class is first used.
 */
using Devices;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SendKeyManager
	{
		public static KeyboardSimulator KeyboardSimulator { get; } = new KeyboardSimulator();
	}
}
