// Stand-in for the keyboard device: each key pressed or released on it is printed as "KEY DOWN: name" or "KEY UP: name".
using System;
using AppKit;

namespace Devices
{
	public class KeyboardSimulator
	{
		public KeyboardSimulator KeyDown(Enum key)
		{
			NSApplication.Output.WriteLine("KEY DOWN: " + key);
			return this;
		}

		public KeyboardSimulator KeyUp(Enum key)
		{
			NSApplication.Output.WriteLine("KEY UP: " + key);
			return this;
		}
	}
}
