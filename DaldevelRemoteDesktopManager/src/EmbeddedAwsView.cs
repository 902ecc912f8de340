using System;
using Foundation;
using AppKit;
using CoreGraphics;
using Amazon.EC2.Model;
using Client;
using Daldevel.RemoteDesktopManager.Data;
using System.Runtime.CompilerServices;
#pragma warning disable CS0219

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// View class registered with the Objective-C runtime under this name so the nib can
	/// instantiate it; it adds nothing to BaseView.
	/// </summary>
	[Register("EmbeddedAwsView")]
	public class EmbeddedAwsView : BaseView
	{
		public EmbeddedAwsView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public EmbeddedAwsView(NSCoder coder) : base(coder)
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
