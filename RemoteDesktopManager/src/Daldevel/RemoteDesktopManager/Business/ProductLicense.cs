/*
 * License record whose description joins product and type, for example "RemoteDesktopManagerFree
 * (Trial)".
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class ProductLicense
	{
		public enum ProductNames
		{
			RemoteDesktopManagerFree,
			RemoteDesktopManagerEnterprise
		}

		public enum ProductTypes
		{
			Free,
			Trial
		}

		public ProductNames Product { get; set; }

		public ProductTypes Type { get; set; }

		public DateTime? UpgradeExpiration { get; set; }

		public string GetDescription()
		{
			return this.Product + " (" + this.Type + ")";
		}
	}
}
