/*
 * Stores each workspace as an XML file written and read with XmlSerializer, in a Workspaces folder
 * under the application data folder that is created whenever it is needed. A workspace name
 * becomes its file name once the characters the file system forbids are stripped out. The list of
 * names comes from reading every file rather than from the file names. ExecuteWorkspace opens each
 * session the workspace refers to, in the order it stores them.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// Workspaces, one XML file each in the Workspaces folder of the application data.
	/// </summary>
	public static class WorkspaceManager
	{
		static string Folder
		{
			// CreateDirectory returns the folder whether it already exists or not, so callers
			// never find it missing.
			get { return Directory.CreateDirectory(Path.Combine(ApplicationManager.ApplicationDataFolder, "Workspaces")).FullName; }
		}

		static string FileName(string name)
		{
			// Names that differ only in forbidden characters share a file, so saving one
			// overwrites the other.
			return Path.Combine(Folder, string.Concat(name.Split(Path.GetInvalidFileNameChars())) + ".xml");
		}

		public static string[] GetWorkspaceNames()
		{
			// Names come from inside each file, and entries with a null Name are dropped; a file
			// that does not deserialize makes the whole call throw.
			return Directory.GetFiles(Folder, "*.xml").Select(file => GetWorkspaceFile(file)?.Name).Where(name => name != null).OrderBy(name => name).ToArray();
		}

		static Workspace GetWorkspaceFile(string file)
		{
			using (var stream = File.OpenRead(file))
				return (Workspace)new XmlSerializer(typeof(Workspace)).Deserialize(stream);
		}

		public static Workspace GetWorkspace(string name)
		{
			// A null name or a missing file gives null rather than an exception.
			return name != null && File.Exists(FileName(name)) ? GetWorkspaceFile(FileName(name)) : null;
		}

		public static bool SaveWorkspace(Workspace workspace)
		{
			// File.Create replaces any file already stored under that name.
			using (var stream = File.Create(FileName(workspace.Name)))
				new XmlSerializer(typeof(Workspace)).Serialize(stream, workspace);
			// Failures surface as exceptions, so a call that returns always returns true.
			return true;
		}

		public static void DeleteWorkspace(string name)
		{
			// File.Delete does nothing when the file is already gone.
			File.Delete(FileName(name));
		}

		/// <summary>
		/// Opens the workspace's sessions in tabs; sessions since deleted are left out.
		/// </summary>
		public static void ExecuteWorkspace(Workspace workspace)
		{
			foreach (var connection in workspace.Root.ConnectionIDs.Select(ConnectionManager.FindConnection).Where(c => c != null))
				ActionManager.OpenConnection(connection);
		}
	}
}
