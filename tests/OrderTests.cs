using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClientLoader;
using CommonLib;
using DevExpress.XtraEditors;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The order form as the main window opens it (the toolbar's New order on the ticker focused in the quotations,
	/// Delete in the orders view), driven through its controls; the dialogs it opens are answered with OK.
	/// </summary>
	public class OrderTests : ServerTest
	{
		private static readonly Guid Wheat = new Guid("7d6e0a06-0000-4000-8000-000000000006");
		private static readonly Guid Petrov = new Guid("7d6e0a07-0000-4000-8000-000000000002");
		/// <summary>The texts of the order dialogs shown (errors and questions).</summary>
		private readonly StringBuilder _said = new StringBuilder();

		private DialogResult Say(Form dialog)
		{
			_said.Append(dialog is OrderMessageForm ? ((OrderMessageForm)dialog)._lbText.Text : dialog.Controls.OfType<Label>().Select(l => l.Text).FirstOrDefault()
				?? dialog.Controls.Cast<Control>().Aggregate("", (t, c) => t + c.Text + " "));
			return dialog is SelectCertificateForm ? dialog.DialogResult : DialogResult.OK;
		}

		/// <summary>The order form for the ticker, from the toolbar's New order; account, units and price filled in.</summary>
		private OrderForm NewOrder(MainForm form, Guid ticker, Guid client, decimal units, decimal price)
		{
			FocusTicker(form, ticker);
			Click(Item(form, "Новая заявка"));
			Pump(() => Application.OpenForms.OfType<OrderForm>().Any(f => f.Visible));
			OrderForm order = Application.OpenForms.OfType<OrderForm>().Single(f => f.Visible);
			((LookUpEdit)Find(order, "_clientLookUpEdit")).EditValue = client;
			((CalcEdit)Find(order, "_txtCol")).Value = units;
			((CalcEdit)Find(order, "_txtPrice")).Value = price;
			return order;
		}

		/// <summary>OK once the form's former order is sent (orders go on the pool's thread); the dialogs' texts are returned.</summary>
		private string Ok(OrderForm order)
		{
			Pump(() => !order.FormBusy);
			_said.Clear();
			((Button)Find(order, "_btnOK")).PerformClick();
			return _said.ToString();
		}

		/// <summary>
		/// The form's checks refuse a quantity that is no lot multiple and an empty price; a buy order is confirmed and
		/// reaches the server, and Delete in the orders view withdraws it.
		/// </summary>
		[Fact]
		public void FormRefusesBadOrdersAndPlacesAndWithdraws()
		{
			MainSettings.Instance.WarningOrder = true;
			MainSettings.Instance.CloseOrderWnd = true;
			Session(form =>
			{
				OrderForm order = NewOrder(form, Sber, Alpha, 30, 290);   // lots of 10
				((CalcEdit)Find(order, "_txtCol")).Value = 25;
				Assert.Equal(25, ((CalcEdit)Find(order, "_txtCol")).Value);
				Assert.Equal("Кол-во в ед.изм. не соответствует кол-ву в лотах или оно 0", Ok(order));
				((CalcEdit)Find(order, "_txtCol")).Value = 30;
				((CalcEdit)Find(order, "_txtPrice")).Value = 0;
				Assert.Equal(ResourceStrings.Instance.MSG_ORDER_BAD_PRICE, Ok(order));
				((CalcEdit)Find(order, "_txtPrice")).Value = 290;
				Assert.Contains("Сбербанк ао", Ok(order));
				Pump(() => !order.Visible);
				MainDataset.OrderTableRow placed = _server.Data.OrderTable.Cast<MainDataset.OrderTableRow>().Single(o => o.tickerId == Sber && o.price == 2900);
				Assert.Equal(new object[] { 3, false, Alpha }, new object[] { placed.amount, placed.isSell, placed.clientId });

				GridViewEx orders = Grid(Open<Views.OrdersView>(form, Views.OrdersView.Caption));
				Pump(() => Enumerable.Range(0, orders.RowCount).Any(h => (Guid)orders.GetDataRow(h)["id"] == placed.id));
				orders.FocusedRowHandle = Enumerable.Range(0, orders.RowCount).Single(h => (Guid)orders.GetDataRow(h)["id"] == placed.id);
				orders.ControlGridNavigation.Navigate_Del();
				Ok(Application.OpenForms.OfType<OrderForm>().Single(f => f.Visible));
				Pump(() => _server.Data.OrderTable.FindByid(placed.id).deleted);
			}, Say);
		}

		/// <summary>
		/// An order on a ticker and account that need a signature: the certificate chosen in SelectCertificateForm (found in
		/// the user's store by thumbprint) signs the telegram, and the server takes the order only with that signature.
		/// </summary>
		[Fact]
		public void OrderNeedingASignatureIsSignedWithTheChosenCertificate()
		{
			// The user's certificate store of this test: a folder of its own, filled with the test certificate by Mono's certmgr.
			string store = Path.Combine(_dir, "config");
			string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			ProcessStartInfo certmgr = new ProcessStartInfo("certmgr", "-add -c -p \"\" My \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OrderSign.pfx") + "\"");
			certmgr.UseShellExecute = false;
			certmgr.RedirectStandardOutput = true;
			certmgr.EnvironmentVariables["XDG_CONFIG_HOME"] = store;
			using (Process p = Process.Start(certmgr))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
			}
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", store);
			MainSettings.Instance.WarningOrder = false;
			bool choose = false;
			try
			{
				Session(form =>
				{
					// The order goes on the pool's thread: the certificate dialog and the refusal come from there.
					OrderForm order = NewOrder(form, Wheat, Petrov, 2, 16000);
					Ok(order);   // the certificate dialog cancelled
					Pump(() => Find(order, "_richStatus").Text == "Заявка не поставлена");
					// The user's certificates come with the refresh of the main window's message timer.
					Pump(() => ClientDataCache.Instance.DataSet.CertificateTable.Count > 0);
					choose = true;
					Ok(order);
					Pump(() => _server.Data.OrderTable.Cast<MainDataset.OrderTableRow>().Any(o => o.tickerId == Wheat && o.clientId == Petrov && !o.deleted && o.price == 16000m));
					MainDataset.OrderTableRow placed = _server.Data.OrderTable.Cast<MainDataset.OrderTableRow>().Single(o => o.tickerId == Wheat && o.clientId == Petrov && !o.deleted && o.price == 16000m);
					Assert.Equal(2, placed.amount);
				}, d =>
				{
					if (d is SelectCertificateForm && choose)
						d.Invoke((Action)(() => Call(d, "_btnSign_Click", null, EventArgs.Empty)));
					else if (d is SelectCertificateForm)
						d.DialogResult = DialogResult.Cancel;
					return Say(d);
				});
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
			}
		}

		/// <summary>Each order sent adds one record to the day's action log, a refused one too.</summary>
		[Fact]
		public void OrdersSentAreWrittenToTheActionLog()
		{
			string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Tradex", "Logs",
				DateTime.Today.Day + "_" + DateTime.Today.Month + "_" + DateTime.Today.Year + ".log");
			Func<int> records = () =>
			{
				int count = 0;
				using (BinaryReader reader = new BinaryReader(File.Open(log, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite)))
				{
					for (; reader.BaseStream.Position < reader.BaseStream.Length; count++)
						reader.BaseStream.Seek(reader.ReadInt32(), SeekOrigin.Current);
				}
				return count;
			};
			MainSettings.Instance.WarningOrder = false;
			MainSettings.Instance.CloseOrderWnd = false;
			Session(form =>
			{
				int before = records();
				OrderForm order = NewOrder(form, Sber, Alpha, 30, 290);
				Ok(order);
				Pump(() => records() > before);   // (other programs of the user may write too)
				before = records();
				lock (_server.Data)
					_server.Data.TickerTable.FindByid(Sber).hiLimit = 1;   // the server refuses the price now
				Ok(order);
				Pump(() => records() > before);
			}, Say);
		}
	}
}
