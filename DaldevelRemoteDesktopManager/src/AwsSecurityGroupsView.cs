/*
 * A view with no members of its own: both constructors hand the native handle or coder to
 * BaseView, and ReleaseDesignerOutlets is empty.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AwsSecurityGroupsView")]
	public class AwsSecurityGroupsView : BaseView
	{
		public AwsSecurityGroupsView (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsSecurityGroupsView(NSCoder coder) : base(coder)
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
