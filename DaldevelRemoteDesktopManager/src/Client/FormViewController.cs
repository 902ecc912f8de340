/*
 * Builds a form in code instead of a nib. Subclasses implement BuildView by calling the Add
 * helpers, which only size each control and append it to rows. LoadView clears the rows, runs
 * BuildView, then stacks the rows top to bottom in a fixed-width view. Values are read back by
 * field identifier through FieldValue, which forces the view to load first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
	/// <summary>
	/// A controller whose view is built in LoadView as rows: labels, fields, lists and buttons,
	/// one under the other. Fields are found by their identifier (`type name text`).
	/// </summary>
	public abstract class FormViewController : BaseViewController
	{
		/// <summary>
		/// Every row is 480 wide; rows are 28 high unless the caller passes another height.
		/// </summary>
		const int Width = 480, RowHeight = 28;
		readonly List<NSView> rows = new List<NSView>();

		protected FormViewController(string title) : base(null, null)
		{
			this.Title = title;
		}

		protected abstract void BuildView();

		public override void LoadView()
		{
			// Clearing prevents duplicate rows if the view is loaded again.
			this.rows.Clear();
			this.BuildView();
			// For a label and a field (28 + 28) the height is 96; an empty form gets 28 + 40 = 68.
			var height = Math.Max(this.rows.Sum(row => (int)row.Frame.Height), RowHeight) + 40;
			var view = new NSView(new CGRect(0, 0, Width, height));
			// AppKit's origin is at the bottom, so rows are placed from the top down. With height
			// 96 the first row sits at y 68 and the second at y 40, leaving 40 spare at the
			// bottom.
			var y = height;
			foreach (var row in this.rows)
			{
				y -= (int)row.Frame.Height;
				row.Frame = new CGRect(0, y, Width, row.Frame.Height);
				view.AddSubview(row);
			}

			this.View = view;
		}

		/// <summary>
		/// Only the size is set here; LoadView sets the vertical position.
		/// </summary>
		T Add<T>(T view, int height = RowHeight) where T : NSView
		{
			view.Frame = new CGRect(0, 0, Width, height);
			this.rows.Add(view);
			return view;
		}

		protected NSTextField AddLabel(string text)
		{
			return this.Add(NSTextField.CreateLabel(text ?? string.Empty));
		}

		/// <summary>
		/// Adds a label row and then the field row; the identifier is what FieldValue looks for.
		/// </summary>
		protected NSTextField AddField(string identifier, string label, string value = null, bool secure = false)
		{
			this.AddLabel(label);
			var field = secure ? new NSSecureTextField() : new NSTextField();
			field.Identifier = identifier;
			field.StringValue = value ?? string.Empty;
			return this.Add(field);
		}

		protected void AddImage(Core.Graphics.IImage image)
		{
			// A null image adds no row.
			if (image != null)
				this.Add(new NSImageView { Image = image.ToNSImage() }, 40);
		}

		protected string FieldValue(string identifier)
		{
			// Reading View makes LoadView run, so the rows exist. First throws when no text field
			// has the identifier.
			_ = this.View;
			return this.rows.OfType<NSTextField>().First(field => field.Identifier == identifier).StringValue;
		}

		protected NSButton AddButton(string title, Action action)
		{
			var button = new NSButton { Title = title };
			button.Activated += (sender, e) => action();
			return this.Add(button);
		}

		protected NSPopUpButton AddPopUp(string[] titles, int selected)
		{
			var popUp = new NSPopUpButton();
			popUp.AddItems(titles);
			popUp.SelectItem(selected);
			return this.Add(popUp);
		}

		protected NSButton AddCheckBox(string title, bool value)
		{
			var button = new NSButton { Title = title, State = value ? NSCellStateValue.On : NSCellStateValue.Off };
			button.SetButtonType(NSButtonType.Switch);
			return this.Add(button);
		}

		/// <summary>
		/// A one-column list of the rows; its array controller tells the selection.
		/// </summary>
		protected NSArrayController AddList(string title, IEnumerable<string> items)
		{
			// With AvoidsEmptySelection off, nothing is selected at first, so SelectedIndex
			// returns -1 until the user picks a row.
			var list = new NSArrayController { AvoidsEmptySelection = false };
			list.Content = NSArray.FromNSObjects(items.Select(item => new NSString(item ?? string.Empty)).ToArray());
			var column = new NSTableColumn("value") { Title = title };
			// The column and the table show the controller's arranged objects, and the table's
			// selection goes to the controller's selectionIndexes.
			column.Bind(new NSString("value"), list, "arrangedObjects", null);
			var table = new NSTableView();
			table.AddColumn(column);
			table.Bind(new NSString("content"), list, "arrangedObjects", null);
			table.Bind(new NSString("selectionIndexes"), list, "selectionIndexes", null);
			// The list is eight rows high, 224 points.
			this.Add(new NSScrollView { DocumentView = table }, 8 * RowHeight);
			return list;
		}

		protected static int SelectedIndex(NSArrayController list)
		{
			// Returns the first selected index, or -1 when none is selected.
			return list.SelectionIndexes.Count == 0 ? -1 : (int)list.SelectionIndexes.FirstIndex;
		}

		protected void ShowValidationMessage(string message)
		{
			DialogHelper.ShowValidationMessage(this.View.Window, message);
		}
	}
}
