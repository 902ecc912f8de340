/*
 * Defines an empty view class that Cocoa can create by wrapping a native handle or by decoding it
 * from an archived nib.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectImportFile")]
	public class SelectImportFile : BaseView
	{
		public SelectImportFile (IntPtr handle) : base (handle)
		{
            
		}

		[Export ("initWithCoder:")]
		public SelectImportFile (NSCoder coder) : base (coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
