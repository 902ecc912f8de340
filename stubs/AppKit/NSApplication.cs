// Stand-in for AppKit's NSApplication: no screen here, so the application is driven by
// commands read from standard input, one a line, until "quit" or the end of input.
using System;

namespace AppKit
{
	public class NSApplication
	{
		public static NSApplication SharedApplication { get; } = new NSApplication();

		public static void Init()
		{
		}

		public static void Main(string[] args)
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
					break;
			}
		}
	}
}
