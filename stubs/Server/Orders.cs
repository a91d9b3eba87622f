// Stand-in server: the checks orders share (instrument, section, gateway, account, signature), the matching of a
// new order into deals and the ticker's quotation (best bid and ask of the active plain orders, last deal).
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using DXChannels;
using DXChannels.DXQueries;
using SpbBSKnownLayer;

namespace Server
{
	internal static class Orders
	{
		public static MainDataset.TickerTableRow FindTicker(MainDataset data, Guid id)
		{
			MainDataset.TickerTableRow ticker = data.TickerTable.FindByid(id);
			if (ticker == null || ticker.deleted)
				throw new ArgumentException("Не найден инструмент");
			MainDataset.SectionsTableRow section = ticker.IssectionIdNull() ? null : data.SectionsTable.FindByid(ticker.sectionId);
			if (section != null && section.disabled)
				throw new InvalidOperationException("Торги в секции " + section.name + " закрыты");
			MainDataset.GatewayTableRow gateway = data.GatewayTable.FindByid(ticker.gatewayId);
			if (gateway == null || gateway.deleted || gateway.paused)
				throw new InvalidOperationException("Шлюз инструмента " + ticker.name + " не работает");
			return ticker;
		}

		public static MainDataset.ClientTableRow FindClient(MainDataset data, UserScope scope, Guid id)
		{
			MainDataset.ClientTableRow client = data.ClientTable.FindByid(id);
			if (client == null || client.deleted)
				throw new ArgumentException("Не найден счет");
			if (!scope.IsOwn(id))
				throw new UnauthorizedAccessException("Нет доступа к счету " + client.name);
			if (client.disabled)
				throw new InvalidOperationException("Счет " + client.name + " заблокирован");
			return client;
		}

		/// <summary>
		/// Where both the instrument and the account need it: a telegram naming the order (each of fields is one of
		/// its lines, see DigitalSignUtil), signed (SHA-256, PKCS#1) with a valid certificate of the user, checked
		/// with the public key of the certificate the server keeps.
		/// </summary>
		public static void CheckSign(MainDataset data, ClientSession session, MainDataset.TickerTableRow ticker, MainDataset.ClientTableRow client,
			string telegram, byte[] sign, Guid certId, params string[] fields)
		{
			if (!ticker.needESign || !client.needESign)
				return;
			MainDataset.CertificateTableRow cert = data.CertificateTable.FindByid(certId);
			if (sign == null || sign.Length == 0 || cert == null || cert.userId != session.UserId || cert.endDate < DateTime.Now)
				throw new UnauthorizedAccessException("Заявка должна быть подписана действующим сертификатом пользователя");
			if (cert.IscertDataNull())
				throw new UnauthorizedAccessException("Сертификат " + cert.fileName + " не зарегистрирован на сервере");
			X509Certificate2 x509 = new X509Certificate2(cert.certData);
			RSA key = x509.GetRSAPublicKey();
			if (key == null || !string.Equals(x509.Thumbprint, cert.thumbprint, StringComparison.OrdinalIgnoreCase)
				|| !key.VerifyData(Encoding.UTF8.GetBytes(telegram ?? ""), sign, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
				throw new UnauthorizedAccessException("Подпись заявки не подтверждается сертификатом " + cert.fileName);
			string[] lines = (telegram ?? "").Split(new string[] { "\r\n" }, StringSplitOptions.None);
			foreach (string field in fields)
			{
				if (Array.IndexOf(lines, field) < 0)
					throw new UnauthorizedAccessException("Подписанная телеграмма не соответствует заявке (" + field + ")");
			}
		}

		/// <summary>
		/// A new plain order against the ticker's standing opposite plain orders, best price first, then the oldest: while
		/// it reaches one (a buy at or above its price, a sell at or below), a deal at the standing order's price for the
		/// smaller rest; both rests go down, an order with nothing left is closed. Then the quotation is recomputed and
		/// its last price and time are those of the last deal.
		/// </summary>
		public static void Match(MainDataset data, MainDataset.TickerTableRow ticker, MainDataset.OrderTableRow order)
		{
			var standing = data.OrderTable.Cast<MainDataset.OrderTableRow>().Where(o => o.tickerId == ticker.id && o.isSell != order.isSell
				&& !o.deleted && o.amount > 0 && o.IstargetClientIdNull() && order.IstargetClientIdNull() && o != order)
				.OrderBy(o => order.isSell ? -o.price : o.price).ThenBy(o => o.orderTime).ToList();
			MainDataset.DealTableRow deal = null;
			foreach (MainDataset.OrderTableRow other in standing)
			{
				if (order.amount == 0 || (order.isSell ? other.price < order.price : other.price > order.price))
					break;
				deal = data.DealTable.NewDealTableRow();
				deal.id = Guid.NewGuid();
				deal.tickerId = ticker.id;
				deal["buyerClientId"] = (order.isSell ? other : order)["clientId"];
				deal["sellerClientId"] = (order.isSell ? order : other)["clientId"];
				deal.orderTime = DateTime.Now;
				deal.price = other.price;
				deal.amount = Math.Min(order.amount, other.amount);
				deal.unitPrice = other.price / ticker.lotSize;
				deal.amountInUnits = deal.amount * ticker.lotSize;
				deal.turnover = deal.price * deal.amount;
				data.DealTable.AddDealTableRow(deal);
				foreach (MainDataset.OrderTableRow side in new[] { order, other })
				{
					side.amount -= deal.amount;
					side.deleted = side.amount == 0;
				}
			}
			UpdateQuotation(data, ticker.id);
			if (deal != null)
			{
				MainDataset.QuotationTableRow quote = data.QuotationTable.FindBytickerId(ticker.id);
				quote.lastPrice = deal.price;
				quote.quotTime = deal.orderTime;
			}
		}

		/// <summary>The best bid and ask of the ticker's active plain orders.</summary>
		public static void UpdateQuotation(MainDataset data, Guid tickerId)
		{
			MainDataset.QuotationTableRow quote = data.QuotationTable.FindBytickerId(tickerId);
			if (quote == null)
			{
				quote = data.QuotationTable.NewQuotationTableRow();
				quote.tickerId = tickerId;
				data.QuotationTable.AddQuotationTableRow(quote);
			}
			var book = data.OrderTable.Cast<MainDataset.OrderTableRow>().Where(o => o.tickerId == tickerId && !o.deleted && o.amount > 0 && o.IstargetClientIdNull()).ToList();
			var bids = book.Where(o => !o.isSell).Select(o => o.price).ToList();
			var asks = book.Where(o => o.isSell).Select(o => o.price).ToList();
			if (bids.Count > 0)
				quote.bidPrice = bids.Max();
			else
				quote.SetbidPriceNull();
			if (asks.Count > 0)
				quote.askPrice = asks.Min();
			else
				quote.SetaskPriceNull();
			quote.quotTime = DateTime.Now;
		}

		public static void Write(BinaryWriter result, DataRow row, UserScope scope)
		{
			DXRows rows = DXRows.FromRows(row.Table, new DataRow[0], DataRowVersion.Current);
			rows.Rows.Add(scope.Values(row));
			rows.Write(result);
		}
	}
}
