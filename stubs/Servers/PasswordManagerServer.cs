// Stand-in for the LastPass and 1Password servers: a vault is a JSON file of entries
// ([{"id": …, "name": …, "userName": …}]) named in the credential entry's settings.
using System.IO;
using System.Text.Json;

namespace Servers
{
	public class PasswordManagerEntry
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string UserName { get; set; }
	}

	public static class PasswordManagerServer
	{
		public static PasswordManagerEntry[] GetEntries(string vaultFile) =>
			JsonSerializer.Deserialize<PasswordManagerEntry[]>(File.ReadAllText(vaultFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
	}
}
