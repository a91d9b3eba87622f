using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using SpbBSKnownLayer;

namespace ClientLoader
{
	/// <summary>The entry to the server data: the DataSet and the DataCache that fills it (null until CreateAndInit).</summary>
	public class ClientDataCache
	{
		private static ClientDataCache _instance;

		private ClientDataCache(DataCache dataCache)
		{
			DataCache = dataCache;
		}

		public static ClientDataCache Instance
		{
			get { return _instance; }
		}

		/// <summary>Makes the cache the one in use (a cache in use before stops).</summary>
		public static void CreateAndInit(DataCache dataCache)
		{
			ClientDataCache previous = _instance;
			_instance = new ClientDataCache(dataCache);
			if (previous != null && previous.DataCache != dataCache)
				previous.DataCache.Stop();
		}

		public DataCache DataCache { get; private set; }

		public MainDataset DataSet
		{
			get { return DataCache.DataSet; }
		}

		/// <summary>The adapter of a local accounting server when the client runs beside one; this client never does (null).</summary>
		public object AccServerAdapter
		{
			get { return null; }
		}
	}

	/// <summary>The ids a refresh keeps to, matched against each table's standard filter column (tickerId or the key).</summary>
	public class StandartFilterInfo
	{
		public StandartFilterInfo(Guid[] ids)
		{
			Ids = ids;
		}

		public Guid[] Ids { get; private set; }
	}

	/// <summary>The sender of SuccessTableRefreshed: the tables refreshed and, for each, the ids it was filtered by.</summary>
	public class SuccessTableRefreshedParam
	{
		private readonly Dictionary<string, Guid[]> _tables;

		internal SuccessTableRefreshedParam(Dictionary<string, Guid[]> tables)
		{
			_tables = tables;
		}

		public bool IsTableExist(string tableName)
		{
			return tableName != null && _tables.ContainsKey(tableName);
		}

		/// <summary>The filter ids of the table's refresh (none for a whole table).</summary>
		public IEnumerable<Guid> GetIds(string tableName)
		{
			Guid[] ids;
			return tableName != null && _tables.TryGetValue(tableName, out ids) ? ids : new Guid[0];
		}
	}

	/// <summary>
	/// The COM class other programs create to import transactions into the running client; like AdminWorker it
	/// exists only when the user allows the import (DataCache.ImportON).
	/// </summary>
	[Guid("56B5076D-DA5D-4f3a-B9A2-7E40847A877F")]
	[ComVisible(true)]
	public class TransactionWorker
	{
		public TransactionWorker()
		{
			if (ClientDataCache.Instance == null || !ClientDataCache.Instance.DataCache.FireDoImportONEvent())
				throw new Exception("Вам отказано в динамическом импорте транзакций.");
		}
	}

	/// <summary>The order book (the DataSet's OrderTable) and the user's orders, as the own-order poll keeps them.</summary>
	public class OrderDataCache
	{
		internal OrderDataCache(MainDataset ds)
		{
			OrderTable = ds.OrderTable;
			MyOrdersTable = CreateTable("MyOrdersTable");
			MyAddrOrdersTable = CreateTable("MyAddrOrdersTable");
		}

		public static OrderDataCache Instance
		{
			get { return ClientDataCache.Instance == null ? null : ClientDataCache.Instance.DataCache.Orders; }
		}

		public MainDataset.OrderTableDataTable OrderTable { get; private set; }
		/// <summary>The orders of the user's clients.</summary>
		public MainDataset.OrderTableDataTable MyOrdersTable { get; private set; }
		/// <summary>The addressed orders whose addressee is one of the user's clients.</summary>
		public MainDataset.OrderTableDataTable MyAddrOrdersTable { get; private set; }

		private static MainDataset.OrderTableDataTable CreateTable(string name)
		{
			MainDataset.OrderTableDataTable table = new MainDataset.OrderTableDataTable();
			table.TableName = name;
			table.PrimaryKey = new DataColumn[] { table.idColumn };
			return table;
		}

		public void ClearMyOrders()
		{
			MyOrdersTable.Clear();
			MyOrdersTable.AcceptChanges();
			MyAddrOrdersTable.Clear();
			MyAddrOrdersTable.AcceptChanges();
		}

		/// <summary>
		/// Price levels are not cached: views sum OrderTable by price when they show the book, so after a reconnect
		/// there is nothing here to drop.
		/// </summary>
		public void ClearOrderLevelCache()
		{
		}
	}

	/// <summary>The portfolio view's table; its columns come with the portfolio views, computed there.</summary>
	public class PortfolioDataCache
	{
		internal PortfolioDataCache()
		{
			PortfolioViewTable = new DataTable("PortfolioViewTable");
		}

		public static PortfolioDataCache Instance
		{
			get { return ClientDataCache.Instance == null ? null : ClientDataCache.Instance.DataCache.Portfolio; }
		}

		public DataTable PortfolioViewTable { get; private set; }
	}
}
