using System;
using CommonLib;
using ClientLoader;

namespace Views
{
	/// <summary>
	/// Мои сделки: the deals of the user's clients, as the main window downloads them at login; refresh downloads
	/// them again.
	/// </summary>
	public class MyDealsView : RSUserControl
	{
		public static string Caption
		{
			get { return TradingLib.T("Мои сделки", "My deals"); }
		}

		public MyDealsView(IBSHost iBSHost)
		{
			GridViewEx view = TradingLib.AddGrid(this, iBSHost, ClientDataCache.Instance.DataSet.DealTable, false, null,
				"orderTime", TradingLib.T("Время", "Time"),
				"tickerId", TradingLib.T("Инструмент", "Instrument"),
				"buyerClientId", TradingLib.T("Покупатель", "Buyer"),
				"sellerClientId", TradingLib.T("Продавец", "Seller"),
				"price", TradingLib.T("Цена", "Price"),
				"amount", TradingLib.T("Количество", "Amount"),
				"turnover", TradingLib.T("Объем", "Turnover"));
			// Deals downloaded before the view opened (at login, on a reconnect) raise no refresh for its grid.
			((GridControlEx)view.GridControl).IsLoadingData = !ClientDataCache.Instance.DataCache.IsTableRefreshed(ClientDataCache.Instance.DataSet.DealTable.TableName);
			// The deal table also takes other deals of charted tickers, so refresh asks for the user's deals only.
			Tag = TradingLib.Wrapper(null, this);
		}

		public override void RefreshData()
		{
			ClientDataCache.Instance.DataCache.DownloadUserDeals(DateTime.MinValue, -1);
		}
	}
}
