using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Client
{
	/// <summary>
	/// A view shown in a tab of the main window (EmbeddedViewManager.Open).
	/// </summary>
	public class BaseEmbeddedViewController : BaseViewController, IEmbeddedView
	{
		public BaseEmbeddedViewController(EmbeddedConnectionResult embeddedConnectionResult, string nibName) : base(nibName, NSBundle.MainBundle)
		{
			EmbeddedConnectionResult = embeddedConnectionResult;
		}

		public EmbeddedConnectionResult EmbeddedConnectionResult { get; private set; }
	}
}
