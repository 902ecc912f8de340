using AppKit;
using Client;

namespace Client
{
	/// <summary>
	/// What a tab of the main window holds and closes.
	/// </summary>
	public interface IFormConnectionContainer
	{
	}
}

namespace Daldevel.RemoteDesktopManager
{
	public interface IEmbeddedView : IFormConnectionContainer
	{
		string Title { get; }

		NSView View { get; }
	}
}
