using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Client
{
	public static class ModelBinder
	{
		static readonly List<RadioButtonsBinding> bindings = new List<RadioButtonsBinding>();

		/// <summary>
		/// Keeps a group of radio buttons and an enum-valued key path in step: clicking a button
		/// writes its value, a change of the value checks the button that carries it.
		/// </summary>
		public static void BindRadioButtonsToEnum(Dictionary<NSButton, int> buttons, NSObject target, string keyPath)
		{
			bindings.Add(new RadioButtonsBinding(buttons, target, keyPath));
		}

		class RadioButtonsBinding : NSObject
		{
			readonly Dictionary<NSButton, int> buttons;
			readonly NSObject target;
			readonly NSString keyPath;

			public RadioButtonsBinding(Dictionary<NSButton, int> buttons, NSObject target, string keyPath)
			{
				this.buttons = buttons;
				this.target = target;
				this.keyPath = new NSString(keyPath);
				foreach (var pair in buttons)
				{
					var value = pair.Value;
					pair.Key.Activated += (sender, e) => target.SetValueForKeyPath(NSNumber.FromInt32(value), this.keyPath);
				}
				target.AddObserver(this, this.keyPath, NSKeyValueObservingOptions.Initial | NSKeyValueObservingOptions.New, IntPtr.Zero);
			}

			public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
			{
				var current = (target.ValueForKeyPath(this.keyPath) as NSNumber)?.Int32Value;
				foreach (var pair in buttons)
					pair.Key.State = pair.Value == current ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}
	}
}
