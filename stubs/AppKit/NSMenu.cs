// Stand-in for AppKit's NSMenu, NSMenuItem and NSMenuDelegate; menus print themselves for `menu`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSMenuDelegate : NSObject
	{
		public virtual void NeedsUpdate(NSMenu menu) { }
	}

	public class NSMenu : NSObject
	{
		readonly List<NSMenuItem> items = new List<NSMenuItem>();

		public NSMenu() { }

		public virtual NSMenuDelegate Delegate { get; set; }
		public virtual nint Count => items.Count;
		public virtual NSMenuItem[] Items => items.ToArray();

		public virtual void AddItem(NSMenuItem newItem) => InsertItem(newItem, items.Count);
		public virtual void InsertItem(NSMenuItem newItem, nint index)
		{
			// AppKit raises an exception when the item already belongs to another menu; here it is
			// first moved out of that menu.
			newItem.Menu?.RemoveItem(newItem);
			items.Insert((int)index, newItem);
			newItem.Menu = this;
		}
		public virtual void RemoveItem(NSMenuItem item)
		{
			if (items.Remove(item))
				item.Menu = null;
		}
		public virtual void RemoveAllItems() { foreach (var i in items.ToArray()) RemoveItem(i); }
		/// <summary>
		/// An out-of-range index gives null here, whereas AppKit raises a range exception.
		/// </summary>
		public virtual NSMenuItem ItemAt(nint index) => index >= 0 && index < items.Count ? items[(int)index] : null;
		public virtual NSMenuItem ItemWithTitle(string title) => items.FirstOrDefault(i => i.Title == title);
		public virtual nint IndexOf(NSMenuItem item) => items.IndexOf(item);

		// What a menu does as it opens: its delegate hears of it.
		internal void Open() => Delegate?.NeedsUpdate(this);

		internal void Print(TextWriter w, string indent)
		{
			Open();
			foreach (var i in items.ToArray())
			{
				w.WriteLine(indent + i.Describe());
				if (i.Submenu != null && !i.Hidden)
					i.Submenu.Print(w, indent + "  ");
			}
		}
	}

	public class NSMenuItem : NSObject
	{
		public NSMenuItem() { }
		public NSMenuItem(string title) { Title = title; }

		public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };

		public virtual string Title { get; set; } = string.Empty;
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Hidden { get; set; }
		public virtual bool Alternate { get; set; }
		public virtual NSCellStateValue State { get; set; }
		public virtual bool IsSeparatorItem { get; private set; }
		public virtual NSMenu Menu { get; internal set; }
		public event EventHandler Activated;

		public virtual NSMenu Submenu { get; set; }

		// A click: the handler runs.
		internal void Click() => Activated?.Invoke(this, EventArgs.Empty);

		internal string Describe()
		{
			if (IsSeparatorItem)
				return "-" + (Hidden ? " (hidden)" : "");
			return (State == NSCellStateValue.On ? "[x] " : "") + Title + (Enabled ? "" : " (disabled)") + (Hidden ? " (hidden)" : "") + (Alternate ? " (alternate)" : "");
		}
	}
}
