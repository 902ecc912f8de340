/*
 * Offers picklists for adding, choosing and filing entries. Each controller gives
 * PickListViewController two parallel arrays, the texts shown and the values behind them. Callers
 * then read the picked values back through typed accessors. AddConnectionViewController turns
 * picked kinds into new entries. SelectConnectionViewController returns one entry or null.
 * SelectGroupController builds an indented folder list from the groups of the given entries.
 */
using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Lists the kinds of entries the model offers; the picked kinds give new entries.
	/// </summary>
	public class AddConnectionViewController : PickListViewController
	{
		public AddConnectionViewController(ConnectionItemListViewModel model) : base("Add")
		{
			IConnectionTypeDescriptor[] types = model.GetItems();
			// The display names and the descriptors are passed as parallel arrays, so row n shows
			// the name of descriptor n.
			SetItems(types.Select(d => d.Name).ToArray(), types);
		}

		public Connection[] GetList()
		{
			// Builds one new entry per picked kind, in pick order; picking nothing gives an empty
			// array.
			return SelectedValues.Select(d => ConnectionItemListViewModel.CreateConnection((IConnectionTypeDescriptor)d)).ToArray();
		}
	}

	/// <summary>
	/// Picks one of the given entries (ActionManager.BrowseCredentials, the jump host).
	/// </summary>
	public class SelectConnectionViewController : PickListViewController
	{
		public SelectConnectionViewController(string title, Connection[] connections, string noneText) : base(title)
		{
			// The null placed first becomes the noneText row, so picking it yields a null
			// SelectedConnection.
			Connection[] values = new Connection[] { null }.Concat(connections).ToArray();
			SetItems(values.Select(c => c == null ? noneText : string.IsNullOrEmpty(c.Group) ? c.Name : c.Group + "\\" + c.Name).ToArray(), values);
		}

		/// <summary>
		/// Null when nothing is picked or the none row is picked.
		/// </summary>
		public Connection SelectedConnection => SelectedValues.FirstOrDefault() as Connection;
	}

	/// <summary>
	/// Picks a folder of the loaded entries; the first row is the root.
	/// </summary>
	public class SelectGroupController : PickListViewController
	{
		public SelectGroupController() : base("Folder")
		{
		}

		public bool ShowSessionGroup { get; set; }

		public bool ShowCredentialGroup { get; set; }

		public TreeListNode[] SelectedNodes => SelectedValues.Cast<TreeListNode>().ToArray();

		public void LoadConnectionList(Connection[] connections)
		{
			// The root row is named after the data source, or is blank when there is none, and it
			// has no parent.
			var root = new TreeListNode(Managers.ConnectionManager.DataSource?.Name ?? string.Empty, string.Empty, null);
			// Keys are folder paths compared ordinally and ignoring case, so "A\b" and "A\B" share
			// one node and rows come out ordered by path.
			var nodes = new System.Collections.Generic.SortedDictionary<string, TreeListNode>(System.StringComparer.OrdinalIgnoreCase);
			// Credential entries count only when ShowCredentialGroup is set, and all other entries
			// only when ShowSessionGroup is set.
			foreach (Connection connection in connections.Where(c => c.ConnectionType == ConnectionType.Credential ? ShowCredentialGroup : ShowSessionGroup))
			{
				// A group entry adds its own path (Group\Name); other entries add their Group.
				// Several paths are split on ';', and empty pieces are dropped.
				foreach (string group in Managers.GroupConnectionTypeManager.SanitizeGroup(connection.ConnectionType == ConnectionType.Group ? connection.Group + "\\" + connection.Name : connection.Group).Split(';').Where(g => g.Length > 0))
				{
					string[] levels = group.Split('\\');
					// Every prefix gets a node; "A\B\C" creates "A", "A\B" and "A\B\C", so a
					// parent always exists before its child looks it up.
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

			TreeListNode[] all = new[] { root }.Concat(nodes.Values).ToArray();
			// Root rows get no indent; other rows get two spaces per backslash-separated part of
			// their Tag, so a Tag of "A\B" gives four spaces.
			SetItems(all.Select(n => new string(' ', n.ParentNode == null ? 0 : 2 * n.Tag.ToString().Split('\\').Length) + n.Text).ToArray(), all);
		}
	}
}
