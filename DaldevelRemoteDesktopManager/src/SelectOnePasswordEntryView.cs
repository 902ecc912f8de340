/*
 * Defines a view class with no outlets that can be created from a native handle or decoded from an
 * archived nib by Cocoa.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectOnePasswordEntryView")]
	public class SelectOnePasswordEntryView : BaseView
	{
		public SelectOnePasswordEntryView (IntPtr handle) : base (handle)
		{
            
		}

		[Export ("initWithCoder:")]
		public SelectOnePasswordEntryView (NSCoder coder) : base (coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
