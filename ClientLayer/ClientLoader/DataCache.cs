using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DXChannels;
using DXChannels.DXQueries;
using DXChannels.Proxies;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;

namespace ClientLoader
{
	/// <summary>
	/// The client's copy of the server tables. Refreshes run on a worker thread, one after another; their rows are
	/// merged into the DataSet and the events raised on the sync control's (UI) thread, so code that waits pumping
	/// messages (TableRefresher.SyncRefresh) sees them. TableRefreshed (sender: the table name) follows every
	/// refresh, failed or not; SuccessTableRefreshed only a successful one. Writes (SendChanges, orders, gateway
	/// actions, archive pages) are synchronous and throw the server's error.
	/// </summary>
	public class DataCache
	{
		public delegate bool ImportONEventHandler();

		/// <summary>Failed background refreshes in a row that raise ErrorOverdraft.</summary>
		private const int ERROR_OVERDRAFT = 3;
		private readonly MainDataset _ds;
		private readonly Control _syncControl;
		private readonly Guid _userId;
		private readonly BlockingCollection<Action> _jobs = new BlockingCollection<Action>();
		private readonly HashSet<DataTable> _filled = new HashSet<DataTable>();
		/// <summary>The tables refreshed with success since login or the last reconnect (UI thread).</summary>
		private readonly HashSet<string> _refreshed = new HashSet<string>();
		private volatile ServerTablesProxy _proxy;
		private volatile bool _connectionLost;
		private long _servTimeSpan = TimeSpan.MinValue.Ticks;
		private int _failures;
		private volatile Action _reloadDeals;
		private volatile Func<TableRequest> _userDealsRequest;

		public event EventHandler TableRefreshed;
		/// <summary>Sender: a SuccessTableRefreshedParam.</summary>
		public event EventHandler SuccessTableRefreshed;
		/// <summary>The connection came back; the tables were emptied and are being loaded again.</summary>
		public event EventHandler Reconnect;
		/// <summary>Background refreshes keep failing (raised on the worker thread).</summary>
		public event EventHandler ErrorOverdraft;
		/// <summary>Something arrived for the user: a new message or an order addressed to the user's client.</summary>
		public event EventHandler DoUserNotification;
		/// <summary>Asks whether transactions may be imported through COM.</summary>
		public event ImportONEventHandler ImportON;
		/// <summary>Rows added or changed by a refresh or an order call (UI thread).</summary>
		internal event Action<DataTable, List<DataRow>> RowsMerged;

		/// <param name="syncControl">The main window: refresh results are handled on its thread.</param>
		public DataCache(ServerTablesProxy serverTablesProxy, MainDataset ds, Control syncControl, Guid userId)
		{
			_proxy = serverTablesProxy;
			_ds = ds;
			_syncControl = syncControl;
			_userId = userId;
			Orders = new OrderDataCache(ds);
			Portfolio = new PortfolioDataCache();
			Arc = new ArcDataCache(this);
			Thread worker = new Thread(Work);
			worker.IsBackground = true;
			worker.Name = "DataCache";
			worker.Start();
			AutoRefreshTables = new AutoRefreshTablesWorker(this);
			AutoRefreshOwnOrders = new AutoRefreshOwnOrdersWorker(this);
		}

		internal MainDataset DataSet
		{
			get { return _ds; }
		}

		internal OrderDataCache Orders { get; private set; }
		internal PortfolioDataCache Portfolio { get; private set; }
		internal ArcDataCache Arc { get; private set; }

		/// <summary>Polls the tables the open views registered, for the tickers they show.</summary>
		public AutoRefreshTablesWorker AutoRefreshTables { get; private set; }
		/// <summary>Polls the user's own orders and the orders addressed to the user's clients, once enabled.</summary>
		public AutoRefreshOwnOrdersWorker AutoRefreshOwnOrders { get; private set; }

		/// <summary>Replaced after a relogin.</summary>
		public ServerTablesProxy ServerTablesProxy
		{
			get { return _proxy; }
			set { _proxy = value; }
		}

		/// <summary>Set by the application while the connection is down: background refreshes are not sent then.</summary>
		public bool ConnectionLost
		{
			get { return _connectionLost; }
			set
			{
				bool restored = _connectionLost && !value;
				_connectionLost = value;
				_failures = 0;
				// The deals the reconnect emptied are asked for again once the connection is back.
				Action reloadDeals = _reloadDeals;
				if (restored && reloadDeals != null)
					reloadDeals();
			}
		}

		/// <summary>Exchange time zone minus the local one (local time + diff = server time).</summary>
		public TimeSpan LocalTimeZoneDiff { get; set; }

		/// <summary>Local time minus server time, from the last refresh; TimeSpan.MinValue until one succeeded.</summary>
		public TimeSpan ServTimeSpan
		{
			get { return new TimeSpan(Interlocked.Read(ref _servTimeSpan)); }
		}

		public Control SyncControl
		{
			get { return _syncControl; }
		}

		public Guid UserId
		{
			get { return _userId; }
		}

		public void RefreshTable(string tableName)
		{
			RefreshTablesWithFilters(new string[] { tableName }, null);
		}

		/// <summary>Starts refreshing the tables (with the filter's ids, if any); each is reported by TableRefreshed.</summary>
		public void RefreshTablesWithFilters(string[] tableNames, StandartFilterInfo filterInfo)
		{
			Guid[] ids = filterInfo == null ? null : filterInfo.Ids;
			List<TableRequest> requests = new List<TableRequest>();
			foreach (string name in tableNames)
				requests.Add(CreateRequest(name, ids));
			Refresh(requests, RaiseTableRefreshed, null);
		}

		/// <summary>Sends the DataSet's pending changes; on failure they are rejected and the error thrown.</summary>
		public void SendChanges()
		{
			if (_syncControl.InvokeRequired)
			{
				_syncControl.Invoke(new MethodInvoker(SendChanges));
				return;
			}
			DataSet changes = _ds.GetChanges();
			if (changes == null)
				return;
			try
			{
				_proxy.SendChanges(changes);
				_ds.AcceptChanges();
			}
			catch
			{
				_ds.RejectChanges();
				throw;
			}
		}

		/// <summary>Places an order (signed when sign is given); its row joins OrderTable and the user's orders.</summary>
		public void AddOrder10(Form f, Guid tickerId, Guid clientId, Guid userId, byte orderType, bool isSell, int amount, decimal price,
			byte[] gateData, Guid addrId, string territorialCode, bool commSecurity, bool isMM, Guid targetAdrDealMessageId,
			Guid targetAdrOrderId, Guid orderId, string telegram, byte[] sign, Guid certId)
		{
			DXRows row = _proxy.AddOrder(new DXAddOrder(orderId, tickerId, clientId, userId, orderType, isSell, amount, price, gateData,
				addrId, territorialCode, commSecurity, isMM, targetAdrDealMessageId, targetAdrOrderId, telegram, sign, certId));
			MergeOrder(row);
		}

		/// <summary>Withdraws an order whose rest is amount lots.</summary>
		public void DelOrder(Guid orderId, string telegram, byte[] sign, Guid certId, int amount)
		{
			MergeOrder(_proxy.DelOrder(new DXDelOrder(orderId, telegram, sign, certId, amount)));
		}

		/// <summary>Has the server register the gateway's clients it does not know yet (synchronous).</summary>
		public void UpdateClients(Guid gatewayId)
		{
			_proxy.UpdateClients(gatewayId);
		}

		public void UpdateGatewayState(Guid gatewayId, DXGatewayState.GatewayAction action)
		{
			_proxy.UpdateGatewayState(gatewayId, action);
			RunOnUi(delegate
			{
				MainDataset.GatewayTableRow row = _ds.GatewayTable.FindByid(gatewayId);
				if (row != null && row.RowState == DataRowState.Unchanged)
				{
					row.paused = action == DXGatewayState.GatewayAction.Pause;
					row.AcceptChanges();
				}
			});
		}

		/// <summary>One page of the ticker's candles from the interval number on; an empty table means no more.</summary>
		public MainDataset.ArcCandelsTemplDataTable GetArcQuotationData(Guid tickerId, int fromIntervalNumber, AcrQuotationFactory.IntervalType intervalType)
		{
			MainDataset.ArcCandelsTemplDataTable table = new MainDataset.ArcCandelsTemplDataTable();
			TableMerger.Merge(table, _proxy.GetArcQuotationData(tickerId, fromIntervalNumber, intervalType), null);
			return table;
		}

		/// <summary>Loads the deals of the user's clients since dtStart (local time; MinValue: all), at most maxCount newest (-1: all).</summary>
		public void DownloadUserDeals(DateTime dtStart, long maxCount)
		{
			_reloadDeals = () => DownloadUserDeals(dtStart, maxCount);
			DateTime since = dtStart == DateTime.MinValue ? dtStart : dtStart + LocalTimeZoneDiff;
			_userDealsRequest = () => new TableRequest(_ds.DealTable.TableName, _ds.DealTable, _proxy.ParametersCreator.CreateUserDeals(since, maxCount), null, null);
			Refresh(new List<TableRequest> { _userDealsRequest() }, RaiseTableRefreshed, null);
		}

		/// <summary>The last DownloadUserDeals asked again (null before the first one): new deals of the user's clients.</summary>
		internal TableRequest CreateUserDealsRequest()
		{
			Func<TableRequest> request = _userDealsRequest;
			return request == null ? null : request();
		}

		public void FireTableRefreshedEvent(string tableName)
		{
			RaiseTableRefreshed(tableName);
		}

		/// <summary>Grids of the table take its new rows (after a local change sent with SendChanges).</summary>
		public void FireUpdateGrids(string tableName)
		{
			EventHandler handler = SuccessTableRefreshed;
			if (handler != null)
				handler(new SuccessTableRefreshedParam(new Dictionary<string, Guid[]> { { tableName, new Guid[0] } }), EventArgs.Empty);
		}

		/// <summary>Whether the table was refreshed since login or the last reconnect: a grid opened later waits for no refresh.</summary>
		public bool IsTableRefreshed(string tableName)
		{
			return _refreshed.Contains(tableName);
		}

		public void FireReconnectEvent()
		{
			_refreshed.Clear();
			EventHandler handler = Reconnect;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>The ImportON answer; false when nobody answers.</summary>
		public bool FireDoImportONEvent()
		{
			ImportONEventHandler handler = ImportON;
			return handler != null && handler();
		}

		private void RaiseTableRefreshed(string tableName)
		{
			EventHandler handler = TableRefreshed;
			if (handler != null)
				handler(tableName, EventArgs.Empty);
		}

		/// <summary>
		/// What refreshing the named table means: a MainDataset table (with ids: the rows of its standard filter),
		/// the user's order tables of OrderDataCache, or a table of the client's own (nothing to fetch).
		/// </summary>
		internal TableRequest CreateRequest(string name, Guid[] ids)
		{
			DXStandartParametersCreator creator = _proxy.ParametersCreator;
			if (name == Orders.MyOrdersTable.TableName)
				return new TableRequest(name, Orders.MyOrdersTable, creator.CreateOwnOrders(), r => true, _ds.OrderTable);
			if (name == Orders.MyAddrOrdersTable.TableName)
				return new TableRequest(name, Orders.MyAddrOrdersTable, creator.CreateOrdersToOwn(), r => true, _ds.OrderTable);
			if (!creator.ContainsTable(name))
				return new TableRequest(name, null, null, null, null);
			DXTableParameters p = creator.Create(name, ids);
			Predicate<DataRow> removable = r => true;
			if (ids != null)
			{
				HashSet<Guid> set = new HashSet<Guid>(ids);
				string column = p.FilterColumn;
				removable = r => r[column] is Guid && set.Contains((Guid)r[column]);
			}
			return new TableRequest(name, _ds.Tables[name], p, removable, null);
		}

		/// <summary>
		/// Queues the requests as one query. On the UI thread then: rows merged, SuccessTableRefreshed (on success),
		/// reportRefreshed for each table, completed.
		/// </summary>
		internal void Refresh(List<TableRequest> requests, Action<string> reportRefreshed, Action completed)
		{
			Post(delegate
			{
				List<TableRequest> remote = requests.Where(r => r.Parameters != null).ToList();
				DXRows[] rows = null;
				Exception error = null;
				if (remote.Count > 0 && !_connectionLost)
				{
					try
					{
						DateTime serverTime;
						rows = _proxy.RefreshTables(remote.Select(r => r.Parameters).ToArray(), out serverTime);
						Interlocked.Exchange(ref _servTimeSpan, (DateTime.Now - serverTime).Ticks);
						_failures = 0;
					}
					catch (Exception ex)
					{
						error = ex;
					}
				}
				bool success = error == null && (rows != null || remote.Count == 0);
				OnUi(delegate
				{
					try
					{
						try
						{
							if (error != null)
								ClientLogger.ShowErrorInPanel(error, false);
							if (rows != null)
							{
								for (int i = 0; i < remote.Count; i++)
									Merge(remote[i], rows[i]);
							}
							if (success)
							{
								Dictionary<string, Guid[]> tables = new Dictionary<string, Guid[]>();
								foreach (TableRequest request in requests)
									tables[request.Name] = request.Ids ?? new Guid[0];
								_refreshed.UnionWith(tables.Keys);
								EventHandler handler = SuccessTableRefreshed;
								if (handler != null)
									handler(new SuccessTableRefreshedParam(tables), EventArgs.Empty);
							}
						}
						catch (Exception ex)
						{
							ClientLogger.ShowErrorInPanel(ex, false);
						}
						foreach (TableRequest request in requests)
							reportRefreshed(request.Name);
					}
					finally
					{
						if (completed != null)
							completed();
					}
				});
				if (error != null && ++_failures >= ERROR_OVERDRAFT && !_connectionLost)
				{
					_failures = 0;
					EventHandler handler = ErrorOverdraft;
					if (handler != null)
						handler(this, EventArgs.Empty);
				}
			}, completed);
		}

		private void Merge(TableRequest request, DXRows rows)
		{
			bool filled = _filled.Contains(request.Target);
			int added;
			OnRowsMerged(request.Target, TableMerger.Merge(request.Target, rows, request.Removable, out added));
			_filled.Add(request.Target);
			if (request.AlsoInto != null)
				OnRowsMerged(request.AlsoInto, TableMerger.Merge(request.AlsoInto, rows, null));
			bool news = request.Target == _ds.MessagesTable || request.Target == Orders.MyAddrOrdersTable;
			if (news && filled && added > 0)
			{
				EventHandler handler = DoUserNotification;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}
		}

		private void OnRowsMerged(DataTable table, List<DataRow> rows)
		{
			Action<DataTable, List<DataRow>> handler = RowsMerged;
			if (handler != null && rows.Count > 0)
				handler(table, rows);
		}

		/// <summary>The order row an order call returned joins OrderTable and, for the user's client, the user's orders.</summary>
		private void MergeOrder(DXRows row)
		{
			RunOnUi(delegate
			{
				OnRowsMerged(_ds.OrderTable, TableMerger.Merge(_ds.OrderTable, row, null));
				OnRowsMerged(Orders.MyOrdersTable, TableMerger.Merge(Orders.MyOrdersTable, row, null));
			});
		}

		/// <summary>Runs the job on the worker thread; a job that cannot be queued any more (stopped) just completes.</summary>
		internal void Post(Action job, Action notQueued)
		{
			try
			{
				_jobs.Add(job);
			}
			catch (InvalidOperationException)
			{
				if (notQueued != null)
					notQueued();
			}
		}

		/// <summary>Queues the action on the UI thread (dropped when the window is gone).</summary>
		internal void OnUi(Action action)
		{
			try
			{
				if (_syncControl.InvokeRequired)
					_syncControl.BeginInvoke(action);
				else
					action();
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>Runs the action on the UI thread and waits for it.</summary>
		private void RunOnUi(Action action)
		{
			if (_syncControl.InvokeRequired)
				_syncControl.Invoke(action);
			else
				action();
		}

		private void Work()
		{
			foreach (Action job in _jobs.GetConsumingEnumerable())
			{
				try
				{
					job();
				}
				catch (Exception ex)
				{
					OnUi(() => ClientLogger.ShowErrorInPanel(ex, false));
				}
			}
		}

		/// <summary>Stops polling and the worker (a new cache replaces this one).</summary>
		internal void Stop()
		{
			AutoRefreshTables.Stop();
			AutoRefreshOwnOrders.Stop();
			_jobs.CompleteAdding();
		}
	}

	/// <summary>One table of a refresh: where its rows go and which of the rows there it replaces.</summary>
	internal class TableRequest
	{
		public TableRequest(string name, DataTable target, DXTableParameters parameters, Predicate<DataRow> removable, DataTable alsoInto)
		{
			Name = name;
			Target = target;
			Parameters = parameters;
			Removable = removable;
			AlsoInto = alsoInto;
			Ids = parameters == null ? null : parameters.Ids;
		}

		/// <summary>The name reported in TableRefreshed.</summary>
		public string Name { get; private set; }
		public DataTable Target { get; private set; }
		/// <summary>Null: a table of the client's own, nothing to fetch.</summary>
		public DXTableParameters Parameters { get; private set; }
		/// <summary>Rows of Target the answer replaces (those missing from it go); null: rows are only added or updated.</summary>
		public Predicate<DataRow> Removable { get; private set; }
		/// <summary>Another table the rows are added to or updated in.</summary>
		public DataTable AlsoInto { get; private set; }
		public Guid[] Ids { get; private set; }
	}

	/// <summary>Puts rows from the server into a table by its primary key.</summary>
	internal static class TableMerger
	{
		public static List<DataRow> Merge(DataTable table, DXRows rows, Predicate<DataRow> removable)
		{
			int added;
			return Merge(table, rows, removable, out added);
		}

		/// <summary>
		/// Adds the rows the table lacks and updates the others (rows with local changes not yet sent are left
		/// alone); with removable, the table's unchanged rows it accepts that the answer lacks are removed. A table
		/// without a key is refilled. Returns the rows added or changed; added counts the new ones.
		/// </summary>
		public static List<DataRow> Merge(DataTable table, DXRows rows, Predicate<DataRow> removable, out int added)
		{
			List<DataRow> changed = new List<DataRow>();
			added = 0;
			int[] map = new int[table.Columns.Count];
			for (int i = 0; i < map.Length; i++)
				map[i] = rows.IndexOf(table.Columns[i].ColumnName);
			DataColumn[] key = table.PrimaryKey;
			if (key.Length == 0 && removable != null)
				table.Clear();
			HashSet<DataRow> seen = new HashSet<DataRow>();
			foreach (object[] values in rows.Rows)
			{
				DataRow row = null;
				if (key.Length > 0)
				{
					object[] keyValues = new object[key.Length];
					for (int i = 0; i < key.Length; i++)
						keyValues[i] = map[key[i].Ordinal] < 0 ? null : values[map[key[i].Ordinal]];
					row = table.Rows.Find(keyValues);
				}
				if (row == null)
				{
					row = table.NewRow();
					Set(row, values, map);
					table.Rows.Add(row);
					row.AcceptChanges();
					added++;
					changed.Add(row);
				}
				else if (row.RowState == DataRowState.Unchanged && Differs(row, values, map))
				{
					row.BeginEdit();
					Set(row, values, map);
					row.EndEdit();
					row.AcceptChanges();
					changed.Add(row);
				}
				seen.Add(row);
			}
			if (removable != null && key.Length > 0)
			{
				foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
				{
					if (row.RowState == DataRowState.Unchanged && !seen.Contains(row) && removable(row))
						table.Rows.Remove(row);
				}
			}
			return changed;
		}

		private static void Set(DataRow row, object[] values, int[] map)
		{
			for (int i = 0; i < map.Length; i++)
			{
				if (map[i] >= 0)
					row[i] = values[map[i]] ?? DBNull.Value;
			}
		}

		private static bool Differs(DataRow row, object[] values, int[] map)
		{
			for (int i = 0; i < map.Length; i++)
			{
				if (map[i] < 0)
					continue;
				object a = row[i];
				object b = values[map[i]] ?? DBNull.Value;
				byte[] bytesA = a as byte[];
				byte[] bytesB = b as byte[];
				if (bytesA != null && bytesB != null ? !bytesA.SequenceEqual(bytesB) : !a.Equals(b))
					return true;
			}
			return false;
		}
	}
}
