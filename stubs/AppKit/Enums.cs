// Stand-in for AppKit's enumerations (the values match AppKit's).
using System;

namespace AppKit
{
	/// <summary>
	/// Each enum here holds only some of AppKit's members.
	/// </summary>
	[Flags]
	public enum NSEventModifierMask : ulong
	{
		ShiftKeyMask = 1 << 17, CommandKeyMask = 1 << 20
	}

	public enum NSRectEdge : ulong { MaxXEdge = 2 }

	[Flags]
	public enum NSViewResizingMask : ulong { WidthSizable = 2, HeightSizable = 16 }

	public enum NSPanelButtonType : long { Cancel = 0, Ok = 1 }

	public enum NSModalResponse : long { OK = 1, Cancel = 0 }

	public enum NSAlertButtonReturn : long { First = 1000 }

	public enum NSCellStateValue : long { Off = 0, On = 1 }

	public enum NSButtonType : ulong { Switch = 3, Radio = 4, MomentaryPushIn = 7 }

	[Flags]
	public enum NSWindowStyle : ulong { Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }

	public enum NSBackingStore : ulong { Buffered = 2 }

}
