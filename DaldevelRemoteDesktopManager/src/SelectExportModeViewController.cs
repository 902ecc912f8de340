/*
 * Holds the export options as key-value-observable properties and binds a password view to them
 * once the nib has loaded. The password field's text is bound to masterKey and the view's enabled
 * state to useMasterKey, so toggling UseMasterKey switches master key entry on or off, and typing
 * in the field updates MasterKey with no extra code. Each setter wraps its assignment in
 * WillChangeValue and DidChangeValue so that bound controls see every change.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectExportModeViewController")]
	public class SelectExportModeViewController : BaseViewController
	{
        private bool ckIncludeCredentials;
        private bool ckUseMasterKey;
        /// <summary>
        /// Starts empty rather than null, so reading MasterKey before anything is typed gives an
        /// empty string.
        /// </summary>
        private string _MasterKey = string.Empty;

		public SelectExportModeViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SelectExportModeViewController (NSCoder coder) : base (coder)
		{
		}

		public SelectExportModeViewController () : base ("SelectExportModeView", NSBundle.MainBundle)
		{
		}

        [Outlet]
        RDMPasswordView pvMasterKey { get; set; }

        void ReleaseDesignerOutlets()
        {
            // The null check lets this run more than once, because the outlet is cleared after it
            // is disposed.
            if (pvMasterKey != null)
            {
                pvMasterKey.Dispose();
                pvMasterKey = null;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            this.pvMasterKey.ShowOptionButton = true;
            this.pvMasterKey.ShowToggleButton = true;
            // The key strings given here must match the Export names of the properties below for
            // the bindings to resolve.
            this.pvMasterKey.TextField.Bind("Value".ToNSString(), this, "masterKey", ObjectHelper.NSDictionaryEmpty);
            this.pvMasterKey.Bind("IsEnabled".ToNSString(), this, "useMasterKey", ObjectHelper.NSDictionaryEmpty);
        }

        [Export("masterKey")]
        public string MasterKey
        {
            get
            {
                return _MasterKey;
            }
            set
            {
                // The key passed here must be the same as the Export name, or observers such as
                // the bindings set in AwakeFromNib are not notified.
                WillChangeValue("masterKey");
                _MasterKey = value;
                DidChangeValue("masterKey");
            }
        }
        
        [Export("includeCredentials")]
        public bool IncludeCredentials
        {
            get
            {
                return ckIncludeCredentials;
            }
            set
            {
                WillChangeValue("includeCredentials");
                ckIncludeCredentials = value;
                DidChangeValue("includeCredentials");
            }
        }

        [Export("useMasterKey")]
        public bool UseMasterKey
        {
            get
            {
                return ckUseMasterKey;
            }
            set
            {
                WillChangeValue("useMasterKey");
                ckUseMasterKey = value;
                DidChangeValue("useMasterKey");
            }
        }

        public new SelectExportModeView View
        {
            get { return (SelectExportModeView)base.View; }
        }
	}
}
