// Stand-in for Foundation's NSObject: key-value coding and observing by [Export] name, bindings, selectors,
// calls handed to the main thread (the command loop runs them before its next command).
using System;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[Flags]
	public enum NSKeyValueObservingOptions : ulong { New = 1, Initial = 4 }

	public class NSObject : IDisposable
	{
		public static readonly NSString ChangeNewKey = new NSString("new");

		public NSObject()
		{
		}

		/// <summary>
		/// The handle is ignored in this stub, unlike Xamarin, where it wraps the native object.
		/// </summary>
		public NSObject(IntPtr handle) : this()
		{
		}

		public virtual string Description => GetType().Name;

		public override string ToString() => Description;

		public virtual void AwakeFromNib()
		{
		}

		public static NSObject FromObject(object value) => Kvc.ToNSObject(value);

		public virtual NSObject ValueForKey(NSString key) => FromObject(Kvc.GetKey(this, key));

		public virtual NSObject ValueForKeyPath(NSString keyPath) => FromObject(Kvc.Get(this, keyPath));

		public virtual void SetValueForKeyPath(NSObject value, NSString keyPath) => Kvc.Set(this, keyPath, value);

		internal virtual object GetManagedValue(string key) => Kvc.Reflect(this, key);

		internal virtual void SetManagedValue(string key, object value) => Kvc.ReflectSet(this, key, value);

		public virtual void WillChangeValue(string forKey)
		{
		}

		public virtual void DidChangeValue(string forKey) => Kvo.Changed(this, forKey);

		public void AddObserver(NSObject observer, NSString keyPath, NSKeyValueObservingOptions options, IntPtr context) => AddObserver(observer, (string)keyPath, options, context);

		public void AddObserver(NSObject observer, string keyPath, NSKeyValueObservingOptions options, IntPtr context)
		{
			var o = new Observation { Root = this, Path = keyPath, Observer = observer, Context = context };
			Kvo.All.Add(o);
			if ((options & NSKeyValueObservingOptions.Initial) != 0)
				o.Fire();
		}

		public void RemoveObserver(NSObject observer, string keyPath, IntPtr context) => Kvo.All.RemoveAll(o => o.Root == this && o.Observer == observer && o.Path == keyPath && o.Context == context);

		public virtual void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
		}

		public virtual void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			Unbind(binding);
			var o = new Observation { Root = observable, Path = keyPath, Owner = this, Binding = binding };
			// Only the NSNegateBoolean transformer is applied in this stub; any other transformer
			// name is ignored, unlike Cocoa bindings.
			bool negate = options?["NSValueTransformerName"]?.ToString() == "NSNegateBoolean";
			o.Apply = v => SetBindingValue(o.Binding, negate ? !(bool)Kvc.Convert(v, typeof(bool)) : v);
			Kvo.All.Add(o);
			o.Fire();
		}

		public virtual void Unbind(NSString binding) => Kvo.All.RemoveAll(o => o.Owner == this && Same(o.Binding, binding));

		// The key a binding name sets on this object; controls map "value" to their own property.
		internal virtual string BindingKey(string binding) => binding;

		internal virtual void SetBindingValue(string binding, object value) => Kvc.ReflectSet(this, BindingKey(binding), value);

		internal Observation BindingOf(string binding) => Kvo.All.FirstOrDefault(o => o.Owner == this && Same(o.Binding, binding));

		// Sends a value the user gave this control to the key path its binding names.
		internal void PushBinding(string binding, object value)
		{
			var o = BindingOf(binding);
			if (o != null)
				Kvc.Set(o.Root, o.Path, value);
		}

		static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// The delay is ignored in this stub and the selector runs at once on the calling thread,
		/// while Foundation schedules it on the run loop after the delay.
		/// </summary>
		public void PerformSelector(Selector sel, NSObject obj, double delay) => Kvc.Perform(this, sel.Name, obj);

		static readonly System.Collections.Concurrent.ConcurrentQueue<Action> mainThread = new System.Collections.Concurrent.ConcurrentQueue<Action>();

		public void BeginInvokeOnMainThread(Action action) => mainThread.Enqueue(action);

		internal static void RunMainThreadCalls()
		{
			while (mainThread.TryDequeue(out var action))
				action();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			Kvo.All.RemoveAll(o => o.Owner == this);
		}
	}
}
