// Stand-in for Foundation's NSBundle, NSCoder and NSNotification.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Foundation
{
	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle();

		// The program's resources (nibs, images) sit in a Resources folder beside it.
		public string ResourcePath => Path.Combine(AppContext.BaseDirectory, "Resources");
	}

	public class NSCoder : NSObject
	{
	}

	public class NSNotification : NSObject
	{
		public NSNotification(NSDictionary userInfo)
		{
			UserInfo = userInfo ?? new NSDictionary();
		}

		public NSDictionary UserInfo { get; }
	}
}
