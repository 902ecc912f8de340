using System;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The session menu's entry commands: each changes the data source, then the list shows it.
	/// A folder is a Group entry; the entries in it have its path (Group\Name) as their Group.
	/// </summary>
	public static partial class ActionManager
	{
		static string EntryPath(Connection connection)
		{
			return string.IsNullOrEmpty(connection.Group) ? connection.Name : connection.Group + "\\" + connection.Name;
		}

		static bool IsInFolder(string group, string folder)
		{
			return group == folder || (group ?? string.Empty).StartsWith(folder + "\\");
		}

		/// <summary>
		/// The paths of the folders among the entries.
		/// </summary>
		static string[] FolderPaths(Connection[] connections)
		{
			return connections.Where(c => c.ConnectionType == ConnectionType.Group).Select(EntryPath).ToArray();
		}

		static void RefreshEntries()
		{
			BaseMenuManager.MainForm?.RefreshView(true);
		}

		/// <summary>
		/// A folder path chosen in the folder picker ("" for the root); null when cancelled or none is chosen.
		/// </summary>
		static string PickEntryFolder()
		{
			var controller = new SelectGroupController { ShowSessionGroup = true, ShowCredentialGroup = true };
			controller.LoadConnectionList(ConnectionManager.Connections);
			return DialogHelper.RunSheetForController(controller) == DialogResult.OK ? controller.SelectedNodes.FirstOrDefault()?.Tag as string : null;
		}

		/// <summary>
		/// Gives the entry its folder and name; a folder takes the entries and folders in it along.
		/// </summary>
		static void PlaceEntry(Connection connection, string group, string name)
		{
			string old = EntryPath(connection);
			connection.Group = group;
			connection.Name = name;
			if (connection.ConnectionType == ConnectionType.Group)
			{
				foreach (Connection inside in ConnectionManager.Connections.Where(c => IsInFolder(c.Group, old)).ToArray())
				{
					inside.Group = EntryPath(connection) + inside.Group.Substring(old.Length);
					ConnectionManager.SaveConnection(inside);
				}
			}

			ConnectionManager.SaveConnection(connection);
		}

		static void SaveEntryCopy(Connection connection, string group)
		{
			Connection copy = connection.Clone(false, false);
			copy.Group = group;
			ConnectionManager.SaveConnection(copy);
		}

		/// <summary>
		/// After a confirmation, deletes the entries, and of a folder the entries and folders in it.
		/// </summary>
		public static void DeleteConnections(Connection[] connections)
		{
			if (!Confirm(string.Format(MsgResources.DoYouWantToDeleteX, string.Join(", ", connections.Select(c => c.Name))), UIResources.mnuDeleteConnection))
				return;

			string[] folders = FolderPaths(connections);
			foreach (Connection connection in connections.Concat(ConnectionManager.Connections.Where(c => folders.Any(f => IsInFolder(c.Group, f)))).ToArray())
				ConnectionManager.DeleteConnection(connection);
			RefreshEntries();
		}

		public static void RenameConnection(Connection connection)
		{
			string name = AskText(UIResources.mnuRenameConnection, "Name", connection.Name, MsgResources.TheSessionNameIsRequired);
			if (name == null)
				return;
			PlaceEntry(connection, connection.Group, name);
			RefreshEntries();
		}

		/// <summary>
		/// A copy with a new ID in the same folder.
		/// </summary>
		public static void DuplicateConnection(Connection connection)
		{
			SaveEntryCopy(connection, connection.Group);
			RefreshEntries();
		}

		/// <summary>
		/// Moves the entries to the folder picked; an entry inside a moved folder goes along with it, and no folder
		/// goes inside itself.
		/// </summary>
		public static void MoveConnections(Connection[] connections)
		{
			string folder = PickEntryFolder();
			if (folder == null)
				return;
			string[] folders = FolderPaths(connections);
			foreach (Connection connection in connections.Where(c => !folders.Any(f => IsInFolder(c.Group, f)) && !(c.ConnectionType == ConnectionType.Group && IsInFolder(folder, EntryPath(c)))))
				PlaceEntry(connection, folder, connection.Name);
			RefreshEntries();
		}

		/// <summary>
		/// The entries also show in the folder picked.
		/// </summary>
		public static void CreateShortcuts(Connection[] connections)
		{
			string folder = PickEntryFolder();
			if (folder == null)
				return;
			foreach (Connection connection in connections.Where(c => c.Group != folder && !c.Shortcuts.Contains(folder)))
			{
				connection.Shortcuts = connection.Shortcuts.Append(folder).ToArray();
				ConnectionManager.SaveConnection(connection);
			}

			RefreshEntries();
		}

		/// <summary>
		/// The entries become children of a session picked among the others.
		/// </summary>
		public static void MakeChildren(Connection[] connections)
		{
			Connection[] parents = ConnectionManager.Connections.Where(c => ConnectionTypeService.IsSessionType(c.ConnectionType) && !connections.Any(child => child.ID == c.ID)).ToArray();
			int index = ShowList(UIResources.mnuParent, parents.Select(EntryPath).ToArray());
			if (index < 0)
				return;
			foreach (Connection connection in connections)
				ConnectionManager.DeleteConnection(connection);
			parents[index].Children = parents[index].Children.Concat(connections).ToArray();
			ConnectionManager.SaveConnection(parents[index]);
			RefreshEntries();
		}

		public static void RemoveParent(Connection[] connections)
		{
			foreach (Connection connection in connections.Where(c => c.IsChild))
			{
				ConnectionManager.DeleteConnection(connection);
				ConnectionManager.SaveConnection(connection.Clone(true, true));
			}

			RefreshEntries();
		}

		/// <summary>
		/// The folder's entries get their place by name, which the list then keeps.
		/// </summary>
		public static void SortEntries(Connection folder)
		{
			string path = EntryPath(folder);
			Connection[] entries = ConnectionManager.Connections.Where(c => c.Group == path).OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i].SortPriority = i + 1;
				ConnectionManager.SaveConnection(entries[i]);
			}

			RefreshEntries();
		}

		/// <summary>
		/// A template of the entry under the name asked; as the editor saves one, its name is the template name.
		/// </summary>
		public static void SaveAsTemplate(Connection connection)
		{
			string name = AskText(UIResources.mnuSaveAsTemplate, "Name", connection.Name, MsgResources.TheTemplateNameIsRequired);
			if (name == null)
				return;
			Connection template = connection.Clone(false, false);
			template.Name = string.Empty;
			template.TemplateName = name;
			TemplateService.SaveTemplate(template);
		}

		/// <summary>
		/// The editor on a copy of a template picked; OK saves it as a new session.
		/// </summary>
		public static void AddFromTemplate()
		{
			Connection[] templates = TemplateService.Templates;
			int index = ShowList(UIResources.mnuAddFromTemplate, templates.Select(TemplateService.GetTemplateName).ToArray());
			if (index < 0)
				return;
			Connection connection = templates[index].Clone(false, false);
			connection.TemplateName = null;
			ConnectionHostViewController.Edit(connection, ConnectionEditMode.Normal, false);
		}

		/// <summary>
		/// The entries on the pasteboard, as the export file holds them.
		/// </summary>
		public static void CopyConnections(Connection[] connections)
		{
			SetClipboard(new ConnectionExportFile { Connections = connections }.ToXml());
		}

		/// <summary>
		/// Copies of the entries on the pasteboard, with new IDs, in the folder selected.
		/// </summary>
		public static void PasteConnections()
		{
			ConnectionExportFile file = null;
			try
			{
				file = ConnectionExportFile.Parse(NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString) ?? string.Empty);
			}
			catch (InvalidOperationException)
			{
			}

			Connection[] connections = file == null || file.IsEncrypted ? new Connection[0] : file.GetConnections(null);
			if (connections.Length == 0)
			{
				UIService.ShowMessage(MsgResources.ThePasteboardHoldsNoEntries);
				return;
			}

			foreach (Connection connection in connections)
				SaveEntryCopy(connection, (BaseMenuManager.MainForm as MainWindowController)?.CurrentFolder ?? string.Empty);
			RefreshEntries();
		}
	}
}
