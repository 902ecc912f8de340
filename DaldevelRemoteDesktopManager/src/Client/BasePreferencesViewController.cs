/*
 * Is the base of a preferences page. Subclasses override ApplyChanges and RevertChanges, and the
 * window's applyChanges: and revertChanges: actions call them. Options are saved only when
 * ApplyChanges returns true, and HasChanges notifies bindings through KVO.
 */
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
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

		bool hasChanges;

		[Export("hasChanges")]
		public bool HasChanges
		{
			get { return hasChanges; }
			set
			{
				// The will and did notifications let views bound to "hasChanges" update.
				WillChangeValue("hasChanges");
				hasChanges = value;
				DidChangeValue("hasChanges");
			}
		}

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

		[Action("applyChanges:")]
		void OnApply(NSObject sender)
		{
			// A page that returns false keeps the options unsaved.
			if (ApplyChanges())
				OptionManager.SaveOptions(true);
		}

		[Action("revertChanges:")]
		void OnRevert(NSObject sender)
		{
			RevertChanges();
		}
	}
}
