// Stand-in for AppKit's windows: NSWindow, NSWindowController, NSPanel; windows live on NSApplication's window stack.
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSWindow : NSResponder
	{
		NSView contentView;
		NSViewController contentViewController;

		public NSWindow() { }
		/// <summary>
		/// contentRect, backing and defer are ignored and only the Closable flag of the style is
		/// kept; SetFrame is also empty, so windows here never hold a frame.
		/// </summary>
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			Closable = aStyle.HasFlag(NSWindowStyle.Closable);
		}

		internal bool Closable { get; }

		public virtual string Title { get; set; } = string.Empty;
		public virtual NSWindowController WindowController { get; internal set; }
		public virtual NSWindow SheetParent { get; internal set; }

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
		public virtual void SetFrame(CGRect frameRect, bool display) { }
		public virtual bool MakeFirstResponder(NSResponder aResponder) => true;

		public virtual void Close()
		{
			NSApplication.SharedApplication.Hide(this);
		}

		internal void Print(TextWriter w)
		{
			w.WriteLine("window " + NSView.Quote(Title) + (SheetParent != null ? " (sheet)" : ""));
			ContentView?.Print(w, "  ");
		}
	}

	public class NSPanel : NSWindow
	{
		public NSPanel() { }
		public NSPanel(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base(contentRect, aStyle, bufferingType, deferCreation) { }
	}

	public class NSWindowController : NSResponder
	{
		NSWindow window;

		public NSWindowController(NSWindow window) { Window = window; }

		public virtual NSWindow Window
		{
			get => window;
			set
			{
				window = value;
				if (value != null)
					value.WindowController = this;
			}
		}

		public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);
	}
}
