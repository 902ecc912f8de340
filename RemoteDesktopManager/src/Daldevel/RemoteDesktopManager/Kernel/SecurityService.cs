using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// The signed-in user's rights on the current data source.
	/// </summary>
	public static class SecurityService
	{
		public static bool IsAdministrator
		{
			get { return ConnectionManager.DataSource != null && ConnectionManager.DataSource.Security.IsSystemAdministrator; }
		}

		/// <summary>
		/// The data source has a security layer (users, groups, roles); the menu items ask for the rights each needs.
		/// </summary>
		public static bool HasSecurityManagement()
		{
			return ConnectionManager.DataSource != null && ConnectionManager.DataSource.Security.IsSupported;
		}
	}

	public static class RootConnectionService
	{
		public static bool CanEditRoot
		{
			get { return ConnectionManager.IsReady && !OfflineService.IsOffline && SecurityService.IsAdministrator; }
		}
	}

	public static class PrivateConnectionService
	{
		/// <summary>
		/// A private vault needs a data source that keeps sessions per user; none here does.
		/// </summary>
		public static bool IsSupported
		{
			get { return false; }
		}

		public static bool IsCurrent
		{
			get { return UIService.ViewMode == Business.ViewMode.Private; }
		}

		public static Business.Connection[] Connections
		{
			get { return new Business.Connection[0]; }
		}

		public static Business.Connection[] CredentialsAndCredentialDataEntries
		{
			get { return Connections; }
		}
	}

	public static class SystemService
	{
		public static bool IsDevelopmentComputer
		{
			get { return System.Diagnostics.Debugger.IsAttached; }
		}
	}
}
