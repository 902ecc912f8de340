/*
 * Three copy modes: default, user name only, or user name and password.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum CredentialCopyOptionMode
	{
		Default,
		OnlyUserName,
		OnlyUserNameAndPassword
	}
}
