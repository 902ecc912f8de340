/*
 * Anything that can turn itself into an AppKit image.
 */
using AppKit;

namespace Core.Graphics
{
	public interface IImage
	{
		NSImage ToNSImage();
	}
}
