using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Amazon;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// An AWS session in a tab: the account's key pairs and security groups, asked from EC2 with
	/// the session's credentials (user name = access key ID, password = secret key) and region
	/// (its host; us-east-1 when empty).
	/// </summary>
	[Register("EmbeddedAwsViewController")]
	public class EmbeddedAwsViewController : BaseEmbeddedViewController
	{
		const string DefaultRegion = "us-east-1";

		AwsKeyPairsViewController keyPairsViewController;
		AwsSecurityGroupsViewController securityGroupsViewController;
		// Nothing is selected at first, which lets a security group be created.
		AwsActionState actionState = new AwsActionState { SecurityGroupCanCreate = true };

		public EmbeddedAwsViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, "EmbeddedAwsView")
		{
			Title = embeddedConnectionResult.Connection.Name;
		}

		[Outlet]
		NSTabView tabView { get; set; }

		[Export("securityKeyPairCanCreate")]
		public bool SecurityKeyPairCanCreate
		{
			get { return actionState.SecurityKeyPairCanCreate == true; }
		}

		[Export("securityGroupCanCreate")]
		public bool SecurityGroupCanCreate
		{
			get { return actionState.SecurityGroupCanCreate == true; }
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			keyPairsViewController = new AwsKeyPairsViewController(this);
			securityGroupsViewController = new AwsSecurityGroupsViewController(this);
			tabView.Items[0].View = keyPairsViewController.View;
			tabView.Items[1].View = securityGroupsViewController.View;
			tabView.Select(tabView.Items[0]);
			LoadData();
		}

		/// <summary>
		/// When EC2 cannot be asked, the lists get null and keep what they showed.
		/// </summary>
		public void LoadData()
		{
			List<KeyPairInfo> keyPairs = null;
			List<SecurityGroup> securityGroups = null;
			var connection = EmbeddedConnectionResult.Connection;
			try
			{
				using (var client = CreateClient())
				{
					keyPairs = client.DescribeKeyPairsAsync(new DescribeKeyPairsRequest()).GetAwaiter().GetResult().KeyPairs;
					securityGroups = client.DescribeSecurityGroupsAsync(new DescribeSecurityGroupsRequest()).GetAwaiter().GetResult().SecurityGroups;
				}
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(string.Format(MsgResources.UnableToReadTheAwsAccountOfXY, connection.Name, ex.Message));
			}

			keyPairsViewController.LoadDataInControls(keyPairs);
			securityGroupsViewController.LoadDataInControls(securityGroups);
		}

		/// <summary>
		/// A client of the session's account that signs for its region, also when AWS_ENDPOINT_URL gives the service URL.
		/// </summary>
		AmazonEC2Client CreateClient()
		{
			var connection = EmbeddedConnectionResult.Connection;
			var region = RegionEndpoint.GetBySystemName(string.IsNullOrEmpty(connection.Host) ? DefaultRegion : connection.Host);
			return new AmazonEC2Client(new BasicAWSCredentials(connection.GetUserName() ?? string.Empty, connection.GetPassword() ?? string.Empty), new AmazonEC2Config { RegionEndpoint = region, AuthenticationRegion = region.SystemName });
		}

		[Action("createSecurityGroup:")]
		void CreateSecurityGroup(NSObject sender)
		{
			var controller = new FieldsViewController("Create Security Group", "Name", "Description") { Required = MsgResources.TheNameIsRequired };
			if (DialogHelper.RunSheetForController(controller) != DialogResult.OK)
				return;
			try
			{
				using (var client = CreateClient())
					client.CreateSecurityGroupAsync(new CreateSecurityGroupRequest { GroupName = controller.Values[0], Description = controller.Values[1] }).GetAwaiter().GetResult();
			}
			catch (Exception ex)
			{
				UIService.ShowErrorMessage(ex.Message);
			}
			LoadData();
		}

		/// <summary>
		/// Each list reports only its own state; what it leaves unset keeps its value.
		/// </summary>
		public void SetControlStatesDeep(AwsActionState state)
		{
			WillChangeValue("securityKeyPairCanCreate");
			WillChangeValue("securityGroupCanCreate");
			actionState = new AwsActionState { SecurityKeyPairCanCreate = state.SecurityKeyPairCanCreate ?? actionState.SecurityKeyPairCanCreate, SecurityGroupCanCreate = state.SecurityGroupCanCreate ?? actionState.SecurityGroupCanCreate };
			DidChangeValue("securityKeyPairCanCreate");
			DidChangeValue("securityGroupCanCreate");
		}

		public class AwsActionState
		{
			public bool? SecurityKeyPairCanCreate { get; set; }

			public bool? SecurityGroupCanCreate { get; set; }
		}
	}
}
