/*
 * Asks for a user name and a password in a form with an optional image. The subclasses below only
 * supply a title from the UI resources and start with no image and empty values. Username and
 * Password keep the constructor's values until OK is accepted, and then take whatever the fields
 * hold.
 */
using Client;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A user name and password for a credential service account.
	/// </summary>
	public class PasswordUserNameMyAccountSettingsViewController : FormViewController
	{
		/// <summary>
		/// Every subclass in this file passes null here.
		/// </summary>
		readonly IImage image;

		/// <summary>
		/// The password comes before the username in the parameters, the reverse of the field
		/// order.
		/// </summary>
		public PasswordUserNameMyAccountSettingsViewController(IImage image, string title, string password, string username) : base(title)
		{
			this.image = image;
			this.Username = username;
			this.Password = password;
		}

		public string Username { get; private set; }

		public string Password { get; private set; }

		protected override void BuildView()
		{
			this.AddImage(this.image);
			// These field keys must match the ones OnBeforeOKClick reads back.
			this.AddField("username", "User name", this.Username);
			this.AddField("password", "Password", this.Password, true);
		}

		public override bool OnBeforeOKClick()
		{
			// These are read only on OK; cancelling keeps the earlier values.
			this.Username = this.FieldValue("username");
			this.Password = this.FieldValue("password");
			// Any input is accepted, empty values included.
			return true;
		}
	}

	/// <summary>
	/// Each subclass differs only in the resource title it passes on.
	/// </summary>
	public class AuthAnvilPasswordServerMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public AuthAnvilPasswordServerMyAccountSettingsViewController() : base(null, UIResources.mnuAuthAnvilPasswordServer, null, null) { }
	}

	public class CyberArkMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public CyberArkMyAccountSettingsViewController() : base(null, UIResources.mnuCyberArk, null, null) { }
	}

	public class CyberArkAimMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public CyberArkAimMyAccountSettingsViewController() : base(null, UIResources.mnuCyberArkAim, null, null) { }
	}

	public class GoogleDriveMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public GoogleDriveMyAccountSettingsViewController() : base(null, UIResources.mnuGoogleDrive, null, null) { }
	}

	public class PMProMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public PMProMyAccountSettingsViewController() : base(null, UIResources.mnuPMProUserSettingsManager, null, null) { }
	}

	public class PleasantPasswordServerMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public PleasantPasswordServerMyAccountSettingsViewController() : base(null, UIResources.mnuPleasantPasswordServer, null, null) { }
	}

	public class SecretServerMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public SecretServerMyAccountSettingsViewController() : base(null, UIResources.mnuSecretServer, null, null) { }
	}

	public class TeamPassMyAccountSettingsViewController : PasswordUserNameMyAccountSettingsViewController
	{
		public TeamPassMyAccountSettingsViewController() : base(null, UIResources.mnuTeamPass, null, null) { }
	}
}
