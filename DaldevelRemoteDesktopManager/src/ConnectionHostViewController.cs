/*
 * Runs any entry's editor inside a host view shown as a sheet. A static table built by reflection
 * maps each connection type to the editor class that declares it in a ViewForConnectionType
 * attribute; types missing from the table get the general ConnectionViewController. Edit creates
 * the editor and the host, runs the sheet, and refreshes the main window only after OK.
 * OnBeforeOKClick lets the editor validate first and then chooses where the entry is saved.
 * LoadView sizes the host around the editor's view and can add a sidebar title and a type popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Scaffolds;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Hosts an entry's editor in a sheet. OK asks the editor, then saves the entry: to the data
	/// source, as a template, or (embedded credentials, user or local settings) not at all, the caller keeping it.
	/// </summary>
	public class ConnectionHostViewController : BaseViewController
	{
		// Each type's editor, from the editors' ViewForConnectionType attributes.
		static readonly Dictionary<ConnectionType, Type> editors = typeof(ConnectionHostViewController).Assembly.GetTypes()
			.Where(t => typeof(BaseConnectionViewController).IsAssignableFrom(t))
			.SelectMany(t => t.GetCustomAttributes<ViewForConnectionTypeAttribute>().Select(a => (a.ConnectionType, t)))
			.GroupBy(e => e.ConnectionType).ToDictionary(g => g.Key, g => g.First().t);

		readonly BaseConnectionViewController editor;
		readonly Connection connection;
		readonly ConnectionOverrideMode overrideMode;

		/// <summary>
		/// The edit and template modes are set on the editor before its view is loaded, so the
		/// editor's view is built for those modes.
		/// </summary>
		public ConnectionHostViewController(BaseConnectionViewController editor, Connection connection, ConnectionType ownerType, ConnectionOverrideMode overrideMode, ConnectionEditMode editMode, bool isTemplateMode)
			: base(IntPtr.Zero)
		{
			this.editor = editor;
			this.connection = connection;
			this.overrideMode = overrideMode;
			editor.ConnectionEditMode = editMode;
			editor.IsTemplateMode = isTemplateMode;
			// An add-on entry is titled with its add-on's name, which is null when AddOn is null.
			// Other entries use the type name, and the type popup later selects that title.
			Title = connection.ConnectionType == ConnectionType.AddOn ? connection.AddOn?.Name : connection.ConnectionType.ToString();
		}

		/// <summary>
		/// The types that have a dedicated editor.
		/// </summary>
		public static ConnectionType[] EditedTypes => editors.Keys.ToArray();

		public bool CanChangeType { get; set; }

		public bool ShowSidebar { get; set; }

		// The editor's model, for key paths set on the sheet (`set ConnectionModel.Group …`).
		public ConnectionModel ConnectionModel => editor.ConnectionModel;

		/// <summary>
		/// Activator needs each registered editor class to have a public constructor that takes a
		/// Connection. A type can list several types, and when one type is claimed twice the first
		/// class found wins.
		/// </summary>
		public static BaseConnectionViewController CreateEditor(Connection connection)
		{
			Type type;
			return editors.TryGetValue(connection.ConnectionType, out type) ? (BaseConnectionViewController)Activator.CreateInstance(type, connection) : new ConnectionViewController(connection);
		}

		/// <summary>
		/// Edits the entry in its editor; true when it was saved (by the caller, unless overrideMode is None).
		/// </summary>
		public static bool Edit(Connection connection, ConnectionEditMode editMode, bool isTemplateMode, ConnectionOverrideMode overrideMode = ConnectionOverrideMode.None)
		{
			// Both controllers are disposed once the sheet closes, whatever the result.
			using (BaseConnectionViewController editor = CreateEditor(connection))
			using (var host = new ConnectionHostViewController(editor, connection, connection.ConnectionType, overrideMode, editMode, isTemplateMode))
			{
				if (DialogHelper.RunSheetForController(host) != DialogResult.OK)
				{
					return false;
				}

				BaseMenuManager.MainForm?.RefreshView(true);
				return true;
			}
		}

		public override void LoadView()
		{
			// Reading View makes the editor load its view, so it must come before
			// CalculatePreferredSize.
			NSView editorView = editor.View;
			editor.CalculatePreferredSize();
			CGSize size = (editorView as ConnectionView)?.PreferredSize ?? CGSize.Empty;
			// A zero width means the editor's view is not a ConnectionView or set no preferred
			// size, so its frame size is used.
			if (size.Width == 0)
			{
				size = editorView.Frame.Size;
			}

			nfloat left = ShowSidebar ? 150 : 0;
			// The host adds 40 points below the editor and 40 above it, plus the sidebar width.
			// For example, a 400×160 editor with the sidebar gives a 550×240 host, with the editor
			// at x 150 and y 40.
			View = new NSView(new CGRect(0, 0, size.Width + left, size.Height + 80));
			editorView.Frame = new CGRect(left, 40, size.Width, size.Height);
			View.AddSubview(editorView);
			if (ShowSidebar)
			{
				View.AddSubview(new NSTextField(new CGRect(0, 40, left, 20)) { StringValue = Title ?? string.Empty, Editable = false });
			}

			if (CanChangeType)
			{
				bool credentials = editor is ConnectionCredentialsViewController;
				// A credential editor offers credential kinds; every other editor offers session
				// kinds.
				IConnectionTypeDescriptor[] types = new ConnectionItemListViewModel { CanLoadCredentialTypes = credentials, CanLoadSessionTypes = !credentials }.GetItems();
				var popup = new NSPopUpButton(new CGRect(left, size.Height + 48, 200, 24), false);
				popup.AddItems(types.Select(t => t.Name).ToArray());
				popup.SelectItem(credentials ? connection.Credentials.CredentialType.ToString() : Title);
				// Popup indexes line up with the types array because the items were added in the
				// same order.
				popup.Activated += (sender, e) => editor.SaveSelectedType(new[] { types[(int)popup.IndexOfSelectedItem] });
				View.AddSubview(popup);
			}
		}

		/// <summary>
		/// The editor's own check comes first; when it refuses, nothing is saved and the sheet
		/// stays open.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!editor.OnBeforeOKClick())
			{
				return false;
			}

			// In override mode the caller owns the entry and saves it, so the host only approves.
			if (overrideMode != ConnectionOverrideMode.None)
			{
				return true;
			}

			// Outside template mode the entry goes to the data source. In template mode, editing a
			// connection type's defaults saves the default template, and any other edit saves an
			// ordinary template.
			if (!editor.IsTemplateMode)
			{
				ConnectionManager.SaveConnection(connection);
			}
			else if (editor.ConnectionEditMode == ConnectionEditMode.ConnectionType)
			{
				TemplateService.SaveDefaultTemplate(connection);
			}
			else
			{
				TemplateService.SaveTemplate(connection);
			}

			return true;
		}
	}
}
