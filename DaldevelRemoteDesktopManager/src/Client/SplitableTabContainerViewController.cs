using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
	/// <summary>
	/// The tabs of the main window, one for each embedded view.
	/// </summary>
	public class SplitableTabContainerViewController : NSViewController
	{
		readonly NSTabView tabView = new NSTabView();
		readonly Dictionary<NSTabViewItem, IFormConnectionContainer> views = new Dictionary<NSTabViewItem, IFormConnectionContainer>();

		public SplitableTabContainerViewController()
		{
			View = tabView;
		}

		public IFormConnectionContainer SelectedView
		{
			get
			{
				var selected = tabView.Selected;
				return selected != null && views.TryGetValue(selected, out var view) ? view : null;
			}
		}

		public void Open(Daldevel.RemoteDesktopManager.IEmbeddedView view, string label, bool forceNewTab, bool shouldSelect)
		{
			var tab = forceNewTab ? null : views.FirstOrDefault(pair => pair.Value == view).Key;
			if (tab == null)
			{
				tab = new NSTabViewItem { Label = label ?? string.Empty, View = view.View };
				views[tab] = view;
				tabView.Add(tab);
			}

			if (shouldSelect)
				tabView.Select(tab);
		}

		/// <summary>
		/// Closes the view's tab and disposes its view (what it runs ends with it); a session shown only there is no longer opened.
		/// </summary>
		public void Close(IFormConnectionContainer view)
		{
			foreach (var tab in views.Where(pair => pair.Value == view).Select(pair => pair.Key).ToList())
			{
				tabView.Remove(tab);
				views.Remove(tab);
				(view as System.IDisposable)?.Dispose();
			}
			var connection = Connection(view);
			if (connection != null && ViewsOf(connection).Length == 0)
				OpenedConnectionManager.Closed(connection);
			BaseMenuManager.MainForm?.RefreshView(false);
		}

		static Connection Connection(IFormConnectionContainer view)
		{
			return (view as BaseEmbeddedViewController)?.EmbeddedConnectionResult?.Connection;
		}

		/// <summary>
		/// The views that show the session.
		/// </summary>
		public Daldevel.RemoteDesktopManager.IEmbeddedView[] ViewsOf(Connection connection)
		{
			return views.Values.Where(view => Connection(view)?.ID == connection.ID).Cast<Daldevel.RemoteDesktopManager.IEmbeddedView>().ToArray();
		}

		public void CloseAll()
		{
			foreach (var view in views.Values.ToList())
				Close(view);
		}

		/// <summary>
		/// Shows each tab's current title.
		/// </summary>
		public void RefreshDisplay()
		{
			foreach (var pair in views)
			{
				if (pair.Value is Daldevel.RemoteDesktopManager.IEmbeddedView view && !string.IsNullOrEmpty(view.Title))
					pair.Key.Label = view.Title;
			}
		}

		/// <summary>
		/// The sessions opened in the tabs, as a workspace pane.
		/// </summary>
		public Daldevel.RemoteDesktopManager.Business.WorkspaceSplitItem ToWorkspaceSplitItem()
		{
			var item = new Daldevel.RemoteDesktopManager.Business.WorkspaceSplitItem();
			item.ConnectionIDs.AddRange(views.Values.Select(Connection).Where(connection => connection != null).Select(connection => connection.ID));
			return item;
		}
	}
}
