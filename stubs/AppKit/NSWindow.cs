// Stand-in for AppKit's windows: NSWindow, NSWindowController, NSPanel; windows live on NSApplication's window stack.
using System;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSWindow : NSResponder
	{
		NSView contentView;
		NSViewController contentViewController;

		public NSWindow() { }
		public NSWindow(IntPtr handle) : base(handle) { }
		public NSWindow(NSCoder coder) { }
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			Frame = contentRect;
			Closable = aStyle.HasFlag(NSWindowStyle.Closable);
		}

		internal bool Closable { get; }

		public virtual string Title { get; set; } = string.Empty;
		public virtual CGRect Frame { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual NSWindowController WindowController { get; internal set; }
		public virtual NSWindow SheetParent { get; internal set; }
		public virtual NSResponder FirstResponder { get; private set; }

		public virtual NSView ContentView
		{
			get => contentView;
			set
			{
				contentView?.SetWindow(null);
				contentView = value;
				value?.SetWindow(this);
			}
		}

		public virtual NSViewController ContentViewController
		{
			get => contentViewController;
			set
			{
				contentViewController = value;
				ContentView = value?.View;
			}
		}

		public virtual void MakeKeyAndOrderFront(NSObject sender) => NSApplication.SharedApplication.Show(this);
		public virtual void OrderOut(NSObject sender) => NSApplication.SharedApplication.Hide(this);
		public virtual void SetFrame(CGRect frameRect, bool display) => Frame = frameRect;
		public virtual bool MakeFirstResponder(NSResponder aResponder) { FirstResponder = aResponder; return true; }

		public virtual void Close()
		{
			NSApplication.SharedApplication.Hide(this);
		}

		// A sheet with a completion handler: the command loop runs until EndSheet, then the handler gets the code.
		public virtual void BeginSheet(NSWindow sheetWindow, Action<nint> completionHandler)
		{
			var code = NSApplication.SharedApplication.RunSheet(sheetWindow, this);
			completionHandler?.Invoke(code);
		}

		public virtual void EndSheet(NSWindow sheetWindow) => EndSheet(sheetWindow, (nint)(long)NSModalResponse.Stop);
		public virtual void EndSheet(NSWindow sheetWindow, nint returnCode) => NSApplication.SharedApplication.EndSheet(sheetWindow, returnCode);

		internal void Print(TextWriter w)
		{
			w.WriteLine("window " + NSView.Quote(Title) + (SheetParent != null ? " (sheet)" : ""));
			ContentView?.Print(w, "  ");
		}
	}

	public class NSPanel : NSWindow
	{
		public NSPanel() { }
		public NSPanel(IntPtr handle) : base(handle) { }
		public NSPanel(NSCoder coder) { }
		public NSPanel(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base(contentRect, aStyle, bufferingType, deferCreation) { }
	}

	public class NSWindowController : NSResponder
	{
		NSWindow window;

		public NSWindowController() { }
		public NSWindowController(IntPtr handle) : base(handle) { }
		public NSWindowController(NSCoder coder) { }
		public NSWindowController(NSWindow window) { Window = window; }
		public NSWindowController(string windowNibName) { WindowNibName = windowNibName; }
		public NSWindowController(string windowNibName, NSObject owner) { WindowNibName = windowNibName; }

		public virtual string WindowNibName { get; }

		public virtual NSWindow Window
		{
			get
			{
				if (window == null && WindowNibName != null)
					LoadWindow();
				return window;
			}
			set
			{
				window = value;
				if (value != null)
					value.WindowController = this;
			}
		}

		public virtual NSViewController ContentViewController
		{
			get => Window?.ContentViewController;
			set
			{
				if (Window == null)
					Window = new NSWindow();
				Window.ContentViewController = value;
			}
		}

		public virtual void LoadWindow()
		{
			var top = NSNib.Load(WindowNibName, NSBundle.MainBundle, this);
			if (window == null)
				Window = top.OfType<NSWindow>().FirstOrDefault();
		}

		public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);
		public virtual void Close() => Window?.Close();
	}
}
