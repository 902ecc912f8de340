// Stand-in for Foundation's value classes: NSString, NSNumber, NSUrl, NSAttributedString.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSString : NSObject
	{
		readonly string value;

		public NSString(string str)
		{
			// A null string becomes empty in this stub, where Xamarin's NSString constructor
			// throws ArgumentNullException.
			value = str ?? string.Empty;
		}

		public static implicit operator string(NSString str) => str?.value;

		public override string ToString() => value;

		public override bool Equals(object obj) => obj is NSString s && s.value == value;

		public override int GetHashCode() => value.GetHashCode();
	}

	public class NSNumber : NSObject
	{
		internal NSNumber(object value)
		{
			Value = value;
		}

		public NSNumber(int value) : this((object)value) { }
		public NSNumber(long value) : this((object)value) { }
		public NSNumber(double value) : this((object)value) { }
		public NSNumber(bool value) : this((object)value) { }

		internal object Value { get; }

		public static NSNumber FromInt32(int value) => new NSNumber(value);
		public int Int32Value => Convert.ToInt32(Value);
		public double DoubleValue => Convert.ToDouble(Value);
		public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture);
		public override bool Equals(object obj) => obj is NSNumber n && n.DoubleValue == DoubleValue;
		public override int GetHashCode() => DoubleValue.GetHashCode();
	}

	public class NSUrl : NSObject
	{
		readonly Uri uri;

		public NSUrl(string urlString)
		{
			uri = new Uri(urlString, UriKind.RelativeOrAbsolute);
		}

		public static NSUrl FromFilename(string path) => new NSUrl(new Uri(System.IO.Path.GetFullPath(path)).AbsoluteUri);

		public string AbsoluteString => uri.OriginalString;
		public string Path => uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString;
		public override string ToString() => AbsoluteString;
	}

	public class NSAttributedString : NSObject
	{
		public NSAttributedString(string str)
		{
			Value = str ?? string.Empty;
		}


		public string Value { get; }
		public override string ToString() => Value;
	}
}
