/*
 * A registered view that can be loaded from a nib through initWithCoder and raises DidMoveToWindow
 * after the base handling whenever it moves to a window.
 */
using System;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionView")]
	public class ConnectionView : BaseView
	{
		[Export("initWithCoder:")]
		public ConnectionView(NSCoder coder) : base(coder)
		{
		}

		public event Action DidMoveToWindow;

		// The size the hosting panel gives the editor.
		public CGSize PreferredSize { get; set; }

		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			DidMoveToWindow?.Invoke();
		}
	}
}
