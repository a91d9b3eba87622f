/*
 * ChartEx is a candle chart that lives inside an RSUserControl and ties together a navigation
 * toolbar, a right-click context menu, delayed focus handling and archive candle data from an
 * ArcTableWorker. The constructor only seeds local state, and Init must run before focus, mouse,
 * settings or data calls, because those use _iBSHost, _focusTimer and _parentCtrl, which Init
 * assigns. ChangeInterval and RegistryForListenData register the chart with ArcDataCache under
 * _tableType and _id. ArcDataDownloaded then moves to the UI thread, sets the period, swaps the
 * worker subscription, appends candles in interval order and updates captions. After that, the
 * worker's row events add candles or replace the last one.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System;
using System.Data;

using BSChartControl;
using BSChartControl.ChartElements;
using BSChartControl.ManageIndicators;
using BSChartTypes;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Framework;

using static CommonLib.ClientSecurity;
using ClientLoader;

using DevExpress.XtraBars;

namespace CommonLib
{
    /// <summary>
    /// Chart control that also implements IArcTableWorker so it can be registered with ArcDataCache
    /// as the receiver for one ticker and interval.
    /// </summary>
    public class ChartEx : BSChart, IArcTableWorker
    {
        /// <summary>
        /// Published to the host as its current chart navigation when the chart gets focus or a
        /// left click.
        /// </summary>
        protected ControlChartNavigation _controlChartNavigation;
        /// <summary>
        /// Shared menu that is cleared and rebuilt on every right click.
        /// </summary>
        public ContextMenuWithSecurity _userContextMenu;
        protected bool _bEnableContextMenu;
        protected bool _bEnableNavigationToolBar;

        /// <summary>
        /// Live action state handed to the navigation in Init; it holds the current interval and
        /// the auto-scroll flag that both the toolbar and this class read.
        /// </summary>
        protected ChartActionSupported _actionSupported;
        /// <summary>
        /// Loaded from _actionSupported in Init, right after that object is handed to the
        /// navigation.
        /// </summary>
        protected ChartActionSupported _originalActionSupported;

        public IBSHost _iBSHost;

        /// <summary>
        /// One-shot 50 ms timer that delays the refocus requested by ChartEx_Enter.
        /// </summary>
        private System.Windows.Forms.Timer _focusTimer;
        /// <summary>
        /// Set by Enter and cleared by Leave, so a Leave that happens before the tick cancels the
        /// pending refocus.
        /// </summary>
        private bool _bIsApplyFocus;
        /// <summary>
        /// Guards against restarting the timer while it is already running, so several Enter calls
        /// within 50 ms give one refocus.
        /// </summary>
        private bool _bIsTimerStarted;

        private RSUserControl _parentCtrl;

        /// <summary>
        /// Key passed to ArcDataCache and to the auto-refresh table, identifying which ticker this
        /// chart listens to.
        /// </summary>
        private Guid _id;
        private ChartIndicator[] _chartIndicators;

        /// <summary>
        /// Current data source; assign it only through the ArcTableWorker property so the row event
        /// subscriptions stay balanced.
        /// </summary>
        private ArcTableWorker _arcTableWorker;
        private ArcDataCache.TableType _tableType;

        /// <summary>
        /// Created on the first properties request and reused for every later one.
        /// </summary>
        private IndicatorsManageForm _imf; 

        /// <summary>
        /// Last "show properties" item built by the right-click handler; its Tag carries the
        /// SelectedObjects captured at that click, which every menu handler reads.
        /// </summary>
        private BarButtonItem _propMenuItem;

        /// <summary>
        /// The auto-scroll flag is seeded from the chart, and BeginLoad puts the chart in its
        /// loading state before any data arrives.
        /// </summary>
        public ChartEx() : base()
        {
            _actionSupported = new ChartActionSupported();
            _originalActionSupported = new ChartActionSupported();
            _iBSHost = null;
            _focusTimer = null;
            _bIsApplyFocus = false;
            _bIsTimerStarted = false;
            _chartIndicators = BSChart.GetSupportedIndicators();

            _actionSupported._barAutoScroll_Pressed = this.EnableAutoScroll;

            this.BeginLoad();
            this.Disposed += new EventHandler(ChartEx_Disposed);
        }

        /// <summary>
        /// Wires the host, parent control and table type. A null navigation is replaced with a new
        /// one bound to this chart. iBSHost must not be null, because its BarManager is read to
        /// build the context menu.
        /// </summary>
        public void Init(ControlChartNavigation controlChartNavigation, RSUserControl rsControl, 
            IBSHost iBSHost, ArcDataCache.TableType tableType)
        {
            rsControl.ViewForSave = null;

            if (controlChartNavigation != null)
            {
                _controlChartNavigation = controlChartNavigation;
            }
            else
            {
                _controlChartNavigation = new ControlChartNavigation(this);
            }

            if (_controlChartNavigation != null)
            {
                _controlChartNavigation.SetActionSupported(_actionSupported);
                _originalActionSupported.Load(_actionSupported);
            }

            _iBSHost = iBSHost;

            // Timer is only created here, so ChartEx_Enter before Init would fail on a null timer.
            _focusTimer = new System.Windows.Forms.Timer();
            _focusTimer.Interval = 50;
            _focusTimer.Tick += new EventHandler(_focusTimer_Tick);
            _bIsApplyFocus = false;
            _bIsTimerStarted = false;

            _parentCtrl = rsControl;

            _userContextMenu = new ContextMenuWithSecurity(iBSHost.BarManager);

            // Mouse handlers are attached per call, so each call to Init adds one more
            // subscription.
            this.ChartRightMouseDown += new OnChartMouseDownEventHandler(ChartEx_ChartRightMouseDown);
            this.ChartLeftMouseDown += new OnChartMouseDownEventHandler(ChartEx_ChartLeftMouseDown);

            _tableType = tableType;
        }

        /// <summary>
        /// Publishes this chart's navigation and clears the host's control wrapper. It then
        /// requests a refocus that runs at the next timer tick instead of during the Enter event.
        /// </summary>
        public void ChartEx_Enter(object sender, EventArgs e)
        {
            this.GotCtrlFocus();

            _iBSHost.CurrentControlWrapper = null;
            _bIsApplyFocus = true;
            if (!_bIsTimerStarted)
            {
                _focusTimer.Start();
                _bIsTimerStarted = true;
            }
        }
        
        /// <summary>
        /// Clears both host selections and cancels any refocus that is still pending.
        /// </summary>
        public void ChartEx_Leave(object sender, EventArgs e)
        {
            _iBSHost.CurrentChartNavigation = null;
            _iBSHost.CurrentControlWrapper = null;
            _bIsApplyFocus = false;
        }

        /// <summary>
        /// The timer stops itself on every tick, so it acts as a single delayed call. If the
        /// request is still set, the focus moves to the great-grandparent and then back to this
        /// chart, but only when all three ancestors exist.
        /// </summary>
        void _focusTimer_Tick(object sender, EventArgs e)
        {
            _focusTimer.Stop();
            if (_bIsApplyFocus == true)
            {
                _bIsApplyFocus = false;
                if (this.Parent != null && this.Parent.Parent != null && this.Parent.Parent.Parent != null)
                {
                    this.Parent.Parent.Parent.Focus();
                    this.Focus();
                }
            }
            // Reset even when no refocus happened, so the next Enter can start the timer again.
            _bIsTimerStarted = false;
        }

        public IBSHost IBSHost
        {
            get
            {
                return _iBSHost;
            }
        }

        /// <summary>
        /// Does nothing when no host is set, which is the case before Init.
        /// </summary>
        private void GotCtrlFocus()
        {
            if (_iBSHost != null)
            {
                _iBSHost.CurrentChartNavigation = _controlChartNavigation;
            }
        }

        #region Storage members

        public Guid ElementId
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Adds nothing beyond the base chart settings.
        /// </summary>
        public override void SaveSettings(XmlNode node)
        {
            base.SaveSettings(node);
        }

        /// <summary>
        /// After the base load, resyncs the auto-scroll flag and strips every interval suffix from
        /// the parent caption. This stops suffixes from piling up when ArcDataDownloaded appends
        /// the current one: a caption saved as "X" plus MSG_INTERVAL_5M comes back as "X". A null
        /// OrigCaption leaves ChartName null.
        /// </summary>
        public override void LoadSettings(XmlNode node)
        {
            base.LoadSettings(node);
            
            _actionSupported._barAutoScroll_Pressed = this.EnableAutoScroll;

            if (_parentCtrl.OrigCaption != null)
            {
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_1M, "");
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_5M, "");
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_15M, "");
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_30M, "");
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_1H, "");
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_4H, "");
                _parentCtrl.OrigCaption = _parentCtrl.OrigCaption.Replace(ResourceStrings.Instance.MSG_INTERVAL_1D, "");
            }
            this.ChartName = _parentCtrl.OrigCaption;
        }
        #endregion

        #region Context menu handlers

        /// <summary>
        /// Removes the indicator area captured at the last right click. If no right click has
        /// happened yet, _propMenuItem is null and the exception is shown through ClientLogger.
        /// </summary>
        public void OnDelIndicatorWnd(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_propMenuItem.Tag != null)
                {
                    SelectedObjects indrs = (SelectedObjects)(_propMenuItem.Tag);
                    this.RemoveIndicatorsArea(indrs._indArea);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        public void OnDelAllLines(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_propMenuItem.Tag != null)
                {
                    SelectedObjects indrs = (SelectedObjects)(_propMenuItem.Tag);
                    if (indrs._indArea != null)
                    {
                        indrs._indArea.RemoveAllLines();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        /// <summary>
        /// A hit line object takes priority; otherwise the captured draw-line index is removed. The
        /// menu item is only offered when one of the two was found.
        /// </summary>
        public void OnDelLine(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_propMenuItem.Tag != null)
                {
                    SelectedObjects indrs = (SelectedObjects)(_propMenuItem.Tag);
                    if (indrs._line != null)
                    {
                        indrs._indArea.RemoveLine(indrs._line);
                    }
                    else
                    {
                        indrs._indArea.RemoveDrawLine(indrs._selectedDrawLineIx);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Adds a horizontal line at the centre of the captured area, labelled on the right.
        /// </summary>
        public void OnAddHLine(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_propMenuItem.Tag != null)
                {
                    SelectedObjects indrs = (SelectedObjects)(_propMenuItem.Tag);
                    if (indrs._indArea != null)
                    {
                        indrs._indArea.AddHLineToCenter(LabelPosition.LP_RIGHT, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        public void OnAddVLine(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_propMenuItem.Tag != null)
                {
                    SelectedObjects indrs = (SelectedObjects)(_propMenuItem.Tag);
                    if (indrs._indArea != null)
                    {
                        indrs._indArea.AddVLineToCenter(LabelPosition.LP_RIGHT, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        /// <summary>
        /// A click outside every area has a SelectedObjects with no area, and a missing Tag passes
        /// null to Reload. The form is shown modally.
        /// </summary>
        public void OnShowProperties(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (_imf == null)
                {
                    _imf = new IndicatorsManageForm(this);
                }
                SelectedObjects indrs = null;
                if (_propMenuItem.Tag != null)
                {
                    indrs = (SelectedObjects)(_propMenuItem.Tag);
                }
                _imf.Reload(indrs);
                _imf.ShowDialog();
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Rebuilds the menu for the clicked point. bIsFirst is passed to AddMenuItem and cleared
        /// after the first item that receives true. For a main area without lines the flags run:
        /// add H-line true, add V-line false, properties true. For a secondary area: add H-line
        /// true, delete window true, properties false.
        /// </summary>
        void ChartEx_ChartRightMouseDown(object sender, ChartMouseDownEventArgs e)
        {
            bool bIsFirst = true;

            // Null when the click is outside every indicator area; then only the properties item
            // is added, with an empty selection.
            IndicatorsArea indArea = this.GetIndicatorsArea(e.X, e.Y);

            _userContextMenu.ClearMenuItems();

            //
            // store properties info
            //
            SelectedObjects selObj = new SelectedObjects();

            if (indArea != null)
            {
                selObj._indArea = indArea;
                //
                // ADD H-Line & V-Line
                //
                if (indArea.IsMain == false)
                {
                    _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD_H_LINE, true, new ItemClickEventHandler(OnAddHLine), AccessMode.View, AccessObject.Unknown);
                    _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DEL_IND_WND, bIsFirst, new ItemClickEventHandler(OnDelIndicatorWnd), AccessMode.View, AccessObject.Unknown);
                    bIsFirst = !bIsFirst;
                }
                else
                {
                    _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD_H_LINE, true, new ItemClickEventHandler(OnAddHLine), AccessMode.View, AccessObject.Unknown);
                    _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_ADD_V_LINE, false, new ItemClickEventHandler(OnAddVLine), AccessMode.View, AccessObject.Unknown);
                }

                //
                // if test mouse cursor is over line
                //
                if (indArea.IsLineExist == true)
                {
                    LineWithLabel lwl = indArea.GetLine(e.X, e.Y);
                    if (lwl != null)
                    {
                        selObj._line = lwl;
                        _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DEL_LINE, bIsFirst, new ItemClickEventHandler(OnDelLine), AccessMode.View, AccessObject.Unknown);
                        if (bIsFirst == true)
                        {
                            bIsFirst = !bIsFirst;
                        }
                    }
                    else
                    {
                        //
                        // test if mouse cursor is over draw line
                        //
                        int drLineIx = indArea.GetDrawLineIx(e.X, e.Y);
                        if (drLineIx != -1)
                        {
                            selObj._selectedDrawLineIx = drLineIx;
                            _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DEL_LINE, bIsFirst, new ItemClickEventHandler(OnDelLine), AccessMode.View, AccessObject.Unknown);
                            if (bIsFirst == true)
                            {
                                bIsFirst = !bIsFirst;
                            }
                        }
                    }

                    //
                    // delete all lines item - always
                    //
                    _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_DEL_ALL_LINES, bIsFirst, new ItemClickEventHandler(OnDelAllLines), AccessMode.View, AccessObject.Unknown);
                    if (bIsFirst == true)
                    {
                        bIsFirst = !bIsFirst;
                    }
                }
            }
            // Always added last, so its Tag is the single carrier of the selection for every
            // handler above.
            _propMenuItem = _userContextMenu.AddMenuItem(ResourceStrings.Instance.CTXT_MENU_SHOW_CHART_PROP, bIsFirst, new ItemClickEventHandler(OnShowProperties), AccessMode.View, AccessObject.Unknown);
            _propMenuItem.Tag = selObj;

            _userContextMenu.Show(this, new Point(e.X, e.Y));
        }

        /// <summary>
        /// Reasserts this chart's navigation on the host, which may have switched to another chart
        /// without a focus change.
        /// </summary>
        void ChartEx_ChartLeftMouseDown(object sender, ChartMouseDownEventArgs e)
        {
            if (_iBSHost.CurrentChartNavigation != _controlChartNavigation)
            {
                _iBSHost.CurrentChartNavigation = _controlChartNavigation;
            }
        }

        #endregion

        #region Interval functions

        /// <summary>
        /// Clears the plotted data, stores the new interval and registers again with the cache for
        /// this table type and id. BeginLoad reopens the loading state, and ArcDataDownloaded
        /// closes it with EndLoad.
        /// </summary>
        public void ChangeInterval(AcrQuotationFactory.IntervalType intervalType)
        {
            this.ClearData();
           
            _actionSupported._currentInterval = intervalType;
            
            ClientLoader.ArcDataCache.Instance.RegistryTicker(_tableType, 
                _actionSupported._currentInterval, 
                this._id, 
                this);
            
            this.BeginLoad();
        }

        /// <summary>
        /// The setter only changes stored state; it neither clears data nor re-registers, unlike
        /// ChangeInterval.
        /// </summary>
        public AcrQuotationFactory.IntervalType CurrentInterval
        {
            get
            {
                return _actionSupported._currentInterval;
            }
            set
            {
                _actionSupported._currentInterval = value;
            }
        }

        
        /// <summary>
        /// Registers with the current interval without clearing the chart, for example after
        /// settings have restored the interval.
        /// </summary>
        public void RegistryForListenData()
        {
            ClientLoader.ArcDataCache.Instance.RegistryTicker(_tableType,
                _actionSupported._currentInterval,
                this._id,
                this);
        }

        /// <summary>
        /// Maps the stored interval to the chart period, e.g. HOUR4 to 4 hours. Any value not
        /// listed leaves the period unchanged.
        /// </summary>
        private void AdjustPeriod()
        {
            switch (_actionSupported._currentInterval)
            {
                case AcrQuotationFactory.IntervalType.MINUTE1:
                    this.SetInterval(true, TimeSpan.FromMinutes(1));
                    break;
                case AcrQuotationFactory.IntervalType.MINUTE5:
                    this.SetInterval(true, TimeSpan.FromMinutes(5));
                    break;
                case AcrQuotationFactory.IntervalType.MINUTE15:
                    this.SetInterval(true, TimeSpan.FromMinutes(15));
                    break;
                case AcrQuotationFactory.IntervalType.MINUTE30:
                    this.SetInterval(true, TimeSpan.FromMinutes(30));
                    break;
                case AcrQuotationFactory.IntervalType.HOUR1:
                    this.SetInterval(true, TimeSpan.FromHours(1));
                    break;
                case AcrQuotationFactory.IntervalType.HOUR4:
                    this.SetInterval(true, TimeSpan.FromHours(4));
                    break;
                case AcrQuotationFactory.IntervalType.DAY1:
                    this.SetInterval(true, TimeSpan.FromDays(1));
                    break;
            }

        }
        #endregion

        #region Volume management

        /// <summary>
        /// Replays the current worker's table into the chart, then adds this id to the deal table's
        /// auto-refresh list.
        /// </summary>
        public override void OnVolumeAdded()
        {
            // final update 
            this.ClearData();
            ArcDataDownloaded(_arcTableWorker);
            //
            // register for auto refresh
            //
            ClientLoader.ClientDataCache.Instance.DataCache.AutoRefreshTables.AddTableWithTickerIds(ClientLoader.ClientDataCache.Instance.DataSet.DealTable.TableName, new Guid[] { _id });
        }

        public delegate void ArcDataDownloadedDelegate(ArcTableWorker arcTableWorker);

        /// <summary>
        /// Invoke is synchronous, so a caller on a worker thread waits until the UI thread has
        /// rebuilt the chart.
        /// </summary>
        public void ArcDataDownloaded(ArcTableWorker arcTableWorker)
        {
            if (this.InvokeRequired == true)
            {
                this.Invoke(new ArcDataDownloadedDelegate(ArcDataDownloaded), new object[] { arcTableWorker });
            }
            else
            {
                try
                {
                    string sInterval = "";
                    string sTabInterval = "";

                    // The period comes from _actionSupported, while the caption suffix below comes
                    // from the worker's IntervalType.
                    AdjustPeriod();

                    // Detaches the handlers from the previous worker before attaching to this one,
                    // so old row events stop reaching this chart.
                    this.ArcTableWorker = arcTableWorker;

                    this.BeginLoad();

                    // Sorting by intervalNumber ascending appends candles in time order; each
                    // interval number is turned into a date through IntervalToDate, and volume is
                    // cast to decimal.
                    DataView dv = new DataView(_arcTableWorker.ArcCandlesTable);
                    dv.Sort = string.Format("{0} ASC", _arcTableWorker.ArcCandlesTable.intervalNumberColumn.ColumnName);
                    for (int i = 0; i < dv.Count; i++)
                    {
                        MainDataset.ArcCandelsTemplRow row = (MainDataset.ArcCandelsTemplRow)dv[i].Row;
                        this.AddCandle(AcrQuotationFactory.IntervalToDate(row.intervalNumber, _arcTableWorker.IntervalType).Ticks, row.openPrice, row.highPrice, row.lowPrice, row.closePrice, (decimal)row.volume);
                    }

                    // Captions change only when the parent has a host panel. With OrigCaption "X"
                    // and HOUR1, the tab name becomes "X (1H)" and the panel text becomes "X" plus
                    // MSG_INTERVAL_1H. An unlisted interval appends nothing.
                    if (_parentCtrl.HostPanel != null)
                    {
                        switch (_arcTableWorker.IntervalType)
                        {
                            case AcrQuotationFactory.IntervalType.MINUTE1:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_1M;
                                sTabInterval = " (1M)";
                                break;
                            case AcrQuotationFactory.IntervalType.MINUTE5:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_5M;
                                sTabInterval = " (5M)";
                                break;
                            case AcrQuotationFactory.IntervalType.MINUTE15:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_15M;
                                sTabInterval = " (15M)";
                                break;
                            case AcrQuotationFactory.IntervalType.MINUTE30:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_30M;
                                sTabInterval = " (30M)";
                                break;
                            case AcrQuotationFactory.IntervalType.HOUR1:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_1H;
                                sTabInterval = " (1H)";
                                break;
                            case AcrQuotationFactory.IntervalType.HOUR4:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_4H;
                                sTabInterval = " (4H)";
                                break;
                            case AcrQuotationFactory.IntervalType.DAY1:
                                sInterval = ResourceStrings.Instance.MSG_INTERVAL_1D;
                                sTabInterval = " (1D)";
                                break;
                        }

                        _parentCtrl.HostPanel.Text = _parentCtrl.OrigCaption + sInterval;
                        this.ChartName = _parentCtrl.OrigCaption + sTabInterval;
                    }
                }
                finally
                {
                    // EndLoad runs even when filling fails, so the chart does not stay in its
                    // loading state.
                    this.EndLoad();
                }
            }
        }

        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal by target
        /// and method. Assigning null only detaches.
        /// </summary>
        private ArcTableWorker ArcTableWorker
        {
            get
            {
                return _arcTableWorker;
            }
            set
            {
                //unsubscribe
                if (_arcTableWorker != null)
                {
                    _arcTableWorker.ArcRowChanged -= new ArcTableWorker.ArcRowEventHandler(_arcTableWorker_ArcRowChanged);
                    _arcTableWorker.ArcRowAdded -= new ArcTableWorker.ArcRowEventHandler(_arcTableWorker_ArcRowAdded);
                }

                _arcTableWorker = value;

                // subscribe
                if (_arcTableWorker != null)
                {
                    _arcTableWorker.ArcRowChanged += new ArcTableWorker.ArcRowEventHandler(_arcTableWorker_ArcRowChanged);
                    _arcTableWorker.ArcRowAdded += new ArcTableWorker.ArcRowEventHandler(_arcTableWorker_ArcRowAdded);
                }
            }
        }

        /// <summary>
        /// Appends a candle for a new archive row. Errors go to the error panel and are not
        /// rethrown to the worker.
        /// </summary>
        void _arcTableWorker_ArcRowAdded(MainDataset.ArcCandelsTemplRow arcRow)
        {
            try
            {
                this.AddCandle(AcrQuotationFactory.IntervalToDate(arcRow.intervalNumber, this.ArcTableWorker.IntervalType).Ticks,
                    arcRow.openPrice, arcRow.highPrice, arcRow.lowPrice, arcRow.closePrice, (decimal)arcRow.volume);
            }
            catch (Exception ex)
            {
                ClientLogger.ShowErrorInPanel(ex, false);
            }
        }

        /// <summary>
        /// Replaces the last plotted candle, so the result is correct only when the changed row is
        /// the newest interval.
        /// </summary>
        void _arcTableWorker_ArcRowChanged(MainDataset.ArcCandelsTemplRow arcRow)
        {
            try
            {
                this.ReplaceLastCandle(AcrQuotationFactory.IntervalToDate(arcRow.intervalNumber, this.ArcTableWorker.IntervalType).Ticks,
                    arcRow.openPrice, arcRow.highPrice, arcRow.lowPrice, arcRow.closePrice, (decimal)arcRow.volume);
            }
            catch (Exception ex)
            {
                ClientLogger.ShowErrorInPanel(ex, false);
            }
        }

        void _arcTableWorker_ArcTableFullRefresh(MainDataset.ArcCandelsTemplDataTable arcCandlesTable)
        {
        }
        #endregion

        /// <summary>
        /// Detaches from the worker so it no longer calls into the disposed chart; any exception
        /// during detaching is ignored.
        /// </summary>
        void ChartEx_Disposed(object sender, EventArgs e)
        {
            try
            {
                this.ArcTableWorker = null;
            }
            catch
            {
            }
        }
    }
}
