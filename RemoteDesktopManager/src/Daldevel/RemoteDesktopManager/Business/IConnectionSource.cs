namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A list of sessions whose selection the session menu acts on.
	/// </summary>
	public interface IConnectionSource
	{
		/// <summary>
		/// The selected entries, or the entries of the selected group.
		/// </summary>
		Connection[] CurrentConnections { get; }

		/// <summary>
		/// The single selected entry or the selected group.
		/// </summary>
		Connection CurrentConnectionWithGroup { get; }

		Connection CurrentGroupConnection { get; }

		bool IsConnectionRootSelected { get; }
	}
}
