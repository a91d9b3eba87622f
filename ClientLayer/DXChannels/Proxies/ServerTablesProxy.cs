using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.TransportContext;
using DXChannels.DXQueries;
using LanveViaCompressor;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Logger;

namespace DXChannels.Proxies
{
	/// <summary>
	/// The table traffic of one login session: each call sends one DX query to the server's service, encrypted with
	/// the session key when there is one, and returns its result. Calls may come from any thread. Orders and
	/// gateway actions are written to the user's action log.
	/// </summary>
	public class ServerTablesProxy
	{
		private readonly HostInformation _host;
		private readonly string _serviceName;
		private readonly GenuineTcpChannel _channel;
		private readonly ILogProvider _logger;
		private readonly ICryptoTransform _encryptor;
		private readonly ICryptoTransform _decryptor;
		private readonly SpbBSLocalizer _localizer;

		public ServerTablesProxy(HostInformation host, string serviceName, GenuineTcpChannel channel, DXStandartParametersCreator parametersCreator,
			ILogProvider logger, ICryptoTransform encryptor, ICryptoTransform decryptor, SpbBSLocalizer localizer)
		{
			_host = host;
			_serviceName = serviceName;
			_channel = channel;
			ParametersCreator = parametersCreator;
			_logger = logger;
			_encryptor = encryptor;
			_decryptor = decryptor;
			_localizer = localizer;
		}

		public DXStandartParametersCreator ParametersCreator { get; private set; }

		private bool Russian
		{
			get { return _localizer == null || _localizer.Language == SpbBSLocalizer.LANGUAGE.RUS; }
		}

		/// <summary>The rows of each table, in the order asked; serverTime is the server's clock at the answer.</summary>
		public DXRows[] RefreshTables(DXTableParameters[] tables, out DateTime serverTime)
		{
			BinaryReader reader = Send(new DXRefreshTables(tables));
			serverTime = DateTime.FromBinary(reader.ReadInt64());
			DXRows[] result = new DXRows[tables.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = DXRows.Read(reader);
			return result;
		}

		/// <summary>Sends a DataSet.GetChanges() result: added and modified rows whole, deleted rows by key.</summary>
		public void SendChanges(DataSet changes)
		{
			List<DXTableChanges> tables = new List<DXTableChanges>();
			foreach (DataTable table in changes.Tables)
			{
				List<DataRow> changed = new List<DataRow>();
				List<DataRow> deleted = new List<DataRow>();
				foreach (DataRow row in table.Rows)
				{
					if (row.RowState == DataRowState.Deleted)
						deleted.Add(row);
					else if (row.RowState != DataRowState.Unchanged)
						changed.Add(row);
				}
				if (changed.Count > 0 || deleted.Count > 0)
					tables.Add(new DXTableChanges(table.TableName, DXRows.FromRows(table, changed, DataRowVersion.Current), DXRows.KeysOf(table, deleted)));
			}
			if (tables.Count > 0)
				Send(new DXSendChanges(tables));
		}

		/// <summary>Places the order; returns its row as the server made it.</summary>
		public DXRows AddOrder(DXAddOrder order)
		{
			string description = Describe(() => order.GetDescriptionString(_logger), (Russian ? "Постановка заявки " : "New order ") + order.OrderId);
			return Logged(description, () => DXRows.Read(Send(order)));
		}

		/// <summary>Withdraws the order; returns its row as the server left it.</summary>
		public DXRows DelOrder(DXDelOrder order)
		{
			string description = Describe(() => _logger.GetDelRowDescription(order.OrderId, RowType.ORDER), (Russian ? "Снятие заявки " : "Order withdrawal ") + order.OrderId);
			return Logged(description, () => DXRows.Read(Send(order)));
		}

		/// <summary>Has the gateway's new clients registered; returns how many there were.</summary>
		public int UpdateClients(Guid gatewayId)
		{
			return Send(new DXUpdateClients(gatewayId)).ReadInt32();
		}

		public void UpdateGatewayState(Guid gatewayId, DXGatewayState.GatewayAction action)
		{
			string description = action == DXGatewayState.GatewayAction.Pause
				? (Russian ? "Приостановка шлюза " : "Gateway paused ") + gatewayId
				: (Russian ? "Запуск шлюза " : "Gateway started ") + gatewayId;
			Logged(description, () => Send(new DXGatewayState(gatewayId, action)));
		}

		/// <summary>One page of candles from the interval number on (empty: no more).</summary>
		public DXRows GetArcQuotationData(Guid tickerId, int fromIntervalNumber, AcrQuotationFactory.IntervalType intervalType)
		{
			return DXRows.Read(Send(new DXGetArcQuotationData(tickerId, fromIntervalNumber, intervalType)));
		}

		private static string Describe(Func<string> describe, string fallback)
		{
			try
			{
				return describe();
			}
			catch
			{
				// The log names what it can; an id missing from the cache leaves the plain one.
				return fallback;
			}
		}

		private T Logged<T>(string description, Func<T> call)
		{
			try
			{
				T result = call();
				Log(description, null);
				return result;
			}
			catch (Exception ex)
			{
				Log(description, ex);
				throw;
			}
		}

		private void Log(string description, Exception ex)
		{
			if (_logger == null)
				return;
			try
			{
				_logger.WriteDescriptionString(description, ex);
			}
			catch
			{
				// A log that cannot be written does not undo the action.
			}
		}

		/// <summary>Sends the query and returns a reader at its result; the server's error is thrown.</summary>
		private BinaryReader Send(DXQuery query)
		{
			MemoryStream request = new MemoryStream();
			new DXChannelData(query).Serialize(new BinaryWriter(request));
			request.Position = 0;
			Stream reply = _channel.ITransportContext.DirectExchangeManager.SendSync(_host, _serviceName,
				LanveViaDataCompressor.Compress(request, _encryptor));
			return DXReply.Read(reply, _decryptor);
		}
	}
}
