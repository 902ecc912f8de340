// Stand-in for AppKit's NSResponder, NSView and plain containers (NSBox, NSScrollView, NSCollectionView); views print themselves for `screen`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSResponder : NSObject
	{
		public NSResponder() { }
		public NSResponder(IntPtr handle) : base(handle) { }
		public virtual bool BecomeFirstResponder() => true;
		/// <summary>
		/// Does nothing, whereas AppKit's NSResponder passes an unhandled mouseDown: on to the next
		/// responder.
		/// </summary>
		public virtual void MouseDown(NSEvent theEvent) { }
	}

	public class NSView : NSResponder
	{
		readonly List<NSView> subviews = new List<NSView>();
		NSWindow window;

		public NSView() { }
		public NSView(IntPtr handle) : base(handle) { }
		/// <summary>
		/// The coder is ignored, so nothing is decoded from it.
		/// </summary>
		public NSView(NSCoder coder) { }
		public NSView(CGRect frameRect) { Frame = frameRect; }

		public virtual CGRect Frame { get; set; }
		public virtual CGRect Bounds => new CGRect(0, 0, Frame.Width, Frame.Height);
		public virtual bool Hidden { get; set; }
		public virtual string Identifier { get; set; }
		public virtual NSViewResizingMask AutoresizingMask { get; set; }
		public NSView Superview { get; private set; }
		public NSView[] Subviews => subviews.ToArray();
		public NSWindow Window => Superview != null ? Superview.Window : window;
		internal NSViewController ViewController { get; set; }
		internal NSPopover Popover { get; set; }

		public virtual void AddSubview(NSView aView)
		{
			aView.RemoveFromSuperview();
			subviews.Add(aView);
			aView.Superview = this;
			if (Window != null)
				aView.MovedToWindow();
		}

		public virtual void RemoveFromSuperview()
		{
			Superview?.subviews.Remove(this);
			Superview = null;
		}

		// The one subview of a container that shows one view at a time.
		internal void ReplaceSubviews(NSView view)
		{
			foreach (var v in Subviews)
				v.RemoveFromSuperview();
			if (view != null)
				AddSubview(view);
		}

		internal void SetWindow(NSWindow w)
		{
			window = w;
			MovedToWindow();
		}

		void MovedToWindow()
		{
			ViewDidMoveToWindow();
			foreach (var v in subviews.ToArray())
				v.MovedToWindow();
		}

		public virtual void ViewDidMoveToWindow() { }
		public virtual void SetFrameOrigin(CGPoint newOrigin) => Frame = new CGRect(newOrigin, Frame.Size);
		public virtual void SetFrameSize(CGSize newSize) => Frame = new CGRect(Frame.Location, newSize);
		/// <summary>
		/// A no-op here; AppKit scrolls the closest enclosing clip view so that the point lies at
		/// its origin.
		/// </summary>
		public virtual void ScrollPoint(CGPoint aPoint) { }

		internal IEnumerable<NSView> Descendants() => Hidden ? new NSView[0] : new[] { this }.Concat(Shown.SelectMany(v => v.Descendants()));

		internal virtual string Kind => GetType().Namespace == "AppKit" ? "view" : GetType().Name;
		internal virtual string Details => null;
		internal virtual IEnumerable<NSView> Shown => subviews;
		internal virtual void PrintRows(TextWriter w, string indent) { }

		internal void Print(TextWriter w, string indent)
		{
			var line = indent + Kind + (Details == null ? "" : " " + Details) + (string.IsNullOrEmpty(Identifier) ? "" : " #" + Identifier);
			if (Hidden)
				line += " (hidden)";
			if (this is NSControl c && !c.Enabled)
				line += " (disabled)";
			w.WriteLine(line);
			if (Hidden)
				return;
			PrintRows(w, indent + "  ");
			foreach (var v in Shown.ToArray())
				v.Print(w, indent + "  ");
			ViewController?.PrintControllers(w, indent + "  ");
			if (Popover != null && Popover.Shown && Popover.ContentViewController != null)
			{
				w.WriteLine(indent + "  popover");
				Popover.ContentViewController.View.Print(w, indent + "    ");
			}
		}

		internal static string Quote(string s) => "\"" + (s ?? "") + "\"";
	}

	public class NSBox : NSView
	{
		public virtual string Title { get; set; }
		public virtual NSView ContentView
		{
			get => Subviews.FirstOrDefault();
			set => ReplaceSubviews(value);
		}
		internal override string Kind => "box";
		internal override string Details => string.IsNullOrEmpty(Title) ? null : Quote(Title);
	}

	public class NSScrollView : NSView
	{
		public virtual bool HasVerticalScroller { get; set; }
		public virtual NSView DocumentView
		{
			get => Subviews.FirstOrDefault();
			set => ReplaceSubviews(value);
		}
		internal override string Kind => "scrollView";
	}

	public class NSCollectionView : NSView
	{
		public NSCollectionView(IntPtr handle) : base(handle) { }
		[Export("content")]
		public virtual NSObject[] Content { get; set; } = new NSObject[0];
		[Export("selectionIndexes")]
		public virtual NSIndexSet SelectionIndexes { get; set; } = new NSIndexSet(new nuint[0]);
		internal override string Kind => "collectionView";
		internal override void PrintRows(TextWriter w, string indent) => NSTableView.PrintObjects(w, indent, Content, SelectionIndexes);

		/// <summary>
		/// No AppKit counterpart: sets the selection, pushes it through the selectionIndexes
		/// binding and sends a MouseDown with the given click count, as a user click would.
		/// </summary>
		internal void Select(int[] rows, int clickCount)
		{
			SelectionIndexes = new NSIndexSet(rows.Select(r => (nuint)r));
			PushBinding("selectionIndexes", SelectionIndexes);
			MouseDown(new NSEvent { ClickCount = clickCount });
		}
	}
}
