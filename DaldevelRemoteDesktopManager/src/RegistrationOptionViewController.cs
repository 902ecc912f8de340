/*
 * Drives a registration options panel whose controls bind, through key-value coding, to a
 * RegistrationOptionModel exposed as the "model" key. AwakeFromNib fills the model and the
 * serial-editing flags from OptionManager.Options and binds the edition radio buttons.
 * OnBeforeOKClick then checks the name, email and serial for the chosen edition, and only on
 * success writes them back to the options. The exported properties raise change notifications so
 * bound controls refresh. A popover with the free-upgrade date is shown once the view reaches a
 * window.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("RegistrationOptionViewController")]
    public class RegistrationOptionViewController : BaseViewController
    {
        /// <summary>
        /// Only the parameterless constructor creates a model, so with the handle or coder
        /// constructors Model stays null until assigned.
        /// </summary>
        private RegistrationOptionModel _model;
        /// <summary>
        /// Set only by OnBeforeOKClick, when the accepted serial differs from the stored one.
        /// </summary>
        private bool _hasChanged = false;
        /// <summary>
        /// Start with the serial field editable and editing not offered, until AwakeFromNib finds a
        /// stored, user-entered serial.
        /// </summary>
        private bool _canEditSerial = false;
        private bool _editSerial = true;
        private string _expirationLabel = string.Empty;

        #region Constructors

        // Called when created from unmanaged code
        public RegistrationOptionViewController(nint handle)
            : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public RegistrationOptionViewController(NSCoder coder)
            : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public RegistrationOptionViewController()
            : base("RegistrationOptionView", NSBundle.MainBundle)
        {
            this.Model = new RegistrationOptionModel();
        }

        #endregion

        #region Outlets

        [Outlet]
        NSBox boxRDMOOption { get; set; }

        [Outlet]
        NSTextField lblExpiration { get; set; }

        [Outlet]
        NSPopover popoverExpiration { get; set; }

        [Outlet]
        NSView popoverView { get; set; }

        [Outlet]
        NSButton rbxEnterpriseToggle { get; set; }

        [Outlet]
        NSButton rbxEnterpriseTrialToggle { get; set; }

        [Outlet]
        NSButton rbxUseRDMOToggle { get; set; }

        [Outlet]
        NSTextField txtSerial { get; set; }

        #endregion

        /// <summary>
        /// Reopens the serial for entry and clears the model's serial; the stored option keeps its
        /// value until OK succeeds.
        /// </summary>
        [Action("butEditClick:")]
        void butEditClick(Foundation.NSObject sender)
        {
            this.EditSerial = true;
            this.Model.Serial = string.Empty;
        }

        [Action("createAccount:")]
        void createAccount(Foundation.NSObject sender)
        {
            ActionManager.CreateRDMOAccount();
        }

        [Action("requestTrial:")]
        void requestTrial(Foundation.NSObject sender)
        {
            Kernel.RegistrationService.RequestTrial();
        }

        [Action("viewEnterpriseFeatures:")]
        void viewEnterpriseFeatures(NSObject sender)
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteFeatures, TrackingManager.CampaignRegistration);
        }

        /// <summary>
        /// Hides the RDMO box outside Remote Desktop Manager, binds the edition buttons and loads
        /// the stored registration into the model, then calls the base last.
        /// </summary>
        public override void AwakeFromNib()
        {
            if (!ApplicationManager.IsRemoteDesktopManager)
            {
                this.boxRDMOOption.Hidden = true;
                // The hidden box's height is taken off the preferred size, so a 400-point view
                // with a 120-point box becomes 280 points tall.
                this.View.PreferredSize = new CGSize(this.View.PreferredSize.Width, this.View.PreferredSize.Height - this.boxRDMOOption.Frame.Height);
            }

            var d = new Dictionary<NSButton, int>();
            d.Add(this.rbxEnterpriseTrialToggle, (int)RegistrationOptionModel.RegistrationOptionEdition.Trial);
            d.Add(this.rbxEnterpriseToggle, (int)RegistrationOptionModel.RegistrationOptionEdition.Enterprise);
            d.Add(this.rbxUseRDMOToggle, (int)RegistrationOptionModel.RegistrationOptionEdition.UseRdmo);
            

            // Each radio button maps to an Edition enum value, so selecting a button writes that
            // value into the bound "model.edition" key and vice versa.
            ModelBinder.BindRadioButtonsToEnum(d, this, "model.edition");

            
            // Trial is chosen when no serial is stored, the stored name is the trial registration
            // name, or the service reports a trial; the stored serial then goes to SerialTrial,
            // not Serial.
            if (string.IsNullOrWhiteSpace(OptionManager.Options.RegistrationSerial) || OptionManager.Options.RegistrationName == ApplicationManager.Descriptor.TrialRegistrationName || Kernel.RegistrationService.IsTrial)
            {
                this.Model.Edition = RegistrationOptionModel.RegistrationOptionEdition.Trial;
                this.Model.SerialTrial = OptionManager.Options.RegistrationSerial;
                this.ExpirationLabel = Kernel.RegistrationService.GetTrialRemainingDaysLabel();
            }
            else
            {
                this.Model.Edition = RegistrationOptionModel.RegistrationOptionEdition.Enterprise;
                this.Model.Email = OptionManager.Options.RegistrationEmail;
                this.Model.Name = OptionManager.Options.RegistrationName;
                this.Model.Serial = OptionManager.Options.RegistrationSerial;

                // Only a non-default, non-empty stored serial locks the field and offers editing;
                // otherwise EditSerial stays true.
                if (!OptionManager.Options.UseDefaultRegistration)
                {
                    if (!string.IsNullOrEmpty(OptionManager.Options.RegistrationSerial))
                    {
                        this.EditSerial = false;
                        this.CanEditSerial = true;
                    }
                }

            }

            if (Kernel.RegistrationService.UpgradeExpiration.HasValue)
            {
                this.lblExpiration.StringValue = string.Format(UIResources.lblFreeUpgradeUntilX, Kernel.RegistrationService.UpgradeExpiration.Value.ToLongDateString());
                // Showing the popover needs the view in a window to anchor to txtSerial, so it
                // waits for DidMoveToWindow and is queued through the exported selector with zero
                // delay.
                this.View.DidMoveToWindow += delegate
                {
                    this.PerformSelector(new ObjCRuntime.Selector("showExpiration"), null, 0);
                };
            }
            
            base.AwakeFromNib();
        }

        /// <summary>
        /// Returning false keeps the dialog open after a message is shown; returning true accepts
        /// the values it has just written to the options.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            // Runs first so that a full license typed into the trial field is treated as an
            // Enterprise serial below.
            this.EnsureTrialSerial();

            // The RDMO path skips all serial checks; it only sets the two option flags once the
            // user license applies.
            if (this.Model.UseRDMO)
            {
                if(Managers.RDMOManager.ApplyUserLicense())
                {
                    OptionManager.Options.EditionSelected = true;
                    OptionManager.Options.DontShowFreeUpgradePeriodOver = false;
                    return true;
                }

                return false;
            }

            string email = string.Empty;
            string name;
            string serial;

            if (this.Model.IsEnterpriseTrialEdition)
            {
                name = ApplicationManager.Descriptor.TrialRegistrationName;
                serial = this.Model.SerialTrial;
                email = string.Empty;
            }
            else
            {
                // An upper-cased name equal to the trial registration name is cleared, so the
                // check below rejects it.
                if (this.Model.Name.ToUpper() == ApplicationManager.Descriptor.TrialRegistrationName)
                {
                    this.Model.Name = string.Empty;
                }

                if (string.IsNullOrEmpty(this.Model.Name))
                {
                    Globals.ShowMessageBoxInformation(MsgResources.PleaseEnterAYourNameOrCompanyName);
                    return false;
                }

                if (string.IsNullOrEmpty(this.Model.Email) || !ValidationHelper.IsValidEmail(this.Model.Email))
                {
                    Globals.ShowMessageBoxInformation(MsgResources.PleaseEnterAValidEmail);
                    return false;
                }

                email = this.Model.Email;
                name = this.Model.Name;
                serial = this.Model.Serial;
            }
            
            // On an invalid serial, the message names the license type when the key is recognized;
            // for the two listed products it also tells which edition to download. Non-free types
            // get " - Enterprise" appended to that name.
            if (!RegistrationManager.IsValidLicense(serial))
            {
                ProductLicense m_license = RegistrationManager.GetProductLicense(this.Model.Serial);
                string message = MsgResources.TheSerialNumberIsNotValid;

                if (m_license != null)
                {
                    message += Environment.NewLine + Environment.NewLine + MsgResources.YouHaveEnteredAKeyOfType + m_license.GetDescription() + ".";

                    switch (m_license.Product)
                    {
                        case ProductLicense.ProductNames.RemoteDesktopManagerEnterprise:
                        case ProductLicense.ProductNames.RemoteDesktopManagerFree:
                            string licenseName = m_license.GetDescription();

                            if (m_license.Type != ProductLicense.ProductTypes.Free)
                                licenseName += " - " + BusinessResources.ApplicationEdition_Enterprise;
                            
                            message += Environment.NewLine + Environment.NewLine + string.Format(MsgResources.ToUseThisLicenseYouMustDownloadXFromOurWebsite, licenseName);
                            break;
                    }
                }

                Globals.ShowMessageBoxInformation(message);
                return false;
            }

            // Only non-trial Enterprise serials are checked online; the three listed failures each
            // stop with a message, and any other result goes on to save.
            if (this.Model.IsEnterpriseEdition)
            {
                if (!RegistrationManager.IsTrialLicense(serial))
                {
                    ValidateLicenseOnlineResult result = RDMOManager.SendRegistrationEnterprise(serial, this.Model.Email);

                    if (result == ValidateLicenseOnlineResult.InvalidEmail)
                    {
                        Globals.ShowMessageBoxInformation(MsgResources.UnableToValidateSerialNumberOnlineInvalidEmail);
                        return false;
                    }
                    else if (result == ValidateLicenseOnlineResult.Invalid)
                    {
                        Globals.ShowMessageBoxInformation(MsgResources.UnableToValidateSerialNumberOnlineInvalidSerial);
                        return false;
                    }
                    else if (result == ValidateLicenseOnlineResult.Blacklisted)
                    {
                        Globals.ShowMessageBoxInformation(MsgResources.UnableToValidateSerialNumberOnlineBlackListed);
                        return false;
                    }
                }
            }

            // HasChanged tracks the serial alone; email and name are always overwritten, and the
            // trial path stores an empty email.
            if (serial != OptionManager.Options.RegistrationSerial)
            {
                this.HasChanged = true;
                OptionManager.Options.RegistrationSerial = serial;
            }

            OptionManager.Options.RegistrationEmail = email;
            OptionManager.Options.RegistrationName = name;
            OptionManager.Options.EditionSelected = true;
            OptionManager.Options.DontShowFreeUpgradePeriodOver = false;

            return true;
        }

        /// <summary>
        /// Sizes the label to its text and makes the popover 34 points wider than the label,
        /// keeping its height; a 200-point label gives 234 points. Then it shows the popover off
        /// the serial field's right edge.
        /// </summary>
        [Export("showExpiration")]
        void ShowExpirationPopover()
        {
            this.lblExpiration.SizeToFit();
            this.popoverView.SetFrameSize(new CGSize(this.lblExpiration.Bounds.Width + 34, this.popoverView.Frame.Height));
            this.popoverExpiration.ContentSize = this.popoverView.Frame.Size;
            this.popoverExpiration.Show(this.txtSerial.Bounds, this.txtSerial, NSRectEdge.MaxXEdge);
        }

        /// <summary>
        /// When the trial edition holds a non-empty key that is not a trial license but is a valid
        /// one, the key moves to Serial and the edition switches to Enterprise. Trial keys and
        /// invalid keys are left in place.
        /// </summary>
        void EnsureTrialSerial()
        {
            if (!this.Model.IsEnterpriseTrialEdition || string.IsNullOrEmpty(this.Model.SerialTrial))
                return;

            if (!RegistrationManager.IsTrialLicense(this.Model.SerialTrial))
            {
                if (!RegistrationManager.IsValidLicense(this.Model.SerialTrial))
                    return;

                this.Model.Serial = this.Model.SerialTrial;
                this.Model.SerialTrial = string.Empty;
                this.Model.Edition = RegistrationOptionModel.RegistrationOptionEdition.Enterprise;
            }
        }

        #region Public Properties
        /// <summary>
        /// Each exported setter wraps the assignment in WillChangeValue and DidChangeValue with its
        /// own export name, so bound controls see the change; the key string must match the export.
        /// </summary>
        [Export("canEditSerial")]
        public bool CanEditSerial
        {
            get
            {
                return this._canEditSerial;
            }
            set
            {
                this.WillChangeValue("canEditSerial");
                this._canEditSerial = value;
                this.DidChangeValue("canEditSerial");
            }
        }

        [Export("editSerial")]
        public bool EditSerial
        {
            get
            {
                return this._editSerial;
            }
            set
            {
                this.WillChangeValue("editSerial");
                this._editSerial = value;
                this.DidChangeValue("editSerial");
            }
        }

        [Export("expiration")]
        public string ExpirationLabel
        {
            get
            {
                return this._expirationLabel;
            }
            set
            {
                this.WillChangeValue("expiration");
                this._expirationLabel = value;
                this.DidChangeValue("expiration");
            }
        }

        /// <summary>
        /// Not exported and raises no notifications.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                return this._hasChanged;
            }
            set
            {
                this._hasChanged = value;
            }
        }

        /// <summary>
        /// The setter raises no change notification, so replacing the model after binding does not
        /// notify observers of the "model" key.
        /// </summary>
        [Export("model")]
        public RegistrationOptionModel Model
        {
            get
            {
                return this._model;
            }
            set
            {
                this._model = value;
            }
        }
        #endregion

        /// <summary>
        /// Casts the base view, so a view of any other type throws InvalidCastException.
        /// </summary>
        public new RegistrationOptionView View
        {
            get
            {
                return (RegistrationOptionView)base.View;
            }
        }
        
        #region Designer

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a repeated call do
        /// nothing.
        /// </summary>
        void releaseDesigner()
        {
            if (this.boxRDMOOption != null)
            {
                this.boxRDMOOption.Dispose();
                this.boxRDMOOption = null;
            }

            if (this.lblExpiration != null)
            {
                this.lblExpiration.Dispose();
                this.lblExpiration = null;
            }

            if (this.popoverExpiration != null)
            {
                this.popoverExpiration.Dispose();
                this.popoverExpiration = null;
            }

            if (this.popoverView != null)
            {
                this.popoverView.Dispose();
                this.popoverView = null;
            }

            if (this.rbxEnterpriseToggle != null)
            {
                this.rbxEnterpriseToggle.Dispose();
                this.rbxEnterpriseToggle = null;
            }

            if (this.rbxEnterpriseTrialToggle != null)
            {
                this.rbxEnterpriseTrialToggle.Dispose();
                this.rbxEnterpriseTrialToggle = null;
            }

            if (this.rbxUseRDMOToggle != null)
            {
                this.rbxUseRDMOToggle.Dispose();
                this.rbxUseRDMOToggle = null;
            }

            if (this.txtSerial != null)
            {
                this.txtSerial.Dispose();
                this.txtSerial = null;
            }
        }
        #endregion
    }
}
