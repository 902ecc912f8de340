/*
 * Shows a list of EC2 key pairs through an NSArrayController bound by key-value coding to an array
 * of NSObject wrappers, and reports an action state to the parent controller. LoadDataInControls
 * wraps the list, publishes it through KeyPairsTableView, then reselects wrappers by key name.
 * ViewDidLoad makes this controller observe the array controller's selectionIndexes until Dispose.
 * Each selection change then passes through ObserveValue and ReloadControl to
 * SetParentControlStates. Only the constructor that takes the parent sets _parent; the other
 * constructors leave it null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using Client;
using Amazon.EC2.Model;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("AwsKeyPairsViewController")]
	public class AwsKeyPairsViewController : BaseViewController
	{
		private NSArrayController _acKeyPairs;

		/// <summary>
		/// Backing array read by the bindings under the key "keyPairsTableView"; loads replace it
		/// whole rather than editing it.
		/// </summary>
		private KeyPairWrapper[] _keyPairsTableView;

		private readonly EmbeddedAwsViewController _parent;
		
		public AwsKeyPairsViewController (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsKeyPairsViewController(NSCoder coder) : base(coder)
		{
		}

	    /// <summary>
	    /// Loads the nib named after this class from the main bundle; only this constructor sets
	    /// _parent, which SetParentControlStates dereferences.
	    /// </summary>
	    public AwsKeyPairsViewController(EmbeddedAwsViewController parent) : base(nameof(AwsKeyPairsViewController), NSBundle.MainBundle)
	    {
	        this._parent = parent;
	    }

		[Outlet]
		private NSArrayController acKeyPairs
		{
			get { return this._acKeyPairs; }
			set { this._acKeyPairs = value; }
		}
		
		private void ReleaseDesignerOutlets()
		{
			if (this._acKeyPairs != null) 
			{
			    this._acKeyPairs.Dispose();
			    this._acKeyPairs = null;
			}
		}

	    /// <summary>
	    /// The key pair of the first selected object, or null when there is no selection or that
	    /// object is not a KeyPairWrapper.
	    /// </summary>
	    public KeyPairInfo CurrentKeyPair
	    {
	        get
	        {
                if (this.acKeyPairs.SelectedObjects == null)
	                return null;

                if (this.acKeyPairs.SelectedObjects.Length == 0)
	                return null;

	            var keyPairWrapper = this.acKeyPairs.SelectedObjects[0] as KeyPairWrapper;
	            if (keyPairWrapper == null)
	                return null;

	            return keyPairWrapper.AwsKeyPair;
	        }
	    }

		public new AwsKeyPairsView View
		{
			get { return (AwsKeyPairsView)base.View; }
		}

		[Export("keyPairsTableView")]
		private KeyPairWrapper[] KeyPairsTableView
		{
			get { return this._keyPairsTableView; }
			set
			{
				// The exported C# property raises no change notice by itself, so these calls
				// bracket the assignment to make bound controls fetch the new array.
				this.WillChangeValue("keyPairsTableView");
				this._keyPairsTableView = value;
				this.DidChangeValue("keyPairsTableView");
			}
		}

	    public void LoadDataInControls(List<Amazon.EC2.Model.KeyPairInfo> keyPairs)
	    {
	        // A null list refreshes only the parent's states and leaves the table showing its
	        // previous rows.
	        if (keyPairs == null)
	        {
	            this.SetParentControlStates();
	            return;
	        }

	        // An empty list refreshes the parent's states and then clears the table.
	        if (keyPairs.Count == 0)
	        {
	            this.SetParentControlStates();
	            this.KeyPairsTableView = new KeyPairWrapper[0];
	            return;
	        }

	        this.KeyPairsTableView = keyPairs.Select(x => new KeyPairWrapper(x)).ToArray();

	        // The selection is read after the new array is published, and the wrappers with that
	        // key name are selected. For example, a selected "build" reselects the wrapper whose
	        // KeyName is "build". With nothing selected the name is null and matches only wrappers
	        // whose KeyName is null.
	        var selectedKeyPair = this.CurrentKeyPair;
	        string currentKeyPairId = null;

            if (selectedKeyPair != null)
                currentKeyPairId = selectedKeyPair.KeyName;

            if (this.KeyPairsTableView != null)
            {
                this.acKeyPairs.SelectedObjects = this.KeyPairsTableView.Where(x => x.KeyName == currentKeyPairId).ToArray();
            }
	    }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            // Only selectionIndexes is handled here; other key paths go to the base class.
            if ((string)keyPath == "selectionIndexes")
            {
                ReloadControl();
                return;
            }

            base.ObserveValue(keyPath, ofObject, change, context);
        }

        public override void ViewDidLoad()
        {
            this.acKeyPairs.AddObserver(this, "selectionIndexes", NSKeyValueObservingOptions.New, IntPtr.Zero); 
        }

        protected override void Dispose(bool disposing)
        {
            this.acKeyPairs.RemoveObserver(this, "selectionIndexes", IntPtr.Zero);
            base.Dispose(disposing);
        }

	    /// <summary>
	    /// The selection plays no part: SecurityKeyPairCanCreate is always false.
	    /// </summary>
	    private EmbeddedAwsViewController.AwsActionState BuildActionState()
	    {
	        return new EmbeddedAwsViewController.AwsActionState()
	        {
                SecurityKeyPairCanCreate = false
	        };
	    }

        private void ReloadControl()
        {
            this.SetParentControlStates();
        }

        private void SetParentControlStates()
        {
            this._parent.SetControlStatesDeep(BuildActionState());
        }

		/// <summary>
		/// Wraps a KeyPairInfo in an NSObject so the array controller can read keyName and
		/// keyFingerprint by key-value coding.
		/// </summary>
		private class KeyPairWrapper : NSObject
		{
			private KeyPairInfo _awsKeyPair;

			public KeyPairWrapper(KeyPairInfo awsKeyPair)
			{
				this.AwsKeyPair = awsKeyPair;
			}

			public KeyPairInfo AwsKeyPair
			{
				get { return this._awsKeyPair; }
				set { this._awsKeyPair = value; }
			}

			[Export("keyFingerprint")]
			public string KeyFingerprint
			{
				get { return this.AwsKeyPair.KeyFingerprint; }
			}

			[Export("keyName")]
			public string KeyName
			{
				get { return this.AwsKeyPair.KeyName; }
			}
		}
	}
}
