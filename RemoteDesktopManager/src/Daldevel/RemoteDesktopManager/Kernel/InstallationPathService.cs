using System;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class InstallationPathService
	{
		/// <summary>
		/// Where applications are looked for: /Applications, ~/Applications and the folders listed
		/// in the RDM_APPLICATIONS_PATH environment setting.
		/// </summary>
		public static string[] ApplicationFolders
		{
			get
			{
				string extra = Environment.GetEnvironmentVariable("RDM_APPLICATIONS_PATH") ?? string.Empty;
				return new[] { "/Applications", VariableService.ExpandVariables("~/Applications") }
					.Concat(extra.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)).ToArray();
			}
		}

		/// <summary>
		/// The path of the application bundle "name.app", or empty when none is installed.
		/// </summary>
		public static string GetFullPathForApplication(string name)
		{
			return ApplicationFolders.Select(folder => Path.Combine(folder, name + ".app")).FirstOrDefault(Directory.Exists) ?? string.Empty;
		}
	}
}
