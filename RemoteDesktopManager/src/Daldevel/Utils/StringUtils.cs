/*
 * Converts between plain strings, SecureString and UTF-8 bytes, going through NetworkCredential
 * for both SecureString directions. Null input gives an empty string, an empty SecureString or an
 * empty byte array, never null.
 */
using System.Net;
using System.Security;
using System.Text;

namespace Daldevel.Utils
{
	public static class StringUtils
	{
		public static string FromSecureString(SecureString value)
		{
			return value == null ? string.Empty : new NetworkCredential(string.Empty, value).Password;
		}

		public static SecureString ToSecureString(string value)
		{
			return new NetworkCredential(string.Empty, value ?? string.Empty).SecurePassword;
		}

		public static byte[] ToBytes(string value)
		{
			return Encoding.UTF8.GetBytes(value ?? string.Empty);
		}
	}
}
