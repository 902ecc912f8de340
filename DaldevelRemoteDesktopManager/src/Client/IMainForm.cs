/*
 * Lets menus and other code drive the main window (filter focus, refreshing, pane toggles,
 * relayout) and reach a form's splittable tab container without knowing the window's class.
 */
namespace Client
{
	/// <summary>
	/// The main window as the menus see it (BaseMenuManager.MainForm).
	/// </summary>
	public interface IMainForm
	{
		bool CanFocusFilter();
		void FocusFilter();
		void RefreshRepositories();
		void RefreshView(bool reload);
		void ReinitializeSplitDetail();
		void ReinitializeWindow();
		void SetToolbarItemsVisibility();
		void ToggleDashboard();
		void ToggleDetails();
		void ToggleNavigation();
		void UpdateDataSourceAndRepositoryLocation();
		void UpdateNavigationTabLocation();
	}

	public interface ISplitableForm
	{
		SplitableTabContainerViewController SplitableTabContainer { get; }
	}
}
