/*
 * Lists the kinds of entries a picker offers, based on the flags the caller sets. GetItems adds
 * them in a fixed order: built-in session kinds, session add-ons, credential kinds, VPN add-ons,
 * then group, document, data entry, contact and session tool. CreateConnection turns one picked
 * descriptor into a new entry from its template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager.Managers;

namespace Client.Scaffolds
{
	/// <summary>
	/// The kinds of entries a picker offers, by the kinds it may load.
	/// </summary>
	public class ConnectionItemListViewModel
	{
		public bool AddOnly { get; set; }

		public bool CanLoadContactTypes { get; set; }

		public bool CanLoadCredentialTypes { get; set; }

		public bool CanLoadDataEntryTemplates { get; set; }

		public bool CanLoadDataEntryTypes { get; set; }

		public bool CanLoadDocumentTypes { get; set; }

		public bool CanLoadGroupTypes { get; set; }

		public bool CanLoadImportTypes { get; set; }

		public bool CanLoadSessionScriptToolTypes { get; set; }

		public bool CanLoadSessionTypes { get; set; }

		public bool CanLoadSyncTypes { get; set; }

		public bool CanLoadTemplates { get; set; }

		public bool CanLoadVPNTypes { get; set; }

		public bool CanShowGeneral { get; set; }

		public bool ImportOnly { get; set; }

		public bool IsChild { get; set; }

		public IConnectionTypeDescriptor[] GetItems()
		{
			var items = new List<IConnectionTypeDescriptor>();
			if (CanLoadSessionTypes)
			{
				// Built-in session kinds from the editors' list are named after their enum member
				// and have an empty sub-type.
				items.AddRange(ConnectionHostViewController.EditedTypes.Where(ConnectionTypeService.IsSessionType).Select(t => Describe(t)));
				// An add-on's sub-type is its AddOnID as a string, and it shows the add-on's name.
				items.AddRange(AddOnManager.SessionAddOns.Select(a => new ConnectionTypeDescriptor(ConnectionType.AddOn, a.AddOnID.ToString(), a.Name)));
			}

			if (CanLoadCredentialTypes)
			{
				// One row per CredentialType member, whose name is both the sub-type and the
				// label.
				items.AddRange(Enum.GetValues<CredentialType>().Select(c => new ConnectionTypeDescriptor(ConnectionType.Credential, c.ToString(), c.ToString())));
			}

			if (CanLoadVPNTypes)
			{
				// VPN add-ons are described with VPNApplication.AddOn, not a ConnectionType.
				items.AddRange(AddOnManager.VPNAddOns.Select(a => new ConnectionTypeDescriptor(VPNApplication.AddOn, a.AddOnID.ToString(), a.Name)));
			}

			AddIf(items, CanLoadGroupTypes, ConnectionType.Group);
			AddIf(items, CanLoadDocumentTypes, ConnectionType.Document);
			AddIf(items, CanLoadDataEntryTypes, ConnectionType.DataEntry);
			AddIf(items, CanLoadContactTypes, ConnectionType.Contact);
			AddIf(items, CanLoadSessionScriptToolTypes, ConnectionType.SessionTool);
			return items.ToArray();
		}

		// A new entry of the kind, from its default template, its kind kept as its editor keeps a picked one.
		public static Connection CreateConnection(IConnectionTypeDescriptor descriptor)
		{
			Connection connection = TemplateService.CreateConnection(ConnectionTypeDescriptor.ToConnectionType(descriptor.TypeValue), descriptor.SubType);
			// The editor is created only to apply the picked kind to the new entry and is then
			// dropped.
			ConnectionHostViewController.CreateEditor(connection).SaveSelectedType(new[] { descriptor });
			return connection;
		}

		static void AddIf(List<IConnectionTypeDescriptor> items, bool load, ConnectionType type)
		{
			if (load)
			{
				items.Add(Describe(type));
			}
		}

		static IConnectionTypeDescriptor Describe(ConnectionType type)
		{
			// A plain kind has an empty sub-type and shows its enum member name.
			return new ConnectionTypeDescriptor(type, string.Empty, type.ToString());
		}
	}
}
