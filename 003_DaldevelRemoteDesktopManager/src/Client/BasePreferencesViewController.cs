using AppKit;
using Foundation;

namespace Client
{
	/// <summary>
	/// A page of the preferences window: it applies or reverts its changes when asked.
	/// </summary>
	public class BasePreferencesViewController : BaseViewController
	{
		[Export("initWithCoder:")]
		public BasePreferencesViewController(NSCoder coder) : base(coder)
		{
		}

		public BasePreferencesViewController(string nibName) : base(nibName, NSBundle.MainBundle)
		{
		}

		public bool HasChanges { get; set; }

		public virtual NSImage Icon
		{
			get { return null; }
		}

		public virtual bool ApplyChanges()
		{
			return true;
		}

		public virtual bool RevertChanges()
		{
			return true;
		}

		public virtual void WillAppear()
		{
		}
	}
}
