/*
 * DevExpress grid bound to a DataView over a cached table that hides rows marked deleted and shows
 * only what the current filter allows. Init binds the view and subscribes to the host, the parent
 * control and the shared data cache. Load asks the cache to refresh the table. SetFilter prepares
 * a full filter but first applies one that matches nothing. When the cache reports the table
 * refreshed, the full filter is swapped in and the loading state ends. While the view has no rows,
 * Paint draws either a loading message or a no-data message, and the focus handlers tell the host
 * which navigation and wrapper are current.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;


using ClientLoader;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.Data.Filtering;

using System.Globalization;

namespace CommonLib
{
	public class GridControlEx : DevExpress.XtraGrid.GridControl
	{
		public IBSHost				_iBSHost;
		protected string			_strTableName;
		private System.Windows.Forms.Timer		_focusTimer;
		private bool				_bIsApplyFocus;
		private RSUserControl		_parentCtrl;
		
		private string				_strFilter;
		private string				_strAllFilter;
		private string				_strEmptyFilter;

		private bool				_bIsLoadRefresh;
		private Guid				_id;

		/// <summary>
		/// Created by Init or SetDataSource; the filter methods assume it already exists.
		/// </summary>
		private	DataView		_dv;
        /// <summary>
        /// Starts true and is set true again by SetEmptyFilter and on reconnect; a successful
        /// refresh of this table clears it. Paint reads it to choose its message.
        /// </summary>
        private bool _bIsLoading = true;
        public bool IsLoadingData
        {
            get { return _bIsLoading; }
            set { _bIsLoading = value; }
        }
		/// <summary>
		/// When false, an empty grid shows the no-data text even while loading.
		/// </summary>
		private bool _bIsLoadingSupport = true;
        public bool IsLoadingSupport
        {
            get { return _bIsLoadingSupport; }
            set { _bIsLoadingSupport = value; }
        }
		public string _loadInfo = "Идет загрузка данных...";
		public string _noDataInfo = "Данных нет.";

		public GridControlEx() : base()
		{
			_iBSHost = null;
			_strTableName = null;
			_focusTimer = null;
			_bIsApplyFocus = false;
			_id = Guid.Empty;
			Paint += new System.Windows.Forms.PaintEventHandler(GridControlEx_Paint);
		}

		/// <summary>
		/// Same as the three-argument Init, but afterwards it overrides the refresh-on-load choice,
		/// which that Init sets to true.
		/// </summary>
		public void Init(DataTable dataTable, IBSHost iBSHost, RSUserControl parentCtrl, bool bIsLoadRefresh)
		{
			Init(dataTable, iBSHost, parentCtrl);
			_bIsLoadRefresh = bIsLoadRefresh;
		}

		/// <summary>
		/// Rebinds to another table and reapplies the deleted filter, but leaves the stored full
		/// and empty filters unchanged.
		/// </summary>
		public void SetDataSource(DataTable dataTable)
		{
			_dv = new DataView(dataTable);

			_strFilter = null;
			// The name of the user table's deleted column is used as the name to look for in any
			// table; tables without that column get no filter.
			if (dataTable.Columns[ClientDataCache.Instance.DataSet.UserTable.deletedColumn.ColumnName] != null)
			{
				_strFilter = string.Format("{0} = false", ClientDataCache.Instance.DataSet.UserTable.deletedColumn.ColumnName);
				_dv.RowFilter = _strFilter;
			}
			DataSource = _dv;
		}

		public RSUserControl ParentControl
		{
			get
			{
				return _parentCtrl;
			}
		}

        public DataView FilterDataView
        {
            get
            {
                return _dv;
            }
        }

		/// <summary>
		/// Should be called once before the filter methods are used. It binds the view, makes the
		/// deleted filter the starting full filter, and subscribes to host, parent and cache
		/// events.
		/// </summary>
		public void Init(DataTable dataTable, IBSHost iBSHost, RSUserControl parentCtrl)
		{
			_bIsLoadRefresh = true;
			_dv = new DataView(dataTable);
			_strFilter = null;
			if (dataTable.Columns[ClientDataCache.Instance.DataSet.UserTable.deletedColumn.ColumnName] != null)
			{
				_strFilter = string.Format("{0} = false", ClientDataCache.Instance.DataSet.UserTable.deletedColumn.ColumnName);
				_dv.RowFilter = _strFilter;
			}
			_strAllFilter = _strFilter;
			DataSource = _dv;

			_iBSHost = iBSHost;

			_strTableName = dataTable.TableName;

			Load += new EventHandler(GridControlEx_Load);

			_focusTimer = new System.Windows.Forms.Timer();
			// A 50 ms timer, but it is only created and wired here; nothing shown here starts it.
			_focusTimer.Interval = 50;
			_focusTimer.Tick += new EventHandler(_focusTimer_Tick);
			_bIsApplyFocus = false;

			LostFocus +=new EventHandler(GridControlEx_LostFocus);
			GotFocus +=new EventHandler(GridControlEx_GotFocus);

			_parentCtrl = parentCtrl;
			if (_parentCtrl != null)
			{
				_parentCtrl.FontChanged += new EventHandler(_parentCtrl_FontChanged);
				_parentCtrl.ForeColorChanged += new EventHandler(_parentCtrl_ForeColorChanged);
			}

			MenuManager = _iBSHost.BarManager;
			// These subscriptions are removed in Dispose.
			ClientDataCache.Instance.DataCache.SuccessTableRefreshed += new EventHandler(DataCache_SuccessTableRefreshed);
            ClientDataCache.Instance.DataCache.Reconnect += new EventHandler(DataCache_Reconnect);
		}
		
		public string TableName
		{
			get
			{
				return _strTableName;
			}
			set
			{
				_strTableName = value;
			}
		}

		/// <summary>
		/// Stores the full filter, for example "((col IN
		/// (Convert('g1','System.Guid'),Convert('g2','System.Guid'))) AND (deleted = false))". It
		/// then applies a filter matching a freshly generated Guid, which in practice hides every
		/// row until a refresh or SetNewFilter applies the full filter.
		/// </summary>
		public void SetFilter(string strColumnName, Guid[] ids)
		{
			_strAllFilter = null;

			string strFilter = null;

			if (ids == null || ids.Length == 0)
			{
				_strAllFilter = string.Format("{0} = '{1}'", strColumnName, Guid.Empty.ToString());
			}
			else
			{
				foreach (Guid id in ids)
				{
					if (_strAllFilter != null)
					{
						_strAllFilter += ",";
					}
					strFilter= string.Format("Convert('{0}','System.Guid')", id.ToString());
					_strAllFilter += strFilter;
				} 
				_strAllFilter = strColumnName + " IN (" + _strAllFilter + ")";
			}
			
			if (_strFilter != null && _strFilter.Length > 0)
			{
				_strAllFilter = string.Format("(({0}) AND ({1}))", _strAllFilter, _strFilter);
			}
			else
			{
				_strAllFilter = string.Format("({0})", _strAllFilter);
			}

			_strEmptyFilter =  string.Format("{0} = '{1}'", strColumnName, Guid.NewGuid().ToString());
			_dv.RowFilter = _strEmptyFilter;
		}
		
		/// <summary>
		/// Shows rows whose id is in the list or whose date column is earlier than dt, combined
		/// with the deleted filter, and applies the result at once.
		/// </summary>
		public void SetFilter(string strColumnName, DateTime dt, string strColumnIdName, Guid[] ids)
		{
			_strAllFilter = null;

			string strFilter = null;
			foreach (Guid id in ids)
			{
				if (_strAllFilter != null)
				{
					_strAllFilter += ",";
				}
				strFilter= string.Format("Convert('{0}','System.Guid')", id.ToString());
				_strAllFilter += strFilter;
			} 
			_strAllFilter = "(" + strColumnIdName + " IN (" + _strAllFilter + "))";

			CultureInfo ci = CultureInfo.InvariantCulture;
			// The invariant culture keeps the #date# literal in a format the DataView expression
			// parser accepts, whatever the current culture is.
			_strAllFilter += string.Format(ci.DateTimeFormat, "OR ({0} < #{1}#)", strColumnName, dt);

			if (_strFilter != null && _strFilter.Length > 0)
			{
				_strAllFilter = string.Format("(({0}) AND ({1}))", _strAllFilter, _strFilter);
			}
			else
			{
				_strAllFilter = string.Format("({0})", _strAllFilter);
			}
			_dv.RowFilter = _strAllFilter;
		}
		
		/// <summary>
		/// Builds the filter as SetFilter does, then applies the full filter immediately instead of
		/// waiting for a refresh.
		/// </summary>
		public void SetNewFilter(string strColumnName, Guid[] ids)
		{
			SetFilter(strColumnName, ids);
			_dv.RowFilter = _strAllFilter;
		}
		
		public string AllFilter
		{
			get
			{
				return _strAllFilter;
			}
			set
			{
				_strAllFilter = value;
			}
		}

		/// <summary>
		/// Hides the rows again and marks the grid as loading, so Paint shows the loading text
		/// until the next refresh of this table.
		/// </summary>
		public void SetEmptyFilter()
		{
			_dv.RowFilter = _strEmptyFilter;

            _bIsLoading = true;
		}

		public string GetEmptyFilter()
		{
			return _strEmptyFilter;
		}

		private void GridControlEx_GotFocus(object sender, EventArgs e)
		{
			GotCtrlFocus();
			_bIsApplyFocus = true;
		}

		private void GridControlEx_LostFocus(object sender, EventArgs e)
		{
			_iBSHost.CurrentControlNavigation = null;
			_iBSHost.CurrentControlWrapper = null;
			_bIsApplyFocus = false;
		}


		/// <summary>
		/// Stops itself so that it acts once per start. If focus is still pending, it focuses the
		/// control three levels up and then this grid again.
		/// </summary>
		private void _focusTimer_Tick(object sender, EventArgs e)
		{
			_focusTimer.Stop();
			if (_bIsApplyFocus)
			{
				_bIsApplyFocus = false;

				if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent.Parent != null)
				{
					this.Parent.Parent.Parent.Focus();
					Focus();
				}
			}
		}
 

		public IBSHost IBSHost
		{
			get
			{
				return _iBSHost;
			}
		}

		/// <summary>
		/// Navigation is published only when the focused view's exact runtime type is GridViewEx.
		/// The wrapper comes from the parent control's Tag.
		/// </summary>
		private void GotCtrlFocus()
		{
			if (_iBSHost != null)
			{
				if (FocusedView != null && FocusedView.GetType() == typeof(GridViewEx))
				{
					_iBSHost.CurrentControlNavigation = 
						((GridViewEx)FocusedView).ControlGridNavigation;
				}
				else
				{
					_iBSHost.CurrentControlNavigation = null;
				}
				
				if (_parentCtrl != null && _parentCtrl.Tag != null)
				{
					_iBSHost.CurrentControlWrapper = (UserControlWrapper)_parentCtrl.Tag;
				}
			}
		}

		/// <summary>
		/// Switches the messages to English unless the UI language is Russian, then asks the cache
		/// to refresh this table if Init allowed it; errors are shown on the parent control.
		/// </summary>
		private void GridControlEx_Load(object sender, System.EventArgs e)
		{
			if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language !=
				SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
			{
				_loadInfo = "Downloading...";
				_noDataInfo = "No data";
			}
			try
			{
				if (_bIsLoadRefresh)
				{
					ClientDataCache.Instance.DataCache.RefreshTable(_strTableName);
				}
			}
			catch (Exception err)
			{
				ClientLogger.ShowError(_parentCtrl, err);
			}
		}
		
		private void _parentCtrl_FontChanged(object sender, EventArgs e)
		{
			this.Font = _parentCtrl.Font;
			if (FocusedView != null && ((GridView)FocusedView).Appearance != null)
			{
				((GridView)FocusedView).Appearance.Row.Font = this.Font;
			}
		}
 
		private void _parentCtrl_ForeColorChanged(object sender, EventArgs e)
		{
			if (FocusedView != null && ((GridView)FocusedView).Appearance != null)
			{
				((GridView)FocusedView).Appearance.Row.ForeColor = this.ForeColor;
			}
		}

		/// <summary>
		/// Reacts only when the refreshed set includes this table and, when ElementId is set, only
		/// when the refreshed ids include it. The full filter is assigned only if it differs from
		/// the current one and the two are not both null or empty. Loading ends, and a grid that
		/// was loading on entry is repainted so the message updates.
		/// </summary>
		private void DataCache_SuccessTableRefreshed(object sender, EventArgs e)
		{
			// The cache passes its refresh details as the sender, not as the event arguments.
			SuccessTableRefreshedParam	param = (SuccessTableRefreshedParam)sender;
            bool bIsLoadingPrev;
            bIsLoadingPrev = _bIsLoading;
			if (param.IsTableExist(_strTableName))
			{
				if (_id != Guid.Empty)
				{
					foreach(Guid id in param.GetIds(_strTableName))
					{
						if (id == _id)
						{
							if (_dv.RowFilter != _strAllFilter)
							{
								if (string.IsNullOrEmpty(_dv.RowFilter) == false || 
									string.IsNullOrEmpty(_strAllFilter) == false)
								{
									_dv.RowFilter = _strAllFilter;
								}
							}
							

                            _bIsLoading = false;
						}
					}
				}
				else
				{
					if (_dv.RowFilter != _strAllFilter)
					{
						if (string.IsNullOrEmpty(_dv.RowFilter) == false ||
							string.IsNullOrEmpty(_strAllFilter) == false)
						{
							_dv.RowFilter = _strAllFilter;
						}
					}
					
					
                    _bIsLoading = false;
				}
                if (bIsLoadingPrev == true)
                {
                    Refresh();
                }
			}
		}

        public Guid ElementId
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Draws a centered gray message over an empty grid. With the group panel shown and the
        /// footer and filter panel hidden, the title height is 55 and the offset is 65. A view 265
        /// high leaves 200, so the text band starts at 55 - 10 + 100 = 145 and is 100 high. Nothing
        /// is drawn when no height is left.
        /// </summary>
        private void GridControlEx_Paint(object sender, PaintEventArgs e)
        {
            string strInfo;
            if (!IsDesignMode)
            {
                if (MainView != null)
                {
                    GridViewEx gridView = (GridViewEx)MainView;
                    if (gridView.RowCount <= 0)
                    {
                        if (_bIsLoading)
                        {
                            if (_bIsLoadingSupport)
                            {
                                strInfo = _loadInfo;
                            }
                            else
                            {
                                strInfo = _noDataInfo;
                            }
                        }
                        else
                        {
                            strInfo = _noDataInfo;
                        }

                        Font stringFont = new Font("Arial", 16);
                        SolidBrush stringBrush = new SolidBrush(Color.Gray);

                        int titleHeight = 22; // высота панели группировки
                        int footerHeight = 0; // подвал
                        int offsetHeight = 0;
                        if (gridView.OptionsView.ShowGroupPanel == true)
                        {
                            titleHeight += 33;
                        }
                        if (gridView.OptionsView.ShowFooter == true)
                        {
                            footerHeight += 17;
                        }
                        if (gridView.OptionsView.ShowFilterPanel == true)
                        {
                            footerHeight += 17;
                        }
                        offsetHeight = 10 + footerHeight + titleHeight;
                        if (gridView.ViewRectangle.Height - offsetHeight > 0)
                        {
                            Rectangle stringRectangle = new Rectangle(0, titleHeight - 10 + (gridView.ViewRectangle.Height - offsetHeight) / 2, gridView.ViewRectangle.Width, (gridView.ViewRectangle.Height - offsetHeight) / 2);
                            StringFormat stringFormat = new StringFormat();
                            stringFormat.Alignment = StringAlignment.Center;

                            e.Graphics.DrawString(strInfo, stringFont, stringBrush, stringRectangle, stringFormat);
                        }
                    }
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Tab and Ctrl+Shift+Tab both call the host's SelectNextWS, and the key still
            // goes on to the base grid.
            if ((keyData == (Keys.Tab | Keys.Control)) ||
                (keyData == (Keys.Tab | Keys.Control | Keys.Shift)))
            {
                _iBSHost.SelectNextWS();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// After a reconnect the grid goes back to the loading state and repaints, so an empty grid
        /// shows the loading text.
        /// </summary>
        private void DataCache_Reconnect(object sender, EventArgs e)
        {
            _bIsLoading = true;
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is created only by Init, which also adds the cache subscriptions, so a
            // non-null timer means there are subscriptions to remove from the shared cache.
            if (disposing && _focusTimer != null)
            {
                ClientDataCache.Instance.DataCache.SuccessTableRefreshed -= new EventHandler(DataCache_SuccessTableRefreshed);
                ClientDataCache.Instance.DataCache.Reconnect -= new EventHandler(DataCache_Reconnect);
            }
            base.Dispose(disposing);
        }

	}
}
