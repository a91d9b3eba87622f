/*
 * Tests the gateway module's tree in the main window and the administration worker, against the
 * in-process server with the administrator logged in. Each test runs inside Session, which gets
 * the main form. GatewayNode opens the gateways view, waits for the tree to fill and selects the
 * gateway's node. TradingSystem and Click then work on that node and its context menu. Assertions
 * read the server's own tables through _server.Data, so a menu click is judged by the state it
 * leaves on the server. The broker test answers its dialog through Session's second callback, and
 * every other dialog gets Usual's answer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraNor;
using ClientLoader;
using CommonLib;
using CylevoData;
using DevExpress.XtraBars;
using MelraVan;
using Views;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Services;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The CalraNor gateway module in the gateways view of the main window, and the administration calls, against the
	/// in-process stand-in server, logged in as the administrator.
	/// </summary>
	public class GatewayTests : ServerTest
	{
		/// <summary>
		/// Row ids the tests look up in the client's and server's tables. An id with no loaded row
		/// makes FindByid return null or a Single call throw.
		/// </summary>
		private static readonly Guid Gateway = new Guid("7d6e0a04-0000-4000-8000-000000000001");
		private static readonly Guid Brent = new Guid("7d6e0a06-0000-4000-8000-000000000005");
		private static readonly Guid Beta = new Guid("7d6e0a07-0000-4000-8000-000000000003");
		private static readonly Guid Admins = new Guid("7d6e0a02-0000-4000-8000-000000000001");
		private static readonly Guid Traders = new Guid("7d6e0a02-0000-4000-8000-000000000002");
		private static readonly Guid TraderPermissions = new Guid("7d6e0a01-0000-4000-8000-000000000002");
		private static readonly Guid AlphaBroker = new Guid("7d6e0a0d-0000-4000-8000-000000000001");

		/// <summary>The gateway's node in the gateways view of the main window.</summary>
		private TreeNode GatewayNode(MainForm form)
		{
			TreeView tree = Open<GatewaysView>(form, GatewaysView.Caption).Controls.OfType<TreeView>().Single();
			// Waits until the root has a gateway child and some child of that gateway has children
			// of its own. Before that, TradingSystem's Single would fail.
			Pump(() => tree.Nodes[0].Nodes.Count > 0 && tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Any(n => n.Nodes.Count > 0));
			TreeNode node = tree.Nodes[0].Nodes[0];
			tree.SelectedNode = node;
			return node;
		}

		/// <summary>The trading system's node (its brokers under it; the accounts' nodes have none).</summary>
		private static TreeNode TradingSystem(TreeNode gateway)
		{
			// Relies on exactly one child having children. If an account node ever had children,
			// Single would throw.
			return gateway.Nodes.Cast<TreeNode>().Single(n => n.Nodes.Count > 0);
		}

		/// <summary>A click on the item of the node's menu.</summary>
		private static void Click(TreeNode node, string caption)
		{
			// The menu is reached through the node's ExNodeTag. Single throws if the caption is
			// missing or repeated, so a changed resource string fails the test here.
			Click(((ExNodeTag)node.Tag)._contextMenu.BarItemLinks.Cast<BarItemLink>().Single(l => l.Caption == caption).Item);
		}

		[Fact]
		public void TreeShowsTheGatewayAndStopsAndStartsIt()
		{
			Session(form =>
			{
				MainDataset ds = ClientDataCache.Instance.DataSet;
				TreeNode node = GatewayNode(form);

				TreeNode ts = TradingSystem(node);
				Assert.Equal("KN0001: Расчетная фирма «Калра-Нор»", ts.Text);
				Assert.Equal(new[] { "01: ООО «Альфа-Брокер»", "02: АО «Бета-Инвест»", "03: ООО «Гамма Финанс»", "04: ИК «Дельта»" },
					ts.Nodes.Cast<TreeNode>().Select(n => n.Text));
				// The account nodes are every child of the gateway except the trading system.
				// Their count must match the client rows carrying this gateway's id.
				TreeNode[] clients = node.Nodes.Cast<TreeNode>().Where(n => n != ts).ToArray();
				Assert.Equal(ds.ClientTable.Cast<MainDataset.ClientTableRow>().Count(c => c.gatewayId == Gateway), clients.Length);
				Assert.Contains("EQ: ООО «Гамма»", clients.Select(n => n.Text));
				// Checks the tag's _strText for Alpha's account, not the node's Text.
				Assert.Equal("1000", ((ExNodeTag)clients.Single(n => (Guid)((ExNodeTag)n.Tag)._rowUID == Alpha).Tag)._strText);

				// New accounts: the server links the gateway's unlinked ones to the administrators; the node is
				// rebuilt when the check is done. Refreshing reads the accounts again.
				Guid gamma = new Guid("7d6e0a07-0000-4000-8000-000000000004");
				Click(node, ResourceStrings.Instance.CTXT_MENU_CHECK_NEW_CLIENTS);
				// The wait ends once the child count differs from 1. Since clients.Length + 1
				// children are expected afterwards, a count of 1 is taken as the rebuild not yet
				// being done.
				Pump(() => node.Nodes.Count != 1);
				Assert.NotNull(ds.GroupToClientsTable.FindByclientIdgroupId(gamma, Admins));
				Assert.Equal(clients.Length + 1, node.Nodes.Count);
				Click(node, ResourceStrings.Instance.CTXT_MENU_REFRESH_CLIENTS);
				// The refresh keeps the count, so the account added by the check stays.
				Assert.Equal(clients.Length + 1, node.Nodes.Count);

				Click(node, ResourceStrings.Instance.CTXT_MENU_STOP);
				// Stop and Start are checked on the server's row and on the node's image: index 7
				// while paused, 6 while running.
				Assert.True(_server.Data.GatewayTable.FindByid(Gateway).paused);
				Assert.Equal(7, node.ImageIndex);
				Click(node, ResourceStrings.Instance.CTXT_MENU_START);
				Assert.False(_server.Data.GatewayTable.FindByid(Gateway).paused);
				Assert.Equal(6, node.ImageIndex);
			});
		}

		[Fact]
		public void NewBrokerIsKeptByTheServer()
		{
			// Set by the dialog callback, which runs during the Click below, so it can be asserted
			// straight after that Click.
			string tsCode = null;
			Session(form =>
			{
				TreeNode node = GatewayNode(form);

				// The gateway menu's new broker: the dialog is filled in and confirmed as it opens.
				Click(node, ResourceStrings.Instance.CTXT_MENU_ADD_BROKER);
				Assert.Equal("KN0001", tsCode);
				CylevoPublicCfgData publicData = new CylevoPublicCfgData();
				// The server row's publicData is loaded into a CylevoPublicCfgData to read the
				// brokers back.
				publicData.Load(_server.Data.GatewayTable.FindByid(Gateway).publicData);
				CylevoBrokerData broker = publicData.Brokers.Single(b => b.Code == "05");
				Assert.Equal("ООО «Эпсилон»", broker.Name);
				// The stored password is encoded, so the expected value goes through
				// CommonHelper.Encode as well.
				Assert.Equal(CommonHelper.Encode("eps05"), broker.Password);
				// Index 4 is the fifth broker, placed after the four listed in the first test.
				Assert.Equal("05: ООО «Эпсилон»", TradingSystem(node).Nodes[4].Text);
			}, d =>
			{
				if (!(d is CreateBrokerForm))
					return Usual(d);
				tsCode = Find(d, "_textTSCode").Text;
				Find(d, "_textBrokerName").Text = "ООО «Эпсилон»";
				Find(d, "_textBrokerCode").Text = "05";
				((RadioButton)Find(d, "_radioSQLAuth")).Checked = true;
				Find(d, "_textLogin").Text = "epsilon";
				Find(d, "_textPwd").Text = Find(d, "_textConfirmPwd").Text = "eps05";
				((Button)Find(d, "_btnOK")).PerformClick();
				// Returns whatever result the form set after its OK click.
				return d.DialogResult;
			});
		}

		[Fact]
		public void AdminWorkerCreatesAUserClientAndListsTheUsers()
		{
			Session(form =>
			{
				AdminWorker admin = new AdminWorker();
				// The new group's id comes back as a string and is parsed with new Guid wherever a
				// Guid is needed.
				string group = admin.CreateUserClient(Admins, TraderPermissions, "client1", "c1-pass", true);
				admin.AddClientToGroup(Gateway, group, AlphaBroker, "01-1000");   // sends the new group and user too

				MainDataset.UserTableRow user = _server.Data.UserTable.Cast<MainDataset.UserTableRow>().Single(u => u.login == "client1");
				Assert.Equal(new Guid(group), user.groupId);
				Assert.Equal(CommonHelper.Encode("c1-pass"), user.password);
				Assert.Equal(Admins, _server.Data.UserGroupTable.FindByid(user.groupId).parentGroupId);
				Assert.Contains("client1", admin.GetUsers().Cast<BSDataRow>().Select(r => (string)r["login"]));
				Assert.Single(admin.GetGateways());

				Assert.NotNull(_server.Data.GroupToClientsTable.FindByclientIdgroupId(Alpha, new Guid(group)));
				// A second account added this way must throw. The next step adds it through the
				// module's trees instead.
				Assert.ThrowsAny<Exception>(() => admin.AddClientToGroup(Gateway, group, AlphaBroker, "02-1037"));

				// README's next step: account 02-1037 moved into the group through the gateway module's trees.
				MainDataset ds = ClientDataCache.Instance.DataSet;
				IGateWorker module = (IGateWorker)admin.GetGateway(Gateway);
				module.GetImageList(0);
				TreeView tree = new TreeView();
				// Two roots: "before" holds the group's current accounts, and "after" holds the
				// same accounts plus 02-1037. ChangeClientsInGroup is given both to compare.
				TreeNode after = tree.Nodes.Add("after"), before = tree.Nodes.Add("before");
				foreach (MainDataset.ClientTableRow client in ds.ClientTable)
				{
					bool inGroup = ds.GroupToClientsTable.FindByclientIdgroupId(client.id, new Guid(group)) != null;
					if (inGroup)
						module.FillDataForNode(before.Nodes.Add(client.name), client);
					if (inGroup || client.fullRegNumber == "02-1037")
						module.FillDataForNode(after.Nodes.Add(client.name), client);
				}
				module.ChangeClientsInGroup(after, before, new Guid(group), Gateway);
				// The module's changes stay in the client cache until SendChanges, so the server
				// is checked only after it.
				ClientDataCache.Instance.DataCache.SendChanges();
				// Link rows flagged deleted are left out, so only the group's current accounts are
				// compared.
				Assert.Equal(new[] { "01-1000", "02-1037" }, _server.Data.GroupToClientsTable.Cast<MainDataset.GroupToClientsTableRow>()
					.Where(r => r.groupId == new Guid(group) && !r.deleted).Select(r => _server.Data.ClientTable.FindByid(r.clientId).fullRegNumber).OrderBy(n => n));
			});
		}
	}
}
