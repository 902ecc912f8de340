using System.IO;
using System.Web;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A document entry's settings.
	/// </summary>
	public class ConnectionDocument
	{
		public bool AllowExport { get; set; } = true;

		public DocumentDataMode DocumentDataMode { get; set; }

		/// <summary>
		/// The document's file name; in FileExists mode, the file itself.
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// The contents of an embedded document.
		/// </summary>
		public string Data { get; set; }

		public bool IsText
		{
			get { return string.IsNullOrEmpty(this.FileName) || MimeMapping.GetMimeMapping(this.FileName).StartsWith("text/"); }
		}

		public string GetText()
		{
			return this.DocumentDataMode == DocumentDataMode.FileExists ? File.ReadAllText(this.FileName) : this.Data ?? string.Empty;
		}
	}
}
