/*
 * Three VPN modes: none, no VPN, and always.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum VPNMode
	{
		None,
		NoVPN,
		Always
	}
}
