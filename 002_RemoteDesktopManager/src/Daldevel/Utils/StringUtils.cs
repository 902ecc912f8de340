using System.Text;

namespace Daldevel.Utils
{
	public static class StringUtils
	{
		public static byte[] ToBytes(string value)
		{
			return Encoding.UTF8.GetBytes(value ?? string.Empty);
		}
	}
}
