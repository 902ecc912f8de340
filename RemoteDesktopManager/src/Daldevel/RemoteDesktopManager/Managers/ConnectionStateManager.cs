namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ConnectionStateManager
	{
		/// <summary>
		/// Check-in and check-out need a data source that keeps who holds an entry; none here does.
		/// </summary>
		public static bool IsSupported
		{
			get { return false; }
		}
	}
}
