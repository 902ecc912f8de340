using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;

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
			return true;
		}
	}

	/// <summary>
	/// Text shown read-only in a tab.
	/// </summary>
	public class TextViewController : BaseViewController, IEmbeddedView
	{
		readonly string text;

		public TextViewController(string title, string text) : base(null, null)
		{
			this.Title = title;
			this.text = text;
		}

		public override void LoadView()
		{
			var view = new NSView(new CGRect(0, 0, 600, 400));
			view.AddSubview(new NSTextField(new CGRect(0, 0, 600, 400)) { StringValue = this.text ?? string.Empty, Editable = false });
			this.View = view;
		}
	}

	/// <summary>
	/// Stand-in for the engines that show a session in its tab (remote desktop, terminal, …), which are
	/// not here: the tab shows the session's name, type and host.
	/// </summary>
	public class SessionViewController : TextViewController
	{
		public SessionViewController(Connection connection) : base(connection.Name, string.Format("{0}\n{1}\n{2}", connection.Name, connection.ConnectionType, connection.Host))
		{
			this.Connection = connection;
		}

		public Connection Connection { get; private set; }
	}
}
