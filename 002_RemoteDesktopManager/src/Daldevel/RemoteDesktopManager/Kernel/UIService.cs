using AppKit;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class UIService
	{
		/// <summary>
		/// Logs the error and, unless logOnly, shows it in an alert; true when it was shown.
		/// </summary>
		public static bool ShowErrorMessage(string message, bool logOnly = false)
		{
			LogService.LogError(message);
			return !logOnly && ShowAlert(message, NSAlertStyle.Critical);
		}

		public static void ShowWarningMessage(string message, bool logOnly = false)
		{
			LogService.LogDebug(message, DebugLevel.Warning);
			if (!logOnly)
			{
				ShowAlert(message, NSAlertStyle.Warning);
			}
		}

		static bool ShowAlert(string message, NSAlertStyle style)
		{
			using (var alert = new NSAlert { MessageText = message, AlertStyle = style })
			{
				alert.RunModal();
			}

			return true;
		}
	}
}
