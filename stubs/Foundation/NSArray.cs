// Stand-in for Foundation's collections: NSArray, NSMutableArray, NSSet, NSIndexSet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSArray : NSObject, IEnumerable<NSObject>
	{
		internal readonly List<NSObject> Items = new List<NSObject>();

		public NSArray()
		{
		}

		public nuint Count => (nuint)Items.Count;

		public static NSArray FromNSObjects<T>(params T[] items) where T : NSObject => FromObjects(items);

		public static NSArray FromObjects(params object[] items)
		{
			var a = new NSArray();
			a.Items.AddRange(items.Select(NSObject.FromObject));
			return a;
		}

		public T GetItem<T>(nuint index) where T : NSObject => (T)Items[(int)index];

		internal override object GetManagedValue(string key) => key == "@count" ? Items.Count : Items.Select(i => Kvc.GetKey(i, key)).ToArray();

		public IEnumerator<NSObject> GetEnumerator() => Items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
	}

	/// <summary>
	/// This stub has no add or remove methods, unlike Xamarin's NSMutableArray.
	/// </summary>
	public class NSMutableArray : NSArray
	{
		public NSMutableArray()
		{
		}
	}

	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		readonly List<NSObject> items;

		public NSSet(params NSObject[] objs)
		{
			items = objs.Distinct().ToList();
		}

		public NSSet(params string[] objs) : this(objs.Select(s => (NSObject)new NSString(s)).ToArray())
		{
		}

		public IEnumerator<NSObject> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}

	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		readonly SortedSet<nuint> items;

		public NSIndexSet(IEnumerable<nuint> indexes)
		{
			items = new SortedSet<nuint>(indexes);
		}


		public nuint Count => (nuint)items.Count;

		public nuint FirstIndex => items.Count == 0 ? nuint.MaxValue : items.Min;

		public bool Contains(nuint index) => items.Contains(index);

		public IEnumerator<nuint> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
}
