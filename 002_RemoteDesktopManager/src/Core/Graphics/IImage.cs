using AppKit;

namespace Core.Graphics
{
	public interface IImage
	{
		int Width { get; }

		int Height { get; }

		NSImage ToNSImage();
	}
}
