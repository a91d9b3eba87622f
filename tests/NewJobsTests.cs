using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalraNor;
using ClientLoader;
using CommonLib;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using MelraVan;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using Views;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Jobs added to the program later: the grids' row menu, the contract specification, moving accounts into a user
	/// group, the order form on tickers new to the user, Мои сделки on a day without deals, and grid clicks after a
	/// dialog; through the main window as Main opens it, against the in-process stand-in server.
	/// </summary>
	public class NewJobsTests : ServerTest
	{
		private static readonly Guid Brent = new Guid("7d6e0a06-0000-4000-8000-000000000005");
		private static readonly Guid Beta = new Guid("7d6e0a07-0000-4000-8000-000000000003");
		private static readonly Guid Gateway = new Guid("7d6e0a04-0000-4000-8000-000000000001");

		/// <summary>A mouse click of the button on the grid's row of that visible index, as the grid's window gets it.</summary>
		private static void ClickRow(GridViewEx view, int visibleIndex, MouseButtons button)
		{
			DataGridView host = view.GridControl.Controls.OfType<DataGridView>().Single();
			Rectangle cell = host.GetCellDisplayRectangle(0, visibleIndex, true);
			MouseEventArgs e = new MouseEventArgs(button, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
			foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
				typeof(DataGridView).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host, new object[] { e });
			Application.DoEvents();
		}

		/// <summary>A right click on the row, then the row menu's item of that caption.</summary>
		private static void RowMenu(GridViewEx view, int handle, string caption)
		{
			ClickRow(view, view.GetVisibleIndex(handle), MouseButtons.Right);
			BarItemLink link = view.ContextMenu.BarItemLinks.Cast<BarItemLink>().Single(l => l.Caption == caption);
			Assert.True(link.Enabled, caption);
			Click(link.Item);
		}

		private static int Handle(GridViewEx view, string column, Guid id)
		{
			return Enumerable.Range(0, view.RowCount).Single(h => (Guid)view.GetDataRow(h)[column] == id);
		}

		/// <summary>The order form of the toolbar's New order on the ticker focused in the quotations.</summary>
		private OrderForm NewOrder(MainForm form, Guid ticker)
		{
			FocusTicker(form, ticker);
			Click(Item(form, "Новая заявка"));
			Pump(() => Application.OpenForms.OfType<OrderForm>().Any(f => f.Visible));
			return Application.OpenForms.OfType<OrderForm>().Single(f => f.Visible);
		}

		/// <summary>Заявки: the row menu's Delete opens the order form to withdraw that order; its OK withdraws it on the server.</summary>
		[Fact]
		public void OrderRowMenuDeleteWithdrawsTheOrder()
		{
			MainDataset.OrderTableRow standing = _server.Data.OrderTable.Cast<MainDataset.OrderTableRow>().First(o => o.tickerId == Sber && !o.deleted);
			Session(form =>
			{
				GridViewEx orders = Grid(Open<OrdersView>(form, OrdersView.Caption));
				Pump(() => Enumerable.Range(0, orders.RowCount).Any(h => (Guid)orders.GetDataRow(h)["id"] == standing.id));
				RowMenu(orders, Handle(orders, "id", standing.id), ResourceStrings.Instance.CTXT_MENU_DELETE);
				((Button)Find(Application.OpenForms.OfType<OrderForm>().Single(f => f.Visible), "_btnOK")).PerformClick();
				Pump(() => standing.deleted);
				Pump(() => Enumerable.Range(0, orders.RowCount).All(h => (Guid)orders.GetDataRow(h)["id"] != standing.id));
			});
		}

		/// <summary>
		/// Котировки: View of the navigation toolbar and of the row menu shows the focused ticker's contract specification
		/// (the module of the ticker's gateway): each one's name, step, limits and unit. Add and Delete are not offered.
		/// </summary>
		[Fact]
		public void QuotationsViewShowsTheContractSpecification()
		{
			List<string> shown = new List<string>();
			Session(form =>
			{
				FocusTicker(form, Brent);
				Pump(() => Item(form, "Просмотр").Enabled);
				Assert.False(Item(form, "Добавить").Enabled || Item(form, "Удалить").Enabled);
				Click(Item(form, "Просмотр"));
				GridViewEx quotes = FocusTicker(form, Sber);
				RowMenu(quotes, Handle(quotes, "tickerId", Sber), ResourceStrings.Instance.CTXT_MENU_VIEW);
			}, d =>
			{
				if (d is ContractSpecificationsForm)
					shown.Add(string.Join(" ", new[] { "_teTickerName", "_teStep", "_teLowLimit", "_teHiLimit", "_teUnitDescr" }.Select(n => Find(d, n).Text)));
				return Usual(d);
			});
			Assert.Equal(new[] { $"Фьючерс Brent 03.27 {0.01m:0.00} {70m:0.00} {87m:0.00} контракт", $"Сбербанк ао {0.1m:0.0} {250m:0.0} {330m:0.0} акция" }, shown);
		}

		/// <summary>
		/// A user with no tickers of their own opens the order form on one ticker, then on a ticker of another section:
		/// the form shows the second one's name and unit, and 5 units are 5 of its lots.
		/// </summary>
		[Fact]
		public void OrderFormOnTickersNewToTheUser()
		{
			Session(form =>
			{
				UserTickersHolder.Instance.QuotationUserTickers.ClearAll();
				NewOrder(form, Sber);
				OrderForm order = NewOrder(form, Brent);
				Assert.Equal("Фьючерс Brent 03.27", Find(order, "_tickerLookUpEdit").Text);
				Assert.Equal("контракт", Find(order, "_teUnitDescr").Text);
				((CalcEdit)Find(order, "_txtCol")).Value = 5;
				Assert.Equal(5, ((CalcEdit)Find(order, "_calcColInLot")).Value);
			});
		}

		/// <summary>
		/// Мои сделки opened when the user's deals of today were downloaded and there are none: not loading, no rows; a
		/// deal made then by two crossing orders of the order form shows in it after a refresh.
		/// </summary>
		[Fact]
		public void MyDealsWithNoDealsTodayThenADeal()
		{
			lock (_server.Data)
			{
				foreach (MainDataset.DealTableRow deal in _server.Data.DealTable)
					deal.orderTime = deal.orderTime.AddDays(-1);
			}
			Session(form =>
			{
				Pump(() => !((GridControlEx)Grid(Panels(form).OfType<MyDealsView>().Single()).GridControl).IsLoadingData);
				MainSettings.Instance.FireResetWSEvent();
				GridViewEx deals = Grid(Panels(form).OfType<MyDealsView>().Single());
				Assert.False(((GridControlEx)deals.GridControl).IsLoadingData);
				Assert.Equal(0, deals.RowCount);

				foreach (Guid client in new[] { Alpha, Beta })
				{
					OrderForm order = NewOrder(form, Sber);
					((LookUpEdit)Find(order, "_clientLookUpEdit")).EditValue = client;
					((CalcEdit)Find(order, "_txtCol")).Value = 10;
					((CalcEdit)Find(order, "_txtPrice")).Value = 290;
					if (order.ActionSell != (client == Alpha))
						((Button)Find(order, "_btnBuySell")).PerformClick();
					((Button)Find(order, "_btnOK")).PerformClick();
					Pump(() => !order.Visible);
				}
				// The deal comes with the poll of the user's deals, no refresh asked.
				Guid made = _server.Data.DealTable.Cast<MainDataset.DealTableRow>().Single(d => d.orderTime > DateTime.Today).id;
				Pump(() => Enumerable.Range(0, deals.RowCount).Any(h => (Guid)deals.GetDataRow(h)["id"] == made));
			});
		}

		/// <summary>After a modal dialog of the main window opened and closed, a click on row 3 of Котировки focuses that row.</summary>
		[Fact]
		public void QuotationsFollowAClickAfterADialog()
		{
			Session(form =>
			{
				GridViewEx quotes = Grid(Open<QuotationsView>(form, QuotationsView.Caption));
				Pump(() => quotes.RowCount > 3);
				Click(Field<BarItem>(form, "_barSettings"));
				ClickRow(quotes, 3, MouseButtons.Left);
				Assert.Equal(quotes.GetVisibleRowHandle(3), quotes.FocusedRowHandle);
			});
		}
	}
}
