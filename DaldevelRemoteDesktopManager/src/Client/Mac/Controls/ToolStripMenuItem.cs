/*
 * Wraps an NSMenuItem so that menu code can work with plain properties. Text, visibility, check
 * state and enablement write through to the item. Activation runs the Command's handler and then
 * the static CommandExecuted event. The submenu is rebuilt from DropDownItems each time MenuItem
 * is read and each time the menu is about to open. On each rebuild, every child's enablement is
 * recomputed from its Enabled value, its ShouldEnable check and the lock state.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Client.Mac.Controls
{
	/// <summary>
	/// Handler is invoked with the menu item as sender.
	/// </summary>
	public class Command
	{
		public object Target { get; set; }

		public EventHandler Handler { get; set; }
	}

	public interface IToolStripSeparator : IToolStripMenuItem
	{
	}

	/// <summary>
	/// A menu entry kept as an NSMenuItem: what the menu shows writes through to the item, and its
	/// submenu is rebuilt from DropDownItems when it is installed and each time it opens.
	/// </summary>
	public class ToolStripMenuItem : IToolStripMenuItem
	{
		readonly NSMenuItem item;
		SubMenuDelegate subMenuDelegate;
		/// <summary>
		/// Keeps the requested value because UpdateSubMenu overwrites item.Enabled with a computed
		/// one.
		/// </summary>
		bool enabled = true;

		public ToolStripMenuItem() : this(false)
		{
		}

		public ToolStripMenuItem(bool separator)
		{
			if (separator)
				item = NSMenuItem.SeparatorItem;
			else
			{
				item = new NSMenuItem(string.Empty);
				item.Activated += (sender, e) =>
				{
					// The item's own handler runs before CommandExecuted.
					Command?.Handler?.Invoke(this, e);
					CommandExecuted?.Invoke(this, e);
				};
			}
		}

		public event EventHandler SubMenuWillNeedsUpdate;

		/// <summary>
		/// Raised after any item's command has run, so that what depends on it is shown again.
		/// </summary>
		public static event EventHandler CommandExecuted;

		public bool Alternate
		{
			get { return item.Alternate; }
			set { item.Alternate = value; }
		}

		/// <summary>
		/// While LockService.IsLocked is true, a child is shown disabled unless CanLock is set to
		/// false.
		/// </summary>
		public bool CanLock { get; set; } = true;

		public bool Checked
		{
			get { return item.State == NSCellStateValue.On; }
			set { item.State = value ? NSCellStateValue.On : NSCellStateValue.Off; }
		}

		public Command Command { get; set; }

		public List<IToolStripMenuItem> DropDownItems { get; set; } = new List<IToolStripMenuItem>();

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				item.Enabled = value;
			}
		}

		public string KeyEquivalent { get; set; }

		public IImage LargeImage { get; set; }

		public NSEventModifierMask KeyEquivalentModifierMask { get; set; }

		public string Name { get; set; }

		public Func<bool> ShouldEnable { get; set; }

		public string SvgName { get; set; }

		public object Tag { get; set; }

		public IImage TemplateImage { get; set; }

		public string Text
		{
			get { return item.Title; }
			set { item.Title = value ?? string.Empty; }
		}

		public string TextRibbon { get; set; }

		public bool Visible
		{
			get { return !item.Hidden; }
			set { item.Hidden = !value; }
		}

		/// <summary>
		/// The NSMenuItem with its submenu built from DropDownItems.
		/// </summary>
		public NSMenuItem MenuItem
		{
			get
			{
				UpdateSubMenu();
				return item;
			}
		}

		void UpdateSubMenu()
		{
			// With no children and no submenu yet, nothing is built. Once a submenu exists it is
			// rebuilt even when it has no children, which clears it.
			if (DropDownItems.Count == 0 && item.Submenu == null)
				return;

			if (item.Submenu == null)
			{
				subMenuDelegate = new SubMenuDelegate(this);
				item.Submenu = new NSMenu() { Delegate = subMenuDelegate };
			}

			var menu = item.Submenu;
			menu.RemoveAllItems();
			foreach (var child in DropDownItems)
			{
				// Children that are not ToolStripMenuItem are left out of the submenu.
				if (!(child is ToolStripMenuItem childItem))
					continue;
				// A child is enabled only if Enabled is set, ShouldEnable (when present) returns
				// true, and it is not lockable while locked. Enabled true with ShouldEnable true,
				// but CanLock true while locked, gives disabled.
				childItem.item.Enabled = childItem.enabled && (childItem.ShouldEnable == null || childItem.ShouldEnable()) && !(childItem.CanLock && LockService.IsLocked);
				// Reading MenuItem rebuilds the child's own submenu, so the whole tree is
				// refreshed.
				menu.AddItem(childItem.MenuItem);
			}
		}

		class SubMenuDelegate : NSMenuDelegate
		{
			readonly ToolStripMenuItem owner;

			public SubMenuDelegate(ToolStripMenuItem owner)
			{
				this.owner = owner;
			}

			public override void NeedsUpdate(NSMenu menu)
			{
				// Handlers get the NSMenu as sender and run before the rebuild, so they can change
				// DropDownItems first.
				owner.SubMenuWillNeedsUpdate?.Invoke(menu, EventArgs.Empty);
				owner.UpdateSubMenu();
			}
		}
	}

	public class ToolStripSeparator : ToolStripMenuItem, IToolStripSeparator
	{
		public ToolStripSeparator() : base(true)
		{
		}
	}
}
