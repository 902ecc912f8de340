/*
 * Lets the user build a list of files through an open panel and pick a folder option, then passes
 * the result on to callers. The add action shows a sheet-modal open panel limited to ImportFilter
 * and adds the chosen URLs to the array controller. The remove action drops whatever is selected.
 * Initialize sets the defaults. SelectedFolder turns option 1 into an empty string, and
 * GetFilesList turns the stored URLs into file-system paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectImportFileController")]
    public class SelectImportFileController : BaseViewController
    {

        public SelectImportFileController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectImportFileController(NSCoder coder) : base(coder)
        {
        }

        public SelectImportFileController() : base("SelectImportFileView", NSBundle.MainBundle)
        {
        }

        [Outlet]
        NSArrayController acFiles { get; set; }

        [Action("butAddFileClick:")]
        void butAddFileClick(NSObject sender)
        {
            // A filter set by the caller wins. The descriptor's filter is used only when none has
            // been assigned.
            if (this.ImportFilter == null)
                this.ImportFilter = ApplicationManager.Descriptor.ImportFilter;

            NSOpenPanel panel = new NSOpenPanel();

            panel.AllowedFileTypes = ImportFilter;
            panel.AllowsMultipleSelection = true;
            panel.CanChooseDirectories = false;
            panel.CanChooseFiles = true;
            panel.CanCreateDirectories = false;


            panel.BeginSheet(View.Window, (result) =>
            {

                // Cancel leaves the list as it was. Only the OK result adds the chosen URLs.
                if (result == (int)NSPanelButtonType.Ok)
                {

                    acFiles.AddObjects(NSArray.FromObjects(panel.Urls));

                }

            });
        }

        [Action("butRemoveFileClick:")]
        void butRemoveFileClick(NSObject sender)
        {
            // Removes every selected row at once, since multiple selection may be allowed.
            acFiles.Remove(acFiles.SelectedObjects);
        }

        void ReleaseDesignerOutlets()
        {
            if (acFiles != null)
            {
                acFiles.Dispose();
                acFiles = null;
            }
        }

        new public SelectImportFile View
        {
            get { return (SelectImportFile)base.View; }
        }

        [Export("filesUrls")]
        public NSMutableArray FileUrls { get; private set; }

        [Export("currentFolder")]
        public string CurrentFolder { get; set; }

        [Export("selectedOption")]
        public int SelectedOption { get; set; }

        [Export("hasCurrentFolder")]
        public bool HasCurrentFolder { get { return !string.IsNullOrEmpty(this.CurrentFolder); } }

        protected override void Initialize()
        {
            base.Initialize();
            this.FileUrls = new NSMutableArray();
            this.CurrentFolder = string.Empty;
            // Option 1 is the default, and SelectedFolder reports it as no folder.
            this.SelectedOption = 1;
        }

        public string[] ImportFilter { get; set; }


        public string SelectedFolder
        {
            get
            {
                // For example, with CurrentFolder set and SelectedOption 1 this still returns an
                // empty string. Any other option returns CurrentFolder.
                if (this.SelectedOption == 1)
                    return string.Empty;
                return this.CurrentFolder;
            }
        }

        public IEnumerable<string> GetFilesList() {
            // Reads FileUrls, not the array controller, and the Select is deferred, so the paths
            // are read when the result is enumerated.
            return FileUrls.ToManagedArray<NSUrl>().Select(e => e.Path);
        }
    }
}
