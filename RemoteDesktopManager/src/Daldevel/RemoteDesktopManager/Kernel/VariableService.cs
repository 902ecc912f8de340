using System;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class VariableService
	{
		/// <summary>
		/// Expands %NAME% environment variables and a leading ~ (the home folder).
		/// </summary>
		public static string ExpandVariables(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			if (value == "~" || value.StartsWith("~/"))
			{
				value = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + value.Substring(1);
			}

			return Environment.ExpandEnvironmentVariables(value);
		}
	}
}
