using System;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Security.AddOns.Mac.SecureCRT
{
	/// <summary>
	/// The SecureCRT add-on's parameters of a session, kept as XML.
	/// </summary>
	[Serializable]
	public class SecureCRTConfiguration
	{
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(SecureCRTConfiguration));

		public bool NewTab { get; set; }

		public string OtherParameters { get; set; }

		public string Password { get; set; }

		public string SessionName { get; set; }

		public string SharedSessionsDirectory { get; set; }

		public string UserName { get; set; }

		/// <summary>
		/// Empty parameters give a new configuration; parameters that are not this XML give null.
		/// </summary>
		public static SecureCRTConfiguration FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return new SecureCRTConfiguration();
			}

			try
			{
				return (SecureCRTConfiguration)serializer.Deserialize(new StringReader(xml));
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		public string ToXml()
		{
			var writer = new StringWriter();
			serializer.Serialize(writer, this);
			return writer.ToString();
		}
	}
}
