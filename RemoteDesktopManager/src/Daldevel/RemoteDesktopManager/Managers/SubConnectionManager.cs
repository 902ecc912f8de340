namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SubConnectionManager
	{
		/// <summary>
		/// Child sessions are kept inside their parent's own record, which every data source stores.
		/// </summary>
		public static bool IsSupported
		{
			get { return true; }
		}
	}
}
