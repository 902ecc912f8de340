// Stand-in for the update server: asked with the running version, it answers that this version is the newest.
namespace Servers
{
	public static class UpdateServer
	{
		public static string GetLatestVersion(string product, string runningVersion)
		{
			return runningVersion;
		}
	}
}
