namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A data entry's own fields.
	/// </summary>
	public class ConnectionDataEntry
	{
		public DataEntryConnectionType ConnectionType { get; set; }

		public string Url { get; set; }

		public DataEntryConnectionType CommonConnectionType()
		{
			return ConnectionType;
		}
	}
}
