// Stand-in server: a new order, checked against the server's tables and matched with the standing orders (see
// Orders.Match); the ticker's quotation follows.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using DXChannels;
using DXChannels.DXQueries;
using DigitalSignService;
using SpbBSKnownLayer;

namespace Server
{
	public class AddOrderHandler : QueryHandler<DXAddOrder>
	{
		protected override void Handle(DXAddOrder q, ClientSession session, BinaryWriter result)
		{
			MainDataset data = session.Server.Data;
			UserScope scope = new UserScope(session);
			MainDataset.TickerTableRow ticker = Orders.FindTicker(data, q.TickerId);
			MainDataset.ClientTableRow client = Orders.FindClient(data, scope, q.ClientId);
			if (!ticker.IssectionIdNull() && data.ClientToSectionsTable.FindByclientIdsectionId(client.id, ticker.sectionId) == null)
				throw new InvalidOperationException("Счет " + client.name + " не допущен к секции инструмента " + ticker.name);
			if (q.OrderType != 11 && q.OrderType != 12)
				throw new ArgumentException("Неизвестный тип заявки: " + q.OrderType);
			if (q.Amount <= 0 || (!ticker.IsminAmountNull() && q.Amount < ticker.minAmount))
				throw new ArgumentException("Неверное количество: " + q.Amount);
			if (q.Price <= 0 || (ticker.hiLimit > 0 && (q.Price < ticker.lowLimit || q.Price > ticker.hiLimit)))
				throw new ArgumentException(string.Format("Цена {0} вне лимитов {1} - {2}", q.Price, ticker.lowLimit, ticker.hiLimit));
			if (data.OrderTable.FindByid(q.OrderId) != null)
				throw new InvalidOperationException("Заявка " + q.OrderId + " уже есть");
			if (q.AddrId != Guid.Empty && (q.AddrId == q.ClientId || data.ClientTable.FindByid(q.AddrId) == null))
				throw new ArgumentException("Неверный адресат заявки");
			if (q.TargetAdrDealMessageId != Guid.Empty)
			{
				MainDataset.AdrDealsMessagesTableRow message = data.AdrDealsMessagesTable.FindByid(q.TargetAdrDealMessageId);
				if (message == null || message.deleted)
					throw new InvalidOperationException("Адресное сообщение уже снято");
			}
			if (q.TargetAdrOrderId != Guid.Empty)
			{
				MainDataset.OrderTableRow target = data.OrderTable.FindByid(q.TargetAdrOrderId);
				if (target == null || target.deleted)
					throw new InvalidOperationException("Адресная заявка уже снята");
			}
			Orders.CheckSign(data, session, ticker, client, q.Telegram, q.Sign, q.CertId, "Action=" + DigitalSignUtil.Action.New_Order,
				"OrderId=" + q.OrderId, "Side=" + (q.IsSell ? DigitalSignUtil.Side.Ask : DigitalSignUtil.Side.Bid), "TickerId=" + ticker.id,
				"ClientId=" + client.id, "Amount=" + q.Amount.ToString(CultureInfo.InvariantCulture), "Price=" + q.Price.ToString(CultureInfo.InvariantCulture));

			MainDataset.OrderTableRow order = data.OrderTable.NewOrderTableRow();
			order.id = q.OrderId;
			order.tickerId = ticker.id;
			order.clientId = client.id;
			if (q.AddrId != Guid.Empty)
				order.targetClientId = q.AddrId;
			order.updUserId = q.UserId != Guid.Empty ? q.UserId : session.UserId;
			order.isSell = q.IsSell;
			order.isMM = q.IsMM;
			order.price = q.Price;
			order.unitPrice = q.Price / ticker.lotSize;
			order.amount = order.startAmount = q.Amount;
			order.startAmountInUnits = q.Amount * ticker.lotSize;
			order.orderTime = DateTime.Now;
			order.commSecurity = q.CommSecurity;
			order.externalData = q.GateData;
			order.deleted = false;
			data.OrderTable.AddOrderTableRow(order);
			Orders.Match(data, ticker, order);
			data.AcceptChanges();
			session.Server.Save();
			Orders.Write(result, order, scope);
		}
	}
}
