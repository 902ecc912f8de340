/*
 * Three document data modes: embedded, attachment, or file exists.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum DocumentDataMode
	{
		Embedded,
		Attachment,
		FileExists
	}
}
