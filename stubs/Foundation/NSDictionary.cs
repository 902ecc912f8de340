// Stand-in for Foundation's NSDictionary, reading XML property lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject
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
				// Only XML property lists parse in this stub; a binary plist fails and gives null,
				// where Foundation reads both kinds.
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
					var d = new NSDictionary();
					var parts = e.Elements().ToList();
					for (int i = 0; i + 1 < parts.Count; i += 2)
						d.Items[new NSString(parts[i].Value)] = Plist(parts[i + 1]);
					return d;
				case "array": return NSArray.FromNSObjects(e.Elements().Select(Plist).ToArray());
				case "integer": return new NSNumber(long.Parse(e.Value, CultureInfo.InvariantCulture));
				case "real": return new NSNumber(double.Parse(e.Value, CultureInfo.InvariantCulture));
				case "true": return new NSNumber(true);
				case "false": return new NSNumber(false);
				// Any other element, including date and data, becomes an NSString of its text in
				// this stub, where Foundation gives NSDate or NSData.
				default: return new NSString(e.Value);
			}
		}

		public NSObject ObjectForKey(NSObject key) => key != null && Items.TryGetValue(key, out var v) ? v : null;

		public NSObject this[NSString key] => ObjectForKey(key);

		public NSObject this[string key] => ObjectForKey(new NSString(key));

		internal override object GetManagedValue(string key) => ObjectForKey(new NSString(key));
	}
}
