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
using KamiData;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Services;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The CalraNor gateway module against the in-process stand-in server, logged in as the administrator, with a
	/// main window of its own (the cache's sync control and the modules' host) on a UI thread for each test.
	/// </summary>
	[Collection("RemoteServices")]
	public class GatewayTests : ServerTest
	{
		private static readonly Guid Gateway = new Guid("7d6e0a04-0000-4000-8000-000000000001");
		private static readonly Guid Brent = new Guid("7d6e0a06-0000-4000-8000-000000000005");
		private static readonly Guid Beta = new Guid("7d6e0a07-0000-4000-8000-000000000003");
		private static readonly Guid Admins = new Guid("7d6e0a02-0000-4000-8000-000000000001");
		private static readonly Guid Traders = new Guid("7d6e0a02-0000-4000-8000-000000000002");
		private static readonly Guid TraderPermissions = new Guid("7d6e0a01-0000-4000-8000-000000000002");
		private static readonly Guid AlphaBroker = new Guid("7d6e0a0d-0000-4000-8000-000000000001");

		/// <summary>An admin tree on the host: the host's 10 icons, then the module's from seed 10; the gateway node filled by the module.</summary>
		private static TreeNode GatewayNode(TestHost host, IGateWorker module, MainDataset.GatewayTableRow gateway)
		{
			TreeView tree = new TreeView();
			tree.ImageList = new ImageList();
			for (int i = 0; i < 10; i++)
				tree.ImageList.Images.Add(new Bitmap(16, 16));
			foreach (Image image in module.GetImageList(10).Images)
				tree.ImageList.Images.Add(image);
			host.Controls.Add(tree);
			TreeNode node = tree.Nodes.Add(gateway.name);
			node.ImageIndex = node.SelectedImageIndex = gateway.paused ? 7 : 6;
			module.FillDataForNode(node, gateway);
			tree.SelectedNode = node;
			return node;
		}

		/// <summary>A click on the item of the node's menu.</summary>
		private static void Click(TreeNode node, string caption)
		{
			Click(((ExNodeTag)node.Tag)._contextMenu.BarItemLinks.Cast<BarItemLink>().Single(l => l.Caption == caption));
		}

		[Fact]
		public void LayoutsReadAsTheServerDataWroteThem()
		{
			MainDataset data = new MainDataset();
			data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
			GatewayModule module = new GatewayModule();

			CylevoPublicCfgData publicData = new CylevoPublicCfgData();
			publicData.Load(data.GatewayTable.FindByid(Gateway).publicData);
			Assert.Equal("KN0001", publicData.TSCode);
			Assert.Equal(new[] { "01", "02", "03", "04" }, publicData.Brokers.Select(b => b.Code));
			Assert.Equal(data.GatewayTable.FindByid(Gateway).publicData, publicData.ToBytes());
			foreach (MainDataset.ClientTableRow client in data.ClientTable)
			{
				// An account is shown by its register number and belongs to one of the gateway's brokers.
				Assert.Equal(client.fullRegNumber, module.GetDisplayClientCode(client.externalData));
				Assert.Single(publicData.Brokers, b => b.Id == module.GetBrokerIdOfClient(client.externalData));
				Assert.Equal(client.externalData, new CylevoExternalClientData(client.externalData).ToBytes());
			}
			foreach (MainDataset.TickerTableRow ticker in data.TickerTable.Cast<MainDataset.TickerTableRow>().Where(t => t.externalData != null))
			{
				CylevoTickerData cylevo = new CylevoTickerData(ticker.externalData);
				KamiTickerData kami = new KamiTickerData(ticker.externalData);
				Assert.Equal(ticker.externalData, cylevo.ToBytes());
				Assert.Equal(cylevo.Comment, kami.Comment);
				Assert.Equal(cylevo.CommMoney, kami.CommMoney);
				Assert.Equal(cylevo.EndSession, kami.EndSession);
				Assert.True(cylevo.StartSession < cylevo.MainSessionEndTime && cylevo.MainSessionEndTime <= cylevo.EndSession);
			}
			// The order form's gateData (0 plain, 1 and 3 addressed) is no pack; flag 4 marks one.
			Assert.False(module.IsInPack(new byte[] { 3 }));
			Assert.True(module.IsInPack(new byte[] { 4 }));
		}

		[Fact]
		public void TreeShowsTheGatewayAndStopsAndStartsIt()
		{
			OnUiThread((host, ds) =>
			{
				MainDataset.GatewayTableRow gateway = ds.GatewayTable.FindByid(Gateway);
				IGateWorker module = (IGateWorker)new GateModulesHolder().GetClientMainModuleObject(gateway.typeName);
				TreeNode node = GatewayNode(host, module, gateway);

				TreeNode ts = node.Nodes.Cast<TreeNode>().Single(n => ((ExNodeTag)n.Tag)._Type == 10);
				Assert.Equal("KN0001: Расчетная фирма «Калра-Нор»", ts.Text);
				Assert.Equal(new[] { "01: ООО «Альфа-Брокер»", "02: АО «Бета-Инвест»", "03: ООО «Гамма Финанс»", "04: ИК «Дельта»" },
					ts.Nodes.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal(11, ts.Nodes[0].ImageIndex);
				TreeNode[] clients = node.Nodes.Cast<TreeNode>().Where(n => ((ExNodeTag)n.Tag)._Type == 12).ToArray();
				Assert.Equal(ds.ClientTable.Cast<MainDataset.ClientTableRow>().Count(c => c.gatewayId == Gateway), clients.Length);
				Assert.Contains("EQ: ООО «Гамма»", clients.Select(n => n.Text));
				Assert.Equal("1000", ((ExNodeTag)clients.Single(n => (Guid)((ExNodeTag)n.Tag)._rowUID == Alpha).Tag)._strText);

				// New accounts: the server links the gateway's unlinked ones to the administrators; the node is
				// rebuilt when the check is done. Refreshing reads the accounts again.
				Guid gamma = new Guid("7d6e0a07-0000-4000-8000-000000000004");
				Click(node, ResourceStrings.Instance.CTXT_MENU_CHECK_NEW_CLIENTS);
				Pump(() => node.Nodes.Count != 1);
				Assert.NotNull(ds.GroupToClientsTable.FindByclientIdgroupId(gamma, Admins));
				Assert.Equal(clients.Length + 1, node.Nodes.Count);
				Click(node, ResourceStrings.Instance.CTXT_MENU_REFRESH_CLIENTS);
				Assert.Equal(clients.Length + 1, node.Nodes.Count);

				Click(node, ResourceStrings.Instance.CTXT_MENU_STOP);
				Assert.True(_server.Data.GatewayTable.FindByid(Gateway).paused);
				Assert.Equal(7, node.ImageIndex);
				Click(node, ResourceStrings.Instance.CTXT_MENU_START);
				Assert.False(_server.Data.GatewayTable.FindByid(Gateway).paused);
				Assert.Equal(6, node.ImageIndex);

				// The order form's session times come from the same module.
				DateTime start, end, mainEnd;
				module.GetSessionTime(Brent, out start, out end, out mainEnd);
				Assert.True(start < mainEnd && mainEnd < end);
			}, AdminTables);
		}

		[Fact]
		public void NewBrokerAndMovedClientAreKeptByTheServer()
		{
			OnUiThread((host, ds) =>
			{
				MainDataset.GatewayTableRow gateway = ds.GatewayTable.FindByid(Gateway);
				GatewayModule module = new GatewayModule();
				module.InitComponents(host);
				TreeNode node = GatewayNode(host, module, gateway);

				// The gateway menu's new broker: the dialog is filled in and confirmed as it opens.
				string tsCode = null;
				System.Windows.Forms.Timer typing = new System.Windows.Forms.Timer();
				typing.Interval = 50;
				typing.Tick += delegate
				{
					CreateBrokerForm form = Application.OpenForms.OfType<CreateBrokerForm>().SingleOrDefault();
					if (form == null || !form.Visible)
						return;
					typing.Stop();
					tsCode = Find(form, "_textTSCode").Text;
					Find(form, "_textBrokerName").Text = "ООО «Эпсилон»";
					Find(form, "_textBrokerCode").Text = "05";
					((RadioButton)Find(form, "_radioSQLAuth")).Checked = true;
					Find(form, "_textLogin").Text = "epsilon";
					Find(form, "_textPwd").Text = Find(form, "_textConfirmPwd").Text = "eps05";
					((Button)Find(form, "_btnOK")).PerformClick();
				};
				typing.Start();
				Click(node, ResourceStrings.Instance.CTXT_MENU_ADD_BROKER);
				Assert.Equal("KN0001", tsCode);
				CylevoPublicCfgData publicData = new CylevoPublicCfgData();
				publicData.Load(_server.Data.GatewayTable.FindByid(Gateway).publicData);
				CylevoBrokerData broker = publicData.Brokers.Single(b => b.Code == "05");
				Assert.Equal("ООО «Эпсилон»", broker.Name);
				Assert.Equal(CommonHelper.Encode("eps05"), broker.Password);
				Assert.Equal("05: ООО «Эпсилон»", node.Nodes.Cast<TreeNode>().Single(n => ((ExNodeTag)n.Tag)._Type == 10).Nodes[4].Text);

				// Beta Capital moves from the administrators' group to the traders': each group's view of the
				// gateway's clients before and after.
				Func<Guid[], TreeNode> view = ids =>
				{
					TreeNode gatewayView = new TreeNode();
					gatewayView.Tag = node.Tag;
					foreach (TreeNode client in node.Nodes)
					{
						if (((ExNodeTag)client.Tag)._Type == 12 && ids.Contains((Guid)((ExNodeTag)client.Tag)._rowUID))
							gatewayView.Nodes.Add((TreeNode)client.Clone());
					}
					TreeNode root = new TreeNode();
					root.Nodes.Add(gatewayView);
					return root;
				};
				Guid petrov = new Guid("7d6e0a07-0000-4000-8000-000000000002");
				module.ChangeClientsInGroup(view(new[] { Alpha, petrov, Beta }), view(new[] { Alpha, petrov }), Traders, Gateway);
				module.ChangeClientsInGroup(view(new[] { Alpha }), view(new[] { Alpha, Beta }), Admins, Gateway);
				ClientDataCache.Instance.DataCache.SendChanges();
				Assert.False(_server.Data.GroupToClientsTable.FindByclientIdgroupId(Beta, Traders).deleted);
				Assert.True(_server.Data.GroupToClientsTable.FindByclientIdgroupId(Beta, Admins).deleted);
				Assert.False(_server.Data.GroupToClientsTable.FindByclientIdgroupId(Alpha, Admins).deleted);
			}, AdminTables);
		}

		[Fact]
		public void ContractSpecificationShowsTheTickersTerms()
		{
			OnUiThread((host, ds) =>
			{
				using (ContractSpecificationsForm form = new ContractSpecificationsForm(Brent))
				{
					form.Show(host);
					Assert.Equal("Фьючерс Brent 03.27", Find(form, "_teTickerName").Text);
					Assert.Equal((0.01m).ToString("0.00"), Find(form, "_teStep").Text);
					Assert.Equal((70m).ToString("0.00"), Find(form, "_teLowLimit").Text);
					Assert.Equal((87m).ToString("0.00"), Find(form, "_teHiLimit").Text);
					Assert.Equal("контракт", Find(form, "_teUnitDescr").Text);
					Assert.Equal((7800m).ToString("0.00"), Find(form, "_teGOBuyer").Text);
					Assert.Equal("Фиксированное", ((ComboBox)Find(form, "_cbCommType")).Text);
					Assert.NotEqual("", Find(form, "_startDate").Text);
				}
			}, AdminTables);
		}

		[Fact]
		public void AdminWorkerCreatesAUserClientAndListsTheUsers()
		{
			OnUiThread((host, ds) =>
			{
				ClientDataCache.Instance.DataCache.ImportON += () => true;
				AdminWorker admin = new AdminWorker();
				string group = admin.CreateUserClient(Admins, TraderPermissions, "client1", "c1-pass", true);
				admin.AddClientToGroup(Gateway, group, AlphaBroker, "01-1000");   // sends the new group and user too

				MainDataset.UserTableRow user = _server.Data.UserTable.Cast<MainDataset.UserTableRow>().Single(u => u.login == "client1");
				Assert.Equal(new Guid(group), user.groupId);
				Assert.Equal(CommonHelper.Encode("c1-pass"), user.password);
				Assert.Equal(Admins, _server.Data.UserGroupTable.FindByid(user.groupId).parentGroupId);
				Assert.Contains("client1", admin.GetUsers().Cast<BSDataRow>().Select(r => (string)r["login"]));
				Assert.Single(admin.GetGateways());

				Assert.NotNull(_server.Data.GroupToClientsTable.FindByclientIdgroupId(Alpha, new Guid(group)));
				Assert.ThrowsAny<Exception>(() => admin.AddClientToGroup(Gateway, group, AlphaBroker, "02-1037"));
			}, AdminTables);
		}
	}
}
