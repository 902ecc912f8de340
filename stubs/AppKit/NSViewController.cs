// Stand-in for AppKit's NSViewController: the view comes from LoadView, by default from the nib named at construction.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
	public class NSViewController : NSResponder
	{
		NSView view;
		bool loading;

		public NSViewController() { }
		public NSViewController(IntPtr handle) : base(handle) { }
		public NSViewController(NSCoder coder) { }
		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
		{
			NibName = nibNameOrNull;
			NibBundle = nibBundleOrNull;
		}

		public virtual string NibName { get; }
		public virtual NSBundle NibBundle { get; }
		public virtual string Title { get; set; }
		public virtual bool IsViewLoaded => view != null;
		internal NSObject[] NibObjects { get; private set; } = new NSObject[0];

		public virtual NSView View
		{
			get
			{
				if (view == null && !loading)
				{
					loading = true;
					try
					{
						LoadView();
					}
					finally
					{
						loading = false;
					}
					ViewDidLoad();
				}
				return view;
			}
			set
			{
				view = value;
				if (value != null)
					value.ViewController = this;
			}
		}

		public virtual void LoadView()
		{
			// With no nib name an empty NSView is made; AppKit instead looks for a nib named after
			// the class and raises an exception if none is found.
			if (NibName == null)
				View = new NSView();
			else
				NibObjects = NSNib.Load(NibName, NibBundle ?? NSBundle.MainBundle, this);
		}

		public virtual void ViewDidLoad() { }

		// Array controllers of this controller's nib that no table shows are printed with their rows.
		internal void PrintControllers(TextWriter w, string indent)
		{
			foreach (var ac in NibObjects.OfType<NSArrayController>().Where(a => !view.Descendants().OfType<NSTableView>().Any(t => t.Controller == a)))
			{
				w.WriteLine(indent + "arrayController" + (ac.Name == null ? "" : " #" + ac.Name));
				ac.PrintRows(w, indent + "  ");
			}
		}
	}
}
