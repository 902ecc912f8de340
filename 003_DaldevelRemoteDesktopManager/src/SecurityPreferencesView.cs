using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityPreferencesView")]
	public class SecurityPreferencesView : BaseView
	{
		public SecurityPreferencesView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityPreferencesView(NSCoder coder) : base(coder)
		{
		}
	}
}
