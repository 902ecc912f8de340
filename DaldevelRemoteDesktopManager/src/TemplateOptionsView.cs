/*
 * Registers TemplateOptionsView as a BaseView subclass with the native-handle and NSCoder
 * constructors XIB loading needs.
 */
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TemplateOptionsView")]
	public class TemplateOptionsView : BaseView
	{
		public TemplateOptionsView (nint handle) : base (handle)
		{
		}
        
        [Export("initWithCoder:")]
        public TemplateOptionsView(NSCoder coder)
            : base(coder)
        {
        }

        void releaseDesigner()
        {
        }
    }
}
