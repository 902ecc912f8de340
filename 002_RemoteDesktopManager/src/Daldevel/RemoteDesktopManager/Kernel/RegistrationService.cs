using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class RegistrationService
	{
		/// <summary>
		/// True once the registration state has been loaded from the options.
		/// </summary>
		public static bool IsReady { get; private set; }

		/// <summary>
		/// Without a licence that passed validation the application runs as the free edition.
		/// </summary>
		public static bool IsFreeEdition
		{
			get { return !IsLicensed; }
		}

		/// <summary>
		/// Set only by a licence check that passes; none is made here.
		/// </summary>
		public static bool IsLicensed { get; private set; }

		/// <summary>
		/// Enterprise features need an enterprise licence: says why and refuses otherwise.
		/// </summary>
		public static bool ValidateEnterprise()
		{
			if (!IsFreeEdition)
				return true;

			var alert = new AppKit.NSAlert { MessageText = Properties.MsgResources.ThisFeatureRequiresAnEnterpriseLicense, InformativeText = Properties.MsgResources.RegisterAnEnterpriseLicenseToUseIt };
			alert.AddButton("OK");
			alert.RunModal();
			return false;
		}

		public static void Load()
		{
			IsReady = OptionManager.Options != null;
		}
	}
}
