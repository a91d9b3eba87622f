/*
 * Lazily creates and caches one candle table per ticker and interval in a two-level hashtable.
 * Repeated requests for the same pair return the same table until Clear discards them all.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ClientLoader;
using SpbBSKnownLayer.Framework;
using static SpbBSKnownLayer.MainDataset;

namespace CommonLib.Export
{
	public class ArcQuotTablesWorker
	{
		private Hashtable _tickerIdToIntervals = new Hashtable();

		public ArcQuotTablesWorker()
		{
		}

		/// <summary>
		/// Получить таблицу
		/// </summary>
		/// <param name="tickerId"></param>
		/// <param name="intervalType"></param>
		/// <returns></returns>
		public ArcCandelsTemplDataTable GetTable(Guid tickerId, AcrQuotationFactory.IntervalType intervalType)
		{
			// Missing inner maps and tables are created on first request, so GetTable never
			// returns null and callers append to the returned table directly.
			if (_tickerIdToIntervals[tickerId] == null) 
			{
				_tickerIdToIntervals[tickerId] = new Hashtable();
			}

			if (((Hashtable)_tickerIdToIntervals[tickerId])[intervalType] == null) 
			{
				((Hashtable)_tickerIdToIntervals[tickerId])[intervalType] = new ArcCandelsTemplDataTable();
			}

			return ((ArcCandelsTemplDataTable)((Hashtable)_tickerIdToIntervals[tickerId])[intervalType]);
		}

		/// <summary>
		/// Очистить
		/// </summary>
		public void Clear()
		{
			_tickerIdToIntervals.Clear();
		}
	}
}
