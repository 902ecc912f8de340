using System;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using OtpNet;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Shows the authenticator secret for the account name, to be entered in the authenticator app:
	/// a new one, or the one in use.
	/// </summary>
	public class GoogleAuthenticatorConfigurationViewController : BaseViewController
	{
		public GoogleAuthenticatorConfigurationViewController(bool showCurrentKey) : base(null, null)
		{
			this.RawKey = showCurrentKey ? Kernel.LockService.GoogleAuthenticatorKey : Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
		}

		public string RawKey { get; }

		public override void LoadView()
		{
			var account = OptionManager.Options.GoogleAuthenticatorAccountNameOverride;
			if (string.IsNullOrEmpty(account))
				account = Environment.UserName;
			var issuer = Uri.EscapeDataString(ApplicationManager.ApplicationName);
			this.View = new NSView(new CGRect(0, 0, 460, 80));
			this.View.AddSubview(NSTextField.CreateLabel(account));
			this.View.AddSubview(NSTextField.CreateLabel(this.RawKey));
			this.View.AddSubview(NSTextField.CreateLabel($"otpauth://totp/{issuer}:{Uri.EscapeDataString(account)}?secret={this.RawKey}&issuer={issuer}"));
		}
	}
}
