/*
 * Session add-on that starts an external terminal application and reads host names from its saved
 * sessions. Connection settings travel as an XML string that SecureCRTConfiguration.FromXml
 * parses. ConnectExternal turns that configuration into a command line. The user name and password
 * accessors return fields of it, and the setters write back new XML. GetHost looks up the
 * session's .ini file, either in a shared directory from the configuration or in the local folder
 * read from the plist.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Core.Graphics;
using SecureCRTConfiguration = Daldevel.RemoteDesktopManager.Security.AddOns.Mac.SecureCRT.SecureCRTConfiguration;
using Foundation;

namespace RemoteDesktopManager.AddOn
{
	public class SecureCRTAddOn : BaseSessionAddOn4
	{
		/// <summary>
		/// Public so other code can match this add-on by identifier; AddOnID parses this same
		/// string.
		/// </summary>
		public const string ADDON_ID = "{7B177B79-1C21-453c-A7B8-64C523C21CDE}";
		/// <summary>
		/// Relative to the bundle path found at run time and joined to it in ConnectExternal.
		/// </summary>
		const string APPLICATION_EXECUTABLE = "Contents/MacOS/SecureCRT";
		const string APPLICATION_NAME = @"SecureCRT";
		const string DEFAULT_PATH = @"SecureCRT.app";

		public SecureCRTAddOn()
		{
		}

		#region LocalSessionFolder

		/// <summary>
		/// Reads the "User Sessions" value from SecureCRT's VShell.plist for the current user.
		/// Empty when the file cannot be read or has no such key.
		/// </summary>
		public static string LocalSessionFolder
		{
			get
			{
				// The path is built from Environment.UserName under /Users; the null check covers
				// a file that is missing or cannot be read.
				NSDictionary dic = NSDictionary.FromFile("/Users/" + Environment.UserName + "/Library/Preferences/VanDyke/SecureCRT/Config/VShell.plist");
				if (dic != null)
				{
					// A missing key yields null, which the ?. and ?? operators turn into an empty
					// string.
					return dic.ValueForKey(new NSString("User Sessions"))?.ToString() ?? string.Empty;
				}
				return string.Empty;
			}
		}

		#endregion LocalSessionFolder

		public override string AddOnDescription { get { return "VanDyke SecureCRT"; } }

		public override Guid AddOnID { get { return new Guid(ADDON_ID); } }

		public override SessionAddOnConnectionCategory ConnectionCategory { get { return SessionAddOnConnectionCategory.SshTelnet; } }

		public override IImage LargeImage { get { return Resources.SecureCRTLarge; } }

		public override string Name { get { return "SecureCRT"; } }

		public override IImage SmallImage { get { return Resources.SecureCRTSmall; } }

		public override bool SupportEmbedded { get { return true; } }

		public override bool SupportPreConnect { get { return true; } }

		#region GetHost

		/// <summary>
		/// An empty shared directory falls back to LocalSessionFolder. A non-empty one is used
		/// exactly as given, without the variable expansion that the instance GetHost applies.
		/// </summary>
		public static string GetHost(string sharedSessionsDirectory, string sessionName)
		{
			if (string.IsNullOrEmpty(sharedSessionsDirectory))
			{
				return SecureCRTAddOn.GetHostName(LocalSessionFolder, sessionName);
			}

			return SecureCRTAddOn.GetHostName(sharedSessionsDirectory, sessionName);
		}

		#endregion GetHost

		public override Process ConnectExternal(String parameters)
		{
			String path = InstallationPathService.GetFullPathForApplication(APPLICATION_NAME);

			// An empty or blank install path shows an error and returns null, so no process is
			// started.
			if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains("Apple_Pay"))
			{
				UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, APPLICATION_NAME), false);
                return null;
			}

			SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            ProcessArgumentBuilder sb = new ProcessArgumentBuilder(string.Empty);

			// Switches are added in a fixed order: new tab, config path, session, login, password.
			// OtherParameters comes after them.
			if (configuration.NewTab)
			{
				sb.AddSwitch("t");
			}

			if (!string.IsNullOrEmpty(configuration.SharedSessionsDirectory))
			{
				// Only one trailing backslash is removed, for example "C:\Sessions\" becomes
				// "C:\Sessions", before variables are expanded and the value is quoted.
				if (configuration.SharedSessionsDirectory.EndsWith("\\"))
				{
					configuration.SharedSessionsDirectory = configuration.SharedSessionsDirectory.Remove(configuration.SharedSessionsDirectory.Length - 1);
				}

				sb.AddSwitchAndValue("cfgpath", ProcessArgumentBuilder.QuoteString(VariableService.ExpandVariables(configuration.SharedSessionsDirectory)));
			}

			// The session switch is always added, even when SessionName is empty.
			sb.AddSwitchAndValue("s", ProcessArgumentBuilder.QuoteString(configuration.SessionName));

			if (!string.IsNullOrEmpty(configuration.UserName))
			{
				sb.AddSwitchAndValue("l", ProcessArgumentBuilder.QuoteString(configuration.UserName));
			}

			if (!string.IsNullOrEmpty(configuration.Password))
			{
				sb.AddSwitchAndValue("p", ProcessArgumentBuilder.QuoteString(configuration.Password));
			}

			string exePath = Path.Combine(path, APPLICATION_EXECUTABLE);

			// The executable is checked only after the arguments are built; when it is missing, a
			// warning is shown and null is returned.
			if (!File.Exists(exePath))
			{
				UIService.ShowWarningMessage(MsgResources.UnableToFindTheExecutable, false);
                return null;
			}
			
			// OtherParameters is appended unquoted after a single space, so an empty value leaves
			// a trailing space.
			return Process.Start(exePath, sb.ToString() + " " + configuration.OtherParameters);
		}

		public override ISessionEditorUserControl CreateEditor()
		{
			throw new PlatformNotSupportedException();
		}

		/// <summary>
		/// Unlike the static overload, this one expands variables in the shared directory before
		/// looking up the host.
		/// </summary>
		public override String GetHost(string parameters)
		{
			SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);

			if (string.IsNullOrEmpty(configuration.SharedSessionsDirectory))
			{
				return SecureCRTAddOn.GetHostName(LocalSessionFolder, configuration.SessionName);
			}

			return SecureCRTAddOn.GetHostName(VariableService.ExpandVariables(configuration.SharedSessionsDirectory), configuration.SessionName);
		}

		/// <summary>
		/// Returns every process with the application's name, whichever connection started it; the
		/// result is empty when none are running.
		/// </summary>
		public override Process[] GetOpenedConnections()
		{
			List<Process> processes = new List<Process>();

			// The running program's process is named after the application.
			Process[] exes = Process.GetProcessesByName(APPLICATION_NAME);
			if (exes.Length > 0)
			{
				processes.AddRange(exes);
			}

			return processes.ToArray();
		}

		public override string GetPassword(string parameters)
		{
			SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);

			if (configuration != null)
			{
				return configuration.Password;
			}

			return string.Empty;
		}

		public override string GetUserName(string parameters)
		{
			SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);

			if (configuration != null)
			{
				return configuration.UserName;
			}

			return string.Empty;
		}

		/// <summary>
		/// Parses, replaces the password and re-serializes; the caller must store the returned XML
		/// for the change to take effect.
		/// </summary>
		public override string SetPassword(string parameters, string password)
		{
			SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
			configuration.Password = password;
			return configuration.ToXml();
		}

		/// <summary>
		/// Same round trip as SetPassword, for the user name.
		/// </summary>
		public override string SetUserName(string parameters, string userName)
		{
			SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
			configuration.UserName = userName;
			return configuration.ToXml();
		}

		#region Static

		/// <summary>
		/// Gets the host name of a session from its profile file.
		/// </summary>
		/// <param name="profilePath">The profile path folder (\Data\Sessions).</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <returns>Hostname or null.</returns>
		static string GetHostName(string profilePath, string profileName)
		{
			// Any exception from path or file access is swallowed and returned as null, the same
			// as every not-found case.
			try
			{
				if (string.IsNullOrEmpty(profilePath))
				{
                    return null;
				}
				else if (string.IsNullOrEmpty(profileName))
				{
					return null;
				}

				// The file looked for is <profilePath>/Data/<profileName>.ini; for example
				// "/shared" and "Lab" give "/shared/Data/Lab.ini".
				profilePath = Path.Combine(profilePath, @"Data");
				if (!Directory.Exists(profilePath))
				{
					return null;
				}

				profilePath = Path.Combine(profilePath, profileName + ".ini");

				if (!File.Exists(profilePath))
				{
					return null;
				}

				string[] lines = File.ReadAllLines(profilePath);
				foreach (string line in lines)
				{
					// The match ignores case because the line is upper-cased, and the first
					// matching line wins. From S:"Hostname"=server01, the text after the first '='
					// is trimmed to "server01".
					if (line.ToUpper().Contains("S:\"HOSTNAME\"="))
					{
						string hostname = line.Substring(line.IndexOf("=") + 1).Trim();

						// A key present with a blank value is treated the same as a missing key.
						if (string.IsNullOrEmpty(hostname))
						{
							return null;
						}

						return hostname;
					}
				}

				return null;
			}
			catch
			{
				return null;
			}
		}

		#endregion Static
	}
}
