/*
 * Builds a form with five fields: the entry name, user name, domain, password and vault file. Each
 * field is bound to the editor's ConnectionModel, so typing changes the edited entry directly.
 * When the host's type popup changes the credential kind, SaveSelectedType stores it on the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Edits credentials: a credential entry's, or the embedded credential of a session (on its clone).
	/// A password manager's credentials name the vault its entries come from.
	/// </summary>
	[ViewForConnectionType(ConnectionType.Credential)]
	public class ConnectionCredentialsViewController : BaseConnectionViewController
	{
		public ConnectionCredentialsViewController(Connection connection) : base(connection, null, null)
		{
		}

		public override void LoadView()
		{
			View = new NSView(new CGRect(0, 0, 400, 160));
			// Each path is relative to the model's Connection. Its last segment becomes both the
			// label text and the field identifier, for example "Credentials.UserName" gives
			// "UserName:" and "txtUserName".
			string[] fields = { "Name", "Credentials.UserName", "Credentials.Domain", "Credentials.Password", "Credentials.VaultFile" };
			for (int i = 0; i < fields.Length; i++)
			{
				string key = fields[i].Split('.').Last();
				// Rows go downward from the top of the 160-point view: row 0 at y 130 and row 4 at
				// y 10. Only the Password row uses a secure field, so its text is masked.
				NSTextField field = key == "Password" ? new NSSecureTextField(new CGRect(120, 130 - 30 * i, 260, 22)) : new NSTextField(new CGRect(120, 130 - 30 * i, 260, 22));
				field.Identifier = "txt" + key;
				field.Bind(new NSString("value"), ConnectionModel, "Connection." + fields[i], null);
				View.AddSubview(NSTextField.CreateLabel(key + ":"));
				View.AddSubview(field);
			}
		}

		public override void SaveSelectedType(IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
		{
			// Only the first descriptor counts. First throws when the sequence is empty, and
			// Enum.Parse throws when SubType is not a CredentialType name.
			Connection.Credentials.CredentialType = Enum.Parse<CredentialType>(selectedTypeDescriptors.First().SubType);
		}
	}
}
