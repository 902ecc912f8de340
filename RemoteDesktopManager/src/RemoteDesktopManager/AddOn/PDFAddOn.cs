using System;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Data;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
	public class PDFAddOn : BaseSessionAddOn3
	{
		/// <summary>
		/// Kept in step with the literal GUID that AddOnID returns.
		/// </summary>
		public const string ADDON_ID = "{040D2392-51A1-4E9A-A1D7-C88C5A9AD0DD}";

        public PDFAddOn()
        {
        }

		public override string AddOnDescription { get { return "PDF Document"; } }

		public override Guid AddOnID { get { return new Guid("{040D2392-51A1-4E9A-A1D7-C88C5A9AD0DD}"); } }

        public override SessionAddOnConnectionCategory ConnectionCategory { get { return SessionAddOnConnectionCategory.SystemTools; } }

        /// <summary>
        /// Lower-case terms used to match searches for PDF documents.
        /// </summary>
        public override string[] Keywords { get { return new string[] { "pdf", "document" }; } }

        public override IImage LargeImage { get { return ImageResources.DocumentPDFLarge; } }

		public override string Name { get { return "PDF Document"; } }

		public override IImage SmallImage { get { return ImageResources.DocumentPDFSmall; } }

		public override bool SupportEmbedded { get { return true; } }

		public override bool SupportExternal { get { return true; } }

		/// <summary>
		/// No editor on this platform, as with the other document add-ons.
		/// </summary>
		public override ISessionEditorUserControl CreateEditor()
		{
            throw new PlatformNotSupportedException();
		}

    }
}
