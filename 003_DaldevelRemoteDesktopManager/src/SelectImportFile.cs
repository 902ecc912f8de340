using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Utils;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Configuration;
using ObjCRuntime;
using Client.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager;
using Client;
using Daldevel.RemoteDesktopManager.Business.DashBoard;
using Daldevel.RemoteDesktopManager.UI.iOS.Help;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Registered so the nib can create this view class by name.
	/// </summary>
	[Register ("SelectImportFile")]
	public class SelectImportFile : BaseView
	{
		/// <summary>
		/// Used when the runtime wraps an existing native instance.
		/// </summary>
		public SelectImportFile (IntPtr handle) : base (handle)
		{
            
		}

		/// <summary>
		/// Called when the view is loaded from the nib archive.
		/// </summary>
		[Export ("initWithCoder:")]
		public SelectImportFile (NSCoder coder) : base (coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
