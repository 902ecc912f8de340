/*
 * ActionToolbar places buttons left to right in a strip. DataSourceInfoViewController shows one
 * data source's information rows as "name: value" lines under that toolbar, and passes
 * ConnectionManager.DataSourceChanged on as its own event. ViewControllerFactory never supplies a
 * specific view, so a default one is used.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Core.Graphics;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A row of buttons over a view.
	/// </summary>
	public class ActionToolbar : NSView
	{
		public NSButton AddActionButton(EventHandler handler, NSImage image, string title)
		{
			// Each button's position comes from the current subview count: the third button sits
			// at x=200, and the 96-point width leaves a 4-point gap. Any other subview shifts
			// later buttons along.
			var button = new NSButton(new CGRect(this.Subviews.Length * 100, 0, 96, 28)) { Title = title };
			button.Activated += handler;
			this.AddSubview(button);
			return button;
		}

		public NSButton AddActionButton(EventHandler handler, IImage image, string title)
		{
			// A null image stays null.
			return this.AddActionButton(handler, image?.ToNSImage(), title);
		}
	}

	/// <summary>
	/// What is known of a data source, in a tab, with a toolbar for its actions.
	/// </summary>
	public class DataSourceInfoViewController : BaseViewController, IEmbeddedView
	{
		readonly NSTextField text = NSTextField.CreateLabel(string.Empty);

		public DataSourceInfoViewController(ConnectionDataSource dataSource) : base(null, null)
		{
			this.DataSource = dataSource;
			this.Title = Properties.UIResources.mnuMyDataSourceInfo;
			// The event is raised again with this controller as the sender.
			ConnectionManager.DataSourceChanged += (sender, e) => this.DataSourceChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler DataSourceChanged;

		/// <summary>
		/// Sits in the top 28 points of the 400-point view, above the text, which fills 0–360.
		/// </summary>
		public ActionToolbar Toolbar { get; } = new ActionToolbar { Frame = new CGRect(0, 372, 600, 28) };

		public ConnectionDataSource DataSource { get; }

		public override void LoadView()
		{
			this.View = new NSView(new CGRect(0, 0, 600, 400));
			this.text.Frame = new CGRect(0, 0, 600, 360);
			this.View.AddSubview(this.Toolbar);
			this.View.AddSubview(this.text);
			// The rows are read once when the view loads; calling RefreshInformation again reloads
			// them.
			this.RefreshInformation();
		}

		public void RefreshInformation()
		{
			var lines = new List<string>();
			foreach (var row in DataSourceInformationManager.GetInformation(this.DataSource))
				lines.Add(row[0] + ": " + row[1]);
			this.text.StringValue = string.Join("\n", lines);
		}
	}

	public class DefaultDataSourceInfoViewController : DataSourceInfoViewController
	{
		public DefaultDataSourceInfoViewController(ConnectionDataSource dataSource) : base(dataSource)
		{
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A view of its own for a data source type: none here, so the caller uses its default.
	/// </summary>
	public class ViewControllerFactory
	{
		public object CreateController(ConnectionDataSource dataSource)
		{
			// Always null.
			return null;
		}
	}

	public static class ViewControllerFactories
	{
		public static ViewControllerFactory DataSourceInfoView { get; } = new ViewControllerFactory();
	}
}
