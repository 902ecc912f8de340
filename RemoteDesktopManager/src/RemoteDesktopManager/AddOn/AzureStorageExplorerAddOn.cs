/*
 * Registers a session add-on by supplying a fixed name, description, identifier and the two
 * images, and it reports embedded support. CreateEditor always throws
 * PlatformNotSupportedException, so no editor is offered for it here.
 */
using System;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Managers;


namespace RemoteDesktopManager.AddOn
{
	public class AzureStorageExplorerAddOn : BaseSessionAddOn3
	{
		public AzureStorageExplorerAddOn()
		{
		}

		public override string AddOnDescription { get { return "Azure Storage Explorer"; } }

		/// <summary>
		/// A new Guid is parsed on every read, but it always holds the same value.
		/// </summary>
		public override Guid AddOnID { get { return new Guid("{B6C19413-DE45-400F-9038-E8D7822473F8}"); } }

		public override IImage LargeImage { get { return ImageResources.SessionAzureStorageLarge; } }

		public override string Name { get { return "Azure Storage Explorer"; } }

		public override IImage SmallImage { get { return ImageResources.SessionAzureStorageSmall; } }

		public override bool SupportEmbedded { get { return true; } }

		public override ISessionEditorUserControl CreateEditor()
		{
			throw new PlatformNotSupportedException();
		}

	}
}
