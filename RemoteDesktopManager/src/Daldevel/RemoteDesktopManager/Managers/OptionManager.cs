using System;
using System.IO;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class OptionManager
	{
		static ApplicationOptions options;

		/// <summary>
		/// Raised by SaveOptions(true) so that the program refreshes what depends on the options.
		/// </summary>
		public static event EventHandler OptionsChanged;

		public static string FileName
		{
			get { return Path.Combine(ApplicationManager.ApplicationDataFolder, "Options.xml"); }
		}

		public static ApplicationOptions Options
		{
			get
			{
				if (options == null)
					LoadOptions();
				return options;
			}
		}

		/// <summary>
		/// Reads the options file; a missing or unreadable file gives the defaults.
		/// </summary>
		public static void LoadOptions()
		{
			options = null;
			if (File.Exists(FileName))
			{
				try
				{
					using (var stream = File.OpenRead(FileName))
						options = (ApplicationOptions)new XmlSerializer(typeof(ApplicationOptions)).Deserialize(stream);
				}
				catch (InvalidOperationException)
				{
				}
			}

			options = options ?? new ApplicationOptions();
		}

		public static void SaveOptions(bool notify)
		{
			using (var stream = File.Create(FileName))
				new XmlSerializer(typeof(ApplicationOptions)).Serialize(stream, Options);

			if (notify)
				OptionsChanged?.Invoke(null, EventArgs.Empty);
		}
	}
}
