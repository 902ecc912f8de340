// Stand-in for CoreGraphics' geometry structs: CGPoint, CGSize, CGRect (NFloat members).
using System.Runtime.InteropServices;

namespace CoreGraphics
{
	/// <summary>
	/// Unlike the library structs, these define no == or != operators and few helpers.
	/// </summary>
	public struct CGPoint
	{
		public CGPoint(NFloat x, NFloat y) { X = x; Y = y; }
		public NFloat X { get; set; }
		public NFloat Y { get; set; }
	}

	public struct CGSize
	{
		public CGSize(NFloat width, NFloat height) { Width = width; Height = height; }
		public NFloat Width { get; set; }
		public NFloat Height { get; set; }
		public static readonly CGSize Empty;
	}

	public struct CGRect
	{
		public CGRect(NFloat x, NFloat y, NFloat width, NFloat height) { Location = new CGPoint(x, y); Size = new CGSize(width, height); }
		public CGRect(CGPoint location, CGSize size) { Location = location; Size = size; }
		public CGPoint Location { get; set; }
		public CGSize Size { get; set; }
		public NFloat X => Location.X;
		public NFloat Y => Location.Y;
		public NFloat Width => Size.Width;
		public NFloat Height => Size.Height;
	}
}
