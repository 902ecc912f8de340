using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Mac.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// The Edit menu's commands on the selected entries: favorites, status, play lists, batch edit, user and local settings.
	/// </summary>
	public static partial class ActionManager
	{
		static void SaveEach(Connection[] connections, Action<Connection> change)
		{
			foreach (var connection in connections)
			{
				change(connection);
				ConnectionManager.SaveConnection(connection);
			}
		}

		/// <summary>
		/// The text entered in a one-field sheet, an empty one refused with the required message when given; null on Cancel.
		/// </summary>
		static string AskText(string title, string label, string initial = null, string required = null)
		{
			var controller = new FieldsViewController(title, label) { Initial = new[] { initial }, Required = required };
			return DialogHelper.RunSheetForController(controller) == DialogResult.OK ? controller.Values[0] : null;
		}

		/// <summary>
		/// A value of the enumeration picked from a list of their labels; null on Cancel.
		/// </summary>
		static T? PickValue<T>(string title) where T : struct, Enum
		{
			var values = Enum.GetValues<T>();
			var index = ShowList(title, values.Select(value => new EnumValueModel(value).Text).ToArray());
			return index < 0 ? null : values[index];
		}

		static bool Confirm(string message, string button = "OK")
		{
			using (var alert = new NSAlert { MessageText = message })
			{
				alert.AddButton(button);
				alert.AddButton("Cancel");
				return alert.RunModal() == (nint)(long)NSAlertButtonReturn.First;
			}
		}

		public static void SetFavorite(Connection[] connections, bool favorite)
		{
			var favorites = OptionManager.Options.LocalFavorites;
			favorites.RemoveAll(id => connections.Any(c => c.ID == id));
			if (favorite)
				favorites.AddRange(connections.Select(c => c.ID));
			OptionManager.SaveOptions(false);
		}

		public static void EditStatus(Connection[] connections)
		{
			var status = PickValue<ConnectionStatus>(UIResources.mnuStatusEdit);
			var message = status == null ? null : AskText(UIResources.mnuStatusEdit, "Message", connections[0].StatusMessage);
			if (message != null)
				SaveEach(connections, c => { c.Status = status.Value; c.StatusMessage = message; });
		}

		/// <summary>
		/// The entries of those IDs that the data source still has.
		/// </summary>
		static Connection[] FindConnections(IEnumerable<string> ids)
		{
			return ids.Select(ConnectionManager.FindConnection).Where(c => c != null).ToArray();
		}

		static Workspace PickPlayList(string title)
		{
			var playLists = OptionManager.Options.PlayLists;
			var index = ShowList(title, playLists.Select(p => p.Name).ToArray());
			return index < 0 ? null : playLists[index];
		}

		public static void CreatePlayList(Connection[] connections)
		{
			var name = AskText(UIResources.mnuCreatePlayList, "Name");
			if (string.IsNullOrEmpty(name))
				return;
			OptionManager.Options.PlayLists.Add(new Workspace(new WorkspaceSplitItem { ConnectionIDs = connections.Select(c => c.ID).ToList() }) { Name = name });
			OptionManager.SaveOptions(false);
		}

		public static void AddToPlayList(Connection[] connections)
		{
			var ids = PickPlayList(UIResources.mnuAddToPlayList)?.Root.ConnectionIDs;
			if (ids == null)
				return;
			ids.AddRange(connections.Select(c => c.ID).Except(ids).ToArray());
			OptionManager.SaveOptions(false);
		}

		/// <summary>
		/// The play lists; each session of the chosen one is opened.
		/// </summary>
		public static void ManagePlayLists()
		{
			foreach (var connection in FindConnections(PickPlayList(UIResources.mnuPlayListManager)?.Root.ConnectionIDs ?? new List<string>()))
				OpenConnection(connection);
		}

		public static void BatchEditEntries(Connection[] connections)
		{
			var folder = AskText(UIResources.mnuBatchEditGeneral, "Folder", connections[0].Group);
			var mode = folder == null ? null : PickValue<ConnectionDisplayMode>(UIResources.mnuBatchEditGeneral);
			if (mode != null)
				SaveEach(connections, c => { c.Group = folder; c.DisplayMode = mode.Value; });
		}

		public static void BatchEditSessionSettings(Connection[] connections)
		{
			var mode = PickValue<ConnectionDisplayMode>(UIResources.mnuBatchEditSession);
			if (mode != null)
				SaveEach(connections, c => c.DisplayMode = mode.Value);
		}

		/// <summary>
		/// A credential source for every entry and, for a linked one, the credential entry.
		/// </summary>
		public static void BatchChangeCredentials(Connection[] connections)
		{
			var source = PickValue<CredentialSourceMode>(UIResources.mnuBatchEditChangeCredential);
			var credential = source == CredentialSourceMode.Session ? BrowseCredentials() : null;
			if (source != null && (credential != null || source != CredentialSourceMode.Session))
				SaveEach(connections, c => { c.CredentialSource = source.Value; c.CredentialConnectionID = credential?.ID; });
		}

		public static void BatchChangeHostName(Connection[] connections)
		{
			var host = AskText(UIResources.mnuBatchEditChangeHostName, "Host", connections[0].Host);
			if (!string.IsNullOrEmpty(host))
				SaveEach(connections, c => c.Host = host);
		}

		/// <summary>
		/// After a confirmation, clears the password of every entry and, unless passwordOnly, its user name and
		/// domain: the session's own and those a credential entry keeps.
		/// </summary>
		public static void BatchResetCredentials(Connection[] connections, bool passwordOnly)
		{
			if (Confirm(string.Format(passwordOnly ? MsgResources.ResetThePasswordOfXEntries : MsgResources.ResetTheCredentialsOfXEntries, connections.Length)))
				SaveEach(connections, c =>
				{
					c.SetPassword(c.Credentials.Password = string.Empty);
					if (!passwordOnly)
					{
						c.SetUserName(c.Credentials.UserName = string.Empty);
						c.SetDomain(c.Credentials.Domain = string.Empty);
					}
				});
		}

		/// <summary>
		/// One of the security groups that Administration > Security Groups lists, kept on every entry.
		/// </summary>
		public static void BatchChangeSecurityGroup(Connection[] connections)
		{
			var groups = SecurityManagementViewController.SecurityGroups();
			var index = ShowList(UIResources.mnuBatchEditSecurityGroup, groups);
			if (index >= 0)
				SaveEach(connections, c => c.SecurityGroup = groups[index]);
		}

		/// <summary>
		/// One of the items, chosen from a list by its title, is run.
		/// </summary>
		public static void RunBatchAction(ToolStripMenuItem[] items)
		{
			var index = ShowList(UIResources.mnuBatchEditBatchActions, items.Select(i => i.Text).ToArray());
			if (index >= 0)
				items[index].Command.Handler(items[index], EventArgs.Empty);
		}

		static List<Connection> Overrides(bool local)
		{
			return local ? OptionManager.Options.ConnectionOverrides : DataSourceManager.UserSettings.ConnectionOverrides;
		}

		/// <summary>
		/// The entry as this computer's override has it, else as the user's, else as it is.
		/// </summary>
		public static Connection ApplyOverrides(Connection connection)
		{
			return Overrides(true).Concat(Overrides(false)).FirstOrDefault(c => c.ID == connection.ID) ?? connection;
		}

		/// <summary>
		/// The session editor on each entry as the user's (local: this computer's) override has it; what is
		/// saved is kept as that override, not in the entry. Cancel stops.
		/// </summary>
		public static void EditOverrides(Connection[] connections, bool local)
		{
			var overrides = Overrides(local);
			foreach (var connection in connections)
			{
				var edited = (overrides.FirstOrDefault(c => c.ID == connection.ID) ?? connection).Clone(true, true);
				if (!ConnectionHostViewController.Edit(edited, ConnectionEditMode.Normal, false, ConnectionOverrideMode.UserSettings))
					return;
				overrides.RemoveAll(c => c.ID == connection.ID);
				overrides.Add(edited);
				if (local)
					OptionManager.SaveOptions(false);
				else
					DataSourceManager.SaveUserSettings();
			}
		}
	}
}
