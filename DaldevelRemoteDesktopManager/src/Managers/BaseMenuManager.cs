using Client;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// A set of menus whose states are computed from the application's state on demand.
	/// </summary>
	public class BaseMenuManager
	{
		/// <summary>
		/// The main window, set by the application delegate once it is created.
		/// </summary>
		public static IMainForm MainForm { get; set; }

		public virtual IToolStripMenuItem[] Menus
		{
			get { return new IToolStripMenuItem[0]; }
		}

		public void SetControlStates()
		{
			InternalSetControlStates();
		}

		protected virtual void InternalSetControlStates()
		{
		}
	}
}
