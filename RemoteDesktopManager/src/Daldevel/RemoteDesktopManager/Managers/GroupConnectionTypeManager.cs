using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GroupConnectionTypeManager
	{
		/// <summary>
		/// Folder paths joined by ';', with '\' between levels: blank levels and surrounding spaces dropped.
		/// </summary>
		public static string SanitizeGroup(string group)
		{
			return string.Join(";", (group ?? string.Empty).Split(';')
				.Select(path => string.Join("\\", path.Split('\\', '/').Select(level => level.Trim()).Where(level => level.Length > 0)))
				.Where(path => path.Length > 0));
		}
	}

	public static class JumpManager
	{
		public static string GetJumpLabel(Business.Connection jumpConnection)
		{
			return jumpConnection == null ? Properties.UIResources.lblNoJumpHost : string.Format(Properties.UIResources.lblJumpHostX, jumpConnection.Name);
		}
	}
}
