using CommonLib;
using ClientLoader;
using SpbBSKnownLayer;

namespace Views
{
	/// <summary>
	/// Котировки: the quotations of all tickers, kept up to date by auto refresh; a price that rises or falls is
	/// tinted in the user's quotation colours.
	/// </summary>
	public class QuotationsView : AutoRefreshRSUserControl
	{
		private readonly GridViewCellWorker _cellWorker;

		public static string Caption
		{
			get { return TradingLib.T("Котировки", "Quotations"); }
		}

		public QuotationsView(IBSHost iBSHost)
		{
			MainDataset.QuotationTableDataTable table = ClientDataCache.Instance.DataSet.QuotationTable;
			InitRefresh(table.TableName, table.tickerIdColumn.ColumnName);
			GridViewEx view = TradingLib.AddGrid(this, iBSHost, table, true, null,
				"tickerId", TradingLib.T("Инструмент", "Instrument"),
				"bidPrice", TradingLib.T("Покупка", "Bid"),
				"askPrice", TradingLib.T("Продажа", "Ask"),
				"lastPrice", TradingLib.T("Последняя", "Last"),
				"quotTime", TradingLib.T("Время", "Time"));
			string[] prices = { "bidPrice", "askPrice", "lastPrice" };
			_cellWorker = new GridViewCellWorker(view, table, prices, prices);
			Disposed += delegate { _cellWorker.Clear(); };
		}
	}
}
