using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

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

		public static void Open(Connection connection, IEmbeddedView view, OpenConnectionMode openConnectionMode = OpenConnectionMode.Normal, bool forceNewTab = false, bool shouldSelect = true, Core.Graphics.IImage overrideName = null)
		{
			Tabs?.Open(view, view.Title, forceNewTab, shouldSelect);
		}

		/// <summary>
		/// Opens the session in a tab: an AWS session lists its account, a text document shows its
		/// text, read-only; a document that cannot be read throws IOException. False for any other session.
		/// </summary>
		public static bool OpenConnection(Connection connection)
		{
			var result = new EmbeddedConnectionResult(connection);
			IEmbeddedView view;
			if (connection.ConnectionType == ConnectionType.AWSConsole)
				view = new EmbeddedAwsViewController(result);
			else if (connection.ConnectionType == ConnectionType.Document && connection.Document.IsText)
				view = new EmbeddedTextViewController(result, new NSAttributedString(connection.Document.GetText())) { Title = connection.Name };
			else
				return false;

			Open(connection, view);
			return true;
		}

		public static void Close(IFormConnectionContainer container)
		{
			Tabs?.Close(container);
		}

		/// <summary>
		/// The views in the tabs that show the session.
		/// </summary>
		public static IEmbeddedView[] ViewsOf(Connection connection)
		{
			return Tabs?.ViewsOf(connection) ?? new IEmbeddedView[0];
		}

		public static void CloseAllEmbeddedView()
		{
			Tabs?.CloseAll();
		}
	}
}
