using System;
using AppKit;
using Foundation;

namespace Client
{
	/// <summary>
	/// A password field; the whole view is enabled or disabled through IsEnabled, which can be bound.
	/// </summary>
	[Register("RDMPasswordView")]
	public class RDMPasswordView : NSView
	{
		bool isEnabled = true;

		public RDMPasswordView()
		{
			TextField = new NSSecureTextField();
			AddSubview(TextField);
		}

		public RDMPasswordView(IntPtr handle) : this()
		{
		}

		[Export("initWithCoder:")]
		public RDMPasswordView(NSCoder coder) : this()
		{
		}

		public NSTextField TextField { get; private set; }

		public bool ShowOptionButton { get; set; }

		public bool ShowToggleButton { get; set; }

		[Export("IsEnabled")]
		public bool IsEnabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				TextField.Enabled = value;
			}
		}
	}
}
