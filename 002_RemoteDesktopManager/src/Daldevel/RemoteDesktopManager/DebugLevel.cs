namespace Daldevel.RemoteDesktopManager
{
	public enum DebugLevel
	{
		Debug,
		Info,
		Warning,
		Error
	}
}
