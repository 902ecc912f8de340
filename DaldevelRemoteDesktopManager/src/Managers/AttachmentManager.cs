using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Files attached to entries, kept by the data source's attachment store with their MIME type.
	/// </summary>
	public static class AttachmentManager
	{
		static DatabaseAttachmentSubDataSource Attachment
		{
			get { return (ConnectionManager.DataSource as DatabaseConnectionDataSource)?.Attachment; }
		}

		public static bool IsSupported
		{
			get { return Attachment != null && Attachment.IsSupported; }
		}

		public static bool CanAddEditDelete(Connection connection)
		{
			return connection != null && SecurityManager.EnableEdit(connection);
		}

		/// <summary>
		/// Attaches the files chosen in an open panel, private when so answered where the store supports it.
		/// </summary>
		public static void AddAttachment(Connection connection)
		{
			NSOpenPanel panel = NSOpenPanel.OpenPanel;
			panel.AllowsMultipleSelection = true;
			if (panel.RunModal() != 1)
				return;

			var privacy = new FieldsViewController(UIResources.mnuAddAttachment, "?" + UIResources.lblPrivate);
			if (Attachment.IsPrivateAttachmentSupported && DialogHelper.RunSheetForController(privacy) != DialogResult.OK)
				return;
			foreach (NSUrl url in panel.Urls)
				Attachment.Add(connection, Path.GetFileName(url.Path), File.ReadAllBytes(url.Path), privacy.Values?[0] == bool.TrueString);
		}

		/// <summary>
		/// Lists the entry's attachments with their MIME types, marking the private ones.
		/// </summary>
		public static void ViewAttachments(Connection connection)
		{
			Globals.ShowMessageBoxInformation(string.Join("\n", new[] { connection.Name }.Concat(Attachment.Load(connection).Select(a => a.FileName + " (" + a.MimeType + (a.IsPrivate ? ", " + UIResources.lblPrivate : "") + ")"))));
		}
	}
}
