using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Belikov.GenuineChannels;
using ClientLoader;
using CommonLib;
using DevExpress.XtraBars;
using DXChannels.DXQueries;
using DXChannels.Proxies;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using Views;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The trading views' library in a main window of its own (the cache's sync control and the views' host, with a
	/// workspace manager as MainForm has), against the in-process stand-in server, logged in as the administrator.
	/// </summary>
	[Collection("RemoteServices")]
	public class ViewsTests : IDisposable
	{
		private static readonly Guid Sber = new Guid("7d6e0a06-0000-4000-8000-000000000001");
		private readonly string _dataFile = Path.GetTempFileName();
		private readonly Server.StandInServer _server;

		public ViewsTests()
		{
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"), _dataFile, true);
			_server = new Server.StandInServer(_dataFile);
			_server.Start(0);
			RemoteServices.Instance.Login("127.0.0.1", "test", _server.Port.ToString(), "admin", "admin", true, null);
		}

		public void Dispose()
		{
			RemoteServices.Instance.Reset();
			_server.Stop();
			File.Delete(_dataFile);
		}

		/// <summary>The main window as the library sees it: panels go to the active workspace of its manager.</summary>
		private class Host : Form, IBSHost
		{
			private readonly BarManager _barManager = new BarManager();
			public readonly BSWorkspaceManager Workspaces = new BSWorkspaceManager();
			public IMsgHelper MsgHelper;

			public Host()
			{
				_barManager.Images = new ImageList();
				Workspaces.Dock = DockStyle.Fill;
				Controls.Add(Workspaces);
			}

			public UserControlWrapper CurrentControlWrapper { get; set; }
			public ControlNavigation CurrentControlNavigation { get; set; }
			public ControlChartNavigation CurrentChartNavigation { get; set; }
			public ActionSupported CurrentActionSupported { get; set; }
			public BarManager BarManager { get { return _barManager; } }
			public Guid UserId { get { return ClientDataCache.Instance.DataCache.UserId; } }
			public void DeleteCurrentControlNavigation() { CurrentControlNavigation = null; }
			public void DeleteCurrentChartNavigation() { CurrentChartNavigation = null; }
			public string GetPathToUserSetting(string strFile) { return Path.Combine(Path.GetTempPath(), strFile); }
			public IBSPanel CreateDockPanelOnActiveWS(string strPanelName, int nOptimalWidth, int nOptimalHeight)
			{
				return Workspaces.AddPanelToActiveWS(strPanelName, true, nOptimalWidth, nOptimalHeight);
			}
			public bool IsDockPanelExistOnActiveWS(IBSPanel dockPanel) { return Workspaces.ActiveBSWorkspace.IsPanelExist(dockPanel); }
			public Form GetMainWnd() { return this; }
			public void SetTemplateData(Guid wsId, string strTypeName, XmlElement xmlData) { }
			public XmlElement GetTemplateData(Guid wsId, string strTypeName) { return null; }
			public void SelectNextWS() { }
			public string GetVersion() { return ""; }
			public void UpdateLastMsgCount() { }
			public void SetMsgHelper(IMsgHelper iMsgHelper) { MsgHelper = iMsgHelper; }
		}

		/// <summary>Runs the test on a UI thread with the host shown, ClientDataCache made as MainForm.LoadData makes it and its tables loaded.</summary>
		private void OnUiThread(Action<Host, MainDataset> test)
		{
			Exception failure = null;
			Thread thread = new Thread(delegate()
			{
				using (Host host = new Host())
				{
					host.Show();
					try
					{
						MainDataset ds = new MainDataset();
						string relative;
						string uri = GenuineUtility.Parse(string.Format("gtcp://{0}:{1}/{2}", "127.0.0.1", _server.Port, "dxchs"), out relative);
						RemoteServices rs = RemoteServices.Instance;
						ClientDataCache.CreateAndInit(new DataCache(new ServerTablesProxy(rs.ITransportContext.KnownHosts.Get(uri), "dxchs",
							rs.GenuineTcpChannel, new DXStandartParametersCreator(ds), Logger.Instance, rs.TDes.CreateEncryptor(), rs.TDes.CreateDecryptor(),
							ResourceStrings.Instance.Localizer), ds, host, rs.ServerLoginResult.UserId));
						TableRefresher refresher = new TableRefresher();
						refresher.TablesForRefresh.AddRange(new string[] { ds.GatewayTable.TableName, ds.TickerTable.TableName, ds.SectionsTable.TableName,
							ds.ClientTable.TableName, ds.ClientToSectionsTable.TableName, ds.GroupToClientsTable.TableName, ds.UserTable.TableName,
							ds.UserGroupTable.TableName, ds.PermissionsTable.TableName });
						Assert.True(refresher.SyncRefresh(null));
						test(host, ds);
					}
					catch (Exception ex)
					{
						failure = ex;
					}
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "the test hangs");
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		private static void WaitFor(Func<bool> done)
		{
			for (int i = 0; i < 200 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.True(done(), "timed out");
		}

		private static IEnumerable<RSUserControl> Views(BSWorkspaceManager workspaces)
		{
			return workspaces.ActiveBSWorkspace.Panels.Select(p => p.GetRSUserControl());
		}

		private static GridViewEx Grid(RSUserControl view)
		{
			return (GridViewEx)view.Controls.OfType<GridControlEx>().Single().MainView;
		}

		/// <summary>A click on the menu item (the stand-in's click is internal, as a user reaches it).</summary>
		private static void Click(BarItemLink link)
		{
			typeof(BarItem).GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link.Item, new object[] { link });
			Application.DoEvents();
		}

		/// <summary>Each menu item opens its view once; the chart and the order book are of the ticker focused in a grid.</summary>
		[Fact]
		public void MenuOpensEachViewOnceAndTickerViewsForTheFocusedTicker()
		{
			OnUiThread((host, ds) =>
			{
				TradingLib lib = new TradingLib();
				lib.Init(host);
				Assert.Same(lib, host.MsgHelper);
				host.Workspaces.AddWorkspace("test");
				BarSubItem menu = new BarSubItem(host.BarManager, "Trading");
				lib.AddToViewMenu(menu, false);
				BarItemLink[] items = menu.ItemLinks.Cast<BarItemLink>().ToArray();

				Click(items[0]);
				GridViewEx quotes = Grid(Views(host.Workspaces).OfType<QuotationsView>().Single());
				WaitFor(() => quotes.RowCount > 0 && quotes.RowCount == ds.QuotationTable.Count);
				quotes.FocusedRowHandle = Enumerable.Range(0, quotes.RowCount).Single(h => (Guid)quotes.GetDataRow(h)["tickerId"] == Sber);
				foreach (BarItemLink item in items)
				{
					// A view that takes the focus takes the navigation toolbar too.
					host.CurrentControlNavigation = quotes.ControlGridNavigation;
					Click(item);
				}

				Assert.Equal(new[] { typeof(QuotationsView), typeof(OrdersView), typeof(MyDealsView), typeof(MessagesView), typeof(ChartView),
					typeof(OrderBookView), typeof(GatewaysView) }, Views(host.Workspaces).Select(v => v.GetType()));
				Assert.Equal(Sber, Views(host.Workspaces).OfType<ChartView>().Single().TickerId);
				Assert.Equal(Sber, Views(host.Workspaces).OfType<OrderBookView>().Single().TickerId);
				// A restored layout names a view by its type, case ignored; no other type is made.
				using (Control orders = (Control)lib.CreateObject("views.ordersview"))
					Assert.IsType<OrdersView>(orders);
				Assert.Null(lib.CreateObject(typeof(Form).FullName));
			});
		}

		/// <summary>The default layout opens quotations, my deals and orders filled from the server; a saved layout keeps a view's font.</summary>
		[Fact]
		public void DefaultWorkspaceOpensItsViewsAndASavedOneKeepsTheirFont()
		{
			OnUiThread((host, ds) =>
			{
				TradingLib lib = new TradingLib();
				lib.Init(host);
				// As MainForm keys a library: by its file in Components.xml, lower-cased.
				host.Workspaces.ControlLibs = new Hashtable { { "views.dll", lib } };
				Assert.True(host.Workspaces.RestoreFromXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "docs.xml")));
				IBSPanel[] panels = host.Workspaces.ActiveBSWorkspace.Panels;
				Assert.Equal(new[] { "Котировки", "Мои сделки", "Заявки" }, panels.Select(p => p.Text));
				Type[] types = { typeof(QuotationsView), typeof(MyDealsView), typeof(OrdersView) };
				Assert.Equal(types, Views(host.Workspaces).Select(v => v.GetType()));
				WaitFor(() => Grid(panels[0].GetRSUserControl()).RowCount > 0 && Grid(panels[2].GetRSUserControl()).RowCount > 0);

				panels[0].GetRSUserControl().Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
				string file = Path.GetTempFileName();
				BSWorkspaceManager restored = new BSWorkspaceManager();
				restored.ControlLibs = host.Workspaces.ControlLibs;
				host.Controls.Add(restored);
				try
				{
					host.Workspaces.SaveToXml(file);
					Assert.True(restored.RestoreFromXml(file));
				}
				finally
				{
					File.Delete(file);
				}
				Assert.Equal(types, Views(restored).Select(v => v.GetType()));
				Font font = Views(restored).First().Font;
				Assert.Equal(11, font.Size);
				Assert.Equal(FontStyle.Bold, font.Style);
			});
		}
	}
}
