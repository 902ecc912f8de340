// Stand-in for Foundation's key-value coding and observing machinery (used by NSObject and the AppKit bindings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Foundation
{
	class Observation
	{
		public object Root;
		public string Path;
		public NSObject Observer;
		public IntPtr Context;
		public NSObject Owner;
		public string Binding;
		public Action<object> Apply;

		public void Fire()
		{
			var value = Kvc.Get(Root, Path);
			if (Apply != null)
				Apply(value);
			else
				Observer.ObserveValue(new NSString(Path), Root as NSObject, NSDictionary.FromObjectsAndKeys(new object[] { value, 1 }, new object[] { "new", "kind" }), Context);
		}
	}

	static class Kvo
	{
		public static readonly List<Observation> All = new List<Observation>();
		public static int Count;
		static readonly Dictionary<Type, Dictionary<string, string[]>> affecting = new Dictionary<Type, Dictionary<string, string[]>>();

		public static void Changed(NSObject x, string key)
		{
			Count++;
			var keys = new HashSet<string> { key };
			var deps = Affecting(x.GetType());
			for (int n = -1; n != keys.Count;)
			{
				n = keys.Count;
				foreach (var d in deps.Where(d => d.Value.Any(keys.Contains)).ToList())
					keys.Add(d.Key);
			}
			foreach (var o in All.ToArray())
			{
				object at = o.Root;
				var segs = o.Path.Split('.');
				for (int i = 0; i < segs.Length && at != null; i++)
				{
					if (at == x && keys.Contains(segs[i]))
					{
						o.Fire();
						break;
					}
					if (i < segs.Length - 1)
						at = Kvc.TryGetKey(at, segs[i]);
				}
			}
		}

		// keyPathsForValuesAffecting<Key>: the keys whose change also changes Key.
		static Dictionary<string, string[]> Affecting(Type t)
		{
			if (affecting.TryGetValue(t, out var map))
				return map;
			map = new Dictionary<string, string[]>();
			const string prefix = "KeyPathsForValuesAffecting";
			foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy))
			{
				// The prefix matches case-insensitively, and each key is stored both as written
				// and with its first letter lowercased, looser than Foundation's
				// keyPathsForValuesAffecting<Key> lookup.
				if (!m.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || m.Name.Length == prefix.Length || m.GetParameters().Length != 0)
					continue;
				var key = m.Name.Substring(prefix.Length);
				var keys = (m.Invoke(null, null) as NSSet)?.Select(k => k.ToString()).ToArray() ?? new string[0];
				map[key] = keys;
				map[char.ToLowerInvariant(key[0]) + key.Substring(1)] = keys;
			}
			return affecting[t] = map;
		}
	}

	static class Kvc
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), PropertyInfo> props = new Dictionary<(Type, string, bool), PropertyInfo>();

		public static string ExportName(MemberInfo m) => m.GetCustomAttribute<ExportAttribute>(false)?.Selector;

		public static PropertyInfo Property(Type t, string key, bool set = false)
		{
			if (props.TryGetValue((t, key, set), out var p))
				return p;
			var list = new List<PropertyInfo>();
			for (var x = t; x != null; x = x.BaseType)
				list.AddRange(x.GetProperties(All).Where(q => q.GetIndexParameters().Length == 0 && (set ? q.SetMethod : q.GetMethod) != null));
			// Falls back to case-insensitive matching of export or property names, where
			// Foundation's key lookup is case-sensitive.
			p = list.FirstOrDefault(q => ExportName(q) == key) ?? list.FirstOrDefault(q => q.Name == key)
				?? list.FirstOrDefault(q => string.Equals(ExportName(q) ?? q.Name, key, StringComparison.OrdinalIgnoreCase))
				?? list.FirstOrDefault(q => string.Equals(q.Name, key, StringComparison.OrdinalIgnoreCase));
			return props[(t, key, set)] = p;
		}

		public static MethodInfo Method(Type t, string selector)
		{
			for (var x = t; x != null && selector != null; x = x.BaseType)
			{
				var m = x.GetMethods(All).FirstOrDefault(q => ExportName(q) == selector);
				if (m != null)
					return m;
			}
			return null;
		}

		// Calls the method exported under a selector, with the argument if it takes one.
		public static bool Perform(object target, string selector, object arg)
		{
			var m = target == null ? null : Method(target.GetType(), selector);
			m?.Invoke(target, new[] { arg }.Take(m.GetParameters().Length).ToArray());
			return m != null;
		}

		public static object Reflect(object target, string key)
		{
			var p = Property(target.GetType(), key);
			if (p == null && target is IEnumerable e && !(target is string))
				return e.Cast<object>().Select(i => GetKey(i, key)).ToArray();
			// Where Foundation raises NSUndefinedKeyException through valueForUndefinedKey:, this
			// throws InvalidOperationException.
			if (p == null)
				throw new InvalidOperationException($"{target.GetType().Name} is not key value coding-compliant for the key {key}.");
			return p.GetValue(target);
		}

		public static void ReflectSet(object target, string key, object value)
		{
			var p = Property(target.GetType(), key, true);
			if (p == null)
				throw new InvalidOperationException($"{target.GetType().Name} is not key value coding-compliant for the key {key}.");
			p.SetValue(target, Convert(value, p.PropertyType));
		}

		public static object GetKey(object target, string key) => key == "self" ? target : target is NSObject o ? o.GetManagedValue(key) : Reflect(target, key);

		public static object TryGetKey(object target, string key)
		{
			try { return GetKey(target, key); } catch (Exception) { return null; }
		}

		public static object Get(object target, string path)
		{
			foreach (var key in path.Split('.'))
			{
				if (target == null)
					return null;
				target = GetKey(target, key);
			}
			return target;
		}

		// Sets the key path; an NSObject on the path whose setter sent no change notification sends one.
		public static void Set(object target, string path, object value)
		{
			var segs = path.Split('.');
			NSObject notify = null;
			string notifyKey = null;
			for (int i = 0; i < segs.Length; i++)
			{
				if (target is NSObject o)
				{
					notify = o;
					notifyKey = segs[i];
				}
				if (i == segs.Length - 1)
					break;
				target = GetKey(target, segs[i]);
				if (target == null)
					return;
			}
			int before = Kvo.Count;
			if (target is NSObject n)
				n.SetManagedValue(segs[segs.Length - 1], value);
			else
				ReflectSet(target, segs[segs.Length - 1], value);
			// The fallback notice goes to the last NSObject on the path, which may be an ancestor
			// of the object actually set.
			if (Kvo.Count == before && notify != null)
				notify.DidChangeValue(notifyKey);
		}

		public static NSObject ToNSObject(object v)
		{
			switch (v)
			{
				case null: return null;
				case NSObject o: return o;
				case string s: return new NSString(s);
				case Enum e: return new NSNumber(System.Convert.ToInt64(e));
				case bool or int or long or double or float or short or byte or uint or ulong or nint or decimal: return new NSNumber(v);
				case NFloat f: return new NSNumber((double)f);
				case IEnumerable e: return NSArray.FromNSObjects(e.Cast<object>().Select(ToNSObject).ToArray());
				default: return null;
			}
		}

		public static object Convert(object v, Type t)
		{
			if (t == typeof(object) || (v != null && t.IsInstanceOfType(v)))
				return v;
			// A null value for a value type yields that type's default; Foundation's
			// setNilValueForKey: raises NSInvalidArgumentException for a scalar instead.
			if (v == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (v is NSNumber n)
				v = n.Value;
			else if (v is NSString || v is NSAttributedString)
				v = v.ToString();
			else if (v is nint || v is nuint || v is NFloat)
				v = v is NFloat f ? (double)f : System.Convert.ToInt64(v is nint i ? (long)i : (long)(nuint)v);
			if (t.IsInstanceOfType(v))
				return v;
			var u = Nullable.GetUnderlyingType(t) ?? t;
			var inv = CultureInfo.InvariantCulture;
			if (u == typeof(string))
				return System.Convert.ToString(v, inv);
			if (u.IsEnum)
				return v is string es ? Enum.Parse(u, es, true) : Enum.ToObject(u, System.Convert.ToInt64(v));
			if (u == typeof(bool) && v is string bs)
				return bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase) || bs.Equals("yes", StringComparison.OrdinalIgnoreCase);
			if (u == typeof(NFloat))
				return new NFloat(System.Convert.ToDouble(v, inv));
			if (u == typeof(Guid))
				return Guid.Parse(v.ToString());
			if (u == typeof(NSAttributedString))
				return new NSAttributedString(v.ToString());
			if (typeof(NSArray).IsAssignableFrom(u) && v is IEnumerable items)
			{
				var a = (NSArray)Activator.CreateInstance(u);
				a.Items.AddRange(items.Cast<object>().Select(ToNSObject));
				return a;
			}
			if (typeof(NSObject).IsAssignableFrom(u))
				return ToNSObject(v);
			if (u.IsArray && v is IEnumerable e)
			{
				var src = e.Cast<object>().ToArray();
				var arr = Array.CreateInstance(u.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					arr.SetValue(Convert(src[i], u.GetElementType()), i);
				return arr;
			}
			if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(u))
				return System.Convert.ChangeType(v, u, inv);
			return v;
		}
	}
}
