using System;
using System.Data;
using SpbBSKnownLayer;

namespace DXChannels.DXQueries
{
	/// <summary>
	/// Builds the refresh parameters of the dataset's tables: a table's standard filter is its tickerId column, or
	/// else its key; the own-order and user-deal requests name the client columns of MainDataset.
	/// </summary>
	public class DXStandartParametersCreator
	{
		private readonly MainDataset _ds;

		public DXStandartParametersCreator(MainDataset ds)
		{
			_ds = ds;
		}

		/// <summary>All the table's rows, or with ids those whose standard filter column holds one of them.</summary>
		public DXTableParameters Create(string tableName, Guid[] ids)
		{
			DataTable table = GetTable(tableName);
			DXTableParameters p = new DXTableParameters(table.TableName);
			if (ids != null)
			{
				p.FilterColumn = GetFilterColumn(table).ColumnName;
				p.Ids = ids;
			}
			return p;
		}

		/// <summary>The orders of the user's clients.</summary>
		public DXTableParameters CreateOwnOrders()
		{
			DXTableParameters p = new DXTableParameters(_ds.OrderTable.TableName);
			p.ClientColumns = new string[] { _ds.OrderTable.clientIdColumn.ColumnName };
			return p;
		}

		/// <summary>The addressed orders whose addressee is one of the user's clients.</summary>
		public DXTableParameters CreateOrdersToOwn()
		{
			DXTableParameters p = new DXTableParameters(_ds.OrderTable.TableName);
			p.ClientColumns = new string[] { _ds.OrderTable.targetClientIdColumn.ColumnName };
			return p;
		}

		/// <summary>The deals of the user's clients since the server time (MinValue: all), at most maxCount newest (-1: all).</summary>
		public DXTableParameters CreateUserDeals(DateTime since, long maxCount)
		{
			DXTableParameters p = new DXTableParameters(_ds.DealTable.TableName);
			p.ClientColumns = new string[] { _ds.DealTable.buyerClientIdColumn.ColumnName, _ds.DealTable.sellerClientIdColumn.ColumnName };
			p.TimeColumn = _ds.DealTable.orderTimeColumn.ColumnName;
			p.Since = since;
			p.MaxCount = maxCount;
			return p;
		}

		public bool ContainsTable(string tableName)
		{
			return tableName != null && _ds.Tables.Contains(tableName);
		}

		private DataTable GetTable(string tableName)
		{
			if (!ContainsTable(tableName))
				throw new ArgumentException("Неизвестная таблица: " + tableName);
			return _ds.Tables[tableName];
		}

		private static DataColumn GetFilterColumn(DataTable table)
		{
			DataColumn column = table.Columns["tickerId"];
			if (column != null)
				return column;
			if (table.PrimaryKey.Length == 1)
				return table.PrimaryKey[0];
			throw new ArgumentException("Таблицу " + table.TableName + " нельзя фильтровать по идентификаторам");
		}
	}
}
