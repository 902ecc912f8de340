/*
 * Serves as the base for entry editors hosted by ConnectionHostViewController. Every constructor
 * pairs a Connection with a ConnectionModel that wraps it, so bindings always have something to
 * observe. Editors loaded from a nib or coder start with a blank Connection. Saving into a group
 * is allowed only in template mode or when the data source is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Client
{
	/// <summary>
	/// An editor of one entry, hosted by ConnectionHostViewController; it binds to ConnectionModel.
	/// </summary>
	public class BaseConnectionViewController : BaseViewController
	{
		public BaseConnectionViewController(IntPtr handle) : base(handle)
		{
			// Even an editor loaded from a nib never has a null Connection or ConnectionModel.
			SetConnection(new Connection());
		}

		[Export("initWithCoder:")]
		public BaseConnectionViewController(NSCoder coder) : base(coder)
		{
			SetConnection(new Connection());
		}

		public BaseConnectionViewController(Connection connection, string nibName, NSBundle bundle) : base(nibName, bundle)
		{
			SetConnection(connection);
		}

		public Connection Connection { get; private set; }

		public ConnectionModel ConnectionModel { get; private set; }

		public ConnectionEditMode ConnectionEditMode { get; set; }

		public bool IsTemplateMode { get; set; }

		/// <summary>
		/// Looks the ID up on each read; an entry not yet saved to the data source is new.
		/// </summary>
		public bool IsNew => ConnectionManager.FindConnection(Connection.ID) == null;

		// The name an entry left unnamed gets: its host.
		public string DefaultName => Connection.Host;

		/// <summary>
		/// Sets both together so that the model always wraps the current entry; the private setters
		/// leave this as the only way to replace them.
		/// </summary>
		void SetConnection(Connection connection)
		{
			Connection = connection;
			ConnectionModel = new ConnectionModel(connection);
		}

		/// <summary>
		/// Returns true in template mode or when the data source is ready; otherwise it shows a
		/// validation message and returns false.
		/// </summary>
		public bool CanSaveInGroup(string group, bool isNew)
		{
			if (IsTemplateMode || ConnectionManager.IsReady)
			{
				return true;
			}

			UIService.ShowValidationMessage(MsgResources.TheDataSourceIsNotAvailable);
			return false;
		}

		public virtual void CalculatePreferredSize()
		{
		}

		public virtual void SaveSelectedType(IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
		{
			// Only the first descriptor is used; an empty sequence makes First throw
			// InvalidOperationException.
			Connection.ConnectionType = ConnectionTypeDescriptor.ToConnectionType(selectedTypeDescriptors.First().TypeValue);
		}
	}
}
