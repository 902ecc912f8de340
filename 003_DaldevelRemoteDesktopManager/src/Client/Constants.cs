using AppKit;
using Core.Graphics;
using CoreGraphics;
using Foundation;

namespace Client
{
	public static class AppkitConstants
	{
		public static NSString NSKeyValueChangeNewKey => NSObject.ChangeNewKey;
	}

	public static class ColorConstants
	{
		public static NSColor HightlightedGray { get; } = NSColor.FromRgb(0.5f, 0.5f, 0.5f);
	}

	public static class ImageExtensions
	{
		public static NSImage ToNSImage(this IImage image)
		{
			byte[] bytes = (image as BitmapWrapper)?.Bytes;
			return bytes != null ? new NSImage(NSData.FromArray(bytes)) : new NSImage(new CGSize(image.Width, image.Height));
		}
	}
}
