/*
 * Opens sessions from the main window's menu and checks which tab, menu items and alerts follow.
 * Every test starts from MainMenuTests.Start, so a temporary home, saved SSH sessions and a
 * launched app are in place. Perform strips carriage returns so expected text can use \n alone.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;
using Xunit;

namespace Tests
{
	public class OpenSessionTests
	{
		static string Perform(params string[] lines) => StartTests.Perform(lines).Replace("\r", "");

		[Fact]
		public void ASessionWithoutAViewOfItsOwnOpensInTheStandInTabAndCloses()
		{
			using var home = MainMenuTests.Start("Ssh 1");
			// An SSH session has no view of its own yet opens as a selected tab, which Close then
			// removes.
			Assert.Contains("tab \"Ssh 1\" (selected)", Perform("select 0", "menu Edit > Open Session", "screen"));
			Assert.Contains("  Close\n", Perform("menu"));
			Assert.DoesNotContain("tab \"Ssh 1\"", Perform("menu Edit > Close", "screen"));
		}

		[Fact]
		public void ALinkedSessionOpensWithItsCredentialEntrysUserNameAndIsSavedUnchanged()
		{
			using var home = MainMenuTests.Start();
			var ops = new Connection { Name = "Ops Account", ConnectionType = ConnectionType.Credential, Credentials = { UserName = "ops", Password = "opspw" } };
			// The linked session takes its credentials from the ops entry by ID, so both are saved
			// before opening.
			var linked = new Connection { Name = "Linked", ConnectionType = ConnectionType.SSHShell, CredentialSource = CredentialSourceMode.Session, CredentialConnectionID = ops.ID };
			ConnectionManager.SaveConnection(ops);
			ConnectionManager.SaveConnection(linked);
			ActionManager.OpenConnection(linked);
			// The screen dump escapes newlines, hence the literal \n.
			Assert.Contains("User name: ops\\n", Perform("screen"));
			// The stored linked entry still has no user name: the credential entry's user name is
			// used only while opening.
			Assert.Null(ConnectionManager.FindConnection(linked.ID).GetUserName());
		}

		[Fact]
		public void AddOnSessionsOpenAsTheirAddOnSays()
		{
			using var home = MainMenuTests.Start();
			ConnectionManager.SaveConnection(new Connection { Name = "Azure", ConnectionType = ConnectionType.AddOn, AddOnID = new AzureStorageExplorerAddOn().AddOnID });
			ConnectionManager.SaveConnection(new Connection { Name = "Pdf", ConnectionType = ConnectionType.AddOn, AddOnID = new Guid(PDFAddOn.ADDON_ID) });
			// RefreshView(true) reloads the list so both new add-on entries get rows.
			BaseMenuManager.MainForm.RefreshView(true);
			// For the first add-on entry Open (External) is hidden; for the second it shows.
			Assert.Contains("Open (Embedded)\n    Open (External) (hidden)\n", Perform("select 0", "menu"));
			Assert.Contains("Open (Embedded)\n    Open (External)\n", Perform("select 1", "menu"));
		}

		[Fact]
		public void AVpnEntryIsAddedAndASessionOpensItsVpnFirst()
		{
			using var home = MainMenuTests.Start("Ssh 1");
			// The VPN type's row is looked up with the same item model the New Entry dialog uses,
			// so the select answer follows whatever order the types have.
			int vpnRow = Array.FindIndex(new ConnectionItemListViewModel { CanLoadSessionTypes = true, CanLoadCredentialTypes = true, CanLoadVPNTypes = true }.GetItems(), d => d.TypeValue is VPNApplication);
			NSApplication.Input = new StringReader($"select {vpnRow}\nclick OK\ntype txtName Office VPN\nclick OK\n");
			Perform("menu Edit > Add > New Entry…");
			Connection vpn = ConnectionManager.Connections.Single(c => c.Name == "Office VPN");
			// The new entry is a VPN file run by an add-on, with the add-on's ID as its subtype.
			Assert.Equal((ConnectionType.VPNFile, VPNApplication.AddOn, new Guid(TheGreenBowVPNAddOn.ADDON_ID).ToString()), (vpn.ConnectionType, vpn.VPN.Application, vpn.VPN.ApplicationSubType));

			// These answers make Ssh 1 open Office VPN together with the session.
			NSApplication.Input = new StringReader("click VPN opened with the session\nclick Office VPN\nclick OK\n");
			Perform("select 1", "menu Edit > Edit…");
			string opened = Perform("select 1", "menu Edit > Open Session", "screen");
			// The VPN client cannot be found, so an alert shows, yet the session's tab still
			// opens.
			Assert.Contains("ALERT: Unable to find the TheGreenBow IPSEC VPN Client application", opened);
			Assert.Contains("tab \"Ssh 1\" (selected)", opened);
		}
	}
}
