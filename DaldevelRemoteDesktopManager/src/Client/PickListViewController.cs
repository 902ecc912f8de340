using System.Linq;
using AppKit;
using Foundation;

namespace Client
{
	/// <summary>
	/// A row of a bound list: a value shown by its text.
	/// </summary>
	public class ListItem : NSObject
	{
		public ListItem(string text, object value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; private set; }

		public object Value { get; private set; }

		public override string Description => Text;
	}

	/// <summary>
	/// A sheet listing values by their text, to pick one or (AllowsMultipleSelection) several.
	/// </summary>
	public class PickListViewController : FormViewController
	{
		string[] texts = new string[0];
		object[] values = new object[0];
		NSArrayController list;

		public PickListViewController(string title) : base(title)
		{
		}

		public bool AllowsMultipleSelection { get; set; }

		protected object[] SelectedValues => list == null ? new object[0] : list.SelectionIndexes.Take(AllowsMultipleSelection ? int.MaxValue : 1).Select(i => values[(int)i]).ToArray();

		protected void SetItems(string[] texts, object[] values)
		{
			this.texts = texts;
			this.values = values;
		}

		protected override void BuildView()
		{
			list = AddList(Title, texts);
		}
	}
}
