/*
 * Runs the main window and lays it out by hand: a fixed-width navigation column on the left, and
 * the tab container filling the rest. The session list is an NSArrayController of SessionItem
 * wrappers, and the table's content, name column and selection are bound to it. RefreshView
 * rebuilds those wrappers from the cached connections, filtered and grouped by folder. Observing
 * the selection keeps the details label current and raises SelectionChanged. The panel toggles
 * change OptionManager.Options, save them at once, and then re-apply visibility and layout.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace RemoteDesktopManager
{
	/// <summary>
	/// The main window: the session list with its filter on the left, the details and dashboard
	/// panels under it, and the tabs of embedded views on the right.
	/// </summary>
	[Register("MainWindowController")]
	public class MainWindowController : NSWindowController, IMainForm, ISplitableForm, IConnectionSource
	{
		/// <summary>
		/// Used both for the first window and by ReinitializeWindow.
		/// </summary>
		static readonly CGRect DefaultFrame = new CGRect(100, 100, 1000, 650);
		/// <summary>
		/// UpdateNavigationTabLocation moves the tabs right by this amount while the navigation
		/// panel is visible.
		/// </summary>
		const int NavigationWidth = 300;

		readonly NSArrayController sessions = new NSArrayController();
		readonly NSView navigation = new NSView(new CGRect(0, 0, NavigationWidth, 650));
		readonly NSTableView table = new NSTableView();
		readonly NSTextField details = NSTextField.CreateLabel(string.Empty);
		readonly NSBox dashboard = new NSBox { Title = "Dashboard" };
		readonly NSTextField dashboardText = NSTextField.CreateLabel(string.Empty);
		/// <summary>
		/// The last loaded connections. Filtering works on this cache, and only RefreshView(true)
		/// reloads it.
		/// </summary>
		Connection[] connections = new Connection[0];

		public MainWindowController() : base(new NSWindow(DefaultFrame, NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false))
		{
			SplitableTabContainerViewController = new SplitableTabContainerViewController();
			// The weak delegate sends controlTextDidChange: to this controller. The field must
			// exist before RefreshView, which reads its text.
			txtFilter = new NSTextField(new CGRect(0, 620, NavigationWidth, 24)) { WeakDelegate = this };

			var column = new NSTableColumn("name") { Title = "Sessions" };
			// Each row's value is the "name" key that SessionItem exports.
			column.Bind(new NSString("value"), sessions, "arrangedObjects.name", null);
			table.AddColumn(column);
			table.Bind(new NSString("content"), sessions, "arrangedObjects", null);
			// Binding selectionIndexes keeps the table's selection and the controller's selection
			// the same.
			table.Bind(new NSString("selectionIndexes"), sessions, "selectionIndexes", null);
			// Frames count up from the bottom: dashboard 0–60, details 60–120, list 120–620,
			// filter 620–644.
			var scroll = new NSScrollView { Frame = new CGRect(0, 120, NavigationWidth, 500), DocumentView = table, HasVerticalScroller = true };
			details.Frame = new CGRect(0, 60, NavigationWidth, 60);
			dashboard.Frame = new CGRect(0, 0, NavigationWidth, 60);
			dashboard.ContentView = dashboardText;
			navigation.AddSubview(txtFilter);
			navigation.AddSubview(scroll);
			navigation.AddSubview(details);
			navigation.AddSubview(dashboard);

			var content = new NSView(new CGRect(0, 0, DefaultFrame.Width, DefaultFrame.Height));
			Window.ContentView = content;
			content.AddSubview(navigation);
			content.AddSubview(SplitableTabContainerViewController.View);
			// Only this key path is observed, so ObserveValue runs on selection changes alone.
			sessions.AddObserver(this, new NSString("selectionIndexes"), NSKeyValueObservingOptions.New, IntPtr.Zero);

			SetToolbarItemsVisibility();
			// Loads the connections from the data source for the first time.
			RefreshView(true);
		}

		/// <summary>
		/// Raised when the selected sessions change.
		/// </summary>
		public event EventHandler SelectionChanged;

		[Outlet]
		public NSTextField txtFilter { get; private set; }

		public SplitableTabContainerViewController SplitableTabContainerViewController { get; private set; }

		public SplitableTabContainerViewController SplitableTabContainer
		{
			get { return SplitableTabContainerViewController; }
		}

		/// <summary>
		/// The sessions selected in the list (a session shown in several folders counts once).
		/// </summary>
		public Connection[] SelectedConnections
		{
			// Shortcuts put the same Connection into several SessionItems, so Distinct folds those
			// copies into one.
			get { return sessions.SelectedObjects.OfType<SessionItem>().Select(item => item.Connection).Distinct().ToArray(); }
		}

		/// <summary>
		/// The selected sessions, or those a selected group holds, in its folder or below.
		/// </summary>
		public Connection[] CurrentConnections
		{
			get
			{
				if (CurrentGroupConnection == null)
					return SelectedConnections;

				string path = CurrentFolder;
				// Matching "path\" keeps sibling folders out. For path "A", sessions in "A" and
				// "A\B" match, but "AB" does not. Groups themselves are left out.
				return connections.Where(c => c.ConnectionType != ConnectionType.Group && (c.Group == path || (c.Group ?? string.Empty).StartsWith(path + "\\"))).ToArray();
			}
		}

		/// <summary>
		/// The folder a selected group stands for, else the folder of the first selected session.
		/// </summary>
		public string CurrentFolder
		{
			get
			{
				Connection group = CurrentGroupConnection;
				if (group == null)
					return SelectedConnections.FirstOrDefault()?.Group;

				// A group "Web" in "Prod" gives "Prod\Web"; a group "Web" at the root gives "Web".
				return string.IsNullOrEmpty(group.Group) ? group.Name : group.Group + "\\" + group.Name;
			}
		}

		public Connection CurrentConnectionWithGroup
		{
			// Returns null unless exactly one distinct session is selected.
			get { return SelectedConnections.Length == 1 ? SelectedConnections[0] : null; }
		}

		public Connection CurrentGroupConnection
		{
			get { return CurrentConnectionWithGroup?.ConnectionType == ConnectionType.Group ? CurrentConnectionWithGroup : null; }
		}

		public bool IsConnectionRootSelected
		{
			// An empty selection is treated as the root being selected.
			get { return SelectedConnections.Length == 0; }
		}

		public bool CanFocusFilter()
		{
			return !OptionManager.Options.HideNavigationPanel;
		}

		public void FocusFilter()
		{
			Window.MakeFirstResponder(txtFilter);
		}

		public void RefreshRepositories()
		{
			RefreshView(true);
		}

		/// <summary>
		/// Shows the sessions again, by folder (a session also in each folder of its shortcuts), sorted entries
		/// in their order, children under their parent; reload reads them from the data source first.
		/// </summary>
		public void RefreshView(bool reload)
		{
			if (reload)
				connections = ConnectionManager.Connections ?? new Connection[0];

			var filter = txtFilter.StringValue;
			// Read before Content is replaced, because replacing it drops the selection.
			var selected = SelectedConnections;
			// The filter is a case-insensitive substring match on Name; a null name matches only
			// an empty filter. Each entry then yields one (folder, entry) pair for its own group
			// plus one per shortcut. The pairs are sorted by folder, then SortPriority, then Name.
			// Each entry is followed by its Children, which are not filtered here.
			var items = UIService.GetViewModeConnections(connections).Where(c => string.IsNullOrEmpty(filter) || (c.Name ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
				.SelectMany(c => c.Shortcuts.Prepend(c.Group).Select(group => (group, c))).OrderBy(e => e.group).ThenBy(e => e.c.SortPriority).ThenBy(e => e.c.Name)
				.SelectMany(e => e.c.Children.Prepend(e.c)).Select(c => new SessionItem(c)).ToArray();
			sessions.Content = NSArray.FromNSObjects(items);
			// The items are new objects, so the selection is restored by ID, and every copy of a
			// selected session is selected again.
			sessions.SelectedObjects = items.Where(item => selected.Any(c => c.ID == item.Connection.ID)).ToArray();
			UpdateDataSourceAndRepositoryLocation();
			UpdateDetails();
		}

		public void ReinitializeSplitDetail()
		{
			// Both panels are shown again and the options are saved before the layout is redone.
			OptionManager.Options.HideNavigationPanel = false;
			OptionManager.Options.HideDetailsPanel = false;
			OptionManager.SaveOptions(false);
			SetToolbarItemsVisibility();
		}

		public void ReinitializeWindow()
		{
			Window.SetFrame(DefaultFrame, true);
			// The frame has changed, so the tabs are fitted to the new content size.
			UpdateNavigationTabLocation();
		}

		/// <summary>
		/// Shows or hides the panels as the options say.
		/// </summary>
		public void SetToolbarItemsVisibility()
		{
			navigation.Hidden = OptionManager.Options.HideNavigationPanel;
			details.Hidden = OptionManager.Options.HideDetailsPanel;
			// The dashboard option is a "show" flag, while the other two are "hide" flags, hence
			// the negation.
			dashboard.Hidden = !OptionManager.Options.ShowDashboardSectionPane;
			UpdateNavigationTabLocation();
		}

		public void ToggleDashboard()
		{
			OptionManager.Options.ShowDashboardSectionPane = !OptionManager.Options.ShowDashboardSectionPane;
			// Every toggle saves the options at once.
			OptionManager.SaveOptions(false);
			SetToolbarItemsVisibility();
		}

		public void ToggleDetails()
		{
			OptionManager.Options.HideDetailsPanel = !OptionManager.Options.HideDetailsPanel;
			OptionManager.SaveOptions(false);
			SetToolbarItemsVisibility();
		}

		public void ToggleNavigation()
		{
			OptionManager.Options.HideNavigationPanel = !OptionManager.Options.HideNavigationPanel;
			OptionManager.SaveOptions(false);
			SetToolbarItemsVisibility();
		}

		/// <summary>
		/// The window title names the data source; the dashboard counts its sessions.
		/// </summary>
		public void UpdateDataSourceAndRepositoryLocation()
		{
			var dataSource = ConnectionManager.DataSource;
			// Uses the data source's Name when it has one, otherwise its TypeName; with no data
			// source the title is just the application name.
			Window.Title = dataSource == null ? ApplicationManager.ApplicationName : ApplicationManager.ApplicationName + " - " + (string.IsNullOrEmpty(dataSource.Name) ? dataSource.TypeName : dataSource.Name);
			// Counts every loaded entry, groups included, whatever the filter shows.
			dashboardText.StringValue = string.Format("{0} sessions", connections.Length);
		}

		/// <summary>
		/// The tabs take the width the navigation panel leaves.
		/// </summary>
		public void UpdateNavigationTabLocation()
		{
			var left = navigation.Hidden ? 0 : NavigationWidth;
			var size = Window.ContentView.Frame.Size;
			// With the panel shown and a content width of 1000, the tabs start at x=300 and are
			// 700 wide.
			SplitableTabContainerViewController.View.Frame = new CGRect(left, 0, size.Width - left, size.Height);
		}

		[Export("controlTextDidChange:")]
		public void ControlTextDidChange(NSNotification notification)
		{
			// Filters the cached connections on each keystroke without going back to the data
			// source.
			RefreshView(false);
		}

		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			UpdateDetails();
			// The details are updated before listeners are told, so they see the new state.
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		void UpdateDetails()
		{
			var selected = SelectedConnections;
			// Name, type and folder on three lines for a single selection; anything else clears
			// the label.
			details.StringValue = selected.Length == 1 ? string.Format("{0}\n{1}\n{2}", selected[0].Name, selected[0].ConnectionType, selected[0].Group) : string.Empty;
		}

		/// <summary>
		/// An NSObject wrapper, so the bindings can read "name" through key-value coding.
		/// </summary>
		class SessionItem : NSObject
		{
			public SessionItem(Connection connection)
			{
				Connection = connection;
			}

			public Connection Connection { get; private set; }

			[Export("name")]
			public string Name
			{
				get { return Connection.Name; }
			}
		}
	}
}
