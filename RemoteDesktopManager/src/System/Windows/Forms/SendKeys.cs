using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using System.Linq;
using Daldevel.Utils;
using System.Collections.Generic;
using System;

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
			char[] diesesIsteZeichen = { '{', '}' };

			// Every brace is dropped, not only the outer pair, so "{{ENTER}}" and "EN{TER" both
			// become "ENTER".
			IEnumerable<char> chars = keys.Where(chr => !diesesIsteZeichen.Contains(chr));
			char[] Allegen = chars.ToArray();
			string Fleisch = new string(Allegen);

			// Upper-casing makes matching case-insensitive: "{enter}" and "{Enter}" both reach the
			// ENTER case.
			Fleisch = Fleisch.ToUpper(); // Natüürlich für die schnelle Vergleiche

			// NOOP marks "no match"; any name without a case below stays NOOP and is logged
			// instead of sent.
			var word = VirtualKeyCode.NOOP;

			switch (Fleisch)
			{
				case "BACKSPACE":
					word = VirtualKeyCode.BACK;
					break;

				case "CAPSLOCK":
					word = VirtualKeyCode.CAPITAL;
					break;

				case "DEL":
					word = VirtualKeyCode.DELETE;
					break;

				case "DOWN":
					word = VirtualKeyCode.DOWN;
					break;

				case "END":
					word = VirtualKeyCode.END;
					break;

				case "ENTER":
					word = VirtualKeyCode.RETURN;
					break;

				case "ESC":
					word = VirtualKeyCode.ESCAPE;
					break;

				case "HOME":
					word = VirtualKeyCode.HOME;
					break;

				case "INS":
					word = VirtualKeyCode.INSERT;
					break;

				case "LEFT":
					word = VirtualKeyCode.LEFT;
					break;

				case "RIGHT":
					word = VirtualKeyCode.RIGHT;
					break;

				case "TAB":
					word = VirtualKeyCode.TAB;
					break;

				case "UP":
					word = VirtualKeyCode.UP;
					break;

				case "F1":
					word = VirtualKeyCode.F1;
					break;

				case "F2":
					word = VirtualKeyCode.F2;
					break;

				case "F3":
					word = VirtualKeyCode.F3;
					break;

				case "F4":
					word = VirtualKeyCode.F4;
					break;

				case "F5":
					word = VirtualKeyCode.F5;
					break;

				case "F6":
					word = VirtualKeyCode.F6;
					break;

				case "F7":
					word = VirtualKeyCode.F7;
					break;

				case "F8":
					word = VirtualKeyCode.F8;
					break;

				case "F9":
					word = VirtualKeyCode.F9;
					break;

				case "F10":
					word = VirtualKeyCode.F10;
					break;

				case "F11":
					word = VirtualKeyCode.F11;
					break;

				case "F12":
					word = VirtualKeyCode.F12;
					break;

				case "F13":
					word = VirtualKeyCode.F13;
					break;

				case "F14":
					word = VirtualKeyCode.F14;
					break;

				case "F15":
					word = VirtualKeyCode.F15;
					break;

				case "F16":
					word = VirtualKeyCode.F16;
					break;

				case "ADD":
					word = VirtualKeyCode.ADD;
					break;

				case "SUBTRACT":
					word = VirtualKeyCode.SUBTRACT;
					break;

				case "MULTIPLY":
					word = VirtualKeyCode.MULTIPLY;
					break;

				case "DIVIDE":
					word = VirtualKeyCode.DIVIDE;
					break;
			}

			if (word != VirtualKeyCode.NOOP)
			{
				// The key is pressed and released, so it is not left held.
				SendKeyManager.KeyboardSimulator.KeyDown(word).KeyUp(word);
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
