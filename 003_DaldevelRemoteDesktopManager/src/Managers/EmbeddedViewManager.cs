using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Opens views in tabs of the main window.
	/// </summary>
	public static class EmbeddedViewManager
	{
		static SplitableTabContainerViewController Tabs
		{
			get { return (BaseMenuManager.MainForm as ISplitableForm)?.SplitableTabContainer; }
		}

		public static object ActiveMdiChild
		{
			get { return Tabs?.SelectedView; }
		}

		public static void Open(Connection connection, IEmbeddedView view, OpenConnectionMode openConnectionMode = OpenConnectionMode.Normal, bool forceNewTab = false, bool shouldSelect = true, string overrideName = null)
		{
			Tabs?.Open(view, overrideName ?? view.Title, forceNewTab, shouldSelect);
		}

		public static void Close(IFormConnectionContainer container)
		{
			Tabs?.Close(container);
		}

		public static void CloseAllEmbeddedView()
		{
			Tabs?.CloseAll();
		}
	}
}
