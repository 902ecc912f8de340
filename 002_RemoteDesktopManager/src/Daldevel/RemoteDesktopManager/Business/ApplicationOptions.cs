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

		/// <summary>
		/// Hash of the application password that unlocks a locked application; none means it cannot be locked.
		/// </summary>
		public string ApplicationLogon { get; set; }

		public bool HideDetailsPanel { get; set; }

		public bool HideNavigationPanel { get; set; }

		public bool RDPLogOffDisableOnMultipleSelection { get; set; }

		public bool ShowDashboardSectionPane { get; set; }

		public bool RDMOAutomaticSignIn { get; set; }

		/// <summary>
		/// IDs of the sessions marked favorite on this computer.
		/// </summary>
		public System.Collections.Generic.List<string> LocalFavorites { get; set; } = new System.Collections.Generic.List<string>();

		/// <summary>
		/// IDs of the sessions opened last, the most recent first.
		/// </summary>
		public System.Collections.Generic.List<string> MostRecentlyUsed { get; set; } = new System.Collections.Generic.List<string>();
	}
}
