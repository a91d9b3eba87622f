using System;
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
using Xunit;

namespace Tests
{
	/// <summary>
	/// The tests' in-process stand-in server: a copy of ServerData.xml in a folder of the test's own, served on a free
	/// port, logged in as the administrator through RemoteServices (unless a class logs in itself).
	/// </summary>
	public abstract class ServerTest : IDisposable
	{
		protected static readonly Guid AdminId = new Guid("7d6e0a03-0000-4000-8000-000000000001");
		protected static readonly Guid Sber = new Guid("7d6e0a06-0000-4000-8000-000000000001");
		protected static readonly Guid Alpha = new Guid("7d6e0a07-0000-4000-8000-000000000001");
		protected readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		protected readonly string _dataFile;
		private readonly string _host;
		protected Server.StandInServer _server;

		protected ServerTest(string host = "127.0.0.1", bool login = true)
		{
			_host = host;
			Directory.CreateDirectory(_dir);
			_dataFile = Path.Combine(_dir, "ServerData.xml");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"), _dataFile);
			_server = new Server.StandInServer(_dataFile);
			_server.Start(0);
			if (login)
				Login();
		}

		/// <summary>Logs in (again: the channel of a former login is dropped first).</summary>
		protected void Login(string login = "admin", string password = "admin")
		{
			if (RemoteServices.Instance.GenuineTcpChannel != null)
				RemoteServices.Instance.Reset();
			RemoteServices.Instance.Login(_host, "test", _server.Port.ToString(), login, password, true, null);
		}

		public virtual void Dispose()
		{
			RemoteServices.Instance.Reset();
			_server.Stop();
			Directory.Delete(_dir, true);
		}

		/// <summary>Runs body on an STA thread of its own; what it throws fails the test, and so does a thread that outlasts timeout ms.</summary>
		protected static void Sta(ThreadStart body, int timeout = 120000, string hangs = "the test hangs")
		{
			Exception failure = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					body();
				}
				catch (Exception ex)
				{
					failure = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(timeout), hangs);
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		/// <summary>
		/// Runs the test on a UI thread whose host (shown if show) is the main window and the sync control of ClientDataCache,
		/// made as MainForm.LoadData makes it; the tables named, if any, are loaded first.
		/// </summary>
		protected void OnUiThread(Action<TestHost, MainDataset> test, Func<MainDataset, string[]> tables = null, bool show = false)
		{
			Sta(delegate()
			{
				using (TestHost host = new TestHost())
				{
					if (show)
						host.Show();
					IntPtr handle = host.Handle;
					MainDataset ds = new MainDataset();
					string relative;
					string uri = GenuineUtility.Parse(string.Format("gtcp://{0}:{1}/{2}", _host, _server.Port, "dxchs"), out relative);
					RemoteServices rs = RemoteServices.Instance;
					ClientDataCache.CreateAndInit(new DataCache(new ServerTablesProxy(rs.ITransportContext.KnownHosts.Get(uri), "dxchs",
						rs.GenuineTcpChannel, new DXStandartParametersCreator(ds), Logger.Instance, rs.TDes.CreateEncryptor(), rs.TDes.CreateDecryptor(),
						ResourceStrings.Instance.Localizer), ds, host, rs.ServerLoginResult.UserId));
					if (tables != null)
						SyncRefresh(null, tables(ds));
					test(host, ds);
				}
			});
		}

		/// <summary>The tables of the administration: gateways, tickers, sections, clients, users and their groups and rights.</summary>
		protected static string[] AdminTables(MainDataset ds)
		{
			return new string[] { ds.GatewayTable.TableName, ds.TickerTable.TableName, ds.SectionsTable.TableName, ds.ClientTable.TableName,
				ds.ClientToSectionsTable.TableName, ds.GroupToClientsTable.TableName, ds.UserTable.TableName, ds.UserGroupTable.TableName,
				ds.PermissionsTable.TableName };
		}

		protected static void SyncRefresh(StandartFilterInfo filter, params string[] tables)
		{
			TableRefresher refresher = new TableRefresher();
			refresher.TablesForRefresh.AddRange(tables);
			Assert.True(refresher.SyncRefresh(filter));
		}

		/// <summary>Pumps the UI thread's messages until done, 10 s at most; whether it is done.</summary>
		protected static bool Pump(Func<bool> done)
		{
			for (int i = 0; i < 200 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			return done();
		}

		protected static void WaitFor(Func<bool> done)
		{
			Assert.True(Pump(done), "timed out");
		}

		protected static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		protected static Control Find(Form form, string name)
		{
			return form.Controls.Find(name, true).Single();
		}

		/// <summary>A click on the menu item (the stand-in's click is internal, as a user reaches it).</summary>
		protected static void Click(BarItemLink link)
		{
			typeof(BarItem).GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link.Item, new object[] { link });
		}

		/// <summary>A chart's subscription to a ticker's candles.</summary>
		protected class Listener : IArcTableWorker
		{
			public ArcTableWorker Worker;

			public void ArcDataDownloaded(ArcTableWorker arcTableWorker)
			{
				Worker = arcTableWorker;
			}
		}

		/// <summary>The main window as modules and views see it, with a workspace manager as MainForm has: panels go to its active workspace.</summary>
		protected class TestHost : Form, IBSHost
		{
			private readonly BarManager _barManager = new BarManager();
			public readonly BSWorkspaceManager Workspaces = new BSWorkspaceManager();
			public IMsgHelper MsgHelper;
			/// <summary>The user's settings folder.</summary>
			public string Folder = Path.GetTempPath();

			public TestHost()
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
			public string GetPathToUserSetting(string strFile) { return Path.Combine(Folder, strFile); }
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
	}
}
