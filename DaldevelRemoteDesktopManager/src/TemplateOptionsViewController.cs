/*
 * Lists either each type's default template, when given a type list, or the saved templates. A
 * double-click or the Add button opens the template editor, and the list is reloaded only when the
 * editor reports a save. Items raises key-value change notices so that the bound collection view
 * redraws.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Default settings (the types of a kind: a double-click edits that type's default template) or
	/// the saved templates (a double-click edits the template; Add makes a new one).
	/// </summary>
	public class TemplateOptionsViewController : BaseViewController
	{
		readonly ConnectionItemListViewModel types;
		NSArray items;

		public TemplateOptionsViewController(ConnectionItemListViewModel types) : base("TemplateOptionsView", NSBundle.MainBundle)
		{
			this.types = types;
			// A null type list is the only thing that selects templates mode, and
			// IsDefaultSettings reads the same test.
			Title = types == null ? "Templates" : "Default Settings";
			LoadItems();
		}

		[Outlet]
		DefaultSettingsCollection collection { get; set; }

		[Export("items")]
		public NSArray Items
		{
			get => items;
			set
			{
				WillChangeValue("items");
				items = value;
				DidChangeValue("items");
			}
		}

		[Export("isDefaultSettings")]
		public bool IsDefaultSettings => types != null;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Hooked here rather than in the constructor because the outlet is only connected once
			// the nib has loaded.
			collection.OnDoubleClick += OnDoubleClick;
		}

		void LoadItems()
		{
			Items = NSArray.FromNSObjects(types == null
				? TemplateService.Templates.Select(t => (NSObject)new ListItem(TemplateService.GetTemplateName(t), t)).ToArray()
				: types.GetItems().Select(d => (NSObject)new ListItem(d.Name, d)).ToArray());
		}

		void OnDoubleClick(object sender, EventArgs e)
		{
			// With nothing selected a double-click does nothing; with several items selected, only
			// the first is edited.
			if (collection.SelectionIndexes.Count == 0)
			{
				return;
			}

			object value = ((ListItem)collection.Content[(int)collection.SelectionIndexes.FirstIndex]).Value;
			var descriptor = value as IConnectionTypeDescriptor;
			Connection template = descriptor == null ? (Connection)value : TemplateService.GetDefaultTemplate(ConnectionTypeDescriptor.ToConnectionType(descriptor.TypeValue), descriptor.SubType);
			// A clone is edited, so the listed object stays unchanged unless the editor saves;
			// defaults open in connection-type mode and templates in normal mode.
			if (ConnectionHostViewController.Edit(template.Clone(true, true), descriptor == null ? ConnectionEditMode.Normal : ConnectionEditMode.ConnectionType, true))
			{
				LoadItems();
			}
		}

		[Action("butAddClick:")]
		void butAddClick(NSObject sender)
		{
			var viewController = new AddConnectionViewController(new ConnectionItemListViewModel { CanLoadSessionTypes = true });
			// A cancelled sheet or an empty list gives null, and nothing is edited.
			Connection template = DialogHelper.RunSheetForController(viewController) == DialogResult.OK ? viewController.GetList().FirstOrDefault() : null;
			if (template != null && ConnectionHostViewController.Edit(template, ConnectionEditMode.Normal, true))
			{
				LoadItems();
			}
		}
	}
}
