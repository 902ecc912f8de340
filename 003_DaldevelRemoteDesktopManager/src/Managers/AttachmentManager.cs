using System.IO;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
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
		/// Attaches the files chosen in an open panel.
		/// </summary>
		public static void AddAttachment(Connection connection)
		{
			NSOpenPanel panel = NSOpenPanel.OpenPanel;
			panel.AllowsMultipleSelection = true;
			if (panel.RunModal() != 1)
				return;

			foreach (NSUrl url in panel.Urls)
				Attachment.Add(connection, Path.GetFileName(url.Path), File.ReadAllBytes(url.Path), false);
		}

		/// <summary>
		/// Lists the entry's attachments with their MIME types.
		/// </summary>
		public static void ViewAttachments(Connection connection)
		{
			Globals.ShowMessageBoxInformation(string.Join("\n", new[] { connection.Name }.Concat(Attachment.Load(connection).Select(a => a.FileName + " (" + a.MimeType + ")"))));
		}
	}
}
