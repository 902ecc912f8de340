// Stand-in for AppKit's nib loading: reads `<name>.xib` (Interface Builder's XML) from the bundle's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Reads the XML .xib itself, where AppKit loads a compiled nib archive; tags missing from the
	/// map below are skipped and no object is made for them, while AppKit instantiates every
	/// archived object.
	/// </summary>
	public class NSNib : NSObject
	{
		static readonly Dictionary<string, Type> tags = new Dictionary<string, Type>
		{
			["customView"] = typeof(NSView), ["textField"] = typeof(NSTextField), ["secureTextField"] = typeof(NSSecureTextField),
			["button"] = typeof(NSButton), ["popUpButton"] = typeof(NSPopUpButton), ["box"] = typeof(NSBox), ["scrollView"] = typeof(NSScrollView),
			["tableView"] = typeof(NSTableView), ["tableColumn"] = typeof(NSTableColumn), ["collectionView"] = typeof(NSCollectionView),
			["tabView"] = typeof(NSTabView), ["tabViewItem"] = typeof(NSTabViewItem), ["arrayController"] = typeof(NSArrayController),
			["popover"] = typeof(NSPopover), ["menu"] = typeof(NSMenu), ["menuItem"] = typeof(NSMenuItem), ["customObject"] = typeof(NSObject),
		};
		static Dictionary<string, Type> registered;

		// Creates the objects, connects outlets, actions and bindings, then sends AwakeFromNib (the owner last).
		internal static NSObject[] Load(string name, NSBundle bundle, NSObject owner)
		{
			var path = Path.Combine(bundle.ResourcePath, name + ".xib");
			if (!File.Exists(path))
				throw new InvalidOperationException($"Could not load the nib '{name}': {path} is missing.");
			var l = new Loader { Owner = owner };
			var top = XDocument.Load(path).Root.Element("objects").Elements().Select(e => l.Build(e, null))
				.Where(o => o != null && o != owner).ToArray();
			l.Connect();
			// When the view outlet was not connected, the first top-level view becomes the
			// controller's view; AppKit instead raises an exception from loadView when the nib set
			// no view.
			if (owner is NSViewController vc && !vc.IsViewLoaded)
				vc.View = top.OfType<NSView>().FirstOrDefault();
			foreach (var o in l.Created)
				o.AwakeFromNib();
			owner?.AwakeFromNib();
			return top;
		}

		// A class a nib names: by its [Register] name, else by its own name.
		internal static Type Registered(string name)
		{
			if (registered == null)
			{
				registered = new Dictionary<string, Type>();
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in types.Where(t => typeof(NSObject).IsAssignableFrom(t) && !t.IsAbstract))
					{
						registered.TryAdd(t.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? t.Name, t);
						registered.TryAdd(t.Name, t);
					}
				}
			}
			return registered.TryGetValue(name, out var r) ? r : null;
		}

		internal static NSObject Create(Type t)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// The coder passed to an NSCoder constructor is a new, empty NSCoder, not an
			// unarchiver holding the object's archived values as in AppKit.
			var coder = t.GetConstructor(f, null, new[] { typeof(NSCoder) }, null);
			if (coder != null)
				return (NSObject)coder.Invoke(new object[] { new NSCoder() });
			var plain = t.GetConstructor(f, null, Type.EmptyTypes, null);
			return (NSObject)(plain != null ? plain.Invoke(null) : t.GetConstructor(f, null, new[] { typeof(IntPtr) }, null).Invoke(new object[] { IntPtr.Zero }));
		}

		class Loader
		{
			public NSObject Owner;
			public readonly List<NSObject> Created = new List<NSObject>();
			readonly Dictionary<string, NSObject> ids = new Dictionary<string, NSObject>();
			readonly List<(XElement, NSObject)> connections = new List<(XElement, NSObject)>();

			public NSObject Build(XElement e, NSObject parent)
			{
				var id = (string)e.Attribute("id");
				NSObject obj = null;
				if (id == "-2")
					obj = Owner;
				else if (id != "-1")
				{
					var cls = (string)e.Attribute("customClass");
					var t = cls == null ? null : Registered(cls);
					if (t != null || tags.TryGetValue(e.Name.LocalName, out t))
					{
						obj = Create(t);
						Created.Add(obj);
						Apply(e, obj);
						if (parent != null)
							Attach(parent, obj);
					}
				}
				if (obj != null && id != null)
					ids[id] = obj;
				foreach (var c in e.Elements())
				{
					if (c.Name.LocalName == "connections")
						connections.Add((c, obj ?? parent));
					else
						Build(c, obj ?? parent);
				}
				return obj;
			}

			static string A(XElement e, string name) => (string)e.Attribute(name) ?? (string)e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell")?.Attribute(name);

			static void Apply(XElement e, NSObject obj)
			{
				// Only frames, titles, identifiers, states, labels and a few flags are read; other
				// archived attributes such as fonts, colours and constraints are ignored, unlike a
				// real nib.
				bool no(string n) => A(e, n) == "NO";
				var title = A(e, "title");
				switch (obj)
				{
					case NSView v:
						var r = e.Elements("rect").FirstOrDefault(x => (string)x.Attribute("key") == "frame");
						if (r != null)
							v.Frame = new CGRect(N(r, "x"), N(r, "y"), N(r, "width"), N(r, "height"));
						v.Identifier = A(e, "identifier");
						break;
					case NSMenuItem mi:
						mi.Title = title ?? "";
						mi.State = A(e, "state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
						break;
					case NSTableColumn tc:
						tc.Identifier = A(e, "identifier");
						tc.Title = title ?? tc.Identifier;
						break;
					case NSTabViewItem ti: ti.Label = A(e, "label"); break;
					case NSArrayController ac:
						ac.Name = A(e, "userLabel");
						ac.AvoidsEmptySelection = !no("avoidsEmptySelection");
						ac.SelectsInsertedObjects = !no("selectsInsertedObjects");
						break;
				}
				switch (obj)
				{
					case NSPopUpButton: break;
					case NSButton b:
						b.Title = title ?? "";
						var type = A(e, "type");
						b.SetButtonType(type == "check" ? NSButtonType.Switch : type == "radio" ? NSButtonType.Radio : NSButtonType.MomentaryPushIn);
						b.State = A(e, "state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
						break;
					case NSTextField f:
						f.StringValue = title ?? "";
						f.Editable = !no("editable");
						break;
					case NSBox box: box.Title = title; break;
				}
			}

			static NFloat N(XElement e, string name) => NFloat.Parse((string)e.Attribute(name) ?? "0", System.Globalization.CultureInfo.InvariantCulture);

			static void Attach(NSObject parent, NSObject child)
			{
				switch (parent, child)
				{
					case (NSScrollView s, NSView v): s.DocumentView = v; break;
					case (NSBox b, NSView v): b.ContentView = v; break;
					case (NSTabView t, NSTabViewItem i): t.Add(i); break;
					case (NSView p, NSView v): p.AddSubview(v); break;
					case (NSTableView t, NSTableColumn c): t.AddColumn(c); break;
					case (NSPopUpButton p, NSMenu m): p.Menu = m; break;
					case (NSMenu m, NSMenuItem i): m.AddItem(i); break;
				}
			}

			public void Connect()
			{
				foreach (var (c, obj) in connections)
					foreach (var o in c.Elements("outlet"))
						Outlet(obj, (string)o.Attribute("property"), Find((string)o.Attribute("destination")));
				foreach (var (c, obj) in connections)
					foreach (var a in c.Elements("action"))
					{
						var target = Find((string)a.Attribute("target"));
						var sel = new Selector((string)a.Attribute("selector"));
						if (obj is NSControl ctl) { ctl.Target = target; ctl.Action = sel; }
					}
				foreach (var p in Created.OfType<NSPopUpButton>().Where(p => p.ItemCount > 0))
					p.SelectItem(Math.Max(0, Array.FindIndex(p.Menu.Items, i => i.State == NSCellStateValue.On)));
				foreach (var (c, obj) in connections)
					foreach (var b in c.Elements("binding"))
					{
						var option = b.Element("dictionary")?.Element("string");
						obj.Bind(new NSString((string)b.Attribute("name")), Find((string)b.Attribute("destination")), (string)b.Attribute("keyPath"),
							option == null ? null : new NSDictionary(new NSString((string)option.Attribute("key")), new NSString(option.Value)));
					}
			}

			NSObject Find(string id) => id != null && ids.TryGetValue(id, out var o) ? o : null;

			static void Outlet(NSObject obj, string property, NSObject value)
			{
				var p = Kvc.Property(obj.GetType(), property, true);
				if (p == null || (value != null && !p.PropertyType.IsInstanceOfType(value)))
					p = Kvc.Property(obj.GetType(), "Weak" + property, true) ?? p;
				if (p == null)
					throw new InvalidOperationException($"{obj.GetType().Name} has no outlet {property}.");
				p.SetValue(obj, value);
				if (value is NSView v && string.IsNullOrEmpty(v.Identifier) && property != "view")
					v.Identifier = property;
				if (value is NSArrayController ac)
					ac.Name ??= property;
			}
		}
	}
}
