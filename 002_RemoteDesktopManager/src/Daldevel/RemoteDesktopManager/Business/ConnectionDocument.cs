namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A document entry's settings.
	/// </summary>
	public class ConnectionDocument
	{
		public bool AllowExport { get; set; } = true;

		public DocumentDataMode DocumentDataMode { get; set; }
	}
}
