/*
 * Round-trips connections through the export file. Start seeds a temporary home with two
 * connections, and Export drives the export dialog with queued answers and returns the chosen
 * path. The tests then read that file back with ConnectionExportFile or import it through
 * ImportExportManager. Answers are "; "-separated strings that RegistrationTests.Run feeds as
 * dialog input while it captures the output.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Tests
{
	public class ImportExportTests
	{
		static string Run(string commands, Action action) => RegistrationTests.Run(commands, action);

		static TempHome Start()
		{
			var home = new TempHome();
			NSApplication.Init();
			ConnectionManager.Open();
			// The first entry has a group, a user name and a password, while the second has only a
			// password. This lets the tests tell which fields survive.
			ConnectionManager.SaveConnection(new Connection { Name = "Web", Group = "Servers", ConnectionType = ConnectionType.AWSConsole, UserName = "admin", Password = "pw-web" });
			ConnectionManager.SaveConnection(new Connection { Name = "Notes", ConnectionType = ConnectionType.Document, Password = "pw-notes" });
			return home;
		}

		static string Export(TempHome home, string name, string answers)
		{
			var file = Path.Combine(home.Path, name);
			// The answers set the export options, OK confirms, and choose fills the save panel
			// with the path. An empty answer string gives "; click OK…", which Run turns into a
			// blank first input line.
			Run(answers + "; click OK; choose " + file, () => ImportExportManager.Export(null));
			return file;
		}

		[Fact]
		public void ExportKeepsPasswordsOnlyWithCredentials()
		{
			using (var home = Start())
			{
				var with = ConnectionExportFile.Read(Export(home, "with.xml", "click Include credentials")).GetConnections(null);
				var without = ConnectionExportFile.Read(Export(home, "without.xml", "")).GetConnections(null);
				// With credentials, both passwords come back; they are sorted so file order does
				// not matter.
				Assert.Equal(new[] { "pw-notes", "pw-web" }, with.Select(c => c.Password).OrderBy(p => p));
				// Without credentials, sorted by name: Notes gives null (no password, no user) and
				// Web gives "admin" (password dropped, user name kept).
				Assert.Equal(new[] { null, "admin" }, without.OrderBy(c => c.Name).Select(c => c.Password ?? c.UserName));
			}
		}

		[Fact]
		public void ExportFileDeclaresItsEncodingAndOldFilesStillImport()
		{
			using (var home = Start())
			{
				var file = Export(home, "plain.xml", "");
				Assert.Equal(2, XDocument.Load(file).Descendants("Connection").Count());
				// The bytes stay UTF-8 while the declaration now says utf-16, and Read must still
				// return both connections.
				File.WriteAllText(file, File.ReadAllText(file).Replace("utf-8", "utf-16"));
				Assert.Equal(2, ConnectionExportFile.Read(file).GetConnections(null).Length);
			}
		}

		[Fact]
		public void MasterKeyFileImportsOnlyWithItsKeyIntoTheChosenFolder()
		{
			using (var home = Start())
			{
				var file = Export(home, "locked.xml", "click Include credentials; click Use master key; type pvMasterKey s3cret");
				// With a master key, the password does not appear in the file as plain text.
				Assert.DoesNotContain("pw-web", File.ReadAllText(file));

				// With a wrong key the final OK dismisses the alert, and nothing is imported, so
				// the count stays at 2.
				var refused = Run("click Add...; choose " + file + "; click OK; type pvMasterKey wrong; click OK; click OK", () => ImportExportManager.Import("Imported"));
				Assert.Contains("ALERT: The master key is not valid for " + file, refused);
				Assert.Equal(2, ConnectionManager.Connections.Length);

				var other = Export(home, "plain.xml", "");
				// Two files are chosen, then row 1 is removed, leaving only the locked file. "Into
				// the current folder" puts the entries under "Imported": the ungrouped one becomes
				// "Imported" and Servers becomes "Imported\\Servers".
				Run("click Add...; choose " + file + " " + other + "; select 1; click Remove; click Into the current folder; click OK; type pvMasterKey s3cret; click OK",
					() => ImportExportManager.Import("Imported"));
				var imported = ConnectionManager.Connections.Where(c => c.Group.StartsWith("Imported")).OrderBy(c => c.Name).ToArray();
				Assert.Equal(new[] { "Imported", "Imported\\Servers" }, imported.Select(c => c.Group));
				// Sorted by name, Notes comes first, so index 1 is Web with its password read back
				// through the key.
				Assert.Equal("pw-web", imported[1].Password);
				Assert.Equal(4, ConnectionManager.Connections.Length);
			}
		}
	}
}
