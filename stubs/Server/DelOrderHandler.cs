// Stand-in server: an order withdrawn, if its rest is what the client saw; the ticker's quotation follows.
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
	public class DelOrderHandler : QueryHandler<DXDelOrder>
	{
		protected override void Handle(DXDelOrder q, ClientSession session, BinaryWriter result)
		{
			MainDataset data = session.Server.Data;
			UserScope scope = new UserScope(session);
			MainDataset.OrderTableRow order = data.OrderTable.FindByid(q.OrderId);
			if (order == null || order.deleted)
				throw new InvalidOperationException("Заявка не найдена или уже снята");
			MainDataset.ClientTableRow client = Orders.FindClient(data, scope, order.clientId);
			if (order.amount != q.Amount)
				throw new InvalidOperationException(string.Format("Заявка изменилась: остаток {0}, а не {1}", order.amount, q.Amount));
			Orders.CheckSign(data, session, Orders.FindTicker(data, order.tickerId), client, q.Telegram, q.Sign, q.CertId,
				"Action=" + DigitalSignUtil.Action.Delete_Order, "OrderId=" + order.id, "Amount=" + q.Amount.ToString(CultureInfo.InvariantCulture));
			order.deleted = true;
			Orders.UpdateQuotation(data, order.tickerId);
			data.AcceptChanges();
			session.Server.Save();
			Orders.Write(result, order, scope);
		}
	}
}
