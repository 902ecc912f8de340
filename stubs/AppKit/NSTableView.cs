// Stand-in for AppKit's tables and collections of objects: NSTableView (content from an NSArrayController), NSTableColumn, NSArrayController, NSTabView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSTableColumn : NSObject
	{
		public NSTableColumn() { }
		public NSTableColumn(string identifier) { Identifier = identifier; }
		public virtual string Identifier { get; set; }
		public virtual string Title { get; set; }
		public virtual bool Hidden { get; set; }
		internal string ValuePath { get; private set; }

		/// <summary>
		/// The binding name and the observable are ignored and no live binding is made: only the
		/// part of the key path after its first dot is kept, as the path to each cell's value,
		/// unlike a Cocoa binding.
		/// </summary>
		public override void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			var i = keyPath.IndexOf('.');
			ValuePath = i < 0 ? null : keyPath.Substring(i + 1);
		}
	}

	public class NSTableView : NSControl
	{
		readonly List<NSTableColumn> columns = new List<NSTableColumn>();

		internal NSArrayController Controller { get; private set; }

		public virtual void AddColumn(NSTableColumn tableColumn) => columns.Add(tableColumn);
		/// <summary>
		/// Rows come only from a bound array controller and there is no data source; with no
		/// controller the count is 0, but SelectedRows and SelectRows throw NullReferenceException,
		/// where AppKit keeps the table's own selection.
		/// </summary>
		public virtual nint RowCount => Controller?.Items.Count ?? 0;
		public virtual NSIndexSet SelectedRows => Controller.SelectionIndexes;

		// Rows come from the bound array controller, so the selection is its selection.
		public virtual void SelectRows(NSIndexSet indexes, bool byExtendingSelection) =>
			Controller.SelectionIndexes = new NSIndexSet(byExtendingSelection ? SelectedRows.Concat(indexes) : indexes);

		public override void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			// A selectionIndexes binding is dropped rather than bound, so the selection lives only
			// in the controller.
			if (((string)binding).Equals("content", StringComparison.OrdinalIgnoreCase) && observable is NSArrayController ac)
				Controller = ac;
			else if (!((string)binding).Equals("selectionIndexes", StringComparison.OrdinalIgnoreCase))
				base.Bind(binding, observable, keyPath, options);
		}

		string Cell(NSTableColumn c, int row)
		{
			var o = Controller.Items[row];
			return (c.ValuePath == null ? o : Kvc.Get(o, c.ValuePath))?.ToString();
		}

		internal override string Kind => "table";
		internal override string Details => "[" + string.Join(" | ", columns.Where(c => !c.Hidden).Select(c => c.Title ?? c.Identifier)) + "]";

		internal override void PrintRows(TextWriter w, string indent)
		{
			var shown = columns.Where(c => !c.Hidden).ToArray();
			for (int r = 0; r < RowCount; r++)
				w.WriteLine(indent + "row " + r + ": " + string.Join(" | ", shown.Select(c => Cell(c, r))) + (SelectedRows.Contains((nuint)r) ? " (selected)" : ""));
		}

		internal static void PrintObjects(TextWriter w, string indent, IEnumerable<NSObject> rows, NSIndexSet selection)
		{
			int r = 0;
			foreach (var o in rows)
				w.WriteLine(indent + "row " + r + ": " + o + (selection.Contains((nuint)r++) ? " (selected)" : ""));
		}
	}

	public class NSArrayController : NSObject
	{
		internal List<NSObject> Items = new List<NSObject>();
		List<int> selection = new List<int>();

		internal string Name { get; set; }
		public virtual bool AvoidsEmptySelection { get; set; } = true;
		public virtual bool SelectsInsertedObjects { get; set; } = true;

		[Export("content")]
		public virtual NSObject Content { get => NSArray.FromNSObjects(Items.ToArray()); set => SetContent(value as IEnumerable ?? (value == null ? null : new[] { value })); }

		[Export("contentArray")]
		internal object ContentArray { get => Items.ToArray(); set => SetContent(value as IEnumerable); }

		[Export("arrangedObjects")]
		internal NSObject[] Arranged => Items.ToArray();

		[Export("selectedObjects")]
		public virtual NSObject[] SelectedObjects
		{
			get => selection.Select(i => Items[i]).ToArray();
			set => Select((value ?? new NSObject[0]).Select(o => Items.IndexOf(o)).Where(i => i >= 0));
		}

		[Export("selectionIndexes")]
		public virtual NSIndexSet SelectionIndexes
		{
			get => new NSIndexSet(selection.Select(i => (nuint)i));
			set => Select(value.Select(i => (int)i).Where(i => i < Items.Count));
		}


		public virtual void AddObjects(NSArray objects)
		{
			Store(Items.Concat(objects.Items).ToList());
			if (SelectsInsertedObjects)
				SelectedObjects = objects.Items.ToArray();
		}

		public virtual void Remove(NSObject[] objects) => Store(Items.Where(i => !objects.Contains(i)).ToList());

		// The new content goes to the bound array (the same mutable array, or a new value), then comes back through the binding.
		void Store(List<NSObject> items)
		{
			var b = BindingOf("contentArray");
			var current = b == null ? null : Kvc.Get(b.Root, b.Path);
			if (current is NSMutableArray m)
			{
				m.Items.Clear();
				m.Items.AddRange(items);
				(b.Root as NSObject)?.DidChangeValue(b.Path.Split('.')[0]);
			}
			else if (b != null)
				Kvc.Set(b.Root, b.Path, items.ToArray());
			if (!Items.SequenceEqual(items))
				SetContent(items);
		}

		void SetContent(IEnumerable items)
		{
			var kept = SelectedObjects;
			Items = items?.Cast<object>().Select(FromObject).ToList() ?? new List<NSObject>();
			Notify("arrangedObjects");
			Select(kept.Select(o => Items.IndexOf(o)).Where(i => i >= 0));
		}

		void Select(IEnumerable<int> indexes)
		{
			var sel = indexes.Distinct().OrderBy(i => i).ToList();
			if (sel.Count == 0 && AvoidsEmptySelection && Items.Count > 0)
				sel.Add(0);
			if (sel.SequenceEqual(selection))
				return;
			WillChangeValue("selectionIndexes");
			selection = sel;
			DidChangeValue("selectionIndexes");
			Notify("selectedObjects");
		}

		void Notify(string key)
		{
			WillChangeValue(key);
			DidChangeValue(key);
		}

		internal void PrintRows(TextWriter w, string indent) => NSTableView.PrintObjects(w, indent, Items, SelectionIndexes);
	}

	public class NSTabViewItem : NSObject
	{
		NSViewController controller;

		public virtual string Label { get; set; }
		public virtual NSView View { get; set; }
		public virtual NSViewController ViewController
		{
			get => controller;
			set { controller = value; View = value?.View; }
		}
	}

	public class NSTabView : NSView
	{
		readonly List<NSTabViewItem> items = new List<NSTabViewItem>();

		public NSTabView() { }
		public NSTabView(CGRect frameRect) : base(frameRect) { }

		public virtual NSTabViewItem[] Items => items.ToArray();
		public virtual NSTabViewItem Selected { get; private set; }
		public event EventHandler<NSTabViewItemEventArgs> DidSelect;

		public virtual void Add(NSTabViewItem tabViewItem) => Insert(tabViewItem, items.Count);

		public virtual void Insert(NSTabViewItem tabViewItem, nint index)
		{
			items.Insert((int)index, tabViewItem);
			if (Selected == null)
				Select(tabViewItem);
		}

		public virtual void Remove(NSTabViewItem tabViewItem)
		{
			items.Remove(tabViewItem);
			if (Selected == tabViewItem)
			{
				Selected = null;
				if (items.Count > 0)
					Select(items[0]);
			}
		}


		public virtual void Select(NSTabViewItem tabViewItem)
		{
			Selected = tabViewItem;
			if (tabViewItem.View != null && tabViewItem.View.Superview != this)
				ReplaceSubviews(tabViewItem.View);
			DidSelect?.Invoke(this, new NSTabViewItemEventArgs(tabViewItem));
		}

		internal override string Kind => "tabView";
		internal override IEnumerable<NSView> Shown => Selected?.View == null ? new NSView[0] : new[] { Selected.View };

		internal override void PrintRows(TextWriter w, string indent)
		{
			foreach (var i in items)
				w.WriteLine(indent + "tab " + Quote(i.Label) + (i == Selected ? " (selected)" : ""));
		}
	}

	public class NSTabViewItemEventArgs : EventArgs
	{
		public NSTabViewItemEventArgs(NSTabViewItem item) { Item = item; }
		public NSTabViewItem Item { get; }
	}
}
