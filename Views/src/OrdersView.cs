using System;
using System.Data;
using System.Windows.Forms;
using CommonLib;
using ClientLoader;
using SpbBSKnownLayer;

namespace Views
{
	/// <summary>
	/// Заявки: the orders of the user's clients, polled by the data cache. Add opens the order form for a new order,
	/// Delete opens it to withdraw the focused one.
	/// </summary>
	public class OrdersView : RSUserControl
	{
		public static string Caption
		{
			get { return TradingLib.T("Заявки", "Orders"); }
		}

		public OrdersView(IBSHost iBSHost)
		{
			TradingLib.AddGrid(this, iBSHost, OrderDataCache.Instance.MyOrdersTable, true, new OrderUnitWorker(iBSHost.GetMainWnd()),
				"orderTime", TradingLib.T("Время", "Time"),
				"tickerId", TradingLib.T("Инструмент", "Instrument"),
				"clientId", TradingLib.T("Счет", "Account"),
				"isSell", TradingLib.T("Продажа", "Sell"),
				"price", TradingLib.T("Цена", "Price"),
				"amount", TradingLib.T("Остаток", "Rest"),
				"startAmount", TradingLib.T("Количество", "Amount"));
		}
	}

	internal class OrderUnitWorker : UnitWorker
	{
		public OrderUnitWorker(IWin32Window parent)
			: base(parent)
		{
		}

		public override void Add(DataRow parentDr)
		{
			OrderFormWorker.Instance.LoadData(Guid.Empty, false);
			OrderFormWorker.Instance.Show();
		}

		public override void Delete(DataRow dr)
		{
			if (dr != null && OrderFormWorker.Instance.LoadData((MainDataset.OrderTableRow)dr, OrderForm.FormMode.Del, false))
				OrderFormWorker.Instance.Show();
		}
	}
}
