/*
 * Binds a DataListView to the order table and registers auto refresh on that table's tickerId
 * column. The TickerId setter points both the list filter and the refresh filter at one ticker.
 * SaveData and LoadData carry that id through the layout XML.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using CommonLib;
using ClientLoader;
using SpbBSKnownLayer;

namespace Views
{
	/// <summary>Стакан: the orders of one ticker, kept up to date by auto refresh. The ticker is saved with the layout.</summary>
	public class OrderBookView : AutoRefreshRSUserControl
	{
		private readonly DataListView _list = new DataListView();

		public static string Caption
		{
			get { return TradingLib.T("Стакан", "Order book"); }
		}

		public OrderBookView(IBSHost iBSHost)
		{
			MainDataset.OrderTableDataTable table = ClientDataCache.Instance.DataSet.OrderTable;
			InitRefresh(table.TableName, table.tickerIdColumn.ColumnName);
			_list.Dock = DockStyle.Fill;
			Controls.Add(_list);
			// DataListView colours columns 1 and 3 by side and 2 and 4 always.
			string[] fields = { "clientId", "BuyAmount", "price", "SellAmount", "orderTime" };
			string[] captions = { TradingLib.T("Счет", "Account"), TradingLib.T("Покупка", "Buy"), TradingLib.T("Цена", "Price"),
				TradingLib.T("Продажа", "Sell"), TradingLib.T("Время", "Time") };
			// Captions and fields are added at the same index. Reordering either array moves which
			// columns get the side colouring noted above.
			for (int i = 0; i < fields.Length; i++)
			{
				_list.Columns.Add(captions[i], 90);
				_list.AddField(fields[i]);
			}
			_list.Init(iBSHost, this, table);
			Tag = TradingLib.Wrapper(table.TableName, this);
			OptimalWidth = 460;
			OptimalHeight = 300;
		}

		/// <summary>Setting it shows and follows the ticker's orders.</summary>
		public Guid TickerId
		{
			get { return _list.ElementId; }
			set
			{
				_list.ElementId = value;
				// The list filter and the refresh filter get the same single ticker, so the rows
				// shown and the rows refreshed stay in step.
				_list.SetFilter(ClientDataCache.Instance.DataSet.OrderTable.tickerIdColumn.ColumnName, new Guid[] { value });
				SetRefreshFilter(new Guid[] { value });
			}
		}

		public override void SaveData(XmlNode node)
		{
			base.SaveData(node);
			AppendNode(node.LastChild, "TickerId", TickerId.ToString());
		}

		public override void LoadData(XmlNode node)
		{
			base.LoadData(node);
			// A null node, or one without TickerId, leaves the ticker as it was.
			XmlNode ticker = node == null ? null : node.SelectSingleNode("./TickerId");
			if (ticker != null)
				TickerId = new Guid(ticker.InnerText);
		}
	}
}
