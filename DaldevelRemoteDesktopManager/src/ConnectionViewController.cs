/*
 * Backs the macOS sheet that edits a connection entry's general settings: name, image, group,
 * credential source, embedded credential, display mode and jump host. Every constructor runs
 * Initialize to work out dual-monitor support from ConnectionModel. AwakeFromNib binds the image
 * picker, seeds the credential flags and registers key-value observers on ConnectionModel.
 * ObserveValue reacts to those observers by showing or hiding outlets and by rebuilding the
 * display-mode list, and Dispose removes the same five observers. OnBeforeOKClick validates the
 * entry and clears credential fields the chosen mode does not use. The exported properties raise
 * change notifications so nib bindings pick up new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Scaffolds;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    // Each attribute tags this controller with one connection type, and Register exposes the class
    // to the Objective-C runtime under the given name.
    [ViewForConnectionType(ConnectionType.RDPConfigured)]
    [ViewForConnectionType(ConnectionType.HyperV)]
    [ViewForConnectionType(ConnectionType.LogMeIn)]
    [ViewForConnectionType(ConnectionType.Telnet)]
    [ViewForConnectionType(ConnectionType.Serial)]
    [ViewForConnectionType(ConnectionType.Parallels)]
    [ViewForConnectionType(ConnectionType.ProxmoxVE)]
    [ViewForConnectionType(ConnectionType.PRTG)]
    [ViewForConnectionType(ConnectionType.TSPlus)]
    [ViewForConnectionType(ConnectionType.iTerm)]
    [ViewForConnectionType(ConnectionType.TeamViewerPingTest)]
    [ViewForConnectionType(ConnectionType.VNCTightVNC)]
    [ViewForConnectionType(ConnectionType.VNCEnterprise)]
    [ViewForConnectionType(ConnectionType.VNCUltra)]
    [ViewForConnectionType(ConnectionType.VNCUltra2)]
    [ViewForConnectionType(ConnectionType.VNCRealVNC)]
    [ViewForConnectionType(ConnectionType.VNCRealVNC4)]
    [ViewForConnectionType(ConnectionType.TSPlusHtml)]
    [ViewForConnectionType(ConnectionType.TeamViewer14)]
    [ViewForConnectionType(ConnectionType.HyperV)]
    [ViewForConnectionType(ConnectionType.TeamViewer)]
    [ViewForConnectionType(ConnectionType.Splashtop)]
    [ViewForConnectionType(ConnectionType.SplashtopStreamer)]
    [ViewForConnectionType(ConnectionType.Terminals)]
    [ViewForConnectionType(ConnectionType.WakeOnLan)]
    [ViewForConnectionType(ConnectionType.FMS)]
    [ViewForConnectionType(ConnectionType.Mremoteng)]
    [ViewForConnectionType(ConnectionType.SupremoV8)]
    [ViewForConnectionType(ConnectionType.Putty)]
    [ViewForConnectionType(ConnectionType.FreeRDP)]
    [ViewForConnectionType(ConnectionType.SSHShell)]
    [ViewForConnectionType(ConnectionType.Sync)]
    [ViewForConnectionType(ConnectionType.RAS)]
    [ViewForConnectionType(ConnectionType.Web)]
    [ViewForConnectionType(ConnectionType.UltraVNC)]
    [ViewForConnectionType(ConnectionType.Ard)]
    [ViewForConnectionType(ConnectionType.RDPFile)]
    [ViewForConnectionType(ConnectionType.R1RSL)]
    [ViewForConnectionType(ConnectionType.AndroidLogcat)]
    [ViewForConnectionType(ConnectionType.iOSConsole)]
    [ViewForConnectionType(ConnectionType.Raw)]
    [ViewForConnectionType(ConnectionType.Spice)]
    [ViewForConnectionType(ConnectionType.AWSConsole)]
    [ViewForConnectionType(ConnectionType.WSHellLegacy)]
    [ViewForConnectionType(ConnectionType.PowerShell)]
    [ViewForConnectionType(ConnectionType.PowerShellExchange)]
    [ViewForConnectionType(ConnectionType.VNCRealVNC4)]
    [ViewForConnectionType(ConnectionType.PowerShellOffice365)]
    [ViewForConnectionType(ConnectionType.PowerShellAzure)]
    [ViewForConnectionType(ConnectionType.ZipFileTransfer)]
    [ViewForConnectionType(ConnectionType.DVLS)]
    [ViewForConnectionType(ConnectionType.PowerShellModule)]
    [ViewForConnectionType(ConnectionType.PowerShellGateway)]
    [ViewForConnectionType(ConnectionType.VMwareWorkstation)]
    [ViewForConnectionType(ConnectionType.VMwarePlayer)]
    [ViewForConnectionType(ConnectionType.SpiceworksConnection)]
    [ViewForConnectionType(ConnectionType.SpiceworksL2L)]
    [ViewForConnectionType(ConnectionType.SpiceworksMyAppliances)]
    [ViewForConnectionType(ConnectionType.LocalApplication)]
    [ViewForConnectionType(ConnectionType.External)]
    [ViewForConnectionType(ConnectionType.RdpCustomFile)]
    [ViewForConnectionType(ConnectionType.ComputerImporter)]
    [ViewForConnectionType(ConnectionType.MPSSHFS)]
    [ViewForConnectionType(ConnectionType.MPSFTP)]
    [ViewForConnectionType(ConnectionType.MPFTP)]
    [ViewForConnectionType(ConnectionType.MPRsync)]
    [ViewForConnectionType(ConnectionType.FTPS)]
    [ViewForConnectionType(ConnectionType.SFTP)]
    [ViewForConnectionType(ConnectionType.FTP)]
    [ViewForConnectionType(ConnectionType.Rsync)]
    [ViewForConnectionType(ConnectionType.LocalDirectory)]
    [ViewForConnectionType(ConnectionType.TeamViewer)]
    [ViewForConnectionType(ConnectionType.OneDrive)]
    [ViewForConnectionType(ConnectionType.Dropbox)]
    [ViewForConnectionType(ConnectionType.GoogleDrive)]
    [ViewForConnectionType(ConnectionType.LogMeIn)]
    [ViewForConnectionType(ConnectionType.AWSS3)]
    [ViewForConnectionType(ConnectionType.RDCPlayer)]
    [ViewForConnectionType(ConnectionType.AzureStorage)]
    [ViewForConnectionType(ConnectionType.TerminalServices)]
    [ViewForConnectionType(ConnectionType.RDCSession)]
    [ViewForConnectionType(ConnectionType.VPNFile)]
    [ViewForConnectionType(ConnectionType.ExternalClusterMstsc)]
    [Register("ConnectionViewController")]
    public class ConnectionViewController : BaseConnectionViewController
    {
        // Replaced as a whole by OnEmbeddedSupport, never changed in place, so observers of
        // availableDisplayModes see every update.
        private NSArray _availableDisplayModes = new NSArray();
        // Set to true in AwakeFromNib and on every credential observation; nothing in this class
        // sets it to false.
        private bool _canChangeCredentialsMode;
        // Initialize writes this field directly, without a change notification; the DisplayMode
        // observer later updates it through the property.
        private bool _displayMonitorEnabled;
        // True when the entry holds an embedded credential. It is seeded from the credential mode
        // in AwakeFromNib and replaced by ChangeEmbeddedCredential's result after the Set button
        // is used. It is not key-value observed, so changes are pushed to the outlets by
        // OnShowEmbeddedCredentialPropertyChanged.
        private bool _embedded;
        private bool _privateVaultSearch;
        private bool _sessionSpecificCredentials;
        // Worked out once in Initialize for the type and sub-type and reused on each DisplayMode
        // change.
        private bool _supportDualMonitor;
        private bool _supportEmbedded;
        private bool _supportExternal;
        private bool _unsupportedDisplayMode;
        // Id of the credential entry for which the current dynamic value was picked.
        // OnCredentialBrowseVisibility compares it with the live CredentialConnectionID to decide
        // whether that value still applies.
        private string _credentialDynamicConnectionId;

        // Each constructor runs Initialize after the base constructor, so it relies on the base
        // having already provided ConnectionModel.
        public ConnectionViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ConnectionViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Passes the resource name UIResources.ConnectionViewController and the main bundle to the
        // base constructor along with the connection being edited.
        public ConnectionViewController(Connection connection) : base(connection, UIResources.ConnectionViewController, NSBundle.MainBundle)
        {
            Initialize();
        }

        // Outlets are wired from the interface file. bHeader's frame sets the preferred view size,
        // and DisposeIbOutletForView releases every outlet.
        [Outlet]
        private NSBox bHeader { get; set; }

        [Outlet]
        private NSButton btnBrowseCredentials { get; set; }

        [Outlet]
        private NSButton btnDeleteSelectedLastPass { get; set; }

        [Outlet]
        private NSButton btnSelectFromList { get; set; }

        [Outlet]
        private NSButton butChangeCredentialsGroup { get; set; }

        [Outlet]
        private NSButton butChangeEmbeddedCredential { get; set; }

        [Outlet]
        private NSButton butJump { get; set; }

        [Outlet]
        private NSButton butMyCredentials { get; set; }

        [Outlet]
        private NSButton butSetEmbeddedCredential { get; set; }

        [Outlet]
        private NSPopUpButton cbCredentials { get; set; }

        [Outlet]
        private NSPopUpButton cbPersonalCredential { get; set; }

        [Outlet]
        private RDMImagePicker ipImage { get; set; }

        [Outlet]
        private NSTextField lblCredentialGroupName { get; set; }

        [Outlet]
        private NSTextField lblEmbededCredentialName { get; set; }

        [Outlet]
        private NSTextField lblLastPassSelection { get; set; }

        [Outlet]
        private NSTextField txtName { get; set; }

        // The setter brackets the assignment with WillChangeValue and DidChangeValue so bindings
        // on the exported key refresh. The string must match the Export name, and the same pattern
        // holds for every settable exported property below.
        [Export("availableDisplayModes")]
        public NSArray AvailableDisplayModes
        {
            get
            {
                return _availableDisplayModes;
            }
            set
            {
                WillChangeValue("availableDisplayModes");
                _availableDisplayModes = value;
                DidChangeValue("availableDisplayModes");
            }
        }

        [Export("canChangeCredentialsMode")]
        public bool CanChangeCredentialsMode
        {
            get
            {
                return _canChangeCredentialsMode;
            }
            set
            {
                WillChangeValue("canChangeCredentialsMode");
                _canChangeCredentialsMode = value;
                DidChangeValue("canChangeCredentialsMode");
            }
        }

        [Export("displayMonitorEnabled")]
        public bool DisplayMonitorEnabled
        {
            get
            {
                return _displayMonitorEnabled;
            }
            set
            {
                WillChangeValue("displayMonitorEnabled");
                _displayMonitorEnabled = value;
                DidChangeValue("displayMonitorEnabled");
            }
        }

        // Computed on each read and never announced. It is true only for an advanced data source
        // when the editor is not in connection-type edit mode.
        [Export("isSecurityGroupAvailable")]
        public bool IsSecurityGroupAvailable
        {
            get
            {
                return Kernel.ConnectionService.DataSource.IsAdvancedDataSource && ConnectionEditMode != ConnectionEditMode.ConnectionType;
            }
        }

        // For example, in template mode this returns the template-name label followed by a colon;
        // otherwise it returns the plain name label.
        [Export("lblNameText")]
        public string LblNameText
        {
            get
            {
                if (IsTemplateMode)
                {
                    return UIResources.lblTemplateName + ":";
                }

                return UIResources.lblName + ":";
            }
        }

        [Export("lblNameTextColor")]
        public NSColor LblNameTextColor
        {
            get
            {
                if (IsTemplateMode)
                {
                    return ColorConstants.HighlightedGray;
                }

                return NSColor.ControlText;
            }
        }

        // True only when the credential mode is PrivateVault. AwakeFromNib and ObserveValue keep
        // it in step with the model.
        [Export("privateVaultSearch")]
        public bool PrivateVaultSearch
        {
            get
            {
                return _privateVaultSearch;
            }
            set
            {
                WillChangeValue("privateVaultSearch");
                _privateVaultSearch = value;
                DidChangeValue("privateVaultSearch");
            }
        }

        // True when no credential mode is chosen or the mode is RDM, which is the session-specific
        // case. OnBeforeOKClick treats the same two cases as holding no credential link.
        [Export("sessionSpecificCredentials")]
        public bool SessionSpecificCredentials
        {
            get
            {
                return _sessionSpecificCredentials;
            }
            set
            {
                WillChangeValue("sessionSpecificCredentials");
                _sessionSpecificCredentials = value;
                DidChangeValue("sessionSpecificCredentials");
            }
        }

        // Shows the embedded-credential name and the "change" button only when the source is
        // Embedded and one has been set. ShowSetEmbeddedCredential is its complement within the
        // same mode, and both are false in every other mode.
        [Export("showEmbeddedCredential")]
        public bool ShowEmbeddedCredential
        {
            get
            {
                // Reads _embedded only in Embedded mode. Because _embedded is a plain field,
                // bindings are not told when it changes; the outlets are updated by hand instead.
                if (ConnectionModel != null
                    && ConnectionModel.CredentialSourceModeValue != null
                    && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.EmbeddedCredential)
                {
                    return _embedded;
                }

                return false;
            }
        }

        [Export("showSetEmbeddedCredential")]
        public bool ShowSetEmbeddedCredential
        {
            get
            {
                if (ConnectionModel != null
                    && ConnectionModel.CredentialSourceModeValue != null
                    && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.EmbeddedCredential)
                {
                    return !_embedded;
                }

                return false;
            }
        }

        // Set by OnEmbeddedSupport from the connection type service for the current type, sub-type
        // and sub-mode.
        [Export("supportEmbedded")]
        public bool SupportEmbedded
        {
            get
            {
                return _supportEmbedded;
            }
            set
            {
                WillChangeValue("supportEmbedded");
                _supportEmbedded = value;
                DidChangeValue("supportEmbedded");
            }
        }

        [Export("supportExternal")]
        public bool SupportExternal
        {
            get
            {
                return _supportExternal;
            }
            set
            {
                WillChangeValue("supportExternal");
                _supportExternal = value;
                DidChangeValue("supportExternal");
            }
        }

        // Reset to false in Initialize and on every DisplayMode change; nothing in this class sets
        // it to true.
        [Export("unsupportedDisplayMode")]
        public bool UnsupportedDisplayMode
        {
            get
            {
                return _unsupportedDisplayMode;
            }
            set
            {
                WillChangeValue("unsupportedDisplayMode");
                _unsupportedDisplayMode = value;
                DidChangeValue("unsupportedDisplayMode");
            }
        }

        // Hides the base View with a typed version. The cast throws if the loaded view is not a
        // ConnectionView.
        public new ConnectionView View
        {
            get
            {
                return (ConnectionView)base.View;
            }
        }

        // Plain wrapper with no change notification, because it only feeds
        // OnCredentialBrowseVisibility's comparison.
        private string CredentialDynamicConnectionID
        {
            get
            {
                return _credentialDynamicConnectionId;
            }
            set
            {
                _credentialDynamicConnectionId = value;
            }
        }

        // Without a ConnectionModel nothing is set up and no observers are registered; Dispose
        // checks for the same null before removing them. Otherwise the method fills in the
        // template name, binds the image, computes display modes, warns about a lost credential
        // link, seeds the credential flags, then registers observers whose initial callbacks
        // refresh the credential outlets.
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (ConnectionModel == null)
            {
                return;
            }

            if (IsTemplateMode)
            {
                ConnectionModel.Name = Kernel.TemplateService.GetTemplateName(ConnectionModel.Connection);
            }

            if (ipImage != null)
            {
                // Two-way binding of the picker's image to ConnectionModel.Image, so choosing an
                // image updates the model.
                ipImage.Bind(new NSString("image"), ConnectionModel, "Image", ObjectHelper.NSDictionaryEmpty);

                // InternalUri edits get no default-image list in the picker; all other edit modes
                // get the type's default image as an option.
                if (ConnectionEditMode != ConnectionEditMode.InternalUri)
                {
                    ipImage.AddDefaultImageList(() => GetDefaultImages());
                }

                // With no stored image, the first default image for the type is shown, if the
                // image service returns one.
                if (ConnectionModel.Image == null)
                {
                    if (GetDefaultImages().Length != 0)
                    {
                        ipImage.Image = GetDefaultImages()[0].ToNSImage();
                    }
                }
            }

            if (Connection != null)
            {
                // Filters AvailableDisplayModes for the entry's sub-mode and may switch
                // DisplayModeValue to a mode the type supports.
                OnEmbeddedSupport(Connection.SubMode);
            }

            if (ConnectionModel.CredentialSourceModeValue != null)
            {
                // A Session-mode entry whose linked credential cannot be found gets a warning now;
                // OnBeforeOKClick later falls back to RDM mode for it.
                if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Session)
                {
                    if (ConnectionModel.CredentialConnection == null)
                    {
                        Kernel.UIService.ShowValidationMessage(MsgResources.UnableToFindTheCredentialsSessionThisSettingWillBeLost);
                    }
                }
            }

            // Seeded before the observers below. The first initial callback, for
            // Connection.CredentialConnection, runs OnCredentialBrowseVisibility, which would
            // clear a stored dynamic value if this id did not already match the link.
            CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;
            // For example, a null mode gives SessionSpecificCredentials true and
            // PrivateVaultSearch false, while PrivateVault mode gives the reverse.
            SessionSpecificCredentials = ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.RDM;
            PrivateVaultSearch = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.PrivateVault;

            CanChangeCredentialsMode = true;

            // Must be set before the observers, because their Initial callbacks read it through
            // ShowEmbeddedCredential and ShowSetEmbeddedCredential.
            _embedded = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.EmbeddedCredential;

            // With the Initial option each AddObserver calls ObserveValue at once, so the
            // credential outlets are refreshed three times and DisplayMonitorEnabled once.
            // Connection.ConnectionSubType uses only New, so it fires on later changes and not at
            // registration.
            ConnectionModel.AddObserver(this, "Connection.CredentialConnection".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, "CredentialSourceModeValue".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, "ConnectionSubMode".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, "DisplayMode".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, "Connection.ConnectionSubType".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);

            // Gives the name field keyboard focus once the view is placed in a window.
            View.DidMoveToWindow += OnTextboxLoad;

            // Needs the butJump outlet to be connected; it dereferences the outlet without a
            // check.
            BtnJumpSetTitle();
        }

        private void OnTextboxLoad()
        {
            txtName.BecomeFirstResponder();
        }

        // Removes the observers under the exact key paths used in AwakeFromNib, unhooks the focus
        // handler, then releases the outlets before the base class disposes.
        protected override void Dispose(bool disposing)
        {
            if (ConnectionModel != null)
            {
                ConnectionModel.RemoveObserver(this, "Connection.CredentialConnection", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "CredentialSourceModeValue", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "ConnectionSubMode", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "DisplayMode", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "Connection.ConnectionSubType", IntPtr.Zero);
            }

            View.DidMoveToWindow -= OnTextboxLoad;
            DisposeIbOutletForView();
            base.Dispose(disposing);
        }

        // Releases each outlet and nulls its property. The null checks skip outlets that were
        // never connected or were already released.
        private void DisposeIbOutletForView()
        {
            if (butJump != null)
            {
                butJump.Dispose();
                butJump = null;
            }

            if (bHeader != null)
            {
                bHeader.Dispose();
                bHeader = null;
            }

            if (btnBrowseCredentials != null)
            {
                btnBrowseCredentials.Dispose();
                btnBrowseCredentials = null;
            }

            if (btnDeleteSelectedLastPass != null)
            {
                btnDeleteSelectedLastPass.Dispose();
                btnDeleteSelectedLastPass = null;
            }

            if (btnSelectFromList != null)
            {
                btnSelectFromList.Dispose();
                btnSelectFromList = null;
            }

            if (butChangeCredentialsGroup != null)
            {
                butChangeCredentialsGroup.Dispose();
                butChangeCredentialsGroup = null;
            }

            if (butChangeEmbeddedCredential != null)
            {
                butChangeEmbeddedCredential.Dispose();
                butChangeEmbeddedCredential = null;
            }

            if (butMyCredentials != null)
            {
                butMyCredentials.Dispose();
                butMyCredentials = null;
            }

            if (butSetEmbeddedCredential != null)
            {
                butSetEmbeddedCredential.Dispose();
                butSetEmbeddedCredential = null;
            }

            if (cbCredentials != null)
            {
                cbCredentials.Dispose();
                cbCredentials = null;
            }

            if (cbPersonalCredential != null)
            {
                cbPersonalCredential.Dispose();
                cbPersonalCredential = null;
            }

            if (ipImage != null)
            {
                ipImage.Dispose();
                ipImage = null;
            }

            if (lblCredentialGroupName != null)
            {
                lblCredentialGroupName.Dispose();
                lblCredentialGroupName = null;
            }

            if (lblEmbededCredentialName != null)
            {
                lblEmbededCredentialName.Dispose();
                lblEmbededCredentialName = null;
            }

            if (lblLastPassSelection != null)
            {
                lblLastPassSelection.Dispose();
                lblLastPassSelection = null;
            }

            if (txtName != null)
            {
                txtName.Dispose();
                txtName = null;
            }
        }

        // Uses the header box's frame as the view size. For example, a 600 by 400 header box gives
        // a preferred size of 600 by 400.
        public override void CalculatePreferredSize()
        {
            nfloat height = bHeader.Frame.Height;
            nfloat width = bHeader.Frame.Width;
            View.PreferredSize = new CGSize(width, height);
        }

        // Dispatches on the key path and handles only changes sent by ConnectionModel. Any other
        // path or sender falls through to the base implementation.
        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            if (keyPath == "Connection.CredentialConnection" || keyPath == "CredentialSourceModeValue" || keyPath == "ConnectionSubMode")
            {
                if (ofObject == ConnectionModel)
                {
                    // Refreshes the embedded-credential controls and the Session-mode controls
                    // before the dynamic-value link is reset below.
                    OnShowEmbeddedCredentialPropertyChanged();
                    OnCredentialBrowseVisibility();

                    if (keyPath == "CredentialSourceModeValue")
                    {
                        // The dynamic-value link is reset only when the credential mode changes. A
                        // change of linked entry alone leaves it alone, so
                        // OnCredentialBrowseVisibility above can see the mismatch and clear the
                        // stale value.
                        CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;
                    }

                    // Then refreshes the personal-credential popup, the My Credentials button and
                    // the derived flags, all from the current credential mode.
                    OnTitlePersonalCredentialEnabled();
                    OnShowMyCredentialsButton();
                    SessionSpecificCredentials = ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.RDM;
                    PrivateVaultSearch = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.PrivateVault;
                    CanChangeCredentialsMode = true;

                    return;
                }
            }
            else if (keyPath == "DisplayMode")
            {
                if (ofObject == ConnectionModel)
                {
                    // The monitor choice is enabled only when the type supports dual monitors and
                    // the mode is not Embedded. For example, a dual-monitor type switched to
                    // Embedded gives false.
                    DisplayMonitorEnabled = _supportDualMonitor && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Embedded;
                    UnsupportedDisplayMode = false;
                    return;
                }
            }
            else if (keyPath == "Connection.ConnectionSubType")
            {
                if (ofObject == ConnectionModel)
                {
                    // This observer was registered with the New option only. The display modes
                    // are worked out again for the new sub-type with the entry's own sub-mode.
                    NSObject newValue = change[AppkitConstants.NSKeyValueChangeNewKey];

                    if (newValue != null)
                    {
                        // Uses Connection.SubMode, the entry's stored sub-mode, rather than the
                        // value in the change dictionary.
                        OnEmbeddedSupport(Connection.SubMode);
                    }

                    return;
                }
            }

            base.ObserveValue(keyPath, ofObject, change, context);
        }

        // Runs before the sheet closes and returns false to keep it open. It validates group and
        // name, normalizes the credential fields for the chosen mode, defers to the base checks,
        // and then settles the name.
        public override bool OnBeforeOKClick()
        {
            // The group is sanitized before the permission check, and it is stored back only when
            // that check passes.
            string group = GroupConnectionTypeManager.SanitizeGroup(ConnectionModel.Group);

            if (!CanSaveInGroup(group, IsNew))
            {
                return false;
            }

            ConnectionModel.Group = group;


            // A blank name is rejected for templates. For sessions it is allowed only if
            // DefaultName is not blank, and that default is filled in at the end.
            if (string.IsNullOrWhiteSpace(ConnectionModel.Name))
            {
                if (IsTemplateMode)
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.TheTemplateNameIsRequired);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(DefaultName))
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.TheSessionNameIsRequired);
                    return false;
                }
            }

            if (ConnectionModel.CredentialSourceModeValue?.Value == (int)CredentialSourceMode.Session)
            {
                if (ConnectionModel.CredentialConnection == null)
                {
                    // A Session link that no longer resolves is replaced by the RDM option from
                    // AvailableCredentialModes. If that option is not offered, FirstOrDefault
                    // yields null, which the next check also treats as RDM.
                    ConnectionModel.CredentialSourceModeValue = ConnectionModel.AvailableCredentialModes.ToManagedArray<EnumValueModel>().FirstOrDefault(cc => cc.Value == (int)CredentialSourceMode.RDM);
                }
            }

            // The session-specific (RDM) mode, or none, holds no link, so any link id left over is dropped.
            if (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.RDM)
            {
                Connection.CredentialConnectionID = string.Empty;
            }

            // Session is the only mode that keeps a credential group; every other mode clears it.
            if (ConnectionModel.CredentialSourceModeValue?.Value != (int)CredentialSourceMode.Session)
            {
                Connection.CredentialConnectionGroup = string.Empty;
            }

            // Any mode that still holds a link id stores no user name, domain or password of its
            // own. For example, a Session entry linked to a credential entry is saved with these
            // three fields empty.
            if (!string.IsNullOrEmpty(Connection.CredentialConnectionID))
            {
                Connection.SetUserName(string.Empty);
                Connection.SetDomain(string.Empty);
                Connection.SetPassword(string.Empty);
            }

            // The base checks run after the normalization above, so they see the cleaned values.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            // In template mode the typed name moves to TemplateName and Name is left empty. For
            // example, "Base RDP" becomes TemplateName "Base RDP" with Name "".
            if (IsTemplateMode)
            {
                ConnectionModel.TemplateName = ConnectionModel.Name;
                ConnectionModel.Name = string.Empty;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(ConnectionModel.Name))
                {
                    ConnectionModel.Name = DefaultName;
                }
            }

            return true;
        }

        // Only the first selected descriptor is used. Its TypeValue picks one of three paths: a
        // VPN application becomes VPNFile with that application, a sync type becomes Sync, and
        // anything else is converted through ConnectionTypeDescriptor.
        public override void SaveSelectedType(IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
        {
            IConnectionTypeDescriptor ctd = selectedTypeDescriptors.FirstOrDefault();

            // VPN special case
            if (ctd.TypeValue is VPNApplication)
            {
                ConnectionModel.Connection.ConnectionType = ConnectionType.VPNFile;
                ConnectionModel.Connection.VPN.Application = (VPNApplication)ctd.TypeValue;
                ConnectionModel.VPN.ApplicationSubType = ctd.SubType;
            }
            else if (ctd.TypeValue is SyncConnectionType)
            {
                ConnectionModel.Connection.ConnectionType = ConnectionType.Sync;
                ConnectionModel.Connection.Sync.SyncType = (SyncConnectionType)ctd.TypeValue;
                ConnectionModel.Connection.Sync.ConnectionSubType = ctd.SubType;
            }
            else
            {
                ConnectionModel.Connection.ConnectionType = ConnectionTypeDescriptor.ToConnectionType(ctd.TypeValue);
                ConnectionModel.ConnectionSubType = ctd.SubType;
            }
        }

        // Edits a clone in a sheet hosting the credentials view in embedded-credential override
        // mode. Only on OK are the clone's Credentials copied back and the credentials model
        // reset; any other result leaves Connection untouched and returns false.
        private bool ChangeEmbeddedCredential()
        {
            Connection clone = Connection.Clone(true, true);

            using (ConnectionCredentialsViewController viewController = new ConnectionCredentialsViewController(clone))
            using (ConnectionHostViewController connectionDetailsViewController = new ConnectionHostViewController(viewController, clone, ConnectionType.Group, ConnectionOverrideMode.EmbeddedCredential, ConnectionEditMode.Normal, false))
            {
                connectionDetailsViewController.CanChangeType = true;
                connectionDetailsViewController.ShowSidebar = true;

                if (DialogHelper.RunSheetForController(connectionDetailsViewController) != DialogResult.OK)
                {
                    return false;
                }

                Connection.Credentials = clone.Credentials;
                ConnectionModel.ResetCredentialsModel();
                return true;
            }
        }

        // VPN entries look up the image by VPN application and sub-type; every other entry uses
        // the connection type and sub-type. The result holds one image, or none when the service
        // returns null.
        private Core.Graphics.IImage[] GetDefaultImages()
        {
            Core.Graphics.IImage image;
            if (Connection.ConnectionType == ConnectionType.VPNFile)
            {
                image = Kernel.ImageService.GetDefaultLargeImage(ConnectionModel.Connection.VPN.Application, ConnectionModel.Connection.VPN.ApplicationSubType);
            }
            else
            {
                image = Kernel.ImageService.GetDefaultLargeImage(ConnectionModel.Connection.ConnectionType, ConnectionModel.Connection.ConnectionSubType);
            }

            if (image != null)
            {
                return new[] { image };
            }

            return new Core.Graphics.IImage[0];
        }

        // Writes the backing fields directly, so no change notifications are raised. For example,
        // a dual-monitor type in Window mode enables the monitor choice, while Embedded or Tab
        // mode disables it.
        private void Initialize()
        {
            _supportDualMonitor = Kernel.ConnectionTypeService.SupportDualMonitor(ConnectionModel.Connection.ConnectionType,
                        ConnectionModel.ConnectionSubType);

            _displayMonitorEnabled = _supportDualMonitor
                                    && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Embedded
                                    && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Tab;

            _unsupportedDisplayMode = false;
        }

        // Passes null to the label lookup when ConnectionModel is null. SizeToFit makes the button
        // width follow the new title.
        private void BtnJumpSetTitle()
        {
            butJump.Title = JumpManager.GetJumpLabel(ConnectionModel?.Jump.JumpConnection);
            butJump.SizeToFit();
        }

        // ReSharper disable once CyclomaticComplexity
        private void OnCredentialBrowseVisibility()
        {
            bool isHidden = ConnectionModel == null || (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialSourceMode.Session);
            // ReSharper disable once PossibleNullReferenceException
            lblCredentialGroupName.Hidden = isHidden || ConnectionModel.CredentialConnectionID != Guid.Empty.ToString();
            butChangeCredentialsGroup.Hidden = isHidden || ConnectionModel.CredentialConnectionID != Guid.Empty.ToString();

            if (ConnectionModel.CredentialSourceModeValue?.Value == (int)CredentialSourceMode.Session)
            {
                if (Kernel.CredentialTypeService.SupportCredentialDynamicValue(ConnectionModel.CredentialConnectionID, false))
                {
                    // For example, if the link moves from entry A to entry B while the recorded id
                    // is still A, the button is hidden and A's dynamic value is cleared. The value
                    // is kept only when it was picked for the current link.
                    if (CredentialDynamicConnectionID == ConnectionModel.CredentialConnectionID)
                    {
                        btnSelectFromList.Hidden = false;
                    }
                    else
                    {
                        btnSelectFromList.Hidden = true;
                        ConnectionModel.CredentialDynamicValue = string.Empty;
                        ConnectionModel.CredentialDynamicDescription = string.Empty;
                    }
                }
                else
                {
                    btnSelectFromList.Hidden = true;
                    ConnectionModel.CredentialDynamicValue = string.Empty;
                    ConnectionModel.CredentialDynamicDescription = string.Empty;
                }
            }
            else
            {
                btnSelectFromList.Hidden = true;
                ConnectionModel.CredentialDynamicValue = string.Empty;
                ConnectionModel.CredentialDynamicDescription = string.Empty;
            }

            // The delete button appears only next to a visible select button, and only once a
            // description has been picked.
            if (!btnSelectFromList.Hidden)
            {
                if (!string.IsNullOrEmpty(ConnectionModel.CredentialDynamicDescription))
                {
                    btnDeleteSelectedLastPass.Hidden = false;
                }
                else
                {
                    btnDeleteSelectedLastPass.Hidden = true;
                }
            }
            else
            {
                btnDeleteSelectedLastPass.Hidden = true;
            }

            cbCredentials.Hidden = isHidden;
            // In MyPersonalCredentialFolder mode the browse button keeps whatever visibility it
            // already had.
            if (ConnectionModel.CredentialSourceModeValue?.Value != (int)CredentialSourceMode.MyPersonalCredentialFolder)
            {
                btnBrowseCredentials.Hidden = isHidden;
            }
        }

        // Asks the type service which display styles the type supports for this sub-mode, removes
        // the unsupported ones from the model's list, and moves DisplayModeValue off a removed
        // mode. If both embedded and external are supported, nothing is removed. Example: an
        // external-only type drops Embedded and Tab, and a current Tab mode becomes Window.
        private void OnEmbeddedSupport(int subMode)
        {
            SupportEmbedded = Kernel.ConnectionTypeService.SupportEmbedded(Connection.ConnectionType,
                            Connection.ConnectionSubType, subMode);

            SupportExternal = Kernel.ConnectionTypeService.SupportExternal(Connection.ConnectionType,
                            Connection.ConnectionSubType, subMode);

            List<ConnectionDisplayMode> modes = new List<ConnectionDisplayMode>();
            if (!SupportExternal)
            {
                modes.Add(ConnectionDisplayMode.Window);

                // Without external support Window is removed, and a current Window mode switches
                // to Embedded. FirstOrDefault yields null if the model offers no Embedded option.
                if (ConnectionModel.DisplayModeValue.Value == (int)ConnectionDisplayMode.Window)
                {
                    EnumValueModel[] displays = ConnectionModel.AvailableDisplayModes.ToManagedArray<EnumValueModel>();
                    ConnectionModel.DisplayModeValue = displays.FirstOrDefault(cc => cc.Value == (int)ConnectionDisplayMode.Embedded);
                }
            }
            else if (!SupportEmbedded)
            {
                modes.Add(ConnectionDisplayMode.Embedded);
                modes.Add(ConnectionDisplayMode.Tab);

                if (ConnectionModel.DisplayModeValue.Value != (int)ConnectionDisplayMode.Window)
                {
                    EnumValueModel[] displays = ConnectionModel.AvailableDisplayModes.ToManagedArray<EnumValueModel>();
                    ConnectionModel.DisplayModeValue = displays.FirstOrDefault(cc => cc.Value == (int)ConnectionDisplayMode.Window);
                }
            }

            // Keeps the model's options in their original order and drops those in the excluded
            // list.
            var result = ConnectionModel.AvailableDisplayModes.ToManagedArray<EnumValueModel>().Where(mode => !modes.Contains((ConnectionDisplayMode)mode.Value)).ToArray();
            AvailableDisplayModes = NSArray.FromNSObjects<EnumValueModel>(result);
        }

        // Pushes the computed flags to the outlets by hand, because changes to _embedded raise no
        // notification for bindings.
        private void OnShowEmbeddedCredentialPropertyChanged()
        {
            lblEmbededCredentialName.Hidden = !ShowEmbeddedCredential;
            butChangeEmbeddedCredential.Hidden = !ShowEmbeddedCredential;
            butSetEmbeddedCredential.Hidden = !ShowSetEmbeddedCredential;
        }

        private void OnShowMyCredentialsButton()
        {
            // Visible only in MyPersonalCredential mode; any other mode, or no mode at all, hides
            // it.
            butMyCredentials.Hidden = !(ConnectionModel.CredentialSourceModeValue?.Value == (int)CredentialSourceMode.MyPersonalCredential);
        }

        private void OnTitlePersonalCredentialEnabled()
        {
            // The personal-credential popup is shown only in MyPersonalCredentialFolder mode.
            bool isHidden = ConnectionModel == null || (ConnectionModel.CredentialSourceModeValue == null || ConnectionModel.CredentialSourceModeValue.Value != (int)CredentialSourceMode.MyPersonalCredentialFolder);
            cbPersonalCredential.Hidden = isHidden;
        }

        // The result is ignored. This button is visible only while an embedded credential is
        // shown, so _embedded stays true.
        [Action("butChangeEmbededCredentialClick:")]
        private void butChangeEmbededCredentialClick(NSObject sender)
        {
            ChangeEmbeddedCredential();
        }

        [Action("btnDeleteSelectedLastPass_Click:")]
        private void btnDeleteSelectedLastPass_Click(NSObject sender)
        {
            // Clears the picked value and refreshes, which hides the delete button because the
            // description is now empty.
            ConnectionModel.CredentialDynamicValue = string.Empty;
            ConnectionModel.CredentialDynamicDescription = string.Empty;
            OnCredentialBrowseVisibility();
        }

        [Action("butJumpClick:")]
        private void butJumpClick(NSObject sender)
        {
            // The dialog edits ConnectionModel.Jump for this entry's id. The button title is
            // refreshed afterwards whatever the dialog result.
            using (ConnectionJumpViewController viewController = new ConnectionJumpViewController(Connection.ID, ConnectionModel.Jump))
            {
                viewController.ShowDialog();
            }

            BtnJumpSetTitle();
        }

        [Action("butMyCredentialsClick:")]
        private void butMyCredentialsClick(NSObject sender)
        {
            ActionManager.EditMyPersonalCredentials();
        }

        [Action("butSetEmbeddedCredentialClick:")]
        private void butSetEmbeddedCredentialClick(NSObject sender)
        {
            // Opens the add-entry picker restricted to credential types and set to add-only, so
            // the user chooses which kind of credential to embed.
            AddConnectionViewController viewController = new AddConnectionViewController(new ConnectionItemListViewModel()
            {
                CanLoadContactTypes = false,
                CanLoadCredentialTypes = true,
                CanLoadDataEntryTypes = false,
                CanLoadDataEntryTemplates = false,
                CanLoadDocumentTypes = false,
                CanLoadGroupTypes = false,
                CanLoadImportTypes = false,
                CanLoadSessionScriptToolTypes = false,
                CanLoadSessionTypes = false,
                CanLoadSyncTypes = false,
                CanLoadTemplates = false,
                CanLoadVPNTypes = false,
                CanShowGeneral = false,
                ImportOnly = false,
                IsChild = false,
                AddOnly = true
            });

            if (DialogHelper.RunSheetForController(viewController) != DialogResult.OK)
            {
                return;
            }

            Connection[] selectedItems = viewController.GetList();

            // Takes the credential type from the first returned item and writes it to Connection
            // before the editor opens. It stays even if that editor is cancelled.
            Connection.Credentials.CredentialType = selectedItems[0].Credentials.CredentialType;

            // Opens the embedded-credential editor. _embedded becomes true only if the user
            // confirms it, and the outlets are then refreshed.
            _embedded = ChangeEmbeddedCredential();
            OnShowEmbeddedCredentialPropertyChanged();
        }

        [Action("btnSelectFromList_Click:")]
        private void btnSelectFromList_Click(NSObject sender)
        {
            // Lets the credential type service browse dynamic values of the linked entry, which is
            // found by CredentialConnectionID. A null or unsuccessful result changes nothing.
            CredentialDynamicParameterBrowseResult result = Kernel.CredentialTypeService.BrowseDynamicValue(Connection, ConnectionManager.FindConnection(ConnectionModel.CredentialConnectionID),
                            ConnectionModel.CredentialDynamicValue, ConnectionModel.CredentialDynamicDescription);

            if (result == null || !result.Result)
            {
                return;
            }

            ConnectionModel.CredentialDynamicValue = result.Value;
            ConnectionModel.CredentialDynamicDescription = result.Description;
            // Records the link the value was picked for, so the next OnCredentialBrowseVisibility
            // keeps the value and shows the delete button.
            CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;
            OnCredentialBrowseVisibility();
        }

        // Multi-select group picker. It lists the private vault's entries when that service is
        // current and the main service's entries otherwise.
        [Action("butBrowseClick:")]
        private void butBrowseClick(NSObject sender)
        {
            SelectGroupController viewController = new SelectGroupController
            {
                ShowSessionGroup = true,
                AllowsMultipleSelection = true
            };

            if (Kernel.PrivateConnectionService.IsCurrent)
            {
                viewController.LoadConnectionList(Kernel.PrivateConnectionService.Connections);
            }
            else
            {
                viewController.LoadConnectionList(Kernel.ConnectionService.Connections);
            }

            // A cancelled sheet or an empty selection leaves the group unchanged.
            if (DialogHelper.RunSheetForController(viewController) == DialogResult.Cancel || ArrayUtils.IsNullOrEmpty(viewController.SelectedNodes))
            {
                return;
            }

            string group = string.Empty;

            // Joins the tags of the selected nodes that have a parent, using ";". Example: tags
            // "A\B" and "C" give "A\B;C". Selecting only parentless nodes gives an empty group.
            foreach (TreeListNode node in viewController.SelectedNodes)
            {
                if (node.ParentNode != null)
                {
                    if (!string.IsNullOrEmpty(group))
                    {
                        group += ";";
                    }

                    group += node.Tag.ToString();
                }
            }

            ConnectionModel.Group = group;
        }

        [Action("butChooseFileClick:")]
        private void butChooseFileClick(NSObject sender)
        {
            // The model gets the chosen file's path only when the panel returns OK.
            NSOpenPanel panel = NSOpenPanel.OpenPanel;
            if (panel.RunModal() == (int)NSPanelButtonType.Ok)
            {
                ConnectionModel.DocumentFileName = panel.Url.Path;
            }
        }

        // Session mode browses credential entries from the main connection service; every other
        // mode browses the private service. The pick is stored as the matching link, and a null
        // result from the browser leaves both links unchanged.
        [Action("butBrowseCredentialsClick:")]
        private void butBrowseCredentialsClick(NSObject sender)
        {
            Connection[] credentialEntries;
            if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Session)
            {
                credentialEntries = Kernel.ConnectionService.CredentialsAndCredentialDataEntries;
            }
            else
            {
                credentialEntries = Kernel.PrivateConnectionService.CredentialsAndCredentialDataEntries;
            }
            Connection connection = ActionManager.BrowseCredentials(credentialEntries);

            if (connection != null)
            {
                if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Session)
                {
                    ConnectionModel.CredentialConnection = new ConnectionModel(connection);
                }
                else
                {
                    ConnectionModel.PersonalCredentialConnection = new ConnectionModel(connection);
                }
            }
        }

        [Action("butChangeCredentialsGroupClick:")]
        private void butChangeCredentialsGroupClick(NSObject sender)
        {
            // Single-select picker over credential groups only, loaded from the main service's
            // credentials.
            SelectGroupController viewController = new SelectGroupController
            {
                ShowCredentialGroup = true,
                ShowSessionGroup = false,
                AllowsMultipleSelection = false
            };

            viewController.LoadConnectionList(Kernel.ConnectionService.Credentials);

            if (DialogHelper.RunSheetForController(viewController) == DialogResult.Cancel || ArrayUtils.IsNullOrEmpty(viewController.SelectedNodes))
            {
                return;
            }

            string group = string.Empty;

            // The joining loop matches butBrowseClick, but with single selection it yields at most
            // one tag.
            foreach (TreeListNode node in viewController.SelectedNodes)
            {
                if (node.ParentNode != null)
                {
                    if (!string.IsNullOrEmpty(group))
                    {
                        group += ";";
                    }

                    group += node.Tag.ToString();
                }
            }

            ConnectionModel.CredentialConnectionGroup = group;
        }
    }
}
