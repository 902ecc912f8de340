/*
 * Holds the sheets behind the main menu items, all built on FormViewController. BuildView adds the
 * fields and lists. OnBeforeOKClick validates them, copies out the results and returns false to
 * keep a sheet open on bad input. Most sheets read their data from ConnectionManager,
 * WorkspaceManager or RepositoryManager when they are built. DataSourcesViewController and
 * WorkspacesManagerViewController only expose what was chosen, for the caller to act on.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Rows to look at, one of which may be picked (SelectedIndex after OK).
	/// </summary>
	public class ListViewController : FormViewController
	{
		readonly string[] items;
		NSArrayController list;

		public ListViewController(string title, string[] items) : base(title)
		{
			this.items = items;
		}

		/// <summary>
		/// Stays -1 until OK is accepted, and afterwards if no row was picked.
		/// </summary>
		public int SelectedIndex { get; private set; } = -1;

		protected override void BuildView()
		{
			this.list = this.AddList(this.Title, this.items);
		}

		public override bool OnBeforeOKClick()
		{
			this.SelectedIndex = SelectedIndex(this.list);
			return true;
		}
	}

	public class WorkspaceEditorViewController : FormViewController
	{
		readonly Workspace workspace;

		public WorkspaceEditorViewController(Workspace workspace) : base(UIResources.mnuNewWorkspace)
		{
			this.workspace = workspace;
		}

		protected override void BuildView()
		{
			this.AddField("name", "Name", this.workspace.Name);
			// A session ID that no longer resolves is shown as the raw ID.
			this.AddList("Sessions", this.workspace.Root.ConnectionIDs.Select(id => ConnectionManager.FindConnection(id)?.Name ?? id));
		}

		public override bool OnBeforeOKClick()
		{
			// The name is trimmed, so a name of only spaces is rejected.
			var name = this.FieldValue("name").Trim();
			if (name.Length == 0)
			{
				this.ShowValidationMessage(MsgResources.TheNameIsRequired);
				return false;
			}

			// Only the name is changed here; the workspace's sessions are not edited by this
			// sheet.
			this.workspace.Name = name;
			return true;
		}
	}

	public class WorkspacesManagerViewController : FormViewController
	{
		NSArrayController list;
		/// <summary>
		/// Kept in step with the list, so a row index is also an index into this array.
		/// </summary>
		string[] names;

		public WorkspacesManagerViewController() : base(UIResources.mnuWorkspaces)
		{
		}

		/// <summary>
		/// The workspace picked to be opened.
		/// </summary>
		public Workspace Workspace { get; private set; }

		protected override void BuildView()
		{
			this.names = WorkspaceManager.GetWorkspaceNames();
			this.list = this.AddList(UIResources.mnuWorkspaces, this.names);
			this.AddButton("Delete", () =>
			{
				var index = SelectedIndex(this.list);
				// Delete does nothing when no row is selected.
				if (index < 0)
					return;
				WorkspaceManager.DeleteWorkspace(this.names[index]);
				// The names and the list are reloaded together so that indexes still match after a
				// deletion.
				this.names = WorkspaceManager.GetWorkspaceNames();
				this.list.Content = Foundation.NSArray.FromNSObjects(this.names.Select(name => new Foundation.NSString(name)).ToArray());
			});
		}

		public override bool OnBeforeOKClick()
		{
			var index = SelectedIndex(this.list);
			// Null when no row is picked or when the workspace's file is gone.
			this.Workspace = index < 0 ? null : WorkspaceManager.GetWorkspace(this.names[index]);
			return true;
		}
	}

	public class ExtensionsManagerViewController : FormViewController
	{
		public ExtensionsManagerViewController() : base(UIResources.mnuExtensionsManager)
		{
		}

		protected override void BuildView()
		{
			// One line per catalogue entry: name, last version, then the description after a dash.
			this.AddList("Extensions", global::RemoteDesktopManager.Managers.AddOnManager.GetCatalogue().Select(info => string.Format("{0} {1} - {2}", info.Name, info.LastVersion, info.Description)));
		}
	}

	/// <summary>
	/// The strength of each session's password.
	/// </summary>
	public class PasswordAnalyzerReportViewController : FormViewController
	{
		public PasswordAnalyzerReportViewController() : base(UIResources.mnuPasswordAnalyzer)
		{
		}

		public static string Strength(string password)
		{
			if (string.IsNullOrEmpty(password))
				return "None";
			// Counts the character kinds present out of four: lowercase, uppercase, digit, and
			// everything else.
			int classes = new Func<char, bool>[] { char.IsLower, char.IsUpper, char.IsDigit, c => !char.IsLetterOrDigit(c) }.Count(test => password.Any(test));
			int score = classes + (password.Length >= 12 ? 2 : password.Length >= 8 ? 1 : 0);
			// "Abcdef12" has 3 kinds plus 1 for length 8, a score of 4, so Medium; "Abcdef12!xyz"
			// has 4 plus 2, a score of 6, so Strong.
			return score >= 5 ? "Strong" : score >= 3 ? "Medium" : "Weak";
		}

		protected override void BuildView()
		{
			// Groups are skipped, and the password of every session is read to rate it.
			this.AddList("Sessions", ConnectionManager.Connections.Where(c => c.ConnectionType != ConnectionType.Group)
				.Select(c => string.Format("{0}: {1}", c.Name, Strength(c.GetPassword()))));
		}
	}

	/// <summary>
	/// The users, roles, security groups or repositories of the data source.
	/// </summary>
	public class SecurityManagementViewController : FormViewController
	{
		public enum SecurityManagementType
		{
			Users,
			Roles,
			SecurityGroups,
			Repositories
		}

		readonly SecurityManagementType type;

		/// <summary>
		/// The enum name is the title, for example "SecurityGroups".
		/// </summary>
		public SecurityManagementViewController(SecurityManagementType type) : base(type.ToString())
		{
			this.type = type;
		}

		/// <summary>
		/// The security groups: the names of the group entries.
		/// </summary>
		public static string[] SecurityGroups()
		{
			return ConnectionManager.Connections.Where(c => c.ConnectionType == ConnectionType.Group).Select(c => c.Name).ToArray();
		}

		string[] Items()
		{
			// Null when the data source is not a database, which leaves Users and Roles empty.
			var dataSource = ConnectionManager.DataSource as DatabaseConnectionDataSource;
			switch (this.type)
			{
				case SecurityManagementType.Users:
				case SecurityManagementType.Roles:
					try
					{
						// The flag is true only for Roles.
						return dataSource?.GetServerAccounts(this.type == SecurityManagementType.Roles) ?? new string[0];
					}
					catch (Exception ex)
					{
						// On failure the error is shown and the sheet opens with an empty list.
						UIService.ShowErrorMessage(ex.Message);
						return new string[0];
					}
				case SecurityManagementType.SecurityGroups:
					return SecurityGroups();
				// Repositories falls to the default case.
				default:
					return RepositoryManager.Repositories.Select(r => r.Name).ToArray();
			}
		}

		protected override void BuildView()
		{
			this.AddList(this.Title, this.Items());
		}
	}

	public class ChangePasswordViewController : FormViewController
	{
		readonly SecuritySubDataSource security;

		public ChangePasswordViewController(SecuritySubDataSource security, string userName) : base(UIResources.mnuChangeCurrentPassword)
		{
			this.security = security;
		}

		protected override void BuildView()
		{
			this.AddField("password", "New password", null, true);
			this.AddField("confirm", "Confirm password", null, true);
		}

		public override bool OnBeforeOKClick()
		{
			var password = this.FieldValue("password");
			// An empty password and a mismatch give the same message and keep the sheet open.
			if (password.Length == 0 || password != this.FieldValue("confirm"))
			{
				this.ShowValidationMessage(MsgResources.ThePasswordsDoNotMatch);
				return false;
			}

			try
			{
				((DatabaseConnectionDataSource)this.security.DataSource).ChangePassword(password);
				// The options are saved only after the change succeeds.
				OptionManager.SaveOptions(false);
				return true;
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(ex.Message);
				return false;
			}
		}
	}

	public class SecurityProviderViewController : FormViewController
	{
		public SecurityProviderViewController() : base(UIResources.mnuSecurityProvider)
		{
		}

		protected override void BuildView()
		{
			this.AddLabel(ConnectionManager.DataSource?.TypeName);
			this.AddLabel(MsgResources.SessionsAreEncryptedWithTheDefaultKey);
		}
	}

	/// <summary>
	/// File > Data Sources: the local SQLite file or a MariaDB server.
	/// </summary>
	public class DataSourcesViewController : FormViewController
	{
		NSPopUpButton type;

		public DataSourcesViewController() : base(UIResources.mnuDataSources)
		{
		}

		public ConnectionDataSource DataSource { get; private set; }

		protected override void BuildView()
		{
			var current = ConnectionManager.DataSource as MySQLConnectionDataSource;
			// Index 0 is SQLite and index 1 is MariaDB; the second is preselected when the current
			// data source is a MySQL one.
			this.type = this.AddPopUp(new[] { TextResources.SQLite, TextResources.MariaDB }, current == null ? 0 : 1);
			this.AddField("host", "Host", current?.Host);
			// Port 3306 is shown when there is no current server.
			this.AddField("port", "Port", (current?.Port ?? 3306).ToString());
			this.AddField("database", "Database", current?.Database);
			this.AddField("user", "User name", current?.UserName);
			this.AddField("password", "Password", current?.Password, true);
		}

		public override bool OnBeforeOKClick()
		{
			// Choosing SQLite ignores every field and always builds a new SQLite source.
			if (this.type.IndexOfSelectedItem == 0)
			{
				this.DataSource = new SQLiteConnectionDataSource { Name = TextResources.SQLite };
				return true;
			}

			// The port must parse as an integer and the host and database must not be empty; user
			// name and password may be empty.
			if (!int.TryParse(this.FieldValue("port"), out int port) || this.FieldValue("host").Length == 0 || this.FieldValue("database").Length == 0)
			{
				this.ShowValidationMessage(MsgResources.TheHostPortAndDatabaseAreRequired);
				return false;
			}

			// The new source is named after its database. It is only exposed through DataSource,
			// not applied here.
			this.DataSource = new MariaDBConnectionDataSource
			{
				Name = this.FieldValue("database"),
				Host = this.FieldValue("host"),
				Port = port,
				Database = this.FieldValue("database"),
				UserName = this.FieldValue("user"),
				Password = this.FieldValue("password")
			};
			return true;
		}
	}
}
