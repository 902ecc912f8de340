// Stand-in for the keyboard device: each key sent to it is printed as "KEY: name".
using System;

namespace Devices
{
	public class KeyboardSimulator
	{
		public KeyboardSimulator KeyDown(Enum key)
		{
			Console.WriteLine("KEY: " + key);
			return this;
		}
	}
}
