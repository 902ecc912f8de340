/*
 * Holds application images as static, get-only properties, each a blank bitmap from
 * BitmapWrapperUtils.CreateBlank: 32 for every Large entry and 16 for every Small one. All of them
 * are built together when the class is first touched. Every read then returns that same instance,
 * so callers share one object per property and none of them can replace it.
 */
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Application images: blank placeholders of the image size.
	/// </summary>
	public static class ImageResources
	{
		public static IImage CredentialDPSLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage CredentialKeeperLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage DashboardMariaDBLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage DataSourceMariaDBLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage DataSourceMariaDBSmall { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage DocumentOfficeLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage DocumentOfficeSmall { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage DocumentPDFLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage DocumentPDFSmall { get; } = BitmapWrapperUtils.CreateBlank(16);
		public static IImage SessionAzureStorageLarge { get; } = BitmapWrapperUtils.CreateBlank(32);
		public static IImage SessionAzureStorageSmall { get; } = BitmapWrapperUtils.CreateBlank(16);
	}
}
