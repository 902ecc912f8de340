/*
 * Holds further application images as static, get-only properties, each a blank bitmap from
 * BitmapWrapperUtils.CreateBlank. The three Large entries use 32, and the template and Small
 * entries use 16. All of them are built once, when the class is first touched, and every read
 * returns that same shared instance.
 */
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Properties
{
	/// <summary>
	/// Images: blank placeholders of the image size.
	/// </summary>
	public static class Resources
	{
		public static IImage DetailsToggleTemplate { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage LockTemplate { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage MailTemplate { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage NavigationTemplate { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage PrinterTemplate { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage SecureCRTLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage SecureCRTSmall { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage SettingsSecurityLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage VPNTheGreenBowVPNLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage VPNTheGreenBowVPNSmall { get; } = BitmapWrapperUtils.CreateBlank(16);
	}
}
