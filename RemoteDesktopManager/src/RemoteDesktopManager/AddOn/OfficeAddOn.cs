/*
 * Registers a document-type session add-on, listed under system tools with search keywords. It
 * reports both embedded and external support. Its identifier comes from the public ADDON_ID
 * constant, and CreateEditor always throws PlatformNotSupportedException.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Data;
using Core.Graphics;

namespace RemoteDesktopManager.AddOn
{
	public class OfficeAddOn : BaseSessionAddOn3
	{

		/// <summary>
		/// Public so other code can match this add-on by identifier; AddOnID parses this same
		/// string.
		/// </summary>
		public const string ADDON_ID = "{1619150F-6EF6-4850-98F7-5E335B72DFB2}";

        public OfficeAddOn()
        {
        }

		public override string AddOnDescription { get { return "Microsoft Office"; } }

		public override Guid AddOnID { get { return new Guid(ADDON_ID); } }

        public override SessionAddOnConnectionCategory ConnectionCategory { get { return SessionAddOnConnectionCategory.SystemTools; } }

        /// <summary>
        /// A new array is built on each read, so callers may change their copy without affecting
        /// later reads.
        /// </summary>
        public override string[] Keywords { get { return new string[] { "Word", "Excel", "PowerPoint", "Microsoft", "document", }; } }

        public override IImage LargeImage { get { return ImageResources.DocumentOfficeLarge; } }

		public override string Name { get { return "Microsoft Office"; } }

		public override IImage SmallImage { get { return ImageResources.DocumentOfficeSmall; } }

		public override bool SupportEmbedded { get { return true; }  }

		public override bool SupportExternal { get { return true; } }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

    }
}
