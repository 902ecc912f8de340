using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The user's options, saved as XML by OptionManager.
	/// </summary>
	public class ApplicationOptions
	{
		public CredentialCopyOptionMode CredentialCopyOption { get; set; }

		/// <summary>
		/// The data source to open, with its settings; none means the local SQLite data source.
		/// </summary>
		public ConnectionDataSource DataSource { get; set; }

		public bool HideDetailsPanel { get; set; }

		public bool HideNavigationPanel { get; set; }

		public bool RDPLogOffDisableOnMultipleSelection { get; set; }

		public bool ShowDashboardSectionPane { get; set; }
	}
}
