/*
 * Fills itself with a grid of the cached messages table, with time and text columns; the grid
 * loads the table when shown and offers no row menu.
 */
using CommonLib;
using ClientLoader;

namespace Views
{
	/// <summary>Сообщения: the exchange's messages; the status-bar icon opens it.</summary>
	public class MessagesView : RSUserControl
	{
		public static string Caption
		{
			get { return TradingLib.T("Сообщения", "Messages"); }
		}

		public MessagesView(IBSHost iBSHost)
		{
			TradingLib.AddGrid(this, iBSHost, ClientDataCache.Instance.DataSet.MessagesTable, true, null,
				"msgTime", TradingLib.T("Время", "Time"),
				"text", TradingLib.T("Сообщение", "Message"));
		}
	}
}
