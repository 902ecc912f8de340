using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Data.Security;
using RemoteDesktopManager.AddOn;
using Servers;

namespace RemoteDesktopManager.Managers
{
	/// <summary>
	/// The add-ons the program has: session add-ons give session types (ConnectionType.AddOn with
	/// the add-on's ID), VPN add-ons give VPN applications.
	/// </summary>
	public static class AddOnManager
	{
		public static BaseAddOn[] AddOns { get; } =
		{
			new AzureStorageExplorerAddOn(),
			new OfficeAddOn(),
			new PDFAddOn(),
			new SecureCRTAddOn(),
			new TheGreenBowVPNAddOn()
		};

		public static BaseSessionAddOn3[] SessionAddOns { get; } = AddOns.OfType<BaseSessionAddOn3>().ToArray();

		public static BaseVPNAddOn3[] VPNAddOns { get; } = AddOns.OfType<BaseVPNAddOn3>().ToArray();

		public static BaseSessionAddOn3 FindSessionAddOn(Guid addOnID)
		{
			return SessionAddOns.FirstOrDefault(addOn => addOn.AddOnID == addOnID);
		}

		/// <summary>
		/// The VPN add-on of a VPN entry's application sub type.
		/// </summary>
		public static BaseVPNAddOn3 FindVPNAddOn(string subType)
		{
			return VPNAddOns.FirstOrDefault(a => a.AddOnID.ToString() == subType);
		}

		/// <summary>
		/// Opens an add-on session in the add-on's program; null when it does not open.
		/// </summary>
		public static Process ConnectExternal(Connection connection)
		{
			return connection.AddOn?.ConnectExternal(connection.AddOnSettings);
		}

		/// <summary>
		/// The catalogue entries of the add-ons, from the catalogue server.
		/// </summary>
		public static AddOnInfo[] GetCatalogue()
		{
			var request = new XElement("AddOns", AddOns.Select(addOn => new XElement("AddOn",
				new XAttribute("ID", addOn.AddOnID),
				new XAttribute("Name", addOn.Name),
				new XAttribute("Description", addOn.AddOnDescription),
				new XAttribute("Type", addOn.AddOnType),
				new XAttribute("Version", addOn.Version))));
			var entries = (AddOnInfo[])new XmlSerializer(typeof(AddOnInfo[])).Deserialize(new StringReader(AddOnCatalogueServer.Query(request.ToString())));
			foreach (AddOnInfo entry in entries)
			{
				BaseAddOn addOn = AddOns.FirstOrDefault(a => a.AddOnID == entry.AddOnID);
				entry.InstalledVersion = addOn?.Version ?? string.Empty;
			}

			return entries;
		}
	}
}
