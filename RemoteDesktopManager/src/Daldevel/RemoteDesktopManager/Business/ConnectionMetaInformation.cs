namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What is known of the session's host.
	/// </summary>
	public class ConnectionMetaInformation
	{
		public bool IsHyperVServer { get; set; }

		public bool IsVMwareServer { get; set; }

		public bool IsXenServer { get; set; }
	}
}
