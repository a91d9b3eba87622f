using System;
using System.Data;
using System.Collections;
using SpbBSKnownLayer.Framework;

namespace CommonLib.Export
{	
	/// <summary>
	/// Параметры экспорта котировок в MetaStock формат
	/// </summary>
	[Serializable]
	public class MetaStockExportParameters
	{
		/// <summary>
		/// Column TICKER_ID.
		/// </summary>
		public const string TICKER_ID_COL = "tickerId";

		/// <summary>
		/// Column SEC_NAME.
		/// </summary>
		public const string SEC_NAME_COL = "secName";

		/// <summary>
		/// Column DAT_FILE.
		/// </summary>
		public const string DAT_FILE_COL = "datFile";

		/// <summary>
		/// Column INTERVAL.
		/// </summary>
		public const string INTERVAL_COL = "interval";
		
		/// <summary>
		/// Список сделок, которые нужно экспортировать
		/// </summary>
		public DataTable _dtTickerForDeals;

		/// <summary>
		/// Список котировок, которые нужно экспортировать
		/// </summary>
		public DataTable _dtTickerForQuot;

		/// <summary>
		/// Флаг - загружать котировки полностью или обновлять
		/// </summary>
		public bool FullQuotRefresh = true;
		
		/// <summary>
		/// Каталог
		/// </summary>
		public string MetaStockDirectory;

		/// <summary>
		/// Конструктор
		/// </summary>
		public MetaStockExportParameters()
		{
			// Параметры сделок
			_dtTickerForDeals = new DataTable();
			
			// Both tables share the ticker, name and file column constants, so lookups work the
			// same way on either table. The quotation table adds only the interval column.
			_dtTickerForDeals.Columns.Add(TICKER_ID_COL, typeof(Guid));
			_dtTickerForDeals.Columns.Add(SEC_NAME_COL, typeof(string));			
			_dtTickerForDeals.Columns.Add(DAT_FILE_COL, typeof(string));			
			
			// Параметры котировок
			_dtTickerForQuot = new DataTable();
			
			_dtTickerForQuot.Columns.Add(TICKER_ID_COL, typeof(Guid));
			_dtTickerForQuot.Columns.Add(SEC_NAME_COL, typeof(string));			
			_dtTickerForQuot.Columns.Add(DAT_FILE_COL, typeof(string));
			// The interval is stored as int, and readers cast it back to
			// AcrQuotationFactory.IntervalType.
			_dtTickerForQuot.Columns.Add(INTERVAL_COL, typeof(int));			
		}

		/// <summary>
		/// Проверить, есть ли в списке параметры экспорта для инструмента secName
		/// </summary>
		/// <param name="secName">Инструмент</param>
		/// <returns>true - если есть и false - если нет</returns>
		public bool IsSecExist(string secName)
		{
			// Quotation rows are checked first, and deal rows only when no quotation row matches.
			// The name comparison is exact and case-sensitive.
			bool flg = false;
			
			foreach (DataRow r in _dtTickerForQuot.Rows) 
			{
				if ((string)r[SEC_NAME_COL] == secName) 
				{
					flg = true;
					break;
				}
			}

			if (!flg) 
			{
				foreach (DataRow r in _dtTickerForDeals.Rows) 
				{
					if ((string)r[SEC_NAME_COL] == secName) 
					{
						flg = true;
						break;
					}
				}
			}
			return flg;
		}
		
		/// <summary>
		/// Найти строку параметров экспорта по ID инструмента
		/// </summary>
		/// <param name="id">Идентификатор инструмента</param>
		/// <returns>Строка параметров или null</returns>
		public DataRow FindDealsExpParamRowByTickerId(Guid id)
		{
			DataRow result = null;

			foreach (DataRow r in _dtTickerForDeals.Rows) 
			{
				// The first matching row wins, so a ticker listed twice resolves to its earliest
				// row.
				if ((Guid)r[TICKER_ID_COL] == id) 
				{
					result = r;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Найти строку параметров экспорта по ID инструмента
		/// </summary>
		/// <param name="id">Идентификатор инструмента</param>
		/// <returns>Строка параметров или null</returns>
		public DataRow FindQuotExpParamRowByTickerIdAndInterval(Guid id, AcrQuotationFactory.IntervalType intervalType)
		{
			DataRow result = null;

			foreach (DataRow r in _dtTickerForQuot.Rows) 
			{
				// A ticker may have several quotation rows, one per interval, so both keys must
				// match.
				if ((Guid)r[TICKER_ID_COL] == id && (AcrQuotationFactory.IntervalType)r[INTERVAL_COL] == intervalType) 
				{
					result = r;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Получить массив интервалов по ID инструмента
		/// </summary>
		/// <param name="id">ID инструмента</param>
		/// <returns>Массив или null, если не найден id</returns>
		public AcrQuotationFactory.IntervalType[] GetQuotIntervalByTickerId(Guid id)
		{
			// An id with no quotation rows yields an empty array.
			ArrayList al = new ArrayList();
			
			foreach  (DataRow r in _dtTickerForQuot.Rows) 
			{
				if ((Guid)r[TICKER_ID_COL] == id) 
				{
					al.Add((AcrQuotationFactory.IntervalType)r[INTERVAL_COL]);
				}
			}
			
			return (AcrQuotationFactory.IntervalType[])al.ToArray(typeof(AcrQuotationFactory.IntervalType));
		}
	}
}
