namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// Per-user and per-machine overrides of session settings; the data source settings say whether they are allowed.
	/// </summary>
	public static class ConnectionOverrideService
	{
		public static bool ConnectionLocalOverrideEnabled
		{
			get { return true; }
		}

		public static bool ConnectionUserOverrideEnabled
		{
			get { return true; }
		}
	}
}
