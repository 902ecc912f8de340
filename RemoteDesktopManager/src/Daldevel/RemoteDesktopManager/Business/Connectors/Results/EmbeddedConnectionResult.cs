namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
	/// <summary>
	/// What opening a session embedded gives its view: the session.
	/// </summary>
	public class EmbeddedConnectionResult
	{
		public EmbeddedConnectionResult(Connection connection)
		{
			this.Connection = connection;
		}

		public Connection Connection { get; private set; }
	}
}
