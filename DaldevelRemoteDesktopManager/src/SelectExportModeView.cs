/*
 * Defines an empty view class that Cocoa can create either by wrapping an existing native handle
 * or by decoding it from an archived nib.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectExportModeView")]
	public class SelectExportModeView : BaseView
	{
		public SelectExportModeView (IntPtr handle) : base (handle)
		{
            
		}

		[Export ("initWithCoder:")]
		public SelectExportModeView (NSCoder coder) : base (coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
