using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using System.Linq;
using System.Collections.Generic;

namespace System.Windows.Forms
{
	/// <summary>
	/// Accepts one key name per call, with or without braces; sequences such as "{TAB}{ENTER}"
	/// collapse to "TABENTER" and are logged as unknown.
	/// </summary>
	public class SendKeys
	{
		public static void Send(string keys)
		{
			char[] braces = { '{', '}' };

			// Every brace is dropped, not only the outer pair, so "{{ENTER}}" and "EN{TER" both
			// become "ENTER".
			IEnumerable<char> chars = keys.Where(chr => !braces.Contains(chr));
			char[] keyChars = chars.ToArray();
			string keyName = new string(keyChars);

			// Upper-casing makes matching case-insensitive: "{enter}" and "{Enter}" both reach the
			// ENTER case.
			keyName = keyName.ToUpper();

			// NOOP marks "no match"; any name without a case below stays NOOP and is logged
			// instead of sent.
			var keyCode = VirtualKeyCode.NOOP;

			switch (keyName)
			{
				case "BACKSPACE":
					keyCode = VirtualKeyCode.BACK;
					break;

				case "CAPSLOCK":
					keyCode = VirtualKeyCode.CAPITAL;
					break;

				case "DEL":
					keyCode = VirtualKeyCode.DELETE;
					break;

				case "DOWN":
					keyCode = VirtualKeyCode.DOWN;
					break;

				case "END":
					keyCode = VirtualKeyCode.END;
					break;

				case "ENTER":
					keyCode = VirtualKeyCode.RETURN;
					break;

				case "ESC":
					keyCode = VirtualKeyCode.ESCAPE;
					break;

				case "HOME":
					keyCode = VirtualKeyCode.HOME;
					break;

				case "INS":
					keyCode = VirtualKeyCode.INSERT;
					break;

				case "LEFT":
					keyCode = VirtualKeyCode.LEFT;
					break;

				case "RIGHT":
					keyCode = VirtualKeyCode.RIGHT;
					break;

				case "TAB":
					keyCode = VirtualKeyCode.TAB;
					break;

				case "UP":
					keyCode = VirtualKeyCode.UP;
					break;

				case "F1":
					keyCode = VirtualKeyCode.F1;
					break;

				case "F2":
					keyCode = VirtualKeyCode.F2;
					break;

				case "F3":
					keyCode = VirtualKeyCode.F3;
					break;

				case "F4":
					keyCode = VirtualKeyCode.F4;
					break;

				case "F5":
					keyCode = VirtualKeyCode.F5;
					break;

				case "F6":
					keyCode = VirtualKeyCode.F6;
					break;

				case "F7":
					keyCode = VirtualKeyCode.F7;
					break;

				case "F8":
					keyCode = VirtualKeyCode.F8;
					break;

				case "F9":
					keyCode = VirtualKeyCode.F9;
					break;

				case "F10":
					keyCode = VirtualKeyCode.F10;
					break;

				case "F11":
					keyCode = VirtualKeyCode.F11;
					break;

				case "F12":
					keyCode = VirtualKeyCode.F12;
					break;

				case "F13":
					keyCode = VirtualKeyCode.F13;
					break;

				case "F14":
					keyCode = VirtualKeyCode.F14;
					break;

				case "F15":
					keyCode = VirtualKeyCode.F15;
					break;

				case "F16":
					keyCode = VirtualKeyCode.F16;
					break;

				case "ADD":
					keyCode = VirtualKeyCode.ADD;
					break;

				case "SUBTRACT":
					keyCode = VirtualKeyCode.SUBTRACT;
					break;

				case "MULTIPLY":
					keyCode = VirtualKeyCode.MULTIPLY;
					break;

				case "DIVIDE":
					keyCode = VirtualKeyCode.DIVIDE;
					break;
			}

			if (keyCode != VirtualKeyCode.NOOP)
			{
				// The key is pressed and released, so it is not left held.
				SendKeyManager.KeyboardSimulator.KeyDown(keyCode).KeyUp(keyCode);
			}
			else
			{
				// The log shows the input as passed in, braces and case intact, not the normalised
				// name that was matched.
				Kernel.LogService.LogDebug(string.Format("Failed to send keys: '{0}'. Unknown key", keys), DebugLevel.Error);
			}
		}
	}
}
