/*
 * Loads the lock and offline-security settings from Kernel.LockService and OptionManager.Options,
 * shows them on a macOS preferences page through key-value-observable properties, and writes them
 * back when the user applies. The bound property setters send WillChange/DidChange notifications
 * so radio buttons, checkboxes and fields refresh, and they set HasChanges so the base class knows
 * there are unsaved edits. AwakeFromNib wires the password-field delegates and radio bindings,
 * then fills the state from LoadFromLockService. ApplyChanges validates, then stores the key,
 * Touch ID, authenticator key, application logon and offline security in that order, and clears
 * the password fields. The offlinePasswordRequired flag is shared by AwakeFromNib,
 * ClearOfflineSecured and ApplyChanges, and it holds offline re-protection until the current
 * offline password is confirmed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AppKit;
using Client;
using CoreGraphics;
using Foundation;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so a nib or storyboard can
    /// create it.
    /// </summary>
    [Register("SecurityPreferencesViewController")]
    public class SecurityPreferencesViewController : BasePreferencesViewController
    {
        #region Constructors

        /// <summary>
        /// Used when the controller is unarchived from a nib.
        /// </summary>
        public SecurityPreferencesViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Creates the controller and loads the nib named SecurityPreferencesView through the base
        /// class.
        /// </summary>
        public SecurityPreferencesViewController() : base("SecurityPreferencesView")
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The numeric values are what the radio-button binding in AwakeFromNib stores, one value
        /// per application password radio button.
        /// </summary>
        public enum ApplicationPasswordType
        {
            NoPassword = 0,
            ApplicationPassword = 1,
            ComputerPassword = 2
        }

        public override NSImage Icon => (NSImage)Resources.SettingsSecurityLarge;

        /// <summary>
        /// Computed from SelectedApplicationPasswordType. Bindings learn that it changed through
        /// KeyPathsForValuesAffectingIsApplicationPasswordSelected, not through its own
        /// notifications.
        /// </summary>
        [Export("isApplicationPasswordSelected")]
        public bool IsApplicationPasswordSelected => SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword;

        [Export("isEnchancedSecuritySelected")]
        public bool IsEnchancedSecuritySelected => SelectedOfflineSecurity == OfflineSecurity.EnhancedSecurity;

        /// <summary>
        /// Follows the key-value observing naming convention: a change to "applicationPasswordType"
        /// also notifies observers of "isApplicationPasswordSelected".
        /// </summary>
        [Export("keyPathsForValuesAffectingIsApplicationPasswordSelected")]
        public static NSSet KeyPathsForValuesAffectingIsApplicationPasswordSelected()
        {
            return new NSSet(new string[] { "applicationPasswordType" });
        }

        /// <summary>
        /// Makes a change to "offlineSecurity" also notify observers of
        /// "isEnchancedSecuritySelected", which is computed from it.
        /// </summary>
        [Export("keyPathsForValuesAffectingIsEnchancedSecuritySelected")]
        public static NSSet KeyPathsForValuesAffectingIsEnchancedSecuritySelected()
        {
            return new NSSet(new string[] { "offlineSecurity" });
        }

        bool promptForOfflineAccess;

        /// <summary>
        /// The setter notifies and sets HasChanges only when the value really differs, so writing
        /// the current value back does not mark the page as edited.
        /// </summary>
        [Export("promptForOfflineAccess")]
        public bool PromptForOfflineAccess
        {
            get { return promptForOfflineAccess; }
            set
            {
                if (value != promptForOfflineAccess)
                {
                    WillChangeValue("promptForOfflineAccess");
                    promptForOfflineAccess = value;
                    DidChangeValue("promptForOfflineAccess");
                    HasChanges = true;
                }
            }
        }

        OfflineSecurity _selectedOfflineSecurity;

        /// <summary>
        /// Bound to the offline security radio buttons. Like the other setters in this group, it
        /// ignores a write of the same value.
        /// </summary>
        [Export("offlineSecurity")]
        public OfflineSecurity SelectedOfflineSecurity
        {
            get { return _selectedOfflineSecurity; }
            set
            {
                if (value != _selectedOfflineSecurity)
                {
                    WillChangeValue("offlineSecurity");
                    _selectedOfflineSecurity = value;
                    DidChangeValue("offlineSecurity");
                    HasChanges = true;
                }
            }
        }

        ApplicationPasswordType _selectedApplicationPasswordType;

        /// <summary>
        /// Bound to the application password radio buttons through the "applicationPasswordType"
        /// key.
        /// </summary>
        [Export("applicationPasswordType")]
        public ApplicationPasswordType SelectedApplicationPasswordType
        {
            get { return _selectedApplicationPasswordType; }
            set
            {
                if (value != _selectedApplicationPasswordType)
                {
                    WillChangeValue("applicationPasswordType");
                    _selectedApplicationPasswordType = value;
                    DidChangeValue("applicationPasswordType");
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Private key-value coding key for the account name field. Each write, even of the same
        /// text, clears GoogleAuthenticatorSecret, so the next Apply with the authenticator
        /// required finds the secret empty and runs the configuration sheet again.
        /// </summary>
        [Export("accountNameOverride")]
        string _accountNameOverride
        {
            get { return accountNameOverride; }
            set
            {
                WillChangeValue("accountNameOverride");
                accountNameOverride = value;
                GoogleAuthenticatorSecret = null;
                DidChangeValue("accountNameOverride");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Hides the base View with a cast to the typed view class.
        /// </summary>
        public SecurityPreferencesView View => (SecurityPreferencesView)base.View;

        /// <summary>
        /// Set by OnControlTextChanged when the application password field is edited, and cleared
        /// after Apply or Revert. ValidateApplyChanges uses it to tell a field that was emptied
        /// from one never touched.
        /// </summary>
        protected bool ApplicationPasswordChanged { get; set; }
        protected bool OfflinePasswordChanged { get; set; }
        string accountNameOverride;
        /// <summary>
        /// Holds the key last loaded or stored. ApplyChanges compares the current key against it to
        /// decide whether the key must be validated again.
        /// </summary>
        string _initialYubikey;
        string initialYubikey
        {
            get => _initialYubikey;
            set => _initialYubikey = value;
        }

        bool requireGoogleAuthenticator;

        /// <summary>
        /// Unlike the setters above, this one and the two like it notify and set HasChanges on
        /// every write, so the calls in LoadFromLockService mark the page as changed until
        /// HasChanges is reset at the end.
        /// </summary>
        [Export("requireGoogleAuthenticator")]
        bool _requireGoogleAuthenticator
        {
            get => requireGoogleAuthenticator;
            set
            {
                WillChangeValue("requireGoogleAuthenticator");
                requireGoogleAuthenticator = value;
                DidChangeValue("requireGoogleAuthenticator");
                HasChanges = true;
            }
        }

        bool requiresTouchIDAuthentication;

        [Export("requiresTouchIDAuthentication")]
        bool _requiresTouchIDAuthentication
        {
            get => requiresTouchIDAuthentication;
            set
            {
                WillChangeValue("requiresTouchIDAuthentication");
                requiresTouchIDAuthentication = value;
                DidChangeValue("requiresTouchIDAuthentication");
                HasChanges = true;
            }
        }

        bool requireYubikeyAuthentication;

        [Export("requireYubikeyAuthentication")]
        bool _requireYubikeyAuthentication
        {
            get => requireYubikeyAuthentication;
            set
            {
                WillChangeValue("requireYubikeyAuthentication");
                requireYubikeyAuthentication = value;
                DidChangeValue("requireYubikeyAuthentication");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Null until first read. After that, the cached answer is returned without asking the
        /// system again.
        /// </summary>
        bool? supportsTouchID;
        [Export("supportsTouchID")]
        bool _supportsTouchID
        {
            get
            {
                if (supportsTouchID == null)
                {
                    // Systems older than Sierra report false without querying local
                    // authentication.
                    if (SystemHelper.GetOSXVersion() >= SystemHelper.OSXSierra)
                    {
                        // Only HasSucceeded of the policy check is kept; any failure reason is
                        // dropped.
                        var result = LocalAuthenticationHelper.CanEvaluatePolicy(true);
                        supportsTouchID = result.HasSucceeded;
                    }
                    else
                    {
                        supportsTouchID = false;
                    }
                }

                return supportsTouchID.Value;
            }
        }

        /// <summary>
        /// Current key value bound to the UI. It is compared with initialYubikey on Apply.
        /// </summary>
        string yubikey;

        [Export("yubikey")]
        string _yubikey
        {
            get => yubikey;
            set
            {
                WillChangeValue("yubikey");
                yubikey = value;
                DidChangeValue("yubikey");
                HasChanges = true;
            }
        }

        /// <summary>
        /// True when the saved offline mode is enhanced and prompting is on. While true,
        /// ClearOfflineSecured must verify the current offline password before ApplyChanges may
        /// change offline protection.
        /// </summary>
        bool offlinePasswordRequired;

        /// <summary>
        /// Raw key from the configuration sheet or the lock service. Null or empty means no key is
        /// configured yet.
        /// </summary>
        string googleAuthenticatorSecret;

        #endregion Properties

        #region Drawing

        /// <summary>
        /// Caps the scroll view at 500 points high and changes the whole view's height by the same
        /// delta, while keeping the document view at its original height so the content scrolls.
        /// Example: an 800-point scroll view gives a delta of 300, so the view shrinks by 300 and
        /// the document stays 800 tall. A scroll view shorter than 500 gives a negative delta, and
        /// the view grows.
        /// </summary>
        private void AdjustSize()
        {
            var originalHeight = svSecurityPreferences.Frame.Height;
            var originalYPosition = svSecurityPreferences.Frame.Y;
            // The gap between the scroll view and the buttons is measured before any resizing, so
            // the buttons can be placed with the same gap afterwards.
            var buttonDistance = originalYPosition - butRevert.Frame.Y;
            
            var delta = svSecurityPreferences.Frame.Size.Height - 500;
            View.SetFrameSize(new CGSize(View.Frame.Width, View.Frame.Size.Height - delta));
            svSecurityPreferences.SetFrameSize(new CGSize(View.Frame.Width, 500));
            svSecurityPreferences.DocumentView.SetFrameSize(new CGSize(View.Frame.Width, originalHeight));
            
            var docView = svSecurityPreferences.DocumentView;

            // Scrolls to the point at the content's full height. In a non-flipped document view
            // this shows the top of the content first.
            docView.ScrollPoint(new CGPoint(0, originalHeight));

            // Uses the scroll view's Y after resizing, so Revert and Apply keep their original
            // distance below it.
            var newYPosition = svSecurityPreferences.Frame.Y - buttonDistance;

            butRevert.SetFrameOrigin(new CGPoint(butRevert.Frame.X, newYPosition));
            butApply.SetFrameOrigin(new CGPoint(butApply.Frame.X, newYPosition));
        }

        #endregion Drawing

        #region Events

        /// <summary>
        /// Called for the two password fields whose delegate is set in AwakeFromNib. The
        /// "NSFieldEditor" entry is the editor that changed, and it is matched against each field's
        /// CurrentEditor to find the field. The confirm fields have no delegate here, so typing
        /// only in one of them does not set HasChanges.
        /// </summary>
        [Export("controlTextDidChange:")]
        void OnControlTextChanged(NSNotification notification)
        {
            bool applicationTextChanged =
                notification.UserInfo["NSFieldEditor"] == txtApplicationPassword.CurrentEditor;

            bool offlineTextChanged =
                notification.UserInfo["NSFieldEditor"] == txtEnhancedSecurityPassword.CurrentEditor;

            if (applicationTextChanged)
            {
                ApplicationPasswordChanged = true;
                HasChanges = true;
            }

            if (offlineTextChanged)
            {
                OfflinePasswordChanged = true;
                HasChanges = true;
            }
            
        }


        /// <summary>
        /// The pending account name is put into Options only while the sheet runs, and the saved
        /// value is then restored, so the option changes only on Apply. HasChanges is set even if
        /// the sheet is cancelled.
        /// </summary>
        [Action("butConfigureClick:")]
        void OnConfigure(NSObject sender)
        {
	        var originalAccountNameOverride = OptionManager.Options.GoogleAuthenticatorAccountNameOverride;

	        OptionManager.Options.GoogleAuthenticatorAccountNameOverride = accountNameOverride;

            SetGoogleAuthenticatorSecret();

            OptionManager.Options.GoogleAuthenticatorAccountNameOverride = originalAccountNameOverride;


            HasChanges = true;

        }

        #endregion Events

        #region Outlets

        /// <summary>
        /// Outlets are filled in from the nib when it loads.
        /// </summary>
        [Outlet]
        NSButton butApply { get; set; }

        [Outlet]
        NSButton butRevert { get; set; }

        [Outlet]
        NSButton chkPromptForOfflineAccess { get; set; }

        [Outlet]
        NSButton rbxApplicationPassword { get; set; }

        [Outlet]
        NSButton rbxComputerPassword { get; set; }

        [Outlet]
        NSButton rbxDefaultSecurity { get; set; }

        [Outlet]
        NSButton rbxEnhancedSecurity { get; set; }

        [Outlet]
        NSButton rbxNoApplicationPassword { get; set; }
        
        [Outlet]
        NSScrollView svSecurityPreferences { get; set; }

        [Outlet]
        NSSecureTextField txtApplicationPassword { get; set; }

        [Outlet]
        NSSecureTextField txtConfirmApplicationPassword { get; set; }

        [Outlet]
        NSSecureTextField txtConfirmEnhancedSecurityPassword { get; set; }

        [Outlet]
        NSSecureTextField txtEnhancedSecurityPassword { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks let this run again without
        /// error.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (chkPromptForOfflineAccess != null)
            {
                chkPromptForOfflineAccess.Dispose();
                chkPromptForOfflineAccess = null;
            }

            if (rbxApplicationPassword != null)
            {
                rbxApplicationPassword.Dispose();
                rbxApplicationPassword = null;
            }

            if (rbxComputerPassword != null)
            {
                rbxComputerPassword.Dispose();
                rbxComputerPassword = null;
            }

            if (rbxDefaultSecurity != null)
            {
                rbxDefaultSecurity.Dispose();
                rbxDefaultSecurity = null;
            }

            if (rbxEnhancedSecurity != null)
            {
                rbxEnhancedSecurity.Dispose();
                rbxEnhancedSecurity = null;
            }

            if (rbxNoApplicationPassword != null)
            {
                rbxNoApplicationPassword.Dispose();
                rbxNoApplicationPassword = null;
            }

            if (txtApplicationPassword != null)
            {
                txtApplicationPassword.Dispose();
                txtApplicationPassword = null;
            }

            if (txtConfirmApplicationPassword != null)
            {
                txtConfirmApplicationPassword.Dispose();
                txtConfirmApplicationPassword = null;
            }

            if (txtConfirmEnhancedSecurityPassword != null)
            {
                txtConfirmEnhancedSecurityPassword.Dispose();
                txtConfirmEnhancedSecurityPassword = null;
            }

            if (txtEnhancedSecurityPassword != null)
            {
                txtEnhancedSecurityPassword.Dispose();
                txtEnhancedSecurityPassword = null;
            }

            if (svSecurityPreferences != null)
            {
                svSecurityPreferences.Dispose();
                svSecurityPreferences = null;
            }

            if (butRevert != null)
            {
                butRevert.Dispose();
                butRevert = null;
            }

            if (butApply != null)
            {
                butApply.Dispose();
                butApply = null;
            }
        }

        #endregion Outlets

        #region Public Methods

        /// <summary>
        /// Returns false, with nothing stored, when validation fails or the key is invalid, because
        /// both checks come before any write. Later steps store their settings one by one. If the
        /// offline password prompt is cancelled, true is still returned, but HasChanges stays set.
        /// </summary>
        public override bool ApplyChanges()
        {
            if (!ValidateApplyChanges())
            {
                return false;
            }

            #region Yubikey

            if (requireYubikeyAuthentication)
            {
                // The key is checked when it differs from the one loaded or none is stored, so an
                // unchanged stored key is never checked again.
                if (yubikey != initialYubikey || !Kernel.LockService.CanLockWithYubikey)
                {

                    // The key is stored only after it passes validation.
                    if (!YubikeyManager.ValidateKey(yubikey))
                    {
                        DialogHelper.ShowValidationMessage(View.Window, MsgResources.YubikeyIsInvalid);
                        return false;
                    }

                    Kernel.LockService.Yubikey = yubikey;
                }
            }
            else
            {
                // Turning off the key requirement clears the stored key to an empty string.
                Kernel.LockService.Yubikey = string.Empty;
            }
            

            #endregion Yubikey

            #region TouchID

			// Touch ID is saved after the Yubikey check, so an invalid key stops Apply before any
			// setting is stored.
			Kernel.LockService.ProtectWithFingerprint = requiresTouchIDAuthentication;

            #endregion TouchID

            #region Google Authenticator

            // The account name override is saved whether or not the authenticator is required.
            OptionManager.Options.GoogleAuthenticatorAccountNameOverride = accountNameOverride;

            if (requireGoogleAuthenticator)
            {
                // No secret yet, for example after the account name changed, so the configuration
                // sheet runs. Cancelling it stores an empty key.
                if (string.IsNullOrEmpty(GoogleAuthenticatorSecret))
                {
                    if (SetGoogleAuthenticatorSecret())
                    {
                        Kernel.LockService.GoogleAuthenticatorKey = GoogleAuthenticatorSecret;
                    }
                    else
                    {
                        Kernel.LockService.GoogleAuthenticatorKey = string.Empty;
                    }
                }
                else
                {
                    Kernel.LockService.GoogleAuthenticatorKey = GoogleAuthenticatorSecret;
                }
            }
            else
            {
                Kernel.LockService.GoogleAuthenticatorKey = string.Empty;
            }

            #endregion Google Authenticator

            #region Application Password

            // In application password mode, the logon is rewritten only when the field was edited,
            // so an untouched empty field keeps the stored password. Computer password mode saves
            // the lock service's IntegratedValue, and no-password mode clears the logon.
            if (SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword)
            {
                if (ApplicationPasswordChanged)
                {
                    Kernel.LockService.SaveApplicationLogon(txtApplicationPassword.StringValue);
                }
            }
            else if (SelectedApplicationPasswordType == ApplicationPasswordType.ComputerPassword)
            {
                Kernel.LockService.SaveApplicationLogon(Kernel.LockService.IntegratedValue);
            }
            else
            {
                Kernel.LockService.ClearApplicationLogon();
            }

            #endregion Application Password

            #region Offline Password

            // Offline data is re-protected only when the mode or the prompt differs from the saved
            // options or a new offline password was typed. An empty field with the same mode and
            // prompt leaves the current protection as it is.
            if (OptionManager.Options.OfflineSecurity != SelectedOfflineSecurity || OptionManager.Options.PromptForOfflineAccess != promptForOfflineAccess || !string.IsNullOrEmpty(txtEnhancedSecurityPassword.StringValue))
            {
                // When the saved mode is enhanced, this may ask for the current offline password
                // first. If that prompt is canceled, offlinePasswordRequired stays true and the
                // block below is skipped.
                ClearOfflineSecured();

                // Reached only when no confirmation was needed or the prompt succeeded or was
                // cleared. The typed offline password is passed as it stands, and it may be empty
                // in default mode.
                if (!offlinePasswordRequired)
                {
	                OptionManager.Options.OfflineSecurity = SelectedOfflineSecurity;

	                OptionManager.Options.PromptForOfflineAccess = promptForOfflineAccess;

                    Kernel.OfflineService.ChangeOfflineSecurity(SelectedOfflineSecurity, txtEnhancedSecurityPassword.StringValue, promptForOfflineAccess);

                    // Recomputed from the new settings, so the next Apply asks for the password
                    // just set.
                    offlinePasswordRequired = promptForOfflineAccess && _selectedOfflineSecurity == OfflineSecurity.EnhancedSecurity;

                    HasChanges = false;
                }
            }
            else
            {
                // Nothing offline changed, and the earlier sections are already stored, so the
                // page is clean.
                HasChanges = false;
            }

            #endregion Offline Password

            // Clears all four password fields, so they don't keep typed passwords after Apply.
            WillAppear();

            // Later Applies treat empty password fields as "keep" until the user types again.
            ApplicationPasswordChanged = false;
            OfflinePasswordChanged = false;

            // A later Apply checks the Yubikey against the one now stored.
            initialYubikey = Kernel.LockService.Yubikey;

            // Lets a later validation accept an empty application password field, because a
            // password is now stored.
            applicationPasswordStored = SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword;

            return true;
        }

        /// <summary>
        /// Binding comes before LoadFromLockService, so the loaded values reach the radio buttons
        /// through key-value notifications. offlinePasswordRequired is computed only after the
        /// loaded values are in place.
        /// </summary>
        public override void AwakeFromNib()
        {
            txtApplicationPassword.WeakDelegate = this;
            txtEnhancedSecurityPassword.WeakDelegate = this;

            // Maps each radio button to the integer value of its enum member.
            // BindRadioButtonsToEnum connects the group to the given key on this object.
            var applicationPassword = new Dictionary<NSButton, int>
            {
                {rbxNoApplicationPassword, (int)ApplicationPasswordType.NoPassword},
                {rbxApplicationPassword, (int)ApplicationPasswordType.ApplicationPassword},
                {rbxComputerPassword, (int)ApplicationPasswordType.ComputerPassword}
            };

            ModelBinder.BindRadioButtonsToEnum(applicationPassword, this, "applicationPasswordType");

            var offlineSecurity = new Dictionary<NSButton, int>
            {
                {rbxDefaultSecurity, (int) OfflineSecurity.DefaultSecurity},
                {rbxEnhancedSecurity, (int) OfflineSecurity.EnhancedSecurity}
            };

            ModelBinder.BindRadioButtonsToEnum(offlineSecurity, this, "offlineSecurity");

            LoadFromLockService();

            // Example: saved enhanced mode with prompting on gives true, so the first Apply that
            // changes offline settings asks for the current offline password.
            offlinePasswordRequired = promptForOfflineAccess && _selectedOfflineSecurity == OfflineSecurity.EnhancedSecurity;

            AdjustSize();
            
            base.AwakeFromNib();
        }

        /// <summary>
        /// Does nothing when the saved mode is default, or when no confirmation is required, for
        /// example in enhanced mode with prompting off.
        /// </summary>
        public void ClearOfflineSecured()
        {
            if (OptionManager.Options.OfflineSecurity == OfflineSecurity.DefaultSecurity)
                return;

            if (offlinePasswordRequired)
            {
	            bool valid;

                // Repeats the dialog until the typed password matches, or until the user cancels
                // or clears. Cancel keeps the requirement, and Clear drops it without checking any
                // password.
                do
                {
	                var result = Kernel.UIService.ShowOfflinePassword(string.Empty, true);

                    if (result.Canceled)
                    {
                        offlinePasswordRequired = true;
                        return;
                    }

                    if (result.Cleared)
                    {
                        offlinePasswordRequired = false;
                        return;
                    }
					
	                // Compares the hash of the typed password with the stored hash taken from the
	                // secure string in Options.
	                valid = Kernel.EncryptionService.CreateHash(result.Password) == StringUtils.FromSecureString(OptionManager.Options.OfflinePassword);

                } while (!valid);

                offlinePasswordRequired = false;
            }
        }

        /// <summary>
        /// Revert reloads from the lock service and options, throwing away unsaved choices,
        /// including a newly configured secret and typed passwords.
        /// </summary>
        public override bool RevertChanges()
        {
            LoadFromLockService();
            WillAppear();
            ApplicationPasswordChanged = false;
            OfflinePasswordChanged = false;
            return true;
        }

        /// <summary>
        /// Runs the configuration sheet over this window. On OK, the sheet's RawKey becomes the
        /// secret and true is returned. Any other result leaves the secret unchanged and returns
        /// false.
        /// </summary>
        public bool SetGoogleAuthenticatorSecret()
        {
            var gaController = new GoogleAuthenticatorConfigurationViewController(false);

            if (DialogHelper.RunSheetForController(gaController, View.Window) == DialogResult.OK)
            {
                GoogleAuthenticatorSecret = gaController.RawKey;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Password fields always start empty, so validation treats an empty field as "keep the
        /// stored password" unless it was edited.
        /// </summary>
        public override void WillAppear()
        {
            txtApplicationPassword.StringValue = string.Empty;
            txtConfirmApplicationPassword.StringValue = string.Empty;
            txtEnhancedSecurityPassword.StringValue = string.Empty;
            txtConfirmEnhancedSecurityPassword.StringValue = string.Empty;
            
            base.WillAppear();
        }

        /// <summary>
        /// Plain property with no change notification or HasChanges update; callers set HasChanges
        /// themselves where needed.
        /// </summary>
        public string GoogleAuthenticatorSecret
        {
            get => googleAuthenticatorSecret;
	        set => googleAuthenticatorSecret = value;
        }
		
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Sets the page title before base initialization runs.
        /// </summary>
        protected override void Initialize()
        {
            Title = UIResources.gbSecurity;

            base.Initialize();
        }
        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Shows one message for the first rule that fails and returns false. An empty application
        /// password field passes only if a password is already stored and the field was not edited.
        /// For example, switching from no password to application password with an empty field
        /// fails. A non-empty field must equal its confirmation. The enhanced offline password
        /// follows the same pattern, using the saved offline mode in place of the stored flag.
        /// </summary>
        private bool ValidateApplyChanges()
        {
            if (SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword)
            {
                //Application password validation
                if (string.IsNullOrEmpty(txtApplicationPassword.StringValue))
                {
                    if (ApplicationPasswordChanged || !applicationPasswordStored)
                    {
                        DialogHelper.ShowValidationMessage(MsgResources.TheApplicationMasterPasswordIsRequired, null,
                            View.Window);

                        return false;
                    }
                }
            }

            if (SelectedApplicationPasswordType == ApplicationPasswordType.ApplicationPassword)
            {
                if (!string.IsNullOrEmpty(txtApplicationPassword.StringValue))
                {
                    if (txtConfirmApplicationPassword.StringValue != txtApplicationPassword.StringValue)
                    {
                        DialogHelper.ShowValidationMessage(MsgResources.TheApplicationMasterPasswordDoesNotMatch, null,
                            View.Window);

                        return false;
                    }
                }
            }

            if (SelectedOfflineSecurity == OfflineSecurity.EnhancedSecurity)
            {
                if (string.IsNullOrEmpty(txtEnhancedSecurityPassword.StringValue))
                {
                    if (OfflinePasswordChanged || OptionManager.Options.OfflineSecurity != OfflineSecurity.EnhancedSecurity)
                    {
                        DialogHelper.ShowValidationMessage(MsgResources.TheOfflinePasswordIsRequired, null,
                            View.Window);

                        return false;
                    }
                }

                if (!string.IsNullOrEmpty(txtEnhancedSecurityPassword.StringValue))
                {
                    if (txtConfirmEnhancedSecurityPassword.StringValue != txtEnhancedSecurityPassword.StringValue)
                    {
                        DialogHelper.ShowValidationMessage(MsgResources.TheOfflinePasswordDoesNotMatch, null,
                            View.Window);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Application password plus Windows password maps to computer password mode, application
        /// password alone maps to application password mode, and anything else maps to no password.
        /// </summary>
        void LoadFromLockService()
        {
            if (Kernel.LockService.CanLockWithApplicationPassword)
            {
                if (Kernel.LockService.CanLockWithWindowsPassword)
                {
                    SelectedApplicationPasswordType = ApplicationPasswordType.ComputerPassword;
                }
                else
                {
                    applicationPasswordStored = true;
                    SelectedApplicationPasswordType = ApplicationPasswordType.ApplicationPassword;
                }
            }
            else
            {
                SelectedApplicationPasswordType = ApplicationPasswordType.NoPassword;
            }

            // initialYubikey and the bound key are given the same value, so Apply skips key
            // validation unless the user edits the key.
            initialYubikey = Kernel.LockService.Yubikey;
            
            _yubikey = initialYubikey;
            GoogleAuthenticatorSecret = Kernel.LockService.GoogleAuthenticatorKey;

            _requireYubikeyAuthentication = Kernel.LockService.CanLockWithYubikey;
            _requireGoogleAuthenticator = Kernel.LockService.CanLockWithGoogleAuthenticator;

            SelectedOfflineSecurity = OptionManager.Options.OfflineSecurity;
            // This sets the field without the setter, so HasChanges is left alone for this value;
            // the change notifications are sent by hand so the bound checkbox refreshes.
            WillChangeValue("promptForOfflineAccess");
            promptForOfflineAccess = OptionManager.Options.PromptForOfflineAccess;
            DidChangeValue("promptForOfflineAccess");
            WillChangeValue("accountNameOverride");
            accountNameOverride = OptionManager.Options.GoogleAuthenticatorAccountNameOverride;
            DidChangeValue("accountNameOverride");

            // This setter and the ones before it set HasChanges, so the reset below must come
            // last.
            _requiresTouchIDAuthentication = Kernel.LockService.ProtectWithFingerprint;

            HasChanges = false;
        }

        /// <summary>
        /// Set when application password mode is loaded or applied. ValidateApplyChanges uses it to
        /// allow an empty application password field.
        /// </summary>
        bool applicationPasswordStored = false;

        #endregion Private Methods
    }
}
