namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// What tells this application apart: the files it imports, its trial name, its web pages.
	/// </summary>
	public class ApplicationDescriptor
	{
		public string[] ImportFilter
		{
			get { return new[] { "xml" }; }
		}

		public string TrialRegistrationName
		{
			get { return "TRIAL"; }
		}

		public string WebSiteFeatures
		{
			get { return "https://www.example.com/features"; }
		}
	}
}
