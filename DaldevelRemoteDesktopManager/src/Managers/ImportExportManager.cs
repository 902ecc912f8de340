/*
 * Runs the export and import of sessions. Each starts with a sheet dialog that gathers the
 * options, then hands a path and those settings to ConnectionExportFile. Export asks for the mode
 * (whether to include credentials, and an optional master key) and then a save path, and writes
 * either the given sessions or every session. Import asks for the files and a target folder, then
 * reads each file, asking for a master key when the file is encrypted. It gives every session it
 * reads a new ID, nests it under the chosen folder and saves it, then refreshes the main window's
 * repositories once at the end.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// File > Export and File > Import: their dialogs, then the file (ConnectionExportFile).
	/// </summary>
	public static class ImportExportManager
	{
		/// <summary>
		/// Writes the sessions (all when null) to the file chosen in the save panel.
		/// </summary>
		public static void Export(Connection[] connections)
		{
			// The controller is disposed only after Write, because its IncludeCredentials,
			// UseMasterKey and MasterKey values are read after the save panel closes.
			using (var controller = new SelectExportModeViewController { Title = UIResources.mnuExport })
			{
				if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
					return;

				var panel = new NSSavePanel { AllowedFileTypes = ApplicationManager.Descriptor.ImportFilter, NameFieldStringValue = "Export.xml", CanCreateDirectories = true };
				// RunModal returns an nint, so the Ok button value is cast to compare; any other
				// button, such as cancel, ends the export without writing.
				if (panel.RunModal() != (nint)(long)NSPanelButtonType.Ok)
					return;

				// A null array means every session of the data source. The typed key is passed
				// only when UseMasterKey is set; otherwise null goes to Write even if a key was
				// entered.
				ConnectionExportFile.Write(panel.Url.Path, connections ?? ConnectionManager.Connections, controller.IncludeCredentials, controller.UseMasterKey ? controller.MasterKey : null);
			}
		}

		/// <summary>
		/// The current folder is the one selected in the main window.
		/// </summary>
		public static void Import()
		{
			// When the main form is not a MainWindowController, this passes null, and the other
			// Import then hands the dialog an empty folder.
			Import((BaseMenuManager.MainForm as MainWindowController)?.CurrentFolder);
		}

		/// <summary>
		/// Imports the sessions of each chosen file into the chosen folder.
		/// </summary>
		public static void Import(string currentFolder)
		{
			using (var controller = new SelectImportFileController { Title = UIResources.mnuImport })
			{
				controller.CurrentFolder = currentFolder ?? string.Empty;
				if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
					return;

				// Each file is imported on its own: ImportFile catches its read errors and shows
				// them, so one bad file does not stop the files after it.
				foreach (var fileName in controller.GetFilesList())
					ImportFile(fileName, controller.SelectedFolder);
			}

			// This runs once, after every chosen file, and also when every file failed.
			BaseMenuManager.MainForm?.RefreshRepositories();
		}

		static void ImportFile(string fileName, string folder)
		{
			Connection[] connections;
			try
			{
				var file = ConnectionExportFile.Read(fileName);
				string masterKey = null;
				// Thanks to the short-circuit, an unencrypted file never prompts and masterKey
				// stays null. Cancelling the prompt skips only this file.
				if (file.IsEncrypted && !AskMasterKey(fileName, out masterKey))
					return;
				connections = file.GetConnections(masterKey);
			}
			catch (CryptographicException)
			{
				// A wrong master key surfaces as a CryptographicException from GetConnections and
				// is reported with the file name.
				UIService.ShowErrorMessage(string.Format(MsgResources.TheMasterKeyIsNotValidForX, fileName));
				return;
			}
			catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is FormatException)
			{
				UIService.ShowErrorMessage(string.Format(MsgResources.UnableToReadTheImportFileX, fileName));
				return;
			}

			foreach (var connection in connections)
			{
				// Every imported session gets a fresh GUID, so importing the same file twice
				// creates two distinct sets of entries.
				connection.ID = Guid.NewGuid().ToString();
				// With folder "Servers", a group "Web" becomes "Servers\Web" and an empty group
				// becomes "Servers". An empty folder leaves the group as read.
				if (!string.IsNullOrEmpty(folder))
					connection.Group = string.IsNullOrEmpty(connection.Group) ? folder : folder + "\\" + connection.Group;
				ConnectionManager.SaveConnection(connection);
			}
		}

		static bool AskMasterKey(string fileName, out string masterKey)
		{
			using (var controller = new MasterKeyViewController(Path.GetFileName(fileName)))
			{
				var ok = DialogHelper.RunSheetForController(controller) == DialogResult.OK;
				// The key is read even when the sheet was cancelled; the caller ignores it when
				// false is returned.
				masterKey = controller.pvMasterKey.TextField.StringValue;
				return ok;
			}
		}

		/// <summary>
		/// Asks the master key of an encrypted import file.
		/// </summary>
		class MasterKeyViewController : BaseViewController
		{
			public MasterKeyViewController(string fileName) : base(null, null)
			{
				Title = UIResources.lblMasterKey + " - " + fileName;
			}

			public RDMPasswordView pvMasterKey { get; private set; }

			public override void LoadView()
			{
				// The field is 44 high at y 10 and ends at 54. The 20-high label at y 58 leaves a
				// 4-point gap, and 6 points remain at the top of the 84-high view.
				View = new BaseView { Frame = new CGRect(0, 0, 370, 84) };
				pvMasterKey = new RDMPasswordView(new CGRect(20, 10, 330, 44)) { ShowToggleButton = true };
				var label = NSTextField.CreateLabel(UIResources.lblMasterKey);
				label.Frame = new CGRect(20, 58, 330, 20);
				View.AddSubview(label);
				View.AddSubview(pvMasterKey);
			}
		}
	}
}
