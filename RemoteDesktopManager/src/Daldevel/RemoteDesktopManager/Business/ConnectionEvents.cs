namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What happens around opening a session.
	/// </summary>
	public class ConnectionEvents
	{
		/// <summary>
		/// Keys typed once the session is open, as SendKeys names them ("{TAB}", "a").
		/// </summary>
		public string AfterConnectionTypingMacro { get; set; }
	}
}
