namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The VPN opened with the session.
	/// </summary>
	public class ConnectionVPN
	{
		public VPNMode Mode { get; set; }

		public VPNApplication Application { get; set; }

		public string ApplicationSubType { get; set; }

		/// <summary>
		/// The VPN entry the session goes through.
		/// </summary>
		public string ConnectionID { get; set; }
	}
}
