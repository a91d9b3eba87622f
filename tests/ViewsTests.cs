using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using DevExpress.XtraBars;
using MelraVan;
using Views;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The trading views' library in a main window of its own (the cache's sync control and the views' host, with a
	/// workspace manager as MainForm has), against the in-process stand-in server, logged in as the administrator.
	/// </summary>
	[Collection("RemoteServices")]
	public class ViewsTests : ServerTest
	{
		private static IEnumerable<RSUserControl> Views(BSWorkspaceManager workspaces)
		{
			return workspaces.ActiveBSWorkspace.Panels.Select(p => p.GetRSUserControl());
		}

		private static GridViewEx Grid(RSUserControl view)
		{
			return (GridViewEx)view.Controls.OfType<GridControlEx>().Single().MainView;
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
				Application.DoEvents();
				GridViewEx quotes = Grid(Views(host.Workspaces).OfType<QuotationsView>().Single());
				WaitFor(() => quotes.RowCount > 0 && quotes.RowCount == ds.QuotationTable.Count);
				quotes.FocusedRowHandle = Enumerable.Range(0, quotes.RowCount).Single(h => (Guid)quotes.GetDataRow(h)["tickerId"] == Sber);
				foreach (BarItemLink item in items)
				{
					// A view that takes the focus takes the navigation toolbar too.
					host.CurrentControlNavigation = quotes.ControlGridNavigation;
					Click(item);
					Application.DoEvents();
				}

				Assert.Equal(new[] { typeof(QuotationsView), typeof(OrdersView), typeof(MyDealsView), typeof(MessagesView), typeof(ChartView),
					typeof(OrderBookView), typeof(GatewaysView) }, Views(host.Workspaces).Select(v => v.GetType()));
				Assert.Equal(Sber, Views(host.Workspaces).OfType<ChartView>().Single().TickerId);
				Assert.Equal(Sber, Views(host.Workspaces).OfType<OrderBookView>().Single().TickerId);
				// A restored layout names a view by its type, case ignored; no other type is made.
				using (Control orders = (Control)lib.CreateObject("views.ordersview"))
					Assert.IsType<OrdersView>(orders);
				Assert.Null(lib.CreateObject(typeof(Form).FullName));
			}, AdminTables, true);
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
			}, AdminTables, true);
		}
	}
}
