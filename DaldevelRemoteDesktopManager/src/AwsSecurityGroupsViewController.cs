/*
 * Shows EC2 security groups and the IP permissions of the selected group through two
 * NSArrayControllers, each bound by key-value coding to an array of NSObject wrappers.
 * LoadDataInControls fills the group list and reselects by GroupId. ViewDidLoad makes this
 * controller observe acSecurityGroups' selectionIndexes until Dispose. Each selection change runs
 * ReloadControl, which first sends the parent an action state and then fills the permissions table
 * for the current group. Only the constructor that takes the parent sets _parent; the other
 * constructors leave it null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using Client;
using Amazon.EC2.Model;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("AwsSecurityGroupsViewController")]
	public class AwsSecurityGroupsViewController : BaseViewController
	{
		private NSArrayController _acPermissions;
		private NSArrayController _acSecurityGroups;

		/// <summary>
		/// Backing array for the key "ipPermissionsTableView"; it is replaced each time a non-null
		/// group becomes current.
		/// </summary>
		private IpPermissionWrapper[] _ipPermissionsTableView;

		private readonly EmbeddedAwsViewController _parent;

		/// <summary>
		/// Backing array for the key "securityGroupsTableView"; LoadDataInControls replaces it
		/// whole.
		/// </summary>
		private SecurityGroupWrapper[] _securityGroupsTableView;


		public AwsSecurityGroupsViewController (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsSecurityGroupsViewController(NSCoder coder) : base(coder)
		{
		}

	    /// <summary>
	    /// Loads the nib named after this class; only this constructor sets _parent, which
	    /// SetParentControlStates dereferences.
	    /// </summary>
	    public AwsSecurityGroupsViewController(EmbeddedAwsViewController parent) : base(nameof(AwsSecurityGroupsViewController), NSBundle.MainBundle)
	    {
	        this._parent = parent;
	    }

	    [Outlet]
		private NSArrayController acPermissions
		{
			get { return this._acPermissions; }
			set { this._acPermissions = value; }
		}
		
		[Outlet]
		private NSArrayController acSecurityGroups
		{
			get { return this._acSecurityGroups; }
			set { this._acSecurityGroups = value; }
		}
		
		private void ReleaseDesignerOutlets()
		{
			if (this._acSecurityGroups != null) 
			{
				this._acSecurityGroups.Dispose();
				this._acSecurityGroups = null;
			}

			if (this._acPermissions != null) 
			{
				this._acPermissions.Dispose();
				this._acPermissions = null;
			}
		}
		
		/// <summary>
		/// The group of the first selected object, or null when there is no selection or that
		/// object is not a SecurityGroupWrapper.
		/// </summary>
		public SecurityGroup CurrentSecurityGroup
		{
			get
			{
			    if (this.acSecurityGroups.SelectedObjects == null)
			        return null;

			    if (this.acSecurityGroups.SelectedObjects.Length == 0)
			        return null;

				SecurityGroupWrapper securityGroup = this.acSecurityGroups.SelectedObjects[0] as SecurityGroupWrapper;
				if (securityGroup == null)
				    return null;

                return securityGroup.AwsSecurityGroup;
			}
		}

		public new AwsSecurityGroupsView View
		{
			get { return (AwsSecurityGroupsView)base.View; }
		}

		[Export("ipPermissionsTableView")]
		private IpPermissionWrapper[] IpPermissionsTableView
		{
			get { return this._ipPermissionsTableView; }
			set
			{
				// The exported property raises no change notice by itself, so these calls make the
				// bound array controller fetch the new permissions.
				this.WillChangeValue("ipPermissionsTableView");
				this._ipPermissionsTableView = value;
				this.DidChangeValue("ipPermissionsTableView");
			}
		}
        
		[Export("securityGroupsTableView")]
		private SecurityGroupWrapper[] SecurityGroupsTableView
		{
			get { return this._securityGroupsTableView; }
			set
			{
				// Same bracketing as for the permissions, so the group table reloads.
				this.WillChangeValue("securityGroupsTableView");
				this._securityGroupsTableView = value;
				this.DidChangeValue("securityGroupsTableView");
			}
		}

	    public void LoadDataInControls(List<SecurityGroup> securityGroups)
	    {
	        // A null list refreshes only the parent's states and leaves both tables as they were.
	        if (securityGroups == null)
	        {
	            this.SetParentControlStates();
	            return;
	        }

	        // An empty list clears the group table after the parent's states are refreshed; the
	        // permissions table is not touched here.
	        if (securityGroups.Count == 0)
	        {
	            this.SetParentControlStates();
	            this.SecurityGroupsTableView = new SecurityGroupWrapper[0];
	            return;
	        }

			this.SecurityGroupsTableView = securityGroups.Select(x => new SecurityGroupWrapper(x)).ToArray();

	        // The selection is read after the new array is published, and the wrappers with that
	        // GroupId are selected. For example, a selected group "g1" reselects the wrapper whose
	        // GroupId is "g1". With nothing selected the id is null and matches only groups whose
	        // GroupId is null.
	        var selectedGroup = this.CurrentSecurityGroup;
	        var currentGroupId = selectedGroup?.GroupId;

            if (this.SecurityGroupsTableView != null)
            {
                this.acSecurityGroups.SelectedObjects = this.SecurityGroupsTableView.Where(x => x.AwsSecurityGroup.GroupId == currentGroupId).ToArray();
            }
	    }

        private void LoadDataForSecurityGroup(SecurityGroup securityGroup)
        {
            // With no current group the permissions table keeps its last rows.
            if (securityGroup == null)
                return;

            if (securityGroup.IpPermissions.Count == 0)
            {
                this.IpPermissionsTableView = new IpPermissionWrapper[0];
                return;
            }

            // Each permission gets its own wrapper, so the table has one row per IpPermission.
            this.IpPermissionsTableView = securityGroup.IpPermissions.Select(x => new IpPermissionWrapper(x)).ToArray();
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
            this.acSecurityGroups.AddObserver(this, "selectionIndexes", NSKeyValueObservingOptions.New, IntPtr.Zero); 
        }

        protected override void Dispose(bool disposing)
        {
            this.acSecurityGroups.RemoveObserver(this, "selectionIndexes", IntPtr.Zero);
            base.Dispose(disposing);
        }
        
        private EmbeddedAwsViewController.AwsActionState BuildActionState()
        {
            // Creating a group is offered only while no group is selected; any selection turns it
            // off.
            return new EmbeddedAwsViewController.AwsActionState()
            {
                SecurityGroupCanCreate = this.CurrentSecurityGroup == null
            };
        }

        private void ReloadControl()
        {
            // The parent's states are set before the permissions table is refilled for the newly
            // current group.
            this.SetParentControlStates();
            this.LoadDataForSecurityGroup(this.CurrentSecurityGroup);
        }

        private void SetParentControlStates()
        {
            this._parent.SetControlStatesDeep(BuildActionState());
        }

		/// <summary>
		/// Turns one IpPermission into the strings the permissions table shows: protocol, IPv4
		/// ranges, port range and group ids.
		/// </summary>
		private class IpPermissionWrapper : NSObject
		{
			private IpPermission _awsIpPermission;

			public IpPermissionWrapper(IpPermission awsIpPermission)
			{
				this.AwsIpPermission = awsIpPermission;
			}

			public IpPermission AwsIpPermission
			{
				get { return this._awsIpPermission; }
				set { this._awsIpPermission = value; }
			}

			[Export("ipProtocol")]
			private string IpProtocol
			{
				get { return this.AwsIpPermission.IpProtocol; }
			}

			[Export("ipRanges")]
			private string IpRanges
			{
				get
				{
					if (this.AwsIpPermission.Ipv4Ranges == null)
						return string.Empty;

					return string.Join(", ", this.AwsIpPermission.Ipv4Ranges.Select(x => x.CidrIp).ToArray());
				}
			}

			[Export("ports")]
			private string Ports
			{
				get
				{
					// A FromPort of -1, or none as for an all-traffic rule, is shown as the "all"
					// label; otherwise the range is shown, e.g. 22 and 22 as "22 - 22".
					if (this.AwsIpPermission.FromPort != -1 && this.AwsIpPermission.FromPort != null)
						return string.Format("{0} - {1}", this.AwsIpPermission.FromPort, this.AwsIpPermission.ToPort);

					return UIResources.lblAll;
				}
			}

			[Export("userIdGroupPairs")]
			private string UserIdGroupPairs
			{
				// Each pair is rendered as the id of its group and joined with ", ".
				get { return string.Join(", ", this.AwsIpPermission.UserIdGroupPairs.Select(x => x.GroupId)); }
			}
		}

		/// <summary>
		/// Exposes a SecurityGroup's description, id and name to the group table by key-value
		/// coding. Its "description" export uses the selector NSObject uses for an object's text
		/// form, so that selector returns the group's Description here.
		/// </summary>
		private class SecurityGroupWrapper : NSObject
		{
			private SecurityGroup _awsSecurityGroup;

			public SecurityGroupWrapper(SecurityGroup awsSecurityGroup)
			{
				this.AwsSecurityGroup = awsSecurityGroup;
			}

			public SecurityGroup AwsSecurityGroup
			{
				get { return this._awsSecurityGroup; }
				set { this._awsSecurityGroup = value; }
			}

			[Export("description")]
			private string GroupDescription
			{
				get { return this.AwsSecurityGroup.Description; }
			}

			[Export("groupId")]
			private string GroupId
			{
				get { return this.AwsSecurityGroup.GroupId; }
			}

			[Export("groupName")]
			private string GroupName
			{
				get { return this.AwsSecurityGroup.GroupName; }
			}
		}
	}
}
