using System;
using AppKit;
using Foundation;

namespace Client
{
	/// <summary>
	/// Every constructor calls Initialize, so a derived controller sets its defaults there.
	/// </summary>
	public class BaseViewController : NSViewController
	{
		public BaseViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public BaseViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public BaseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// Asked when the dialog's OK is clicked; false keeps the dialog open.
		/// </summary>
		public virtual bool OnBeforeOKClick()
		{
			return true;
		}
	}
}
