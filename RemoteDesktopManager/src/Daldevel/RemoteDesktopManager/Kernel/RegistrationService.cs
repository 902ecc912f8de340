using System;
using Servers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class RegistrationService
	{
		/// <summary>
		/// True once the registration state has been loaded from the options.
		/// </summary>
		public static bool IsReady { get; private set; }

		public static bool IsTrial
		{
			get { return RegistrationManager.IsTrialLicense(OptionManager.Options.RegistrationSerial); }
		}

		public static DateTime? UpgradeExpiration
		{
			get { return RegistrationManager.GetProductLicense(OptionManager.Options.RegistrationSerial)?.UpgradeExpiration; }
		}

		/// <summary>
		/// A trial licence would tell its end; none decodes here, so there are no days to show.
		/// </summary>
		public static string GetTrialRemainingDaysLabel()
		{
			return string.Empty;
		}

		/// <summary>
		/// Asks the licence server to send a trial key to the registered e-mail.
		/// </summary>
		public static void RequestTrial()
		{
			if (!LicenseServer.RequestTrial(OptionManager.Options.RegistrationEmail))
				UIService.ShowErrorMessage(MsgResources.TheTrialRequestWasRefused);
		}

		/// <summary>
		/// Without a licence that passed validation the application runs as the free edition.
		/// </summary>
		public static bool IsFreeEdition
		{
			get { return !IsLicensed; }
		}

		/// <summary>
		/// Set by Load only when the stored serial passes the licence check.
		/// </summary>
		public static bool IsLicensed { get; private set; }

		/// <summary>
		/// Enterprise features need an enterprise licence: says why and refuses otherwise.
		/// </summary>
		public static bool ValidateEnterprise()
		{
			if (!IsFreeEdition)
				return true;

			UIService.ShowAlert(MsgResources.ThisFeatureRequiresAnEnterpriseLicense, MsgResources.RegisterAnEnterpriseLicenseToUseIt);
			return false;
		}

		public static void Load()
		{
			IsReady = OptionManager.Options != null;
			IsLicensed = IsReady && RegistrationManager.IsValidLicense(OptionManager.Options.RegistrationSerial);
		}
	}
}
