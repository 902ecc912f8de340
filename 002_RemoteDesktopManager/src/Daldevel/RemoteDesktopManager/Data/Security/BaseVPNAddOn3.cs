using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Data.Security
{
	/// <summary>
	/// An add-on that provides a VPN application for sessions.
	/// </summary>
	public abstract class BaseVPNAddOn3 : BaseAddOn
	{
		public override AddOnInfo.AddOnType AddOnType { get { return AddOnInfo.AddOnType.VpnAddOn; } }
	}
}
