using System;
using System.Globalization;
using System.Text;

namespace DigitalSignService
{
	/// <summary>
	/// The telegram an order or a withdrawal is signed with: one "name=value" line per field, invariant numbers and
	/// the server time as yyyy-MM-dd HH:mm:ss. It is signed (and checked) as UTF-8 bytes.
	/// </summary>
	public static class DigitalSignUtil
	{
		public enum Action
		{
			New_Order,
			Delete_Order
		}

		public enum OrderType
		{
			Base_Order,
			AdrDealMessage
		}

		public enum Side
		{
			Ask,
			Bid
		}

		public static string GetTelegramm(Action action, OrderType orderType, Guid orderId, Side side, Guid tickerId, string tickerName,
			Guid clientId, string clientName, Guid addrId, string addrName, int amount, decimal price, DateTime serverTime)
		{
			StringBuilder sb = new StringBuilder();
			Line(sb, "Action", action.ToString());
			Line(sb, "OrderType", orderType.ToString());
			Line(sb, "OrderId", orderId.ToString());
			Line(sb, "Side", side.ToString());
			Line(sb, "TickerId", tickerId.ToString());
			Line(sb, "Ticker", tickerName);
			Line(sb, "ClientId", clientId.ToString());
			Line(sb, "Client", clientName);
			Line(sb, "AddrId", addrId.ToString());
			Line(sb, "Addr", addrName);
			Line(sb, "Amount", amount.ToString(CultureInfo.InvariantCulture));
			Line(sb, "Price", price.ToString(CultureInfo.InvariantCulture));
			Line(sb, "Time", serverTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			return sb.ToString();
		}

		private static void Line(StringBuilder sb, string name, string value)
		{
			// A name keeps to one line, whatever it holds.
			sb.Append(name).Append('=').Append((value ?? "").Replace('\r', ' ').Replace('\n', ' ')).Append("\r\n");
		}
	}
}
