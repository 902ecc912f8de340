/*
 * Base64 SHA-256 of the UTF-8 text, 44 characters long; null hashes the same as empty text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	public static class EncryptionService
	{
		public static string CreateHash(string value)
		{
			return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty)));
		}
	}
}
