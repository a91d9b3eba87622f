/*
 * Registers a control's watched table and an Id filter with the shared client data cache's
 * auto-refresh list while the control is alive. InitRefresh stores the table and filter column.
 * SetRefreshFilter stores or swaps the Ids. The Load handler registers them once at run time, and
 * the Disposed handler removes them. InitRefresh and any early SetRefreshFilter have to run before
 * Load, because Load registers whatever values are stored at that moment.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace CommonLib
{
    /// <summary>
    /// Автообновляемый контрол
    /// </summary>
    public class AutoRefreshRSUserControl:RSUserControl
    {
        /// <summary>
        /// Table name passed to the auto-refresh list; it stays null until InitRefresh is called.
        /// </summary>
        private string _strTableForAutoRefresh;
        private string _strColumnFilter;
        private Guid[] _idsFilter;
        protected bool _bIsCumulativeFilter;

        /// <summary>
        /// Set after the first run-time Load. It decides whether SetRefreshFilter must re-register
        /// with the cache or only store the Ids.
        /// </summary>
        private bool _bLoaded;
    
        public AutoRefreshRSUserControl()
            : base()
        {
            _strTableForAutoRefresh = null;
            _idsFilter = null;
            _bIsCumulativeFilter = false;
    
            Load += new System.EventHandler(AutoRefreshRSUserControl_Load);
           
            Disposed += new EventHandler(AutoRefreshRSUserControl_Disposed);
        }

        /// <summary>
        /// strTableName - имя таблицы отлеживаемой для автообновления данных
        /// strColumnFilter - колонка таблицы используемая для фильтрации
        /// отлеживаемых данных по Id
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="strColumnFilter"></param>
        public void InitRefresh(string strTableName, string strColumnFilter)
        {
            _strTableForAutoRefresh = strTableName;
            _strColumnFilter = strColumnFilter;  
        }

        /// <summary>
        /// Ids - массив Id для фильтрации отлеживаемых данных
        /// </summary>
        /// <param name="ids"></param>
        public void SetRefreshFilter(Guid[] ids)
        {
            // After Load the old Ids are already registered with the cache, so they are disabled
            // before the new ones are stored and added.
            if (_bLoaded)
            {
                ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.DisableRefreshFilter(_strTableForAutoRefresh, _idsFilter);

                _idsFilter = ids;

                ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.AddTableWithTickerIds(
                    _strTableForAutoRefresh, _idsFilter);
            }
            else
            {
                _idsFilter = ids;
            }
        }

        private void AutoRefreshRSUserControl_Load(object sender, EventArgs e)
        {
            // DesignMode keeps the designer away from the cache, and _bLoaded keeps a second Load
            // from registering the same filter again.
            if (!DesignMode && !_bLoaded)
            {
                if (!_bIsCumulativeFilter)
                {
                    ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.AddTableWithTickerIds(
                        _strTableForAutoRefresh, _idsFilter);
                }
                else
                {
                    ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.AddTableWithTickerIds(
                        _strTableForAutoRefresh, _idsFilter);
                }

                _bLoaded = true;
            }
        }

        private void AutoRefreshRSUserControl_Disposed(object sender, EventArgs e)
        {
            // Errors while unregistering are shown in the panel rather than thrown, so disposal of
            // the control goes on.
            try
            {
                if (!_bIsCumulativeFilter)
                {
                    ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.DisableRefreshFilter(
                        _strTableForAutoRefresh, _idsFilter);
                }
                else
                {
                    ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.DisableRefreshFilter(
                        _strTableForAutoRefresh, _idsFilter);
                }

            }
            catch (Exception ex)
            {
                ClientLoader.ClientLogger.ShowErrorInPanel(ex, false);
            }        
        }
    }
}
