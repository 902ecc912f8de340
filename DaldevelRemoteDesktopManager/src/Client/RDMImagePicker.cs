/*
 * Is an image picker view registered for nibs, with an image view and buttons to choose or reset
 * the image. The Image setter updates the view and writes the value to the object captured by the
 * "image" binding. The default button stays hidden until AddDefaultImageList supplies the images.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Core.Graphics;
using CoreGraphics;
using Foundation;

namespace Client
{
	/// <summary>
	/// Shows an entry's image; it can be chosen from a file or reset to the type's default image.
	/// The bound "image" key follows the choice.
	/// </summary>
	[Register("RDMImagePicker")]
	public class RDMImagePicker : NSView
	{
		readonly NSImageView imageView = new NSImageView(new CGRect(0, 0, 32, 32));
		readonly NSButton butDefault = new NSButton(new CGRect(40, 0, 100, 24)) { Title = "Default Image", Hidden = true };
		Func<IImage[]> defaultImages;
		NSObject boundObject;
		string boundKeyPath;

		public RDMImagePicker(IntPtr handle) : base(handle)
		{
			var butChoose = new NSButton(new CGRect(40, 30, 100, 24)) { Title = "Choose Image" };
			butChoose.Activated += (sender, e) => ChooseFile();
			// Uses the first default image; an empty list sets the image to null.
			butDefault.Activated += (sender, e) => Image = defaultImages().FirstOrDefault()?.ToNSImage();
			AddSubview(imageView);
			AddSubview(butChoose);
			AddSubview(butDefault);
		}

		[Export("image")]
		public NSImage Image
		{
			get => imageView.Image;
			set
			{
				// Setting the same image reference again writes nothing back.
				if (value == imageView.Image)
				{
					return;
				}

				imageView.Image = value;
				// Pushes the value to the bound key path; with no "image" binding nothing is
				// written.
				boundObject?.SetValueForKeyPath(value, new NSString(boundKeyPath));
			}
		}

		public override void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			// Only the "image" binding's target is remembered; every binding still goes to the
			// base.
			if (binding == "image")
			{
				boundObject = observable;
				boundKeyPath = keyPath;
			}

			base.Bind(binding, observable, keyPath, options);
		}

		public void AddDefaultImageList(Func<IImage[]> images)
		{
			defaultImages = images;
			butDefault.Hidden = false;
		}

		void ChooseFile()
		{
			var panel = NSOpenPanel.OpenPanel;
			panel.AllowedFileTypes = new[] { "png" };
			// 1 is the OK response. The image takes the file name without its extension as its
			// name.
			if (panel.RunModal() == 1)
			{
				Image = new NSImage(NSData.FromFile(panel.Url.Path)) { Name = Path.GetFileNameWithoutExtension(panel.Url.Path) };
			}
		}
	}
}
