using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Core.Graphics
{
	/// <summary>
	/// An image kept as its encoded bytes; placeholders have no bytes. It is an NSImage of its size,
	/// as the views that cast an image to NSImage need.
	/// </summary>
	public class BitmapWrapper : NSImage, IImage
	{
		public BitmapWrapper(int width, int height, byte[] bytes) : base(new CGSize(width, height))
		{
			this.Width = width;
			this.Height = height;
			this.Bytes = bytes;
		}

		public byte[] Bytes { get; private set; }

		public int Height { get; private set; }

		public int Width { get; private set; }

		public NSImage ToNSImage()
		{
			return this.Bytes != null ? new NSImage(NSData.FromArray(this.Bytes)) : new NSImage(new CGSize(this.Width, this.Height));
		}
	}

	public static class BitmapWrapperUtils
	{
		static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		public static IImage CreateBlank(int size)
		{
			return new BitmapWrapper(size, size, null);
		}

		/// <summary>
		/// Reads a PNG image; its size comes from the IHDR chunk.
		/// </summary>
		public static IImage FromStream(Stream stream)
		{
			var memory = new MemoryStream();
			stream.CopyTo(memory);
			byte[] bytes = memory.ToArray();
			if (bytes.Length < 24 || !bytes.AsSpan(0, 8).SequenceEqual(PngSignature))
			{
				throw new ArgumentException("Unsupported image format");
			}

			return new BitmapWrapper(ReadInt32(bytes, 16), ReadInt32(bytes, 20), bytes);
		}

		static int ReadInt32(byte[] bytes, int offset)
		{
			return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
		}
	}
}
