namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// What a data source allows its users, kept with its settings.
	/// </summary>
	public class DataSourceSettings
	{
		public bool AllowLocalSpecificSettings { get; set; } = true;

		public bool AllowUserSpecificSettings { get; set; } = true;

		public bool DisableLocalFavorites { get; set; }

		/// <summary>
		/// How many former passwords an entry keeps; none hides the password history.
		/// </summary>
		public int PasswordHistory { get; set; }
	}
}
