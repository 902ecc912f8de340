// Stand-in for AppKit's NSColor, NSImage, NSEvent, NSPopover, and the system services NSPasteboard and NSWorkspace (which print what they are given).
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSColor : NSObject
	{
		NSColor(string name) { Name = name; }
		public string Name { get; }
		public static NSColor ControlText { get; } = new NSColor("controlText");
		public static NSColor FromRgb(nfloat red, nfloat green, nfloat blue) => new NSColor($"rgb({red},{green},{blue})");
		public override string Description => Name;
	}

	public class NSImage : NSObject
	{
		public NSImage() { }
		public NSImage(NSData data) { Data = data; }
		public NSImage(CGSize aSize) { Size = aSize; }
		public NSData Data { get; }
		public string Name { get; set; }
		public virtual CGSize Size { get; set; }
		// Images the program names are blank placeholders here.
		public static NSImage ImageNamed(string name) => new NSImage { Name = name };
		public override string Description => Name ?? "image";
	}

	public class NSEvent : NSObject
	{
		public virtual nint ClickCount { get; internal set; } = 1;
	}

	public class NSPopover : NSResponder
	{
		public virtual NSViewController ContentViewController { get; set; }
		public virtual CGSize ContentSize { get; set; }
		public virtual bool Shown { get; private set; }
		NSView at;

		public virtual void Show(CGRect relativeToRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			Close();
			at = positioningView;
			at.Popover = this;
			Shown = true;
		}

		public virtual void Close()
		{
			if (at != null)
				at.Popover = null;
			Shown = false;
		}
	}

	public class NSPasteboard : NSObject
	{
		public static readonly NSString NSPasteboardTypeString = new NSString("public.utf8-plain-text");
		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();

		string text;

		public nint ClearContents()
		{
			text = null;
			// AppKit returns the pasteboard's new change count; this always returns 0.
			return 0;
		}

		public bool SetStringForType(string str, string dataType)
		{
			text = str;
			NSApplication.Output.WriteLine("PASTEBOARD: " + str);
			return true;
		}

		/// <summary>
		/// dataType is ignored, so the stored text comes back whatever type is asked for.
		/// </summary>
		public string GetStringForType(string dataType) => text;
	}

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

		/// <summary>
		/// This always reports success, whereas AppKit returns false when nothing could open the
		/// item.
		/// </summary>
		bool Open(string what)
		{
			NSApplication.Output.WriteLine("OPEN: " + what);
			return true;
		}

		public bool OpenUrl(NSUrl url) => Open(url.AbsoluteString);
		public bool OpenFile(string fullPath) => Open(fullPath);
	}
}
