// Stand-in for AppKit's modal dialogs: NSAlert, NSSavePanel, NSOpenPanel; each runs the command loop until answered (`click`, `choose`).
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	public class NSAlert : NSObject
	{
		readonly List<NSButton> buttons = new List<NSButton>();

		public virtual string MessageText { get; set; } = string.Empty;
		public virtual string InformativeText { get; set; } = string.Empty;
		public virtual NSView AccessoryView { get; set; }
		public virtual NSPanel Window { get; } = new NSPanel();

		public virtual NSButton AddButton(string title)
		{
			var code = (nint)(1000 + buttons.Count);
			var b = new NSButton { Title = title };
			b.Activated += (s, e) => NSApplication.SharedApplication.StopModalWithCode(code);
			buttons.Add(b);
			return b;
		}

		public virtual nint RunModal()
		{
			if (buttons.Count == 0)
				AddButton("OK");
			// AppKit shows the alert on screen; this prints one ALERT line and waits for a click
			// command.
			NSApplication.Output.WriteLine($"ALERT: {MessageText} | {InformativeText} [{string.Join(", ", buttons.Select(b => b.Title))}]");
			Window.Title = MessageText;
			var view = new NSView();
			view.AddSubview(NSTextField.CreateLabel(InformativeText));
			if (AccessoryView != null)
				view.AddSubview(AccessoryView);
			foreach (var b in buttons)
				view.AddSubview(b);
			Window.ContentView = view;
			var code = NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(null);
			return code;
		}
	}

	public class NSSavePanel : NSPanel
	{
		public NSSavePanel()
		{
			Title = "Save";
			var cancel = new NSButton { Title = "Cancel" };
			cancel.Activated += (s, e) => NSApplication.SharedApplication.StopModalWithCode((nint)(long)NSPanelButtonType.Cancel);
			ContentView = new NSView();
			ContentView.AddSubview(cancel);
		}

		public virtual string Message { get; set; }
		public virtual string NameFieldStringValue { get; set; }
		public virtual string[] AllowedFileTypes { get; set; }
		public virtual bool CanCreateDirectories { get; set; }
		public virtual NSUrl Url => Chosen.FirstOrDefault();
		internal NSUrl[] Chosen { get; set; } = new NSUrl[0];

		public virtual nint RunModal()
		{
			var types = AllowedFileTypes == null ? "" : " [" + string.Join(", ", AllowedFileTypes) + "]";
			NSApplication.Output.WriteLine($"PANEL: {Title}{(string.IsNullOrEmpty(Message) ? "" : " | " + Message)}{(string.IsNullOrEmpty(NameFieldStringValue) ? "" : " | " + NameFieldStringValue)}{types}");
			var code = NSApplication.SharedApplication.RunModalForWindow(this);
			OrderOut(null);
			return code;
		}

		/// <summary>
		/// AppKit returns from this at once; here the panel runs modally and onComplete is called
		/// before returning.
		/// </summary>
		public virtual void BeginSheet(NSWindow window, Action<nint> onComplete) => onComplete?.Invoke(RunModal());

		// `choose PATH …` answers the panel.
		internal void Choose(string[] paths)
		{
			// The paths are taken unchecked, unlike AppKit's panel, which limits the choice by
			// AllowedFileTypes and AllowsMultipleSelection.
			Chosen = paths.Select(NSUrl.FromFilename).ToArray();
			NSApplication.SharedApplication.StopModalWithCode((nint)(long)NSPanelButtonType.Ok);
		}
	}

	public class NSOpenPanel : NSSavePanel
	{
		public NSOpenPanel()
		{
			Title = "Open";
		}

		public static NSOpenPanel OpenPanel => new NSOpenPanel();
		public virtual bool CanChooseFiles { get; set; } = true;
		public virtual bool CanChooseDirectories { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual NSUrl[] Urls => Chosen;
	}
}
