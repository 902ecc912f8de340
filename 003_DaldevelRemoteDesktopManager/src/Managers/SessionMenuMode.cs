namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum SessionMenuMode
	{
		Edit,
		ImportExport
	}
}
