/*
 * Base class for add-ons in which only AddOnType must be supplied. Other members default to empty
 * text, an empty GUID and no images, and Version reads the version of the assembly that holds the
 * concrete add-on class.
 */
using System;
using Core.Graphics;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Data
{
	/// <summary>
	/// What every add-on tells about itself: identity, description and images.
	/// </summary>
	public abstract class BaseAddOn
	{
		public virtual string AddOnDescription { get { return string.Empty; } }

		public virtual Guid AddOnID { get { return Guid.Empty; } }

		public abstract AddOnInfo.AddOnType AddOnType { get; }

		public virtual IImage LargeImage { get { return null; } }

		public virtual string Name { get { return string.Empty; } }

		public virtual IImage SmallImage { get { return null; } }

		public virtual string Version { get { return this.GetType().Assembly.GetName().Version.ToString(); } }
	}
}
