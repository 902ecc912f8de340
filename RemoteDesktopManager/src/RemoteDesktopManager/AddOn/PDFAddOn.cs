/*
 * Declares the PDF document session add-on, which gives its base class a fixed ID, a name, a
 * category, search keywords and images, and reports embedded and external support but no editor.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Data;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
	public class PDFAddOn : BaseSessionAddOn3
	{
		public const string ADDON_ID = "{040D2392-51A1-4E9A-A1D7-C88C5A9AD0DD}";

        public PDFAddOn()
        {
        }

		public override string AddOnDescription { get { return "PDF Document"; } }

		/// <summary>
		/// A new Guid is parsed from ADDON_ID on every read, so the constant must stay a
		/// well-formed GUID string or this getter throws FormatException.
		/// </summary>
		public override Guid AddOnID { get { return new Guid(ADDON_ID); } }

        /// <summary>
        /// Places PDF documents in the SystemTools category, as the Office add-on does.
        /// </summary>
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
