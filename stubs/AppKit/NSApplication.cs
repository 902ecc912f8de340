// Stand-in for AppKit's NSApplication and NSApplicationDelegate: no screen here, so the application is driven by
// commands read from Input (standard input), one a line, and prints what a screen would show to Output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSApplicationDelegate : NSObject
	{
		[Export("applicationDidFinishLaunching:")]
		public virtual void DidFinishLaunching(NSNotification notification) { }
	}

	public class NSApplication : NSResponder
	{
		class Run
		{
			public NSWindow Window;
			public bool Done;
			public nint Code = (nint)(long)NSModalResponse.Cancel;
		}

		readonly List<NSWindow> windows = new List<NSWindow>();
		readonly List<Run> runs = new List<Run>();
		bool terminated;

		public static TextReader Input { get; set; } = Console.In;
		public static TextWriter Output { get; set; } = Console.Out;
		/// <summary>
		/// AppKit creates its shared application once per process; here Init can replace it.
		/// </summary>
		public static NSApplication SharedApplication { get; private set; } = new NSApplication();

		// A fresh application: no windows, menu or delegate.
		public static void Init() => SharedApplication = new NSApplication();

		/// <summary>
		/// Unlike AppKit, nothing is loaded from a nib: the delegate hears of the launch, and then
		/// commands are read until quit or the end of input.
		/// </summary>
		public static void Main(string[] args) => SharedApplication.Start();

		public virtual NSObject WeakDelegate { get; set; }
		public virtual NSApplicationDelegate Delegate { get => WeakDelegate as NSApplicationDelegate; set => WeakDelegate = value; }
		public virtual NSMenu MainMenu { get; set; }
		public virtual NSWindow[] Windows => windows.ToArray();
		/// <summary>
		/// The key window here is simply the last one shown, whereas AppKit tracks keyboard focus
		/// separately.
		/// </summary>
		public virtual NSWindow KeyWindow => windows.LastOrDefault();
		public virtual NSWindow MainWindow => windows.LastOrDefault(w => !(w is NSPanel) && w.SheetParent == null && !runs.Any(r => r.Window == w));

		internal void Show(NSWindow w)
		{
			windows.Remove(w);
			windows.Add(w);
		}

		internal void Hide(NSWindow w) => windows.Remove(w);

		// The program sets its delegate before Main.
		void Start()
		{
			var n = new NSNotification(null);
			// AppKit's launch notification carries the application as its object; this one carries
			// null.
			Delegate?.DidFinishLaunching(n);
			Loop(null);
			terminated = true;
		}

		void Loop(Run run)
		{
			string line;
			while (!terminated && run?.Done != true && (line = Input.ReadLine()) != null)
			{
				try
				{
					Perform(line);
				}
				catch (Exception e)
				{
					e = e is TargetInvocationException t ? t.InnerException : e;
					Output.WriteLine("ERROR: " + e.GetType().Name + ": " + e.Message);
				}
			}
		}

		// Runs the command loop until StopModal; at the end of input the result is Cancel.
		public virtual nint RunModalForWindow(NSWindow theWindow)
		{
			var run = new Run { Window = theWindow };
			runs.Add(run);
			Show(theWindow);
			Loop(run);
			runs.Remove(run);
			return run.Code;
		}

		public virtual void StopModalWithCode(nint returnCode)
		{
			var run = runs.LastOrDefault(r => !r.Done);
			if (run != null)
			{
				run.Done = true;
				run.Code = returnCode;
			}
		}

		public virtual void BeginSheet(NSWindow sheet, NSWindow docWindow)
		{
			sheet.SheetParent = docWindow;
			Show(sheet);
		}

		public virtual void EndSheet(NSWindow sheet)
		{
			sheet.SheetParent = null;
			Hide(sheet);
		}

		/// <summary>
		/// AppKit asks the delegate and then exits the process. Here a flag only ends every running
		/// command loop, outer and modal, once the current command returns.
		/// </summary>
		public virtual void Terminate(NSObject sender)
		{
			terminated = true;
		}

		// Sends an action to its target, or along the responder chain: the sender's views and their controllers, the key and main windows and their controllers, the application's delegate.
		public virtual bool SendAction(Selector theAction, NSObject theTarget, NSObject sender) => Kvc.Perform(theTarget, theAction.Name, sender);

		// Runs one command line, after the calls handed to the main thread; false once the application has ended.
		public bool Perform(string line)
		{
			NSObject.RunMainThreadCalls();
			line = line.Trim();
			var sp = line.IndexOf(' ');
			var cmd = sp < 0 ? line : line.Substring(0, sp);
			var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var key = args.FirstOrDefault() ?? "";
			var text = rest.Length > key.Length ? rest.Substring(key.Length + 1) : "";
			switch (cmd)
			{
				case "":
					break;
				case "quit":
					Terminate(this);
					break;
				case "menu":
					if (rest == "")
						MainMenu?.Print(Output, "");
					else
						ClickMenu(rest);
					break;
				case "screen":
					if (KeyWindow == null)
						Output.WriteLine("no window");
					KeyWindow?.Print(Output);
					break;
				case "set":
					Kvc.Set(KeyController(), key, text);
					break;
				case "type":
					Field(key).Type(text);
					break;
				case "click":
					Click(rest);
					break;
				case "select":
				case "doubleclick":
					Select(args.Select(int.Parse).ToArray(), cmd == "doubleclick");
					break;
				case "choose":
					if (KeyWindow is NSSavePanel panel)
						panel.Choose(args);
					else
						Output.WriteLine("no open or save panel");
					break;
				default:
					Output.WriteLine("unknown command: " + cmd);
					break;
			}
			return !terminated;
		}

		void ClickMenu(string path)
		{
			var menu = MainMenu;
			NSMenuItem item = null;
			foreach (var title in path.Split('>').Select(t => t.Trim()))
			{
				menu?.Open();
				item = menu?.Items.Where(i => (i.Title == title || i.Alternate && i.Title + " (alternate)" == title) && !i.IsSeparatorItem).OrderBy(i => i.Alternate).ThenBy(i => i.Hidden).FirstOrDefault();
				if (item == null || item.Hidden || !item.Enabled)
				{
					Output.WriteLine(path + (item == null ? ": no such item" : item.Hidden ? " (hidden)" : " (disabled)"));
					return;
				}
				menu = item.Submenu;
			}
			item.Click();
		}

		NSObject KeyController()
		{
			var w = KeyWindow ?? throw new InvalidOperationException("no window");
			return (NSObject)w.ContentViewController ?? (NSObject)w.WindowController ?? w.ContentView?.ViewController;
		}

		IEnumerable<NSView> Views() => KeyWindow?.ContentView?.Descendants() ?? new NSView[0];

		// The text field an outlet holds: on the key window's controllers, or on a controller of its views, or a view named after the outlet.
		NSTextField Field(string outlet)
		{
			var owners = new NSObject[] { KeyWindow?.ContentViewController, KeyWindow?.WindowController }.Concat(Views().Select(v => v.ViewController));
			var held = owners.Where(o => o != null && Kvc.Property(o.GetType(), outlet) != null).Select(o => Kvc.GetKey(o, outlet)).FirstOrDefault(v => v is NSView)
				?? Views().FirstOrDefault(v => v.Identifier == outlet);
			return held as NSTextField ?? (held as NSView)?.Descendants().OfType<NSTextField>().FirstOrDefault() ?? throw new InvalidOperationException("no text field " + outlet);
		}

		void Click(string title)
		{
			var views = Views().ToList();
			var button = views.OfType<NSButton>().FirstOrDefault(b => !(b is NSPopUpButton) && b.Title == title);
			var popup = views.OfType<NSPopUpButton>().FirstOrDefault(p => p.ItemTitles.Contains(title));
			var tabs = views.OfType<NSTabView>().FirstOrDefault(t => t.Items.Any(i => i.Label == title));
			if (button != null && !button.Enabled)
				Output.WriteLine(title + " (disabled)");
			else if (button != null)
				button.PerformClick(null);
			else if (popup != null && popup.Enabled)
				popup.Choose(Array.IndexOf(popup.ItemTitles, title));
			else if (tabs != null)
				tabs.Select(tabs.Items.First(i => i.Label == title));
			else if (title == "Close" && KeyWindow != null && KeyWindow.Closable)
				KeyWindow.Close();
			else
				Output.WriteLine("no button " + title);
		}

		void Select(int[] rows, bool twice)
		{
			var views = Views().ToList();
			var target = views.FirstOrDefault(v => v is NSTableView || v is NSCollectionView);
			var ac = views.Where(v => v.ViewController != null).SelectMany(v => v.ViewController.NibObjects.OfType<NSArrayController>()).FirstOrDefault();
			if (target is NSTableView t)
				t.SelectRows(new NSIndexSet(rows.Take(twice ? 1 : rows.Length).Select(r => (nuint)r)), false);
			else if (target is NSCollectionView c)
				c.Select(rows, twice ? 2 : 1);
			else if (ac != null)
				ac.SelectionIndexes = new NSIndexSet(rows.Select(r => (nuint)r));
			else
				Output.WriteLine("nothing to select");
		}
	}
}
