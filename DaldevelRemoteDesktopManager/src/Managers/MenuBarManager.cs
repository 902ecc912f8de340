using System.Linq;
using Client;
using Client.Mac.Controls;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The menu bar: the main menus with the Edit menu after File, then Window and Workspaces. The
	/// items the main menu builds without a place (account settings, panel toggles, terminal
	/// playback) go to File, View and Tools.
	/// </summary>
	public class MenuBarManager : BaseMenuManager
	{
		readonly MainMenuManager main;

		public MenuBarManager(MainMenuManager main)
		{
			this.main = main;
			var file = main.MnuFile.DropDownItems;
			file.Insert(file.IndexOf(main.MnuRDMOBackup) + 1, main.MnuMyAccountInfo);
			main.MnuView.DropDownItems.AddRange(new IToolStripMenuItem[] { new ToolStripSeparator(), main.MnuToggleNavigation, main.MnuToggleDetails, main.MnuToggleDashboard });
			main.MnuTools.DropDownItems.Add(main.MnuTrpPlayer);
		}

		public override IToolStripMenuItem[] Menus
		{
			get
			{
				var menus = this.main.Menus.ToList();
				menus.InsertRange(1, this.main.EditMenuManager.Menus);
				menus.Insert(menus.IndexOf(this.main.MnuHelp), this.main.MnuWindow);
				if (this.main.MnuWorkspaces.Visible)
					menus.Insert(menus.IndexOf(this.main.MnuHelp), this.main.MnuWorkspaces);
				return menus.ToArray();
			}
		}

		protected override void InternalSetControlStates()
		{
			this.main.SetControlStates();
		}
	}
}
