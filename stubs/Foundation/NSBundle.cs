// Stand-in for Foundation's NSBundle, NSCoder and NSNotification (+ NSNotificationCenter).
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

		public string BundlePath => AppContext.BaseDirectory;

		public string PathForResource(string name, string ofType)
		{
			var path = Path.Combine(ResourcePath, string.IsNullOrEmpty(ofType) ? name : name + "." + ofType);
			return File.Exists(path) ? path : null;
		}

		public NSDictionary InfoDictionary { get; } = new NSDictionary();

		public NSObject ObjectForInfoDictionary(string key) => InfoDictionary[key];
	}

	public class NSCoder : NSObject
	{
	}

	public class NSNotification : NSObject
	{
		public NSNotification(string name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo ?? new NSDictionary();
		}

		public static NSNotification FromName(string name, NSObject obj, NSDictionary userInfo) => new NSNotification(name, obj, userInfo);

		public static NSNotification FromName(string name, NSObject obj) => new NSNotification(name, obj, null);

		public string Name { get; }
		public NSObject Object { get; }
		public NSDictionary UserInfo { get; }
	}

	public class NSNotificationCenter : NSObject
	{
		readonly List<(string Name, NSObject Sender, Action<NSNotification> Handler)> observers = new List<(string, NSObject, Action<NSNotification>)>();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			observers.Add((aName, fromObject, notify));
			return new NSObject();
		}

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify) => AddObserver(aName, notify, null);

		public void PostNotificationName(string aName, NSObject anObject, NSDictionary aUserInfo)
		{
			var n = new NSNotification(aName, anObject, aUserInfo);
			foreach (var o in observers.Where(o => o.Name == aName && (o.Sender == null || o.Sender == anObject)).ToList())
				o.Handler(n);
		}

		public void PostNotificationName(string aName, NSObject anObject) => PostNotificationName(aName, anObject, null);
	}
}
