/*
 * A view registered by name so that a nib can create it through initWithCoder:.
 */
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityPreferencesView")]
	public class SecurityPreferencesView : BaseView
	{
		[Export("initWithCoder:")]
		public SecurityPreferencesView(NSCoder coder) : base(coder)
		{
		}
	}
}
