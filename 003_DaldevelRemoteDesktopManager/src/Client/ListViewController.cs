using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
	/// <summary>
	/// A list row: a value shown by its text.
	/// </summary>
	public class ListItem : NSObject
	{
		public ListItem(string text, object value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; private set; }

		public object Value { get; private set; }

		public override string Description => Text;
	}

	/// <summary>
	/// A sheet that lists items in a table to pick from.
	/// </summary>
	public class ListViewController : BaseViewController
	{
		readonly NSArrayController items = new NSArrayController();

		public ListViewController() : base(IntPtr.Zero)
		{
		}

		public bool AllowsMultipleSelection { get; set; }

		protected ListItem[] SelectedItems => items.SelectedObjects.Cast<ListItem>().Take(AllowsMultipleSelection ? int.MaxValue : 1).ToArray();

		protected void SetItems(ListItem[] list)
		{
			items.Content = NSArray.FromNSObjects(list);
		}

		public override void LoadView()
		{
			var table = new NSTableView(new CGRect(0, 40, 400, 260));
			table.AddColumn(new NSTableColumn("text") { Title = Title });
			table.Bind(new NSString("content"), items, "arrangedObjects", null);
			View = new NSView(new CGRect(0, 0, 400, 300));
			View.AddSubview(table);
		}
	}
}
