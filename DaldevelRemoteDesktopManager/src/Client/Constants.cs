/*
 * Holds shared AppKit values: the KVO new-value change key and a mid gray.
 */
using AppKit;
using Foundation;

namespace Client
{
	public static class AppkitConstants
	{
		public static NSString NSKeyValueChangeNewKey => NSObject.ChangeNewKey;
	}

	public static class ColorConstants
	{
		public static NSColor HighlightedGray { get; } = NSColor.FromRgb(0.5f, 0.5f, 0.5f);
	}
}
