using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClientLoader;
using CommonLib;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using MelraVan;
using SpbBSKnownLayer;
using Views;
using Xunit;

namespace Tests
{
	/// <summary>The trading views' library as the main window loads it from Components.xml, against the in-process stand-in server.</summary>
	public class ViewsTests : ServerTest
	{
		/// <summary>Each Trading menu item opens its view once; the chart and the order book are of the ticker focused in a grid.</summary>
		[Fact]
		public void MenuOpensEachViewOnceAndTickerViewsForTheFocusedTicker()
		{
			Session(form =>
			{
				GridViewEx quotes = FocusTicker(form, Sber);
				string[] captions = { QuotationsView.Caption, OrdersView.Caption, MyDealsView.Caption, MessagesView.Caption, ChartView.Caption,
					OrderBookView.Caption, GatewaysView.Caption };
				foreach (string caption in captions)
				{
					// A view that takes the focus takes the navigation toolbar too.
					form.CurrentControlNavigation = quotes.ControlGridNavigation;
					Click(Item(form, caption));
					Application.DoEvents();
				}
				Assert.Equal(new[] { typeof(QuotationsView), typeof(OrdersView), typeof(MyDealsView), typeof(MessagesView), typeof(ChartView),
					typeof(OrderBookView), typeof(GatewaysView) }.OrderBy(t => t.Name), Panels(form).Select(v => v.GetType()).OrderBy(t => t.Name));
				Assert.Equal(Sber, Panels(form).OfType<ChartView>().Single().TickerId);
				Assert.Equal(Sber, Panels(form).OfType<OrderBookView>().Single().TickerId);
			});
		}

		/// <summary>
		/// The default layout opens quotations, my deals and orders filled from the server; a column hidden from the
		/// grid's column menu and the view's font are back after the next start.
		/// </summary>
		[Fact]
		public void DefaultLayoutAndGridMenuChangesComeBackAfterExit()
		{
			Session(form =>
			{
				Assert.Equal(new[] { typeof(QuotationsView), typeof(MyDealsView), typeof(OrdersView) }, Panels(form).Select(v => v.GetType()));
				QuotationsView view = Panels(form).OfType<QuotationsView>().Single();
				GridViewEx grid = Grid(view);
				Pump(() => grid.RowCount > 0 && grid.RowCount == ClientDataCache.Instance.DataSet.QuotationTable.Count);
				GridColumn column = grid.Columns[1];
				GridViewColumnButtonMenu menu = new GridViewColumnButtonMenu(grid);
				menu.Init(null);
				DXMenuItem item = ((DXSubMenuItem)menu.Items[0]).Items.Cast<DXMenuItem>().Single(i => i.Tag == column);
				typeof(DXMenuItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
				Assert.True(column.VisibleIndex < 0);
				view.Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
			});
			Session(form =>
			{
				QuotationsView view = Panels(form).OfType<QuotationsView>().Single();
				Assert.True(Grid(view).Columns[1].VisibleIndex < 0);
				Assert.Equal(11, view.Font.Size);
				Assert.Equal(FontStyle.Bold, view.Font.Style);
			});
		}

		/// <summary>The order book shows the ticker's active orders, and an order placed meanwhile once it is polled.</summary>
		[Fact]
		public void OrderBookShowsTheTickersOrders()
		{
			Session(form =>
			{
				FocusTicker(form, Sber);
				OrderBookView book = Open<OrderBookView>(form, OrderBookView.Caption);
				ListView list = book.Controls.OfType<ListView>().Single();
				Func<MainDataset.OrderTableRow[]> active = () => _server.Data.OrderTable.Cast<MainDataset.OrderTableRow>()
					.Where(o => o.tickerId == Sber && !o.deleted && o.amount > 0).ToArray();
				Pump(() => list.Items.Count == active().Length && list.Items.Count > 0);
				ClientDataCache.Instance.DataCache.AddOrder10(null, Sber, Alpha, AdminId, 11, true, 4, 2990m, new byte[] { 0 }, Guid.Empty, "", false,
					false, Guid.Empty, Guid.Empty, Guid.NewGuid(), "telegram", null, Guid.Empty);
				Pump(() => list.Items.Count == active().Length);
				Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text.Contains("2") && s.Text.Contains("990")));
				// The navigation toolbar moves through the list once it has the focus.
				list.Focus();
				Pump(() => form.CurrentControlNavigation != null && form.CurrentControlNavigation.CurrentControl == list);
				form.CurrentControlNavigation.Navigate_End();
				Assert.True(list.Items[list.Items.Count - 1].Selected);
			});
		}
	}
}
