namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Keys that can be sent to the keyboard; NOOP is no key.
	/// </summary>
	public enum VirtualKeyCode
	{
		NOOP,
		BACK,
		TAB,
		RETURN,
		CAPITAL,
		ESCAPE,
		END,
		HOME,
		LEFT,
		UP,
		RIGHT,
		DOWN,
		INSERT,
		DELETE,
		MULTIPLY,
		ADD,
		SUBTRACT,
		DIVIDE,
		F1,
		F2,
		F3,
		F4,
		F5,
		F6,
		F7,
		F8,
		F9,
		F10,
		F11,
		F12,
		F13,
		F14,
		F15,
		F16
	}
}
