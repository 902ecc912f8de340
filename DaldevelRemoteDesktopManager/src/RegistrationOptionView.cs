using System;
using AppKit;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RegistrationOptionView")]
	public class RegistrationOptionView : BaseView
	{
		CGSize? preferredSize;

		[Export("initWithCoder:")]
		public RegistrationOptionView(NSCoder coder) : base(coder)
		{
		}

		public event System.Action DidMoveToWindow;

		// The size the dialog gives the view; the nib's frame until the controller changes it.
		public CGSize PreferredSize
		{
			get { return this.preferredSize ?? this.Frame.Size; }
			set { this.preferredSize = value; }
		}

		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			this.DidMoveToWindow?.Invoke();
		}
	}
}
