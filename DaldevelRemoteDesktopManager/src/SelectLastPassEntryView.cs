/*
 * Defines a view class with no outlets that can be created from a native handle or decoded from an
 * archived nib by Cocoa.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectLastPassEntryView")]
	public class SelectLastPassEntryView : BaseView
	{
		public SelectLastPassEntryView (IntPtr handle) : base (handle)
		{
            
		}

		[Export ("initWithCoder:")]
		public SelectLastPassEntryView (NSCoder coder) : base (coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
