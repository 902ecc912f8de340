/*
 * Offers the IsNullOrEmpty array extension from the Business namespace as a plain static method.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.Utils
{
	public static class ArrayUtils
	{
		public static bool IsNullOrEmpty<T>(T[] array)
		{
			return array.IsNullOrEmpty();
		}
	}
}
