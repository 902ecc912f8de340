// Stand-in for AppKit's enumerations (the values match AppKit's).
using System;

namespace AppKit
{
	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 1 << 16, ShiftKeyMask = 1 << 17, ControlKeyMask = 1 << 18, AlternateKeyMask = 1 << 19,
		CommandKeyMask = 1 << 20, NumericPadKeyMask = 1 << 21, HelpKeyMask = 1 << 22, FunctionKeyMask = 1 << 23
	}

	public enum NSRectEdge : ulong { MinXEdge, MinYEdge, MaxXEdge, MaxYEdge }

	[Flags]
	public enum NSViewResizingMask : ulong { NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4, MinYMargin = 8, HeightSizable = 16, MaxYMargin = 32 }

	public enum NSPanelButtonType : long { Cancel = 0, Ok = 1 }

	public enum NSModalResponse : long { OK = 1, Cancel = 0, Stop = -1000, Abort = -1001, Continue = -1002 }

	public enum NSAlertStyle : ulong { Warning, Informational, Critical }

	public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }

	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }

	public enum NSButtonType : ulong { MomentaryLightButton, PushOnPushOff, Toggle, Switch, Radio, MomentaryChange, OnOff, MomentaryPushIn }

	[Flags]
	public enum NSWindowStyle : ulong { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8, Utility = 16, DocModal = 64 }

	public enum NSBackingStore : ulong { Retained, Nonretained, Buffered }

}
