using System.Data;
using System.Windows.Forms;
using CommonLib;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Services;

namespace Views
{
	/// <summary>
	/// Котировки: the quotations of all tickers, kept up to date by auto refresh; a price that rises or falls is
	/// tinted in the user's quotation colours. View shows the contract specification of the focused ticker.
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
			GridViewEx view = TradingLib.AddGrid(this, iBSHost, table, true, new ContractUnitWorker(iBSHost.GetMainWnd()),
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

	/// <summary>The contract specification of the row's ticker, shown by the module of the ticker's gateway.</summary>
	internal class ContractUnitWorker : UnitWorker
	{
		public ContractUnitWorker(IWin32Window parent)
			: base(parent)
		{
		}

		public override void Edit(DataRow dr, bool bReadOnly, bool dblClick)
		{
			MainDataset ds = ClientDataCache.Instance.DataSet;
			MainDataset.TickerTableRow ticker = dr == null ? null : ds.TickerTable.FindByid(((MainDataset.QuotationTableRow)dr).tickerId);
			MainDataset.GatewayTableRow gateway = ticker == null ? null : ds.GatewayTable.FindByid(ticker.gatewayId);
			IGateWorker module = gateway == null ? null : (IGateWorker)new GateModulesHolder().GetClientMainModuleObject(gateway.typeName);
			if (module == null)
				return;
			module.ParentWnd = MainWnd;
			module.ShowContractSpecifications(ticker.id);
		}
	}
}
