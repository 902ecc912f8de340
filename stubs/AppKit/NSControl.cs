// Stand-in for AppKit's controls: NSControl, NSButton, NSTextField, NSSecureTextField, NSPopUpButton, NSText, NSTextView, NSImageView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSControl : NSView
	{
		NSText editor;

		public NSControl() { }
		public NSControl(CGRect frameRect) : base(frameRect) { }

		public virtual bool Enabled { get; set; } = true;
		string stringValue = string.Empty;
		public virtual string StringValue { get => stringValue; set => stringValue = value ?? string.Empty; }
		public virtual Selector Action { get; set; }
		public virtual NSObject Target { get; set; }
		/// <summary>
		/// AppKit returns null when the control is not being edited; here one NSText is created on
		/// first use and is always returned.
		/// </summary>
		public virtual NSText CurrentEditor => editor ??= new NSText();
		public event EventHandler Activated;

		/// <summary>
		/// The width is a fixed 7 per character plus 8, not measured from a font as in AppKit, and
		/// the height is kept: "Save" gives 36.
		/// </summary>
		public virtual void SizeToFit() => SetFrameSize(new CGSize(StringValue.Length * 7 + 8, Frame.Height));

		public virtual bool SendAction(Selector theAction, NSObject theTarget) => NSApplication.SharedApplication.SendAction(theAction, theTarget, this);

		internal void Fire()
		{
			Activated?.Invoke(this, EventArgs.Empty);
			if (Action != null)
				SendAction(Action, Target);
		}

		internal override string BindingKey(string binding) => binding.Equals("value", StringComparison.OrdinalIgnoreCase) ? nameof(StringValue) : binding;
	}

	public class NSButton : NSControl
	{
		NSButtonType type;

		public NSButton() { }
		public NSButton(CGRect frameRect) : base(frameRect) { }

		public virtual string Title { get; set; } = string.Empty;
		public virtual NSCellStateValue State { get; set; }
		public virtual void SetButtonType(NSButtonType aType) => type = aType;
		internal bool IsCheckbox => type == NSButtonType.Switch;
		internal bool IsRadio => type == NSButtonType.Radio;

		public virtual void PerformClick(NSObject sender)
		{
			if (!Enabled || Hidden)
				return;
			if (IsCheckbox || IsRadio)
			{
				State = IsRadio || State != NSCellStateValue.On ? NSCellStateValue.On : NSCellStateValue.Off;
				if (IsRadio && Superview != null)
					foreach (var b in Superview.Subviews.OfType<NSButton>().Where(b => b != this && b.IsRadio && b.Action?.Name == Action?.Name))
						b.State = NSCellStateValue.Off;
				PushBinding("value", new NSNumber((long)State));
			}
			Fire();
		}

		/// <summary>
		/// Buttons add 24 instead of 8, so "OK" gives 2 * 7 + 24 = 38.
		/// </summary>
		public override void SizeToFit() => SetFrameSize(new CGSize(Title.Length * 7 + 24, Frame.Height));

		internal override string BindingKey(string binding) => binding.Equals("value", StringComparison.OrdinalIgnoreCase) ? nameof(State) : binding;
		internal override string Kind => IsCheckbox ? "checkbox" : IsRadio ? "radio" : "button";
		internal override string Details => Quote(Title) + (IsCheckbox || IsRadio ? State == NSCellStateValue.On ? " [x]" : " [ ]" : "");
	}

	public class NSTextField : NSControl
	{
		public NSTextField() { }
		public NSTextField(CGRect frameRect) : base(frameRect) { }

		public static NSTextField CreateLabel(string stringValue) => new NSTextField { StringValue = stringValue, Editable = false };

		public virtual NSObject WeakDelegate { get; set; }
		public virtual bool Editable { get; set; } = true;
		public virtual NSColor TextColor { get; set; }

		// Typing: the bound value follows and the delegate hears controlTextDidChange: with the field editor.
		internal void Type(string text)
		{
			// The whole text arrives in one step with a single controlTextDidChange:, whereas
			// AppKit sends one for each edit.
			StringValue = text;
			PushBinding("value", text);
			var n = new NSNotification(new NSDictionary(new NSString("NSFieldEditor"), CurrentEditor));
			Kvc.Perform(WeakDelegate, "controlTextDidChange:", n);
		}

		internal override string Kind => Editable ? "textField" : "label";
		internal override string Details => Quote(StringValue);
	}

	public class NSSecureTextField : NSTextField
	{
		public NSSecureTextField() { }
		public NSSecureTextField(CGRect frameRect) : base(frameRect) { }
		internal override string Kind => "secureTextField";
		internal override string Details => Quote(new string('*', StringValue.Length));
	}

	public class NSPopUpButton : NSButton
	{
		List<object> content;

		public NSPopUpButton() { }
		/// <summary>
		/// pullsDown is ignored, so this always behaves as a pop-up list, while AppKit builds a
		/// pull-down menu when it is true.
		/// </summary>
		public NSPopUpButton(CGRect buttonFrame, bool pullsDown) : base(buttonFrame) { }

		public virtual NSMenu Menu { get; set; } = new NSMenu();
		public virtual nint ItemCount => Menu.Count;
		public virtual string[] ItemTitles => Menu.Items.Select(i => i.Title).ToArray();
		public virtual NSMenuItem SelectedItem => SelectedIndex >= 0 && SelectedIndex < ItemCount ? Menu.ItemAt(SelectedIndex) : null;
		public virtual string TitleOfSelectedItem => SelectedItem?.Title;
		public virtual nint IndexOfSelectedItem => SelectedIndex;
		[Export("selectedIndex")]
		internal nint SelectedIndex { get; set; } = -1;
		/// <summary>
		/// A title that is not among the items clears the selection, because IndexOf of null gives
		/// -1; AppKit instead adds an item with that title and selects it.
		/// </summary>
		public override string Title { get => TitleOfSelectedItem ?? string.Empty; set => SelectItem(value); }

		public virtual void AddItem(string title) => Menu.AddItem(new NSMenuItem(title));
		public virtual void AddItems(string[] itemTitles) { foreach (var t in itemTitles) AddItem(t); }
		public virtual void SelectItem(nint index) => SelectedIndex = index;
		public virtual void SelectItem(string title) => SelectedIndex = Menu.IndexOf(Menu.ItemWithTitle(title));

		// The user picks an item: bound selections follow and the action runs.
		internal void Choose(nint index)
		{
			SelectedIndex = index;
			PushBinding("selectedIndex", index);
			if (content != null && index >= 0 && index < content.Count)
				PushBinding("selectedObject", content[(int)index]);
			Fire();
		}

		internal override void SetBindingValue(string binding, object value)
		{
			switch (binding.ToLowerInvariant())
			{
				case "content":
					content = (value as IEnumerable)?.Cast<object>().ToList();
					Fill(content?.Select(o => o?.ToString()));
					BindingOf("selectedObject")?.Fire();
					break;
				case "selectedobject":
					SelectedIndex = content?.IndexOf(value) ?? -1;
					break;
				case "selectedindex":
					SelectedIndex = (nint)Convert.ToInt64(Kvc.Convert(value, typeof(long)));
					break;
				default:
					base.SetBindingValue(binding, value);
					break;
			}
		}

		void Fill(IEnumerable<string> titles)
		{
			var selected = SelectedIndex;
			Menu.RemoveAllItems();
			AddItems(titles?.ToArray() ?? new string[0]);
			SelectedIndex = selected < ItemCount ? selected : -1;
		}

		internal override string Kind => "popUpButton";
		internal override string Details => Quote(TitleOfSelectedItem) + " [" + string.Join("|", ItemTitles) + "]";
	}

	public class NSText : NSView
	{
		public virtual string Value { get; set; } = string.Empty;
		public virtual bool Editable { get; set; } = true;
		internal override string BindingKey(string binding) => binding.Equals("attributedString", StringComparison.OrdinalIgnoreCase) ? nameof(Value) : binding;
	}

	public class NSTextView : NSText
	{
		internal override string Kind => "textView";
		internal override string Details => Quote(Value.Replace("\n", "\\n")) + (Editable ? "" : " (read-only)");
	}

	public class NSImageView : NSControl
	{
		public NSImageView() { }
		public NSImageView(CGRect frameRect) : base(frameRect) { }
		public virtual NSImage Image { get; set; }
		internal override string Kind => "image";
		internal override string Details => Image?.Name == null ? null : Quote(Image.Name);
	}
}
