namespace Daldevel.RemoteDesktopManager.Business
{
	public class ConnectionGroupDetails
	{
		/// <summary>
		/// A virtual group only gathers entries: it has no history of its own.
		/// </summary>
		public bool IsVirtual { get; set; }
	}
}
