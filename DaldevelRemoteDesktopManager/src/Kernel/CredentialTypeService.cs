/*
 * Lets a session use an entry from a password manager as a dynamic value. A credential entry
 * qualifies only when its credential type is not Default. BrowseDynamicValue opens the view for
 * that manager, lists the entries read from the credential's vault file, and returns the picked
 * entry's ID and name. SelectPasswordManagerEntryViewController wraps each entry in a ListItem and
 * exposes them under the key "entries" for the view's array controller. It reads the choice back
 * from that controller's selection.
 */
using System.Linq;
using System.Windows.Forms;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Servers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// Password manager credential entries (LastPass, 1Password) let a session pick one of the
	/// manager's entries as its dynamic value.
	/// </summary>
	public static class CredentialTypeService
	{
		public static bool SupportCredentialDynamicValue(string credentialConnectionID, bool isPrivateVault)
		{
			Connection credential = ConnectionManager.FindConnection(credentialConnectionID);
			// False when no entry has that ID, when the entry is not a credential, or when it is a
			// plain Default credential.
			return credential != null && credential.ConnectionType == ConnectionType.Credential && credential.Credentials.CredentialType != CredentialType.Default;
		}

		public static CredentialDynamicParameterBrowseResult BrowseDynamicValue(Connection connection, Connection credential, string value, string description)
		{
			// Null means browsing does not apply. A cancelled browse instead returns a result
			// whose Result is false.
			if (credential == null || !SupportCredentialDynamicValue(credential.ID, false))
			{
				return null;
			}

			// Only LastPass gets its own view; every other supported credential type uses the
			// 1Password view.
			string nibName = credential.Credentials.CredentialType == CredentialType.LastPass ? "SelectLastPassEntryView" : "SelectOnePasswordEntryView";
			using (var controller = new SelectPasswordManagerEntryViewController(nibName, PasswordManagerServer.GetEntries(credential.Credentials.VaultFile)))
			{
				if (DialogHelper.RunSheetForController(controller) != DialogResult.OK || controller.SelectedEntry == null)
				{
					// Cancelling or confirming with no selection hands back the incoming value and
					// description, so the caller keeps what it had.
					return new CredentialDynamicParameterBrowseResult { Result = false, Value = value, Description = description };
				}

				return new CredentialDynamicParameterBrowseResult { Result = true, Value = controller.SelectedEntry.Id, Description = controller.SelectedEntry.Name };
			}
		}
	}

	/// <summary>
	/// Lists a password manager's entries in that manager's view (SelectLastPassEntryView, SelectOnePasswordEntryView).
	/// </summary>
	public class SelectPasswordManagerEntryViewController : BaseViewController
	{
		public SelectPasswordManagerEntryViewController(string nibName, PasswordManagerEntry[] entries) : base(nibName, NSBundle.MainBundle)
		{
			// The title follows the nib name, so any nib other than the LastPass one is titled
			// 1Password.
			Title = nibName == "SelectLastPassEntryView" ? "LastPass" : "1Password";
			// Each row reads "Name (UserName)", for example "Mail (admin)", and the ListItem
			// carries the entry itself as its value.
			Entries = NSArray.FromNSObjects(entries.Select(e => (NSObject)new ListItem(e.Name + " (" + e.UserName + ")", e)).ToArray());
		}

		[Export("entries")]
		public NSArray Entries { get; private set; }

		[Outlet]
		AppKit.NSArrayController entriesController { get; set; }

		/// <summary>
		/// Null when nothing is selected or when the selected item does not wrap a
		/// PasswordManagerEntry. With several rows selected, only the first counts.
		/// </summary>
		public PasswordManagerEntry SelectedEntry => (entriesController.SelectedObjects.FirstOrDefault() as ListItem)?.Value as PasswordManagerEntry;
	}
}
