using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Client
{
	public static class DialogHelper
	{
		const int ButtonWidth = 90;

		/// <summary>
		/// Runs the controller's view modally in its own window, with OK and Cancel under it.
		/// </summary>
		public static DialogResult RunSheetForController(NSViewController controller)
		{
			return RunSheetForController(controller, null);
		}

		/// <summary>
		/// Runs the controller's view as a sheet on the window (modally when it is null). OK asks
		/// OnBeforeOKClick of a BaseViewController first and the sheet stays open when it says no.
		/// </summary>
		public static DialogResult RunSheetForController(NSViewController controller, NSWindow window)
		{
			var app = NSApplication.SharedApplication;
			var view = controller.View;
			var size = view.Frame.Size;
			var panel = new NSPanel(new CGRect(0, 0, size.Width, size.Height + 40), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
			panel.Title = controller.Title ?? string.Empty;
			panel.ContentViewController = controller;

			var cancel = new NSButton(new CGRect(size.Width - 2 * ButtonWidth - 20, 0, ButtonWidth, 32)) { Title = "Cancel" };
			cancel.Activated += (sender, e) => app.StopModalWithCode((int)NSModalResponse.Cancel);
			var ok = new NSButton(new CGRect(size.Width - ButtonWidth - 10, 0, ButtonWidth, 32)) { Title = "OK" };
			ok.Activated += (sender, e) =>
			{
				if (!(controller is BaseViewController baseController) || baseController.OnBeforeOKClick())
					app.StopModalWithCode((int)NSModalResponse.OK);
			};
			view.AddSubview(cancel);
			view.AddSubview(ok);

			if (window != null)
				app.BeginSheet(panel, window);
			var result = app.RunModalForWindow(panel);
			if (window != null)
				app.EndSheet(panel);
			panel.OrderOut(null);
			cancel.RemoveFromSuperview();
			ok.RemoveFromSuperview();
			return result == (int)NSModalResponse.OK ? DialogResult.OK : DialogResult.Cancel;
		}

		public static void ShowValidationMessage(NSWindow window, string message)
		{
			ShowValidationMessage(message, null, window);
		}

		public static void ShowValidationMessage(string message, string informativeText, NSWindow window)
		{
			var alert = new NSAlert { MessageText = message ?? string.Empty, InformativeText = informativeText ?? string.Empty };
			alert.AddButton("OK");
			alert.RunModal();
		}
	}

	public static class Globals
	{
		public static void ShowMessageBoxInformation(string message)
		{
			UIService.ShowMessage(message);
		}
	}
}
