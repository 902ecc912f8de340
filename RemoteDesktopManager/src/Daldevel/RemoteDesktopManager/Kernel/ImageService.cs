/*
 * Picks the default large image for a new entry: an add-on session's or VPN add-on's image, or
 * else a blank 32-pixel placeholder. Each placeholder is created once per type name and the same
 * instance is reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
	/// <summary>
	/// The image a new entry of a type gets: its add-on's image, else the type's placeholder.
	/// </summary>
	public static class ImageService
	{
		static readonly Dictionary<string, IImage> placeholders = new Dictionary<string, IImage>();

		public static IImage GetDefaultLargeImage(ConnectionType type, string subType)
		{
			Guid addOnID;
			if (type == ConnectionType.AddOn && Guid.TryParse(subType, out addOnID))
			{
				// An add-on that is not found gives null here with no placeholder, while the VPN
				// overload falls back to one.
				return AddOnManager.FindSessionAddOn(addOnID)?.LargeImage;
			}

			return Placeholder(type.ToString());
		}

		public static IImage GetDefaultLargeImage(VPNApplication application, string subType)
		{
			return AddOnManager.FindVPNAddOn(subType)?.LargeImage ?? Placeholder(application.ToString());
		}

		static IImage Placeholder(string name)
		{
			IImage image;
			if (!placeholders.TryGetValue(name, out image))
			{
				placeholders[name] = image = BitmapWrapperUtils.CreateBlank(32);
			}

			return image;
		}
	}
}
