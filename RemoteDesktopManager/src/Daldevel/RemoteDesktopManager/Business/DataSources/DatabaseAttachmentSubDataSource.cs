/*
 * Attachment records and the SQL that stores and reads them through the owning data source. That
 * source must be set before Add or Load is called, and the database source sets it when it first
 * creates this object. Both feature flags report false here so that subclasses can override them.
 */
using System;
using System.IO;
using System.Web;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class ConnectionAttachment
	{
		public string ID { get; set; }

		public string ConnectionID { get; set; }

		public string FileName { get; set; }

		public string MimeType { get; set; }

		public byte[] Data { get; set; }

		public bool IsPrivate { get; set; }
	}

	/// <summary>
	/// Files attached to sessions, kept in the Attachments table with their MIME type.
	/// </summary>
	public class DatabaseAttachmentSubDataSource
	{
		public DatabaseConnectionDataSource DataSource { get; internal set; }

		public virtual bool IsPrivateAttachmentSupported { get { return false; } }

		public virtual bool IsSupported { get { return false; } }

		public ConnectionAttachment Add(Connection connection, string fileName, byte[] data, bool isPrivate)
		{
			// The ID is a new GUID, and only the bare file name is kept, so "/tmp/a.pdf" is stored
			// as "a.pdf"; the MIME type is looked up from the extension.
			var attachment = new ConnectionAttachment
			{
				ID = Guid.NewGuid().ToString(),
				ConnectionID = connection.ID,
				FileName = Path.GetFileName(fileName),
				MimeType = MimeMapping.GetMimeMapping(fileName),
				Data = data,
				IsPrivate = isPrivate
			};
			this.DataSource.ExecuteNonQuery("INSERT INTO Attachments (ID, ConnectionID, FileName, MimeType, Data, IsPrivate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
				attachment.ID, attachment.ConnectionID, attachment.FileName, attachment.MimeType, attachment.Data, attachment.IsPrivate);
			return attachment;
		}

		public ConnectionAttachment[] Load(Connection connection)
		{
			// Columns are read by position in the SELECT's order, and Convert.ToBoolean accepts
			// either a boolean or a 0/1 number for IsPrivate. Rows come sorted by file name, and a
			// session with no attachments gives an empty array.
			return this.DataSource.Query(reader => new ConnectionAttachment
			{
				ID = reader.GetString(0),
				ConnectionID = reader.GetString(1),
				FileName = reader.GetString(2),
				MimeType = reader.GetString(3),
				Data = reader.GetFieldValue<byte[]>(4),
				IsPrivate = Convert.ToBoolean(reader.GetValue(5))
			}, "SELECT ID, ConnectionID, FileName, MimeType, Data, IsPrivate FROM Attachments WHERE ConnectionID = @p0 ORDER BY FileName", connection.ID).ToArray();
		}
	}
}
