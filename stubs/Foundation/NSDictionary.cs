// Stand-in for Foundation's NSDictionary and NSMutableDictionary, reading XML property lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		internal readonly Dictionary<NSObject, NSObject> Items = new Dictionary<NSObject, NSObject>();

		public NSDictionary()
		{
		}

		public NSDictionary(NSObject key, NSObject value)
		{
			Items[key] = value;
		}

		public static NSDictionary FromObjectsAndKeys(object[] objects, object[] keys)
		{
			var d = new NSDictionary();
			for (int i = 0; i < keys.Length; i++)
				d.Items[FromObject(keys[i])] = FromObject(objects[i]);
			return d;
		}

		public static NSDictionary FromFile(string path)
		{
			try
			{
				return (NSDictionary)Plist(XDocument.Load(path).Root.Elements().First());
			}
			catch (Exception)
			{
				return null;
			}
		}

		static NSObject Plist(XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "dict":
					var d = new NSMutableDictionary();
					var parts = e.Elements().ToList();
					for (int i = 0; i + 1 < parts.Count; i += 2)
						d.Items[new NSString(parts[i].Value)] = Plist(parts[i + 1]);
					return d;
				case "array": return NSArray.FromNSObjects(e.Elements().Select(Plist).ToArray());
				case "integer": return new NSNumber(long.Parse(e.Value, CultureInfo.InvariantCulture));
				case "real": return new NSNumber(double.Parse(e.Value, CultureInfo.InvariantCulture));
				case "true": return new NSNumber(true);
				case "false": return new NSNumber(false);
				default: return new NSString(e.Value);
			}
		}

		public nuint Count => (nuint)Items.Count;

		public NSObject[] Keys => Items.Keys.ToArray();

		public NSObject[] Values => Items.Values.ToArray();

		public bool ContainsKey(NSObject key) => key != null && Items.ContainsKey(key);

		public NSObject ObjectForKey(NSObject key) => key != null && Items.TryGetValue(key, out var v) ? v : null;

		public NSObject this[NSObject key] => ObjectForKey(key);

		public NSObject this[NSString key] => ObjectForKey(key);

		public NSObject this[string key] => ObjectForKey(new NSString(key));

		internal override object GetManagedValue(string key) => ObjectForKey(new NSString(key));

		internal override void SetManagedValue(string key, object value) => Items[new NSString(key)] = FromObject(value);

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => Items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
	}

	public class NSMutableDictionary : NSDictionary
	{
		public new NSObject this[NSObject key]
		{
			get => ObjectForKey(key);
			set => Items[key] = value;
		}

		public new NSObject this[NSString key]
		{
			get => ObjectForKey(key);
			set => Items[key] = value;
		}

		public new NSObject this[string key]
		{
			get => ObjectForKey(new NSString(key));
			set => Items[new NSString(key)] = value;
		}

		public void Add(NSObject key, NSObject value) => Items[key] = value;
	}
}
