namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The user's options, saved as XML by OptionManager.
	/// </summary>
	public class ApplicationOptions
	{
		public bool HideDetailsPanel { get; set; }

		public bool HideNavigationPanel { get; set; }

		public bool ShowDashboardSectionPane { get; set; }
	}
}
