using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Data
{
	/// <summary>
	/// Builds a program's command line: the given start, then each switch as "/name" or
	/// "/name value", separated by spaces.
	/// </summary>
	public class ProcessArgumentBuilder
	{
		private readonly List<string> arguments = new List<string>();

		public ProcessArgumentBuilder(string arguments)
		{
			if (!string.IsNullOrEmpty(arguments))
			{
				this.arguments.Add(arguments);
			}
		}

		public void AddSwitch(string name)
		{
			this.arguments.Add("/" + name);
		}

		public void AddSwitchAndValue(string name, string value)
		{
			this.arguments.Add("/" + name + " " + value);
		}

		public static string QuoteString(string value)
		{
			return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
		}

		public override string ToString()
		{
			return string.Join(" ", this.arguments);
		}
	}
}
