/*
 * Is an NSView registered as BaseView so that nibs can create it by name.
 */
using System;
using AppKit;
using Foundation;

namespace Client
{
	[Register("BaseView")]
	public class BaseView : NSView
	{
		public BaseView()
		{
		}

		public BaseView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseView(NSCoder coder) : base(coder)
		{
		}
	}
}
