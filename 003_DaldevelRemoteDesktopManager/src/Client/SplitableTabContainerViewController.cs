using System.Collections.Generic;
using System.Linq;
using AppKit;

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
		/// A closed tab's view is disposed: what it runs ends with it.
		/// </summary>
		public void Close(IFormConnectionContainer view)
		{
			foreach (var tab in views.Where(pair => pair.Value == view).Select(pair => pair.Key).ToList())
			{
				tabView.Remove(tab);
				views.Remove(tab);
				(view as System.IDisposable)?.Dispose();
			}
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
			item.ConnectionIDs.AddRange(views.Values.Select(view => (view as BaseEmbeddedViewController)?.EmbeddedConnectionResult?.Connection)
				.Where(connection => connection != null).Select(connection => connection.ID));
			return item;
		}
	}
}
