// Stand-in for Foundation's NSData: bytes held in memory.
using System.IO;
using System.Text;

namespace Foundation
{
	public class NSData : NSObject
	{
		byte[] bytes = new byte[0];
		public static NSData FromArray(byte[] buffer) => new NSData { bytes = (byte[])buffer.Clone() };
		public static NSData FromFile(string path) => File.Exists(path) ? FromArray(File.ReadAllBytes(path)) : null;
		public byte[] ToArray() => (byte[])bytes.Clone();
		public override string ToString() => Encoding.UTF8.GetString(bytes);
	}
}
