/*
 * Provides small Foundation helpers: a new empty NSDictionary on each read, string to NSString
 * conversion, and copying an NSArray into a typed managed array in index order.
 */
using System.Linq;
using Foundation;

namespace Client
{
	public static class ObjectHelper
	{
		public static NSDictionary NSDictionaryEmpty
		{
			get { return new NSDictionary(); }
		}
	}

	public static class FoundationExtensions
	{
		public static NSString ToNSString(this string value)
		{
			return new NSString(value);
		}

		public static T[] ToManagedArray<T>(this NSArray array) where T : NSObject
		{
			return Enumerable.Range(0, (int)array.Count).Select(i => array.GetItem<T>((nuint)i)).ToArray();
		}
	}
}
