namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// A data source's to-do items on entries; the data sources here keep none.
	/// </summary>
	public class TodoSubDataSource
	{
		public virtual bool IsSupported { get { return false; } }
	}
}
