/*
 * Is a password control registered for nibs: a secure field, with a hidden plain label one row
 * above it that mirrors the text. The Show and Copy buttons are hidden until ShowToggleButton or
 * ShowOptionButton is set. The view is the field's delegate, so the label follows typing.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
	/// <summary>
	/// A password field, with a button that shows the password beside it and one that copies it.
	/// The bindable IsEnabled enables them all.
	/// </summary>
	[Register("RDMPasswordView")]
	public class RDMPasswordView : NSView
	{
		readonly NSSecureTextField textField = new NSSecureTextField(new CGRect(0, 0, 200, 22));
		readonly NSTextField shownPassword = NSTextField.CreateLabel(string.Empty);
		readonly NSButton toggleButton = new NSButton(new CGRect(204, 0, 60, 22)) { Title = "Show", Hidden = true };
		readonly NSButton optionButton = new NSButton(new CGRect(268, 0, 60, 22)) { Title = "Copy", Hidden = true };
		bool isEnabled = true;

		[Export("initWithCoder:")]
		public RDMPasswordView(NSCoder coder) : base(coder)
		{
			Build();
		}

		public RDMPasswordView(CGRect frame) : base(frame)
		{
			Build();
		}

		public NSTextField TextField
		{
			get { return textField; }
		}

		public bool ShowToggleButton
		{
			set { toggleButton.Hidden = !value; }
		}

		public bool ShowOptionButton
		{
			set { optionButton.Hidden = !value; }
		}

		[Export("IsEnabled")]
		public bool IsEnabled
		{
			get { return isEnabled; }
			// One value sets the flag, the field and both buttons.
			set { isEnabled = textField.Enabled = toggleButton.Enabled = optionButton.Enabled = value; }
		}

		void Build()
		{
			shownPassword.Frame = new CGRect(0, 22, 330, 22);
			shownPassword.Hidden = true;
			// Makes the field call controlTextDidChange here as the user types.
			textField.WeakDelegate = this;
			toggleButton.Activated += (sender, e) =>
			{
				shownPassword.Hidden = !shownPassword.Hidden;
				toggleButton.Title = shownPassword.Hidden ? "Show" : "Hide";
				// Text set by code raises no controlTextDidChange, so the label is refreshed when
				// it is toggled.
				ControlTextDidChange(null);
			};
			optionButton.Activated += (sender, e) =>
			{
				// Clearing first leaves only this string on the general pasteboard.
				NSPasteboard.GeneralPasteboard.ClearContents();
				NSPasteboard.GeneralPasteboard.SetStringForType(textField.StringValue, NSPasteboard.NSPasteboardTypeString);
			};
			AddSubview(textField);
			AddSubview(shownPassword);
			AddSubview(toggleButton);
			AddSubview(optionButton);
		}

		[Export("controlTextDidChange:")]
		public void ControlTextDidChange(NSNotification notification)
		{
			// The notification is not read, so null is accepted.
			shownPassword.StringValue = textField.StringValue;
		}
	}
}
