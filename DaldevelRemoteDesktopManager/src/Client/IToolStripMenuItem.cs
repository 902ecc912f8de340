/*
 * Defines the menu entry that menus are built from: its text, images, visibility, enablement with
 * ShouldEnable, a Command run on activation, key equivalents and child items.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Client.Mac.Controls;
using Core.Graphics;

namespace Client
{
	public interface IToolStripMenuItem
	{
		bool Alternate { set; }
		bool CanLock { get; set; }
		Command Command { get; set; }
		List<IToolStripMenuItem> DropDownItems { get; }
		bool Enabled { get; set; }
		string KeyEquivalent { get; set; }
		NSEventModifierMask KeyEquivalentModifierMask { get; set; }
		string Name { get; set; }
		Func<bool> ShouldEnable { get; set; }
		event EventHandler SubMenuWillNeedsUpdate;
		string SvgName { get; set; }
		object Tag { get; set; }
		IImage TemplateImage { get; set; }
		string Text { get; set; }
		string TextRibbon { get; set; }
		bool Visible { get; set; }
	}
}
