using System;
using System.Collections.Generic;
using System.IO;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Logger;
using SpbBSKnownLayer.Resources;

namespace DXChannels.DXQueries
{
	internal static class BinaryExtensions
	{
		public static void WriteGuid(this BinaryWriter w, Guid value)
		{
			w.Write(value.ToByteArray());
		}

		public static Guid ReadGuid(this BinaryReader r)
		{
			return new Guid(r.ReadBytes(16));
		}

		/// <summary>Int32 length (-1 = null), then the bytes.</summary>
		public static void WriteBytes(this BinaryWriter w, byte[] value)
		{
			w.Write(value == null ? -1 : value.Length);
			if (value != null)
				w.Write(value);
		}

		public static byte[] ReadBytesOrNull(this BinaryReader r)
		{
			int length = r.ReadInt32();
			return length < 0 ? null : r.ReadBytes(length);
		}

		public static void WriteStrings(this BinaryWriter w, string[] values)
		{
			w.Write(values.Length);
			foreach (string value in values)
				w.Write(value);
		}

		public static string[] ReadStrings(this BinaryReader r)
		{
			string[] values = new string[r.ReadInt32()];
			for (int i = 0; i < values.Length; i++)
				values[i] = r.ReadString();
			return values;
		}
	}

	/// <summary>
	/// Which rows of one table a refresh asks for: all of them, or those whose FilterColumn holds one of Ids, whose
	/// ClientColumns (any of them) hold one of the user's clients, and, with a TimeColumn, the MaxCount newest since
	/// Since. The server also keeps to what the user may see. Built by DXStandartParametersCreator.
	/// </summary>
	public class DXTableParameters
	{
		internal DXTableParameters(string tableName)
		{
			TableName = tableName;
			FilterColumn = "";
			ClientColumns = new string[0];
			TimeColumn = "";
			Since = DateTime.MinValue;
			MaxCount = -1;
		}

		public string TableName { get; private set; }
		/// <summary>Empty: no id filter.</summary>
		public string FilterColumn { get; internal set; }
		public Guid[] Ids { get; internal set; }
		/// <summary>Empty: any client.</summary>
		public string[] ClientColumns { get; internal set; }
		/// <summary>Empty: no time limit.</summary>
		public string TimeColumn { get; internal set; }
		/// <summary>MinValue: from the beginning (server time).</summary>
		public DateTime Since { get; internal set; }
		/// <summary>-1: no limit.</summary>
		public long MaxCount { get; internal set; }

		/// <summary>The refresh returns every row of the table that the user may see (no filter of the client's).</summary>
		public bool IsFullTable
		{
			get { return FilterColumn.Length == 0 && ClientColumns.Length == 0 && TimeColumn.Length == 0; }
		}

		internal void Serialize(BinaryWriter w)
		{
			w.Write(TableName);
			w.Write(FilterColumn);
			Guid[] ids = Ids ?? new Guid[0];
			w.Write(ids.Length);
			foreach (Guid id in ids)
				w.WriteGuid(id);
			w.WriteStrings(ClientColumns);
			w.Write(TimeColumn);
			w.Write(Since.ToBinary());
			w.Write(MaxCount);
		}

		internal static DXTableParameters Deserialize(BinaryReader r)
		{
			DXTableParameters p = new DXTableParameters(r.ReadString());
			p.FilterColumn = r.ReadString();
			Guid[] ids = new Guid[r.ReadInt32()];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = r.ReadGuid();
			p.Ids = p.FilterColumn.Length == 0 ? null : ids;
			p.ClientColumns = r.ReadStrings();
			p.TimeColumn = r.ReadString();
			p.Since = DateTime.FromBinary(r.ReadInt64());
			p.MaxCount = r.ReadInt64();
			return p;
		}
	}

	/// <summary>Rows of several tables. Result: the server time (DateTime.ToBinary), then one DXRows per table, in order.</summary>
	public class DXRefreshTables : DXQuery
	{
		private DXRefreshTables()
		{
		}

		public DXRefreshTables(DXTableParameters[] tables)
		{
			Tables = tables;
		}

		public DXTableParameters[] Tables { get; private set; }

		public override void Serialize(BinaryWriter writer)
		{
			writer.Write(Tables.Length);
			foreach (DXTableParameters table in Tables)
				table.Serialize(writer);
		}

		public override void Deserialize(BinaryReader reader)
		{
			Tables = new DXTableParameters[reader.ReadInt32()];
			for (int i = 0; i < Tables.Length; i++)
				Tables[i] = DXTableParameters.Deserialize(reader);
		}
	}

	/// <summary>One table's part of DXSendChanges.</summary>
	public class DXTableChanges
	{
		public DXTableChanges(string tableName, DXRows changed, DXRows deleted)
		{
			TableName = tableName;
			Changed = changed;
			Deleted = deleted;
		}

		public string TableName { get; private set; }
		/// <summary>Added and modified rows, all columns.</summary>
		public DXRows Changed { get; private set; }
		/// <summary>The keys of deleted rows.</summary>
		public DXRows Deleted { get; private set; }
	}

	/// <summary>The client's pending DataSet changes, applied by the server in one go or not at all. No result.</summary>
	public class DXSendChanges : DXQuery
	{
		private DXSendChanges()
		{
		}

		public DXSendChanges(List<DXTableChanges> tables)
		{
			Tables = tables;
		}

		public List<DXTableChanges> Tables { get; private set; }

		public override void Serialize(BinaryWriter writer)
		{
			writer.Write(Tables.Count);
			foreach (DXTableChanges table in Tables)
			{
				writer.Write(table.TableName);
				table.Changed.Write(writer);
				table.Deleted.Write(writer);
			}
		}

		public override void Deserialize(BinaryReader reader)
		{
			int count = reader.ReadInt32();
			Tables = new List<DXTableChanges>(count);
			for (int i = 0; i < count; i++)
				Tables.Add(new DXTableChanges(reader.ReadString(), DXRows.Read(reader), DXRows.Read(reader)));
		}
	}

	/// <summary>A new order (OrderForm's AddOrder10 arguments). Result: DXRows with the order's OrderTable row.</summary>
	public class DXAddOrder : DXQuery
	{
		private DXAddOrder()
		{
		}

		public DXAddOrder(Guid orderId, Guid tickerId, Guid clientId, Guid userId, byte orderType, bool isSell, int amount, decimal price,
			byte[] gateData, Guid addrId, string territorialCode, bool commSecurity, bool isMM, Guid targetAdrDealMessageId,
			Guid targetAdrOrderId, string telegram, byte[] sign, Guid certId)
		{
			OrderId = orderId;
			TickerId = tickerId;
			ClientId = clientId;
			UserId = userId;
			OrderType = orderType;
			IsSell = isSell;
			Amount = amount;
			Price = price;
			GateData = gateData;
			AddrId = addrId;
			TerritorialCode = territorialCode ?? "";
			CommSecurity = commSecurity;
			IsMM = isMM;
			TargetAdrDealMessageId = targetAdrDealMessageId;
			TargetAdrOrderId = targetAdrOrderId;
			Telegram = telegram ?? "";
			Sign = sign;
			CertId = certId;
		}

		public Guid OrderId { get; private set; }
		public Guid TickerId { get; private set; }
		public Guid ClientId { get; private set; }
		/// <summary>The user the order is placed for (Guid.Empty: the session's user).</summary>
		public Guid UserId { get; private set; }
		/// <summary>11: quotation order, 12: the other kind.</summary>
		public byte OrderType { get; private set; }
		public bool IsSell { get; private set; }
		/// <summary>Lots.</summary>
		public int Amount { get; private set; }
		/// <summary>Price of a lot.</summary>
		public decimal Price { get; private set; }
		/// <summary>The gateway's data for the order (byte 0: 0 plain, 1 addressed, 3 addressed to a chosen client).</summary>
		public byte[] GateData { get; private set; }
		/// <summary>The addressee client (Guid.Empty: none).</summary>
		public Guid AddrId { get; private set; }
		public string TerritorialCode { get; private set; }
		public bool CommSecurity { get; private set; }
		public bool IsMM { get; private set; }
		public Guid TargetAdrDealMessageId { get; private set; }
		public Guid TargetAdrOrderId { get; private set; }
		public string Telegram { get; private set; }
		/// <summary>The signature of Telegram (null: unsigned).</summary>
		public byte[] Sign { get; private set; }
		public Guid CertId { get; private set; }

		/// <summary>The action log's line for this order.</summary>
		public string GetDescriptionString(ILogProvider logProvider)
		{
			bool rus = ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS;
			return string.Format(rus ? "Постановка заявки {0}: счет {1}, инструмент {2}, количество {3}, цена {4}"
				: "New order {0}: account {1}, instrument {2}, amount {3}, price {4}",
				IsSell ? ResourceStrings.Instance.LOG_ORDER_FOR_SELL : ResourceStrings.Instance.LOG_ORDER_FOR_BUY,
				logProvider.GetIdDescription(ClientId, IDType.CLIENT), logProvider.GetIdDescription(TickerId, IDType.TICKER), Amount, Price);
		}

		public override void Serialize(BinaryWriter w)
		{
			w.WriteGuid(OrderId);
			w.WriteGuid(TickerId);
			w.WriteGuid(ClientId);
			w.WriteGuid(UserId);
			w.Write(OrderType);
			w.Write(IsSell);
			w.Write(Amount);
			w.Write(Price);
			w.WriteBytes(GateData);
			w.WriteGuid(AddrId);
			w.Write(TerritorialCode);
			w.Write(CommSecurity);
			w.Write(IsMM);
			w.WriteGuid(TargetAdrDealMessageId);
			w.WriteGuid(TargetAdrOrderId);
			w.Write(Telegram);
			w.WriteBytes(Sign);
			w.WriteGuid(CertId);
		}

		public override void Deserialize(BinaryReader r)
		{
			OrderId = r.ReadGuid();
			TickerId = r.ReadGuid();
			ClientId = r.ReadGuid();
			UserId = r.ReadGuid();
			OrderType = r.ReadByte();
			IsSell = r.ReadBoolean();
			Amount = r.ReadInt32();
			Price = r.ReadDecimal();
			GateData = r.ReadBytesOrNull();
			AddrId = r.ReadGuid();
			TerritorialCode = r.ReadString();
			CommSecurity = r.ReadBoolean();
			IsMM = r.ReadBoolean();
			TargetAdrDealMessageId = r.ReadGuid();
			TargetAdrOrderId = r.ReadGuid();
			Telegram = r.ReadString();
			Sign = r.ReadBytesOrNull();
			CertId = r.ReadGuid();
		}
	}

	/// <summary>Withdraws an order whose rest is still Amount lots. Result: DXRows with the order's row.</summary>
	public class DXDelOrder : DXQuery
	{
		private DXDelOrder()
		{
		}

		public DXDelOrder(Guid orderId, string telegram, byte[] sign, Guid certId, int amount)
		{
			OrderId = orderId;
			Telegram = telegram ?? "";
			Sign = sign;
			CertId = certId;
			Amount = amount;
		}

		public Guid OrderId { get; private set; }
		public string Telegram { get; private set; }
		public byte[] Sign { get; private set; }
		public Guid CertId { get; private set; }
		public int Amount { get; private set; }

		public override void Serialize(BinaryWriter w)
		{
			w.WriteGuid(OrderId);
			w.Write(Telegram);
			w.WriteBytes(Sign);
			w.WriteGuid(CertId);
			w.Write(Amount);
		}

		public override void Deserialize(BinaryReader r)
		{
			OrderId = r.ReadGuid();
			Telegram = r.ReadString();
			Sign = r.ReadBytesOrNull();
			CertId = r.ReadGuid();
			Amount = r.ReadInt32();
		}
	}

	/// <summary>Has the gateway's new clients registered. Result: Int32, how many were new.</summary>
	public class DXUpdateClients : DXQuery
	{
		private DXUpdateClients()
		{
		}

		public DXUpdateClients(Guid gatewayId)
		{
			GatewayId = gatewayId;
		}

		public Guid GatewayId { get; private set; }

		public override void Serialize(BinaryWriter w)
		{
			w.WriteGuid(GatewayId);
		}

		public override void Deserialize(BinaryReader r)
		{
			GatewayId = r.ReadGuid();
		}
	}

	/// <summary>Pauses or runs a gateway. No result.</summary>
	public class DXGatewayState : DXQuery
	{
		public enum GatewayAction
		{
			Run,
			Pause
		}

		private DXGatewayState()
		{
		}

		public DXGatewayState(Guid gatewayId, GatewayAction action)
		{
			GatewayId = gatewayId;
			Action = action;
		}

		public Guid GatewayId { get; private set; }
		public GatewayAction Action { get; private set; }

		public override void Serialize(BinaryWriter w)
		{
			w.WriteGuid(GatewayId);
			w.Write((int)Action);
		}

		public override void Deserialize(BinaryReader r)
		{
			GatewayId = r.ReadGuid();
			Action = (GatewayAction)r.ReadInt32();
		}
	}

	/// <summary>
	/// One page of a ticker's candles of the interval type, from the interval number on, in order. Result: DXRows of
	/// ArcCandelsTempl; an empty page means there are no more.
	/// </summary>
	public class DXGetArcQuotationData : DXQuery
	{
		private DXGetArcQuotationData()
		{
		}

		public DXGetArcQuotationData(Guid tickerId, int fromIntervalNumber, AcrQuotationFactory.IntervalType intervalType)
		{
			TickerId = tickerId;
			FromIntervalNumber = fromIntervalNumber;
			IntervalType = intervalType;
		}

		public Guid TickerId { get; private set; }
		public int FromIntervalNumber { get; private set; }
		public AcrQuotationFactory.IntervalType IntervalType { get; private set; }

		public override void Serialize(BinaryWriter w)
		{
			w.WriteGuid(TickerId);
			w.Write(FromIntervalNumber);
			w.Write((int)IntervalType);
		}

		public override void Deserialize(BinaryReader r)
		{
			TickerId = r.ReadGuid();
			FromIntervalNumber = r.ReadInt32();
			IntervalType = (AcrQuotationFactory.IntervalType)r.ReadInt32();
		}
	}
}
