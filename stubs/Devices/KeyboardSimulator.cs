// Stand-in for the keyboard device: each key sent to it is printed as "KEY: name".
using System;
using AppKit;

namespace Devices
{
	public class KeyboardSimulator
	{
		public KeyboardSimulator KeyDown(Enum key)
		{
			NSApplication.Output.WriteLine("KEY: " + key);
			return this;
		}
	}
}
