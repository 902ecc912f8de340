using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A form of labelled fields: a label starting with * is a password, with ? a check box
	/// (its value True or False). Values holds what was entered, after OK.
	/// </summary>
	public class FieldsViewController : FormViewController
	{
		readonly string[] labels;
		NSControl[] controls;

		public FieldsViewController(string title, params string[] labels) : base(title)
		{
			this.labels = labels;
		}

		public string[] Initial { get; set; }

		public string[] Values { get; private set; }

		/// <summary>
		/// When set, OK with an empty first value shows this message and is refused.
		/// </summary>
		public string Required { get; set; }

		protected override void BuildView()
		{
			this.controls = this.labels.Select((label, i) =>
			{
				var value = this.Initial != null && i < this.Initial.Length ? this.Initial[i] : null;
				if (label.StartsWith("?"))
					return (NSControl)this.AddCheckBox(label.Substring(1), value == bool.TrueString);
				return this.AddField(label.TrimStart('*').Replace(" ", string.Empty).ToLowerInvariant(), label.TrimStart('*'), value, label.StartsWith("*"));
			}).ToArray();
		}

		public override bool OnBeforeOKClick()
		{
			this.Values = this.controls.Select(control => control is NSButton button ? (button.State == NSCellStateValue.On).ToString() : control.StringValue.Trim()).ToArray();
			if (this.Required == null || this.Values[0].Length > 0)
				return true;
			this.ShowValidationMessage(this.Required);
			return false;
		}
	}

	/// <summary>
	/// Stand-in for the engines that show a session in its tab (remote desktop, terminal, VNC, browser, …),
	/// which are not here: the tab shows the session's name and type and what it was opened with.
	/// </summary>
	public class SessionViewController : EmbeddedTextViewController
	{
		public SessionViewController(Connection connection, bool fullScreen) : base(new EmbeddedConnectionResult(connection),
			new NSAttributedString(string.Format(UIResources.lblSessionOpenedWithXXXXXX, connection.Name, connection.ConnectionType, connection.Host, connection.GetUserName(), connection.Console, fullScreen)))
		{
			this.Title = connection.Name;
		}
	}
}
