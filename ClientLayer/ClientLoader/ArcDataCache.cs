using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;

namespace ClientLoader
{
	/// <summary>A chart or other view that takes a ticker's candles from ArcDataCache.</summary>
	public interface IArcTableWorker
	{
		/// <summary>The candles have been downloaded (called on the UI thread).</summary>
		void ArcDataDownloaded(ArcTableWorker arcTableWorker);
	}

	/// <summary>One ticker's candles of one interval type, kept up to date with the ticker's deals.</summary>
	public class ArcTableWorker
	{
		public delegate void ArcRowEventHandler(MainDataset.ArcCandelsTemplRow row);

		/// <summary>A candle was changed by new deals (UI thread).</summary>
		public event ArcRowEventHandler ArcRowChanged;
		/// <summary>A candle was added by new deals (UI thread).</summary>
		public event ArcRowEventHandler ArcRowAdded;

		internal ArcTableWorker(Guid tickerId, AcrQuotationFactory.IntervalType intervalType)
		{
			TickerId = tickerId;
			IntervalType = intervalType;
			ArcCandlesTable = new MainDataset.ArcCandelsTemplDataTable();
			ArcCandlesTable.PrimaryKey = new DataColumn[] { ArcCandlesTable.intervalNumberColumn };
		}

		public MainDataset.ArcCandelsTemplDataTable ArcCandlesTable { get; private set; }
		public AcrQuotationFactory.IntervalType IntervalType { get; private set; }
		public Guid TickerId { get; private set; }
		/// <summary>Downloaded and handed to the listener (UI thread).</summary>
		internal bool Loaded { get; set; }

		internal void RaiseArcRow(MainDataset.ArcCandelsTemplRow row, bool added)
		{
			ArcRowEventHandler handler = added ? ArcRowAdded : ArcRowChanged;
			if (handler != null)
				handler(row);
		}
	}

	/// <summary>
	/// Archive candles for the charts: RegistryTicker downloads a ticker's candles in the background and hands them
	/// to the listener; when the ticker's deals change (DealTable refreshes), the candles from the last one on are
	/// fetched again and the listener's worker raises ArcRowAdded for each new one and ArcRowChanged for each changed one.
	/// </summary>
	public class ArcDataCache
	{
		/// <summary>The kinds of archive; this client's server keeps one, the candles of deal prices.</summary>
		public enum TableType
		{
			ArcQuotation
		}

		private readonly DataCache _cache;
		/// <summary>Each listener's latest registration (UI thread).</summary>
		private readonly Dictionary<IArcTableWorker, ArcTableWorker> _workers = new Dictionary<IArcTableWorker, ArcTableWorker>();

		internal ArcDataCache(DataCache cache)
		{
			_cache = cache;
			cache.RowsMerged += OnRowsMerged;
		}

		public static ArcDataCache Instance
		{
			get { return ClientDataCache.Instance == null ? null : ClientDataCache.Instance.DataCache.Arc; }
		}

		/// <summary>Subscribes the listener to the ticker's candles of the interval, in place of its earlier subscription.</summary>
		public void RegistryTicker(TableType tableType, AcrQuotationFactory.IntervalType intervalType, Guid tickerId, IArcTableWorker listener)
		{
			ArcTableWorker worker = new ArcTableWorker(tickerId, intervalType);
			_workers[listener] = worker;
			_cache.Post(delegate
			{
				List<MainDataset.ArcCandelsTemplDataTable> pages;
				try
				{
					pages = Download(worker, 0);
				}
				catch (Exception ex)
				{
					_cache.OnUi(() => ClientLogger.ShowErrorInPanel(ex, false));
					return;
				}
				_cache.OnUi(delegate
				{
					// A later registration of the same listener wins.
					ArcTableWorker latest;
					if (!_workers.TryGetValue(listener, out latest) || latest != worker)
						return;
					foreach (MainDataset.ArcCandelsTemplDataTable page in pages)
					{
						foreach (DataRow row in page.Rows)
							worker.ArcCandlesTable.ImportRow(row);
					}
					worker.ArcCandlesTable.AcceptChanges();
					worker.Loaded = true;
					listener.ArcDataDownloaded(worker);
				});
			}, null);
		}

		/// <summary>Every page of the worker's candles from the interval number on (worker thread).</summary>
		private List<MainDataset.ArcCandelsTemplDataTable> Download(ArcTableWorker worker, int fromIntervalNumber)
		{
			List<MainDataset.ArcCandelsTemplDataTable> pages = new List<MainDataset.ArcCandelsTemplDataTable>();
			while (true)
			{
				MainDataset.ArcCandelsTemplDataTable page = _cache.GetArcQuotationData(worker.TickerId, fromIntervalNumber, worker.IntervalType);
				if (page.Count == 0)
					return pages;
				pages.Add(page);
				fromIntervalNumber = page[page.Count - 1].intervalNumber + 1;
			}
		}

		private void OnRowsMerged(DataTable table, List<DataRow> rows)
		{
			if (table != _cache.DataSet.DealTable)
				return;
			HashSet<Guid> tickers = new HashSet<Guid>(rows.Cast<MainDataset.DealTableRow>().Select(r => r.tickerId));
			foreach (IArcTableWorker gone in _workers.Keys.Where(l => l is Control && ((Control)l).IsDisposed).ToList())
				_workers.Remove(gone);
			foreach (ArcTableWorker worker in _workers.Values.Where(w => w.Loaded && tickers.Contains(w.TickerId)).ToList())
				Update(worker);
		}

		/// <summary>Fetches the worker's candles from its last one on and puts them in its table.</summary>
		private void Update(ArcTableWorker worker)
		{
			MainDataset.ArcCandelsTemplDataTable table = worker.ArcCandlesTable;
			int from = 0;
			foreach (MainDataset.ArcCandelsTemplRow row in table)
				from = Math.Max(from, row.intervalNumber);
			_cache.Post(delegate
			{
				List<MainDataset.ArcCandelsTemplDataTable> pages;
				try
				{
					pages = Download(worker, from);
				}
				catch (Exception ex)
				{
					_cache.OnUi(() => ClientLogger.ShowErrorInPanel(ex, false));
					return;
				}
				_cache.OnUi(delegate
				{
					foreach (MainDataset.ArcCandelsTemplDataTable page in pages)
					{
						foreach (MainDataset.ArcCandelsTemplRow candle in page)
						{
							MainDataset.ArcCandelsTemplRow row = (MainDataset.ArcCandelsTemplRow)table.Rows.Find(candle.intervalNumber);
							bool added = row == null;
							if (added)
							{
								row = table.NewArcCandelsTemplRow();
								row.ItemArray = candle.ItemArray;
								table.AddArcCandelsTemplRow(row);
							}
							else if (!row.ItemArray.SequenceEqual(candle.ItemArray))
								row.ItemArray = candle.ItemArray;
							else
								continue;
							row.AcceptChanges();
							worker.RaiseArcRow(row, added);
						}
					}
				});
			}, null);
		}
	}
}
