/*
 * Drives the embedded AWS and document views end to end. Each test gets a temporary home and, for
 * AWS, its own moto_server account reached through AssumeRole keys. It seeds EC2 data with the
 * SDK, opens the session through EmbeddedViewManager and checks the text that StartTests.Perform
 * returns for its commands. EmptyAccount has to run before Open, because the Connection it hands
 * back carries the account's region and keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Amazon;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
	/// <summary>The AWS tests need moto_server at AWS_ENDPOINT_URL (test.sh starts it).</summary>
	public class EmbeddedViewTests
	{
		// A fresh, empty account of moto_server (an assumed role's keys lead there) and a client of it.
		static AmazonEC2Client EmptyAccount(out Connection session)
		{
			// The bounds give a 12-digit account number from 100000000000 up to 999999999998,
			// since the upper bound is exclusive, so each test almost surely gets an account no
			// other test has touched.
			var role = "arn:aws:iam::" + Random.Shared.NextInt64(100000000000, 999999999999) + ":role/tests";
			var request = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL"))
			{
				Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["Action"] = "AssumeRole", ["Version"] = "2011-06-15", ["RoleArn"] = role, ["RoleSessionName"] = "tests" })
			};
			// The STS query API reads the caller from a Signature Version 4 Authorization header;
			// this one is scoped to the sts service in us-east-1.
			request.Headers.TryAddWithoutValidation("Authorization", "AWS4-HMAC-SHA256 Credential=tests/20260101/us-east-1/sts/aws4_request, SignedHeaders=host, Signature=0");
			using (var http = new HttpClient())
			{
				// The AssumeRole response is flattened into local-name/value pairs. ToDictionary
				// throws on a repeated element name, and only the AccessKeyId and SecretAccessKey
				// leaves are read, so the session token is not kept.
				var keys = XDocument.Parse(http.Send(request).Content.ReadAsStringAsync().Result).Descendants().ToDictionary(e => e.Name.LocalName, e => e.Value);
				// For an AWSConsole connection, Host holds the region and the access key and
				// secret travel in UserName and Password.
				session = new Connection { Name = "Account", ConnectionType = ConnectionType.AWSConsole, Host = "us-east-1", UserName = keys["AccessKeyId"], Password = keys["SecretAccessKey"] };
			}
			var client = new AmazonEC2Client(new BasicAWSCredentials(session.UserName, session.Password), RegionEndpoint.USEast1);
			// Deleting the account's default group leaves the group list empty. The empty-list
			// test and the row numbers in the first test depend on this.
			client.DeleteSecurityGroupAsync(new DeleteSecurityGroupRequest { GroupName = "default" }).Wait();
			return client;
		}

		// The program with its navigation panel hidden, so that `select` reaches the tab's tables.
		static void Open(Connection connection)
		{
			// Init runs first so the shared application exists when the delegate is set. The
			// delegate gets no menu managers, and DidFinishLaunching is called by hand.
			NSApplication.Init();
			var app = new AppDelegate(() => new BaseMenuManager[0]);
			NSApplication.SharedApplication.Delegate = app;
			app.DidFinishLaunching(null);
			// The option is changed after launch, so SetToolbarItemsVisibility is called to make
			// the window apply it.
			OptionManager.Options.HideNavigationPanel = true;
			app.MainWindowController.SetToolbarItemsVisibility();
			// OpenConnection reports whether the session opened in an embedded view; a false here
			// ends the test before any command runs.
			Assert.True(EmbeddedViewManager.OpenConnection(connection));
		}

		[Fact]
		public void AwsSessionListsKeyPairsGroupsAndTheSelectedGroupsRules()
		{
			using (new TempHome())
			{
				// The seed is two key pairs, a group with no rules and a "web" group with three
				// rules: a TCP port range, ICMP with -1 ports, and all protocols from the group
				// itself.
				var client = EmptyAccount(out var session);
				client.CreateKeyPairAsync(new CreateKeyPairRequest { KeyName = "admin-key" }).Wait();
				client.CreateKeyPairAsync(new CreateKeyPairRequest { KeyName = "deploy-key" }).Wait();
				client.CreateSecurityGroupAsync(new CreateSecurityGroupRequest { GroupName = "empty", Description = "No rules" }).Wait();
				var web = client.CreateSecurityGroupAsync(new CreateSecurityGroupRequest { GroupName = "web", Description = "Web servers" }).Result;
				client.AuthorizeSecurityGroupIngressAsync(new AuthorizeSecurityGroupIngressRequest
				{
					GroupId = web.GroupId,
					IpPermissions = new List<IpPermission>
					{
						new IpPermission { IpProtocol = "tcp", FromPort = 22, ToPort = 22, Ipv4Ranges = new List<IpRange> { new IpRange { CidrIp = "0.0.0.0/0" } } },
						new IpPermission { IpProtocol = "icmp", FromPort = -1, ToPort = -1, Ipv4Ranges = new List<IpRange> { new IpRange { CidrIp = "10.0.0.0/8" } } },
						new IpPermission { IpProtocol = "-1", UserIdGroupPairs = new List<UserIdGroupPair> { new UserIdGroupPair { GroupId = web.GroupId } } },
					}
				}).Wait();
				Open(session);

				// The key pair table shows first and lists the key names by row.
				var keyPairs = StartTests.Perform("select 0", "screen");
				Assert.Contains("row 0: admin-key", keyPairs);
				Assert.Contains("row 1: deploy-key", keyPairs);
				var groups = StartTests.Perform("click Security Groups", "screen");
				// "empty" is row 0, so "web" is row 1. Carriage returns are stripped so the
				// trailing newline matches on either line ending.
				Assert.Contains("row 1: web | " + web.GroupId + " | Web servers\n", groups.Replace("\r", ""));
				// With no group selected the rules table is empty, so no protocol text appears
				// yet.
				Assert.DoesNotContain("tcp", groups);
				Assert.DoesNotContain("\"Create Security Group\" (disabled)", groups);
				// Selecting row 1 loads the web group's rules, and while they show, Create
				// Security Group is disabled.
				var rules = StartTests.Perform("select 1", "screen");
				Assert.Contains("tcp | 22 - 22 | 0.0.0.0/0", rules);
				// ICMP's -1 ports print as All. The all-protocol rule keeps its -1, prints All for
				// ports, an empty CIDR column and the source group id.
				Assert.Contains("icmp | All | 10.0.0.0/8", rules);
				Assert.Contains("-1 | All |  | " + web.GroupId, rules);
				Assert.Contains("\"Create Security Group\" (disabled)", rules);
			}
		}

		[Fact]
		public void AwsSessionOfAnEmptyAccountShowsEmptyLists()
		{
			using (new TempHome())
			{
				EmptyAccount(out var session);
				Open(session);
				// Both the key pair table and the group table are printed, and neither may contain
				// a row 0.
				Assert.DoesNotContain("row 0", StartTests.Perform("screen", "click Security Groups", "screen"));
			}
		}

		[Fact]
		public void AwsSessionListsOnlyTheKeyPairsOfItsRegion()
		{
			using (new TempHome())
			{
				var client = EmptyAccount(out var session);
				client.CreateKeyPairAsync(new CreateKeyPairRequest { KeyName = "virginia-key" }).Wait();
				// A second client signed for eu-west-2 puts a key pair in London. The session's
				// Host then decides which region's key pairs the view lists.
				var london = new AmazonEC2Client(new BasicAWSCredentials(session.UserName, session.Password), new AmazonEC2Config { RegionEndpoint = RegionEndpoint.EUWest2, AuthenticationRegion = "eu-west-2" });
				london.CreateKeyPairAsync(new CreateKeyPairRequest { KeyName = "london-key" }).Wait();
				session.Host = "eu-west-2";
				Open(session);

				var keyPairs = StartTests.Perform("screen");
				Assert.Contains("row 0: london-key", keyPairs);
				Assert.DoesNotContain("virginia-key", keyPairs);
			}
		}

		[Fact]
		public void CreateSecurityGroupAddsTheGroupAndRefusesAnEmptyName()
		{
			using (new TempHome())
			{
				var client = EmptyAccount(out var session);
				Open(session);

				// These are queued dialog answers. OK on the blank form raises the required-name
				// alert and the next OK dismisses it; then the name and description are typed and
				// accepted.
				NSApplication.Input = new StringReader("click OK\nclick OK\ntype name web2\ntype description Second web tier\nclick OK\n");
				var output = StartTests.Perform("click Create Security Group", "click Security Groups", "screen");
				Assert.Contains("ALERT: The name is required.", output);
				Assert.Contains("row 0: web2 | ", output);
				// Single also proves the refused blank attempt created no group, since the default
				// group was deleted.
				Assert.Equal("Second web tier", client.DescribeSecurityGroupsAsync(new DescribeSecurityGroupsRequest()).Result.SecurityGroups.Single().Description);
			}
		}

		[Fact]
		public void TextDocumentSessionShowsItsTextReadOnly()
		{
			using (var home = new TempHome())
			{
				var document = new Connection { Name = "Notes", ConnectionType = ConnectionType.Document };
				// FileExists mode reads the text from FileName. The screen dump escapes the
				// newline as \n and marks the view read-only.
				document.Document.DocumentDataMode = DocumentDataMode.FileExists;
				document.Document.FileName = Path.Combine(home.Path, "notes.txt");
				File.WriteAllText(document.Document.FileName, "line one\nline two");
				Open(document);
				Assert.Contains("textView \"line one\\nline two\" (read-only)", StartTests.Perform("screen"));
			}
		}
	}
}
