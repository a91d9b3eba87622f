/*
 * Refreshes a set of tables through the client data cache and reports when every one has come
 * back. Callers fill TablesForRefresh and then call Refresh, which copies the names into a pending
 * list and subscribes to the cache's TableRefreshed event. Each event removes one name, and the
 * last one raises RefreshOK, unsubscribes and clears the busy flag. SyncRefresh waits on the same
 * pending list, and Destroy ends that wait.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

namespace CommonLib
{
	public class TableRefresher
	{
		private ArrayList _tableNames;
		private ArrayList _refreshedTable;
		private bool		  _bIsRefreshing;
		public event System.EventHandler RefreshOK;
        private bool _bIsClose;

		public TableRefresher()
		{
			_tableNames = new ArrayList();
			_refreshedTable = new ArrayList();
			
			_bIsRefreshing = false;
            _bIsClose = false;
		}

        ~TableRefresher()
        {
            try
            {
                _bIsClose = true;
                _tableNames.Clear();
                ClientLoader.ClientDataCache.Instance.DataCache.TableRefreshed -= new EventHandler(DataCache_TableRefreshed);
            }
            catch
            {
            }
        }

		public ArrayList TablesForRefresh
		{
			get { return _tableNames; }
		}

        public void Destroy()
        {
            try
            {
                _bIsClose = true;
                _tableNames.Clear();
			    ClientLoader.ClientDataCache.Instance.DataCache.TableRefreshed -= new EventHandler(DataCache_TableRefreshed);            
            }
            catch
            {
            }
        }

		public void Refresh( ClientLoader.StandartFilterInfo filterInfo )
		{
			// A call made while a refresh is running is ignored rather than queued, so its filter
			// is never used.
			if( _bIsRefreshing ) return;

			_bIsRefreshing = true;
            
			_refreshedTable.Clear();
			// The pending copy lets TablesForRefresh change during a refresh without affecting
			// which names still have to arrive.
			_refreshedTable.AddRange( _tableNames );

			ClientLoader.ClientDataCache.Instance.DataCache.TableRefreshed += new EventHandler( DataCache_TableRefreshed );
			ClientLoader.ClientDataCache.Instance.DataCache.RefreshTablesWithFilters(
				(string[])_refreshedTable.ToArray(typeof(string)),				
				filterInfo);
		}

        /// <summary>
        /// Синхронное обновление.
        /// </summary>
        public bool SyncRefresh(ClientLoader.StandartFilterInfo filterInfo)
        {
            bool bRefreshRes = true;

            Refresh(filterInfo);
            // Lets queued window messages run every 100 ms while waiting. Destroy sets _bIsClose,
            // which ends the wait with false.
            while (_refreshedTable.Count > 0)
            {
                Application.DoEvents();
                Thread.Sleep(100);
                if (_bIsClose)
                {
                    bRefreshRes = false;
                    break;
                }
            }   

            return bRefreshRes;
        }

		private void DataCache_TableRefreshed(object sender, System.EventArgs e)
		{
            try
            {
                if (sender != null)
                {
                    string tableName = (string)sender;
                    // For example, with pending {"A", "B"}, the event for "A" leaves one name, and
                    // the event for "B" empties the list and completes the refresh.
                    _refreshedTable.Remove(tableName);
                    if (_refreshedTable.Count <= 0)
                    {                        
                        if (RefreshOK != null) RefreshOK(null, null);
                        ClientLoader.ClientDataCache.Instance.DataCache.TableRefreshed -= new EventHandler(DataCache_TableRefreshed);
                        _bIsRefreshing = false;
                    }
                }
            }
            catch
            {
            }
		}

		public bool IsRefreshing
		{
			get { return _bIsRefreshing; }
		}
	}
}
