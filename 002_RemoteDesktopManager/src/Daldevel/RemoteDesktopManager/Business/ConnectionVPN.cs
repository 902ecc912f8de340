namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The VPN opened with the session.
	/// </summary>
	public class ConnectionVPN
	{
		public VPNMode Mode { get; set; }
	}
}
