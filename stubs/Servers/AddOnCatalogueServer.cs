// Stand-in for the add-on catalogue server (Tools > Extensions Manager). It is asked with the list
// of add-ons the client has and answers their catalogue entries as AddOnInfo XML, the client's
// version being the newest.
using System.Linq;
using System.Xml.Linq;

namespace Servers
{
	public static class AddOnCatalogueServer
	{
		public static string Query(string request)
		{
			var entries = XElement.Parse(request).Elements("AddOn").Select(addOn => new XElement("AddOnInfo",
				new XElement("AddOnID", (string)addOn.Attribute("ID")),
				new XElement("Name", (string)addOn.Attribute("Name")),
				new XElement("Description", (string)addOn.Attribute("Description")),
				new XElement("Type", (string)addOn.Attribute("Type")),
				new XElement("LastVersion", (string)addOn.Attribute("Version"))));
			return new XElement("ArrayOfAddOnInfo", entries).ToString();
		}
	}
}
