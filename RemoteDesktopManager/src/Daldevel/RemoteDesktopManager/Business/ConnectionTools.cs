namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The management tools the session's host offers.
	/// </summary>
	public class ConnectionTools
	{
		public bool IntelAMTIsSupported { get; set; }
	}
}
