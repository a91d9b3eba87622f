using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ClientLoader
{
	/// <summary>
	/// Polls the server on a timer: each tick queues one refresh of the worker's tables unless the last one is still
	/// pending. TableRefreshed (sender: the table name) is raised on the UI thread after each table's refresh.
	/// </summary>
	public abstract class AutoRefreshWorker
	{
		private readonly Timer _timer;
		private int _pending;
		private volatile bool _stopped;

		public event EventHandler TableRefreshed;

		internal AutoRefreshWorker(DataCache cache, int periodMs)
		{
			Cache = cache;
			_timer = new Timer(Tick, null, periodMs, periodMs);
		}

		internal DataCache Cache { get; private set; }

		public void Stop()
		{
			_stopped = true;
			_timer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>The tables to refresh now (none: skip this tick). Called on a timer thread.</summary>
		internal abstract List<TableRequest> CreateRequests();

		private void Tick(object state)
		{
			if (_stopped || Interlocked.CompareExchange(ref _pending, 1, 0) != 0)
				return;
			List<TableRequest> requests;
			try
			{
				requests = CreateRequests();
			}
			catch (Exception ex)
			{
				_pending = 0;
				Cache.OnUi(() => ClientLogger.ShowErrorInPanel(ex, false));
				return;
			}
			if (requests.Count == 0)
			{
				_pending = 0;
				return;
			}
			Cache.Refresh(requests, RaiseTableRefreshed, () => _pending = 0);
		}

		private void RaiseTableRefreshed(string tableName)
		{
			EventHandler handler = TableRefreshed;
			if (handler != null)
				handler(tableName, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The tables the open views follow. Each AddTableWithTickerIds is one registration (ids null: the whole table),
	/// withdrawn by DisableRefreshFilter with the same arguments; a table is polled, for the union of its ids, while
	/// it has registrations.
	/// </summary>
	public class AutoRefreshTablesWorker : AutoRefreshWorker
	{
		public const int PERIOD_MS = 1000;
		private readonly Dictionary<string, List<Guid[]>> _tables = new Dictionary<string, List<Guid[]>>();

		internal AutoRefreshTablesWorker(DataCache cache)
			: base(cache, PERIOD_MS)
		{
		}

		public void AddTableWithTickerIds(string tableName, Guid[] ids)
		{
			if (tableName == null)
				return;
			lock (_tables)
			{
				List<Guid[]> registrations;
				if (!_tables.TryGetValue(tableName, out registrations))
					_tables.Add(tableName, registrations = new List<Guid[]>());
				registrations.Add(ids);
			}
		}

		public void DisableRefreshFilter(string tableName, Guid[] ids)
		{
			if (tableName == null)
				return;
			lock (_tables)
			{
				List<Guid[]> registrations;
				if (!_tables.TryGetValue(tableName, out registrations))
					return;
				int i = registrations.FindIndex(r => r == ids || (r != null && ids != null && r.SequenceEqual(ids)));
				if (i >= 0)
					registrations.RemoveAt(i);
				if (registrations.Count == 0)
					_tables.Remove(tableName);
			}
		}

		internal override List<TableRequest> CreateRequests()
		{
			List<TableRequest> requests = new List<TableRequest>();
			lock (_tables)
			{
				foreach (KeyValuePair<string, List<Guid[]>> table in _tables)
				{
					Guid[] ids = table.Value.Contains(null) ? null : table.Value.SelectMany(r => r).Distinct().ToArray();
					if (ids == null || ids.Length > 0)
						requests.Add(Cache.CreateRequest(table.Key, ids));
				}
			}
			return requests;
		}
	}

	/// <summary>Polls OrderDataCache's MyOrdersTable and MyAddrOrdersTable, and the user's deals as last downloaded, once EnableRefreshOwnOrders is set.</summary>
	public class AutoRefreshOwnOrdersWorker : AutoRefreshWorker
	{
		public const int PERIOD_MS = 2000;
		private volatile bool _enabled;

		internal AutoRefreshOwnOrdersWorker(DataCache cache)
			: base(cache, PERIOD_MS)
		{
		}

		public bool EnableRefreshOwnOrders
		{
			set { _enabled = value; }
		}

		internal override List<TableRequest> CreateRequests()
		{
			List<TableRequest> requests = new List<TableRequest>();
			if (_enabled)
			{
				requests.Add(Cache.CreateRequest(Cache.Orders.MyOrdersTable.TableName, null));
				requests.Add(Cache.CreateRequest(Cache.Orders.MyAddrOrdersTable.TableName, null));
				TableRequest deals = Cache.CreateUserDealsRequest();
				if (deals != null)
					requests.Add(deals);
			}
			return requests;
		}
	}
}
