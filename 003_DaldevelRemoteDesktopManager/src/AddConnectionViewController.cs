using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Lists the kinds of entries the model offers; the picked kinds give new entries.
	/// </summary>
	public class AddConnectionViewController : ListViewController
	{
		public AddConnectionViewController(ConnectionItemListViewModel model)
		{
			Title = "Add";
			SetItems(model.GetItems().Select(d => new ListItem(d.Name, d)).ToArray());
		}

		public Connection[] GetList()
		{
			return SelectedItems.Select(i => ConnectionItemListViewModel.CreateConnection((IConnectionTypeDescriptor)i.Value)).ToArray();
		}
	}

	/// <summary>
	/// Picks one of the given entries (ActionManager.BrowseCredentials, the jump host).
	/// </summary>
	public class SelectConnectionViewController : ListViewController
	{
		public SelectConnectionViewController(string title, Connection[] connections, string noneText)
		{
			Title = title;
			var items = connections.Select(c => new ListItem(string.IsNullOrEmpty(c.Group) ? c.Name : c.Group + "\\" + c.Name, c));
			SetItems((noneText == null ? items : new[] { new ListItem(noneText, null) }.Concat(items)).ToArray());
		}

		public Connection SelectedConnection => SelectedItems.FirstOrDefault()?.Value as Connection;
	}

	/// <summary>
	/// Picks a folder of the loaded entries; the first row is the root.
	/// </summary>
	public class SelectGroupController : ListViewController
	{
		public SelectGroupController()
		{
			Title = "Folder";
		}

		public bool ShowSessionGroup { get; set; }

		public bool ShowCredentialGroup { get; set; }

		public TreeListNode[] SelectedNodes => SelectedItems.Select(i => (TreeListNode)i.Value).ToArray();

		public void LoadConnectionList(Connection[] connections)
		{
			var root = new TreeListNode(Managers.ConnectionManager.DataSource?.Name ?? string.Empty, string.Empty, null);
			var nodes = new System.Collections.Generic.SortedDictionary<string, TreeListNode>(System.StringComparer.OrdinalIgnoreCase);
			foreach (Connection connection in connections.Where(c => c.ConnectionType == ConnectionType.Credential ? ShowCredentialGroup : ShowSessionGroup))
			{
				foreach (string group in Managers.GroupConnectionTypeManager.SanitizeGroup(connection.Group).Split(';').Where(g => g.Length > 0))
				{
					string[] levels = group.Split('\\');
					for (int i = 1; i <= levels.Length; i++)
					{
						string path = string.Join("\\", levels.Take(i));
						if (!nodes.ContainsKey(path))
						{
							nodes[path] = new TreeListNode(levels[i - 1], path, i == 1 ? root : nodes[string.Join("\\", levels.Take(i - 1))]);
						}
					}
				}
			}

			SetItems(new[] { new ListItem(root.Text, root) }.Concat(nodes.Values.Select(n => new ListItem(new string(' ', 2 * n.Tag.ToString().Count(ch => ch == '\\') + 2) + n.Text, n))).ToArray());
		}
	}
}
