/*
 * Answers licence questions about a serial by decoding it into a licence, which currently yields
 * null for every serial, so no serial counts as valid or trial; the edition and product flags
 * forward to other services.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class RegistrationManager
	{
		/// <summary>
		/// No serial format is known here, so no serial decodes into a licence.
		/// </summary>
		public static ProductLicense GetProductLicense(string serial)
		{
			return null;
		}

		public static bool IsValidLicense(string serial)
		{
			return GetProductLicense(serial) != null;
		}

		public static bool IsTrialLicense(string serial)
		{
			// With no licence, the null-conditional gives null, which never equals Trial, so this
			// answers false rather than throwing.
			return GetProductLicense(serial)?.Type == ProductLicense.ProductTypes.Trial;
		}

		public static bool IsFreeEdition
		{
			get { return RegistrationService.IsFreeEdition; }
		}

		public static bool IsRemoteDesktopManager
		{
			get { return ApplicationManager.IsRemoteDesktopManager; }
		}
	}
}
