// Stand-in for ObjCRuntime's Selector: a method's [Export]/[Action] name.
namespace ObjCRuntime
{
	public class Selector
	{
		public Selector(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public override string ToString() => Name;
	}
}
