namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// A data source's log of opened sessions and of entry versions; the data sources here keep none.
	/// </summary>
	public class LogSubDataSource
	{
		public virtual bool IsSupported { get { return false; } }

		public virtual bool IsVersionHistorySupported { get { return false; } }
	}
}
