using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The file that export writes and import reads: the sessions as XML, or, with a master key,
	/// that XML encrypted (AES-GCM with a key derived from the master key).
	/// </summary>
	[XmlRoot("Export")]
	public class ConnectionExportFile
	{
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(ConnectionExportFile));

		public Connection[] Connections { get; set; }

		public string EncryptedData { get; set; }

		[XmlIgnore]
		public bool IsEncrypted
		{
			get { return this.EncryptedData != null; }
		}

		/// <summary>
		/// Passwords are left out unless includeCredentials; a master key encrypts the file.
		/// </summary>
		public static void Write(string fileName, Connection[] connections, bool includeCredentials, string masterKey)
		{
			var copies = connections.Select(c => c.Clone(true, true)).ToArray();
			if (!includeCredentials)
			{
				foreach (var copy in copies)
					copy.SetPassword(null);
			}

			var file = new ConnectionExportFile { Connections = copies };
			if (masterKey != null)
				file = new ConnectionExportFile { EncryptedData = Encrypt(file.ToXml(), masterKey) };
			using (var stream = File.Create(fileName))
				serializer.Serialize(stream, file);
		}

		/// <summary>
		/// Read as text, so files written before their declaration matched their UTF-8 bytes still read.
		/// </summary>
		public static ConnectionExportFile Read(string fileName)
		{
			return Parse(File.ReadAllText(fileName));
		}

		public static ConnectionExportFile Parse(string xml)
		{
			return (ConnectionExportFile)serializer.Deserialize(new StringReader(xml));
		}

		/// <summary>
		/// The sessions of the file; an encrypted file needs its master key, a wrong one throws
		/// CryptographicException.
		/// </summary>
		public Connection[] GetConnections(string masterKey)
		{
			if (!this.IsEncrypted)
				return this.Connections ?? new Connection[0];

			var inner = (ConnectionExportFile)serializer.Deserialize(new StringReader(Decrypt(this.EncryptedData, masterKey ?? string.Empty)));
			return inner.Connections ?? new Connection[0];
		}

		public string ToXml()
		{
			var writer = new StringWriter();
			serializer.Serialize(writer, this);
			return writer.ToString();
		}

		static byte[] DeriveKey(string masterKey, byte[] salt)
		{
			return Rfc2898DeriveBytes.Pbkdf2(masterKey, salt, 100000, HashAlgorithmName.SHA256, 32);
		}

		// salt (16) | nonce (12) | tag (16) | cipher text
		static string Encrypt(string text, string masterKey)
		{
			var plain = Encoding.UTF8.GetBytes(text);
			var data = new byte[44 + plain.Length];
			RandomNumberGenerator.Fill(data.AsSpan(0, 28));
			using (var aes = new AesGcm(DeriveKey(masterKey, data.AsSpan(0, 16).ToArray()), 16))
				aes.Encrypt(data.AsSpan(16, 12), plain, data.AsSpan(44), data.AsSpan(28, 16));
			return Convert.ToBase64String(data);
		}

		static string Decrypt(string encrypted, string masterKey)
		{
			var data = Convert.FromBase64String(encrypted);
			if (data.Length < 44)
				throw new CryptographicException();
			var plain = new byte[data.Length - 44];
			using (var aes = new AesGcm(DeriveKey(masterKey, data.AsSpan(0, 16).ToArray()), 16))
				aes.Decrypt(data.AsSpan(16, 12), data.AsSpan(44), data.AsSpan(28, 16), plain);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
