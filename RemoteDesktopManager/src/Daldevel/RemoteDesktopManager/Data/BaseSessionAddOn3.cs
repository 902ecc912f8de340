using System.Diagnostics;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Data
{
	public enum SessionAddOnConnectionCategory
	{
		Other,
		SshTelnet,
		SystemTools
	}

	public interface ISessionEditorUserControl
	{
	}

	/// <summary>
	/// An add-on that provides a session type; ConnectExternal opens a session of its type in
	/// another program.
	/// </summary>
	public abstract class BaseSessionAddOn3 : BaseAddOn
	{
		public override AddOnInfo.AddOnType AddOnType { get { return AddOnInfo.AddOnType.SessionAddOn; } }

		public virtual SessionAddOnConnectionCategory ConnectionCategory { get { return SessionAddOnConnectionCategory.Other; } }

		public virtual string[] Keywords { get { return new string[0]; } }

		public virtual bool SupportEmbedded { get { return false; } }

		public virtual bool SupportExternal { get { return false; } }

		/// <summary>
		/// An add-on without a program of its own says so.
		/// </summary>
		public virtual Process ConnectExternal(string parameters)
		{
			Kernel.UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, this.Name), false);
			return null;
		}

		public virtual ISessionEditorUserControl CreateEditor()
		{
			return null;
		}
	}

	/// <summary>
	/// A session add-on that keeps the host and credentials in its parameters.
	/// </summary>
	public abstract class BaseSessionAddOn4 : BaseSessionAddOn3
	{
		public virtual bool SupportPreConnect { get { return false; } }

		public virtual string GetHost(string parameters)
		{
			return null;
		}

		public virtual Process[] GetOpenedConnections()
		{
			return new Process[0];
		}

		public virtual string GetPassword(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetUserName(string parameters)
		{
			return string.Empty;
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return parameters;
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return parameters;
		}
	}
}
