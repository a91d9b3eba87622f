using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ClientLoader;
using CommonLib;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using Xunit;

namespace Tests
{
	/// <summary>The order form, driven through its controls as a user does (fixture in OrderTests.cs).</summary>
	public partial class OrderTests
	{
		private static readonly Guid Sber = new Guid("7d6e0a06-0000-4000-8000-000000000001");
		private static readonly Guid Alpha = new Guid("7d6e0a07-0000-4000-8000-000000000001");

		/// <summary>Stands for MainForm: the main window, the user and the user's settings folder.</summary>
		private class Host : IBSHost
		{
			private readonly Form _mainWnd;
			private readonly string _dir;

			public Host(Form mainWnd, string dir)
			{
				_mainWnd = mainWnd;
				_dir = dir;
			}

			public UserControlWrapper CurrentControlWrapper { get; set; }
			public ControlNavigation CurrentControlNavigation { get; set; }
			public ControlChartNavigation CurrentChartNavigation { get; set; }
			public ActionSupported CurrentActionSupported { get; set; }
			public BarManager BarManager { get { return null; } }
			public Guid UserId { get { return AdminId; } }
			public void DeleteCurrentControlNavigation() { CurrentControlNavigation = null; }
			public void DeleteCurrentChartNavigation() { CurrentChartNavigation = null; }
			public string GetPathToUserSetting(string strFile) { return Path.Combine(_dir, strFile); }
			public IBSPanel CreateDockPanelOnActiveWS(string strPanelName, int nOptimalWidth, int nOptimalHeight) { return null; }
			public bool IsDockPanelExistOnActiveWS(IBSPanel dockPanel) { return false; }
			public Form GetMainWnd() { return _mainWnd; }
			public void SetTemplateData(Guid wsId, string strTypeName, XmlElement xmlData) { }
			public XmlElement GetTemplateData(Guid wsId, string strTypeName) { return null; }
			public void SelectNextWS() { }
			public string GetVersion() { return "test"; }
			public void UpdateLastMsgCount() { }
			public void SetMsgHelper(IMsgHelper iMsgHelper) { }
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

		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		/// <summary>Clicks the button, answers the dialogs it opens with OK; the text of each (error or question) is returned.</summary>
		private static string Click(Form form, string button, Func<Form, bool> answer)
		{
			StringBuilder shown = new StringBuilder();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
				{
					if (dialog.Modal && dialog.Visible)
					{
						shown.Append(dialog is OrderMessageForm ? ((OrderMessageForm)dialog)._lbText.Text : dialog.Controls.OfType<Label>().First().Text);
						dialog.DialogResult = answer(dialog) ? DialogResult.OK : DialogResult.Cancel;
					}
				}
			};
			timer.Start();
			Find<Button>(form, button).PerformClick();
			timer.Dispose();
			return shown.ToString();
		}

		private static OrderForm ShowForm(OrderFormWorker worker, Func<bool> load)
		{
			Assert.True(load());
			worker.Show();
			for (int i = 0; i < 10; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return Application.OpenForms.OfType<OrderForm>().Single();
		}

		/// <summary>The form's checks refuse a quantity that is no lot multiple and an empty price; a buy order and its withdrawal reach the server.</summary>
		[Fact]
		public void FormRefusesBadOrdersAndPlacesAndWithdraws()
		{
			OnUiThread((mainWnd, ds) =>
			{
				Host host = new Host(mainWnd, _dir);
				UserTickersHolder.Instance.Init(host);
				MainSettings.Instance.WarningOrder = true;
				MainSettings.Instance.CloseOrderWnd = true;
				OrderFormWorker worker = OrderFormWorker.Instance;
				worker.Init(host);
				OrderForm form = ShowForm(worker, () => { worker.LoadData(Sber, false); return true; });
				Find<LookUpEdit>(form, "_clientLookUpEdit").EditValue = Alpha;
				CalcEdit units = Find<CalcEdit>(form, "_txtCol");
				CalcEdit price = Find<CalcEdit>(form, "_txtPrice");

				units.Value = 25;   // lots of 10
				price.Value = 290;
				Assert.Equal("Кол-во в ед.изм. не соответствует кол-ву в лотах или оно 0", Click(form, "_btnOK", d => true));
				units.Value = 30;
				price.Value = 0;
				Assert.Equal(ResourceStrings.Instance.MSG_ORDER_BAD_PRICE, Click(form, "_btnOK", d => true));
				Assert.Empty(OrderDataCache.Instance.MyOrdersTable.Select("tickerId = '" + Sber + "' AND price = 2900"));

				price.Value = 290;
				Assert.Contains("Сбербанк ао", Click(form, "_btnOK", d => true));
				WaitFor(() => !form.Visible);
				MainDataset.OrderTableRow order = (MainDataset.OrderTableRow)OrderDataCache.Instance.MyOrdersTable.Select("tickerId = '" + Sber + "' AND price = 2900").Single();
				Assert.Equal(3, order.amount);
				Assert.False(order.isSell);
				Assert.Equal(Alpha, order.clientId);

				form = ShowForm(worker, () => worker.LoadData(ds.OrderTable.FindByid(order.id), OrderForm.FormMode.Del, false));
				Click(form, "_btnOK", d => true);
				WaitFor(() => _server.Data.OrderTable.FindByid(order.id).deleted);
				form.Dispose();
			});
		}

	}
}
