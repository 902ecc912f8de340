using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A saved arrangement of the sessions opened in tabs, opened again all at once.
	/// </summary>
	public class Workspace
	{
		public Workspace()
		{
		}

		public Workspace(WorkspaceSplitItem root)
		{
			this.Root = root;
		}

		public string Name { get; set; }

		public WorkspaceSplitItem Root { get; set; }
	}

	/// <summary>
	/// One pane of a workspace: the sessions opened in its tabs.
	/// </summary>
	public class WorkspaceSplitItem
	{
		public List<string> ConnectionIDs { get; set; } = new List<string>();

		public bool IsValid()
		{
			return this.ConnectionIDs.Count > 0;
		}
	}
}
