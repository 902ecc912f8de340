/*
 * Lets the user pick the session that another session jumps through. The list offers every
 * session-type entry except the one being edited, plus a "none" choice. ShowDialog runs the sheet
 * and writes the choice into the shared ConnectionJumpModel only when OK is pressed.
 */
using System.Linq;
using System.Windows.Forms;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Picks the session a session jumps through (or none).
	/// </summary>
	public class ConnectionJumpViewController : SelectConnectionViewController
	{
		readonly ConnectionJumpModel jump;

		/// <summary>
		/// The edited entry is left out by ID, so a session cannot be chosen as its own jump host;
		/// entries that are not sessions, such as credentials or groups, are filtered out too.
		/// </summary>
		public ConnectionJumpViewController(string connectionID, ConnectionJumpModel jump)
			: base(UIResources.lblJumpHost, ConnectionManager.Connections.Where(c => c.ID != connectionID && ConnectionTypeService.IsSessionType(c.ConnectionType)).ToArray(), UIResources.lblNone)
		{
			this.jump = jump;
		}

		public DialogResult ShowDialog()
		{
			DialogResult result = DialogHelper.RunSheetForController(this);
			if (result == DialogResult.OK)
			{
				// A cancelled sheet leaves the model's current jump unchanged.
				jump.JumpConnection = SelectedConnection;
			}

			return result;
		}
	}
}
