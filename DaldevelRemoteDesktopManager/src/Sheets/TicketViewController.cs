/*
 * Two form sheets that read their text fields only when OK is pressed and keep the values in
 * properties for the caller: a ticket sheet that requires a subject, and a login sheet that always
 * accepts.
 */
using Client;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public class TicketViewController : FormViewController
	{
		public TicketViewController() : base(UIResources.mnuSubmitTicket)
		{
		}

		public string Subject { get; private set; }

		public string Message { get; private set; }

		protected override void BuildView()
		{
			this.AddField("subject", "Subject");
			this.AddField("message", "Message");
		}

		public override bool OnBeforeOKClick()
		{
			this.Subject = this.FieldValue("subject");
			this.Message = this.FieldValue("message");
			// The subject is not trimmed, so spaces alone pass; returning false keeps the sheet
			// open after the message is shown.
			if (this.Subject.Length > 0)
				return true;
			this.ShowValidationMessage(MsgResources.TheSubjectIsRequired);
			return false;
		}
	}

	public class LoginViewController : FormViewController
	{
		public LoginViewController() : base(UIResources.mnuRDMOLogin)
		{
		}

		public string Email { get; private set; }

		public string Password { get; private set; }

		protected override void BuildView()
		{
			this.AddField("email", "E-mail");
			this.AddField("password", "Password", null, true);
		}

		public override bool OnBeforeOKClick()
		{
			// Only the e-mail is trimmed; the password is kept exactly as typed.
			this.Email = this.FieldValue("email").Trim();
			this.Password = this.FieldValue("password");
			return true;
		}
	}
}
