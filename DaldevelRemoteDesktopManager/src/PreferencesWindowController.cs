/*
 * Shows the preferences window, keeping one instance in a static field and building a new one only
 * when the old window has been closed. Each page becomes one tab, and selecting a tab calls that
 * page's WillAppear.
 */
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// File > Preferences: one tab a page, each page applying and reverting its own changes.
	/// </summary>
	public class PreferencesWindowController : NSWindowController
	{
		/// <summary>
		/// Reused by Show for as long as its window is still listed among the application's
		/// windows.
		/// </summary>
		static PreferencesWindowController current;

		public PreferencesWindowController(params BasePreferencesViewController[] pages)
			: base(new NSWindow(new CGRect(0, 0, 500, 600), NSWindowStyle.Titled | NSWindowStyle.Closable, NSBackingStore.Buffered, false))
		{
			this.Window.Title = UIResources.mnuPreferences;
			var tabs = new NSTabView(new CGRect(0, 0, 500, 600));
			// The cast holds because the constructor adds only BasePreferencesViewController pages
			// as tabs.
			tabs.DidSelect += (sender, e) => ((BasePreferencesViewController)e.Item.ViewController).WillAppear();
			foreach (var page in pages)
				tabs.Add(new NSTabViewItem { Label = page.Title, ViewController = page });
			this.Window.ContentView = tabs;
		}

		public static void Show()
		{
			// A closed window leaves the application's window list, and that is the signal to
			// build a new controller.
			if (current == null || !NSApplication.SharedApplication.Windows.Contains(current.Window))
				current = new PreferencesWindowController(new SecurityPreferencesViewController());
			current.ShowWindow(null);
		}
	}
}
