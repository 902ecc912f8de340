namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The data source's own security settings beyond the user's rights.
	/// </summary>
	public class CustomSecurity
	{
	}
}
