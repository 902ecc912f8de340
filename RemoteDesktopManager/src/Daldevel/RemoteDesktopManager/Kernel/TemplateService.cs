/*
 * Keeps saved templates and per-type default templates as arrays in two XML files in the
 * application-data folder. The file is re-read on every lookup and rewritten whole on every save.
 * A type with no stored default gets a blank template built on the spot, and new entries start as
 * a nameless copy of that default.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// Saved templates and each type's default template, kept as XML in the application-data folder.
	/// A new entry of a type starts as a copy of that type's default template.
	/// </summary>
	public static class TemplateService
	{
		const string TemplatesFile = "Templates.xml";
		const string DefaultTemplatesFile = "DefaultTemplates.xml";
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(Connection[]));

		public static Connection[] Templates
		{
			get { return Load(TemplatesFile); }
		}

		public static string GetTemplateName(Connection connection)
		{
			// An empty template name falls back to the entry's own name.
			return string.IsNullOrEmpty(connection.TemplateName) ? connection.Name : connection.TemplateName;
		}

		public static void SaveTemplate(Connection template)
		{
			Save(TemplatesFile, template, c => c.ID == template.ID);
		}

		public static Connection GetDefaultTemplate(ConnectionType type, string subType)
		{
			// A null subtype is compared as the empty string, and a credential's subtype is its
			// credential type.
			return Load(DefaultTemplatesFile).FirstOrDefault(c => c.ConnectionType == type && SubType(c) == (subType ?? string.Empty))
				?? CreateBlank(type, subType);
		}

		public static void SaveDefaultTemplate(Connection template)
		{
			Save(DefaultTemplatesFile, template, c => c.ConnectionType == template.ConnectionType && SubType(c) == SubType(template));
		}

		/// <summary>
		/// A new entry of the type, with its default template's settings.
		/// </summary>
		public static Connection CreateConnection(ConnectionType type, string subType)
		{
			// The template name and name are cleared so that the copy is not taken for the
			// template itself.
			Connection connection = GetDefaultTemplate(type, subType).Clone(false, false);
			connection.TemplateName = null;
			connection.Name = string.Empty;
			return connection;
		}

		// A credential entry's kind is its credential type, an add-on session's its add-on.
		static string SubType(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.Credential ? connection.Credentials.CredentialType.ToString() : connection.ConnectionSubType;
		}

		static Connection CreateBlank(ConnectionType type, string subType)
		{
			Guid addOnID;
			// For example, type Credential with a null subtype is named "Credential" after
			// trimming; a GUID subtype also becomes the add-on ID.
			var connection = new Connection { ConnectionType = type, AddOnID = Guid.TryParse(subType, out addOnID) ? addOnID : Guid.Empty, TemplateName = (type + " " + subType).Trim() };
			CredentialType credentialType;
			if (type == ConnectionType.Credential && Enum.TryParse(subType, out credentialType))
			{
				connection.Credentials.CredentialType = credentialType;
			}

			return connection;
		}

		static Connection[] Load(string file)
		{
			string path = Path.Combine(ApplicationManager.ApplicationDataFolder, file);
			if (!File.Exists(path))
			{
				// A missing file reads as an empty list of templates rather than as an error.
				return new Connection[0];
			}

			using (var reader = new StreamReader(path))
			{
				return (Connection[])serializer.Deserialize(reader);
			}
		}

		static void Save(string file, Connection template, Func<Connection, bool> replaces)
		{
			// Every entry the rule matches is dropped and the new one is appended at the end, so a
			// saved template moves to the last place.
			Connection[] list = Load(file).Where(c => !replaces(c)).Concat(new[] { template }).ToArray();
			using (var writer = new StreamWriter(Path.Combine(ApplicationManager.ApplicationDataFolder, file)))
			{
				serializer.Serialize(writer, list);
			}
		}
	}
}
