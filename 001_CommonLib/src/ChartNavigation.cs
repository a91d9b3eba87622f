/*
 * Provides a chart toolbar whose buttons zoom, switch the chart between seven fixed time
 * intervals, toggle line drawing, autoscroll and a crosshair, and add horizontal or vertical lines
 * on whichever ControlChartNavigation is current. The owner calls SetControlNavigation when a
 * chart should become the target. The chart is parked in a ChartApplyParams, and a 100 ms timer
 * later copies that chart's ChartActionSupported flags onto the buttons and makes it current.
 * Every button press or click clears the pending apply flag, so a switch queued just before the
 * user touches the toolbar is dropped. Click handlers forward the action to the current chart,
 * write toggle and interval state back into its ChartActionSupported so it can be restored later,
 * raise a matching public event, and usually give focus back to the chart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DevExpress.XtraBars;
using SpbBSKnownLayer.Resources;
using static SpbBSKnownLayer.Framework.SpbBSLocalizer;
using static SpbBSKnownLayer.Framework.AcrQuotationFactory;

namespace CommonLib
{
    /// <summary>
    /// UserControl that builds the chart toolbar and exposes it through ToolBar. In the constructor
    /// path the bar and its items are registered with the BarManager the caller passes in, so the
    /// toolbar docks wherever that manager docks rather than inside this control.
    /// </summary>
    public class ChartNavigation : UserControl
    {
        /// <summary>
        /// Taken from the constructor argument, so the bar and every item belong to a manager the
        /// caller owns. InitializeComponent instead replaces it with a new manager bound to this
        /// control.
        /// </summary>
        private BarManager barManager1;
        /// <summary>
        /// The four dock controls are created and added only by InitializeComponent;
        /// InitializeComponent2 never touches them.
        /// </summary>
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        /// <summary>
        /// The single bar that holds every button link; handed out through the ToolBar property.
        /// </summary>
        private Bar _toolBar;

        /// <summary>
        /// Plain buttons that forward zoom requests. After each zoom their Enabled state is re-read
        /// from the current chart.
        /// </summary>
        private BarButtonItem _barZoomIn;
        private BarButtonItem _barZoomOut;
        /// <summary>
        /// Seven check-style interval buttons used as a single-choice group. Whenever one is
        /// pressed, the click handlers and SetSettings release the other six.
        /// </summary>
        private BarButtonItem _barM1;
        private BarButtonItem _barM5;
        private BarButtonItem _barM15;
        private BarButtonItem _barM30;
        private BarButtonItem _barH1;
        private BarButtonItem _barH4;
        private BarButtonItem _barD1;
        /// <summary>
        /// Check-style toggles whose Down state is mirrored into the chart's
        /// _barDrawingLine_Pressed, _barAutoScroll_Pressed and _barCross_Pressed flags, so
        /// switching charts restores them.
        /// </summary>
        private BarButtonItem _barDrawingLine;
        private BarButtonItem _barAutoScroll;
        private BarButtonItem _barCross;
        /// <summary>
        /// One-shot buttons with no ButtonStyle set, so they never stay down.
        /// </summary>
        private BarButtonItem _barAddHLine;
        private BarButtonItem _barAddVLine;

        /// <summary>
        /// The ZoomIn, ZoomOut, AddHLine and AddVLine handlers raise these with the bar's sender
        /// and ItemClickEventArgs before the chart itself acts.
        /// </summary>
        public event EventHandler ZoomIn;
        public event EventHandler ZoomOut;
        /// <summary>
        /// Raised with the new IntervalType boxed as the sender and null event args, so subscribers
        /// must read the interval from the sender.
        /// </summary>
        public event EventHandler IntervalChanged;
        /// <summary>
        /// DrawingLine, EnableAutoScroll and EnableCross are raised only when the click leaves
        /// their button up, meaning only when the feature is switched off.
        /// </summary>
        public event EventHandler DrawingLine;
        public event EventHandler EnableAutoScroll;
        public event EventHandler EnableCross;
        public event EventHandler AddHLine;
        public event EventHandler AddVLine;

        /// <summary>
        /// One-shot timer that delays applying a newly selected chart. The constructor sets its
        /// interval to 100 ms.
        /// </summary>
        private System.Windows.Forms.Timer _ApplyTimer;

        /// <summary>
        /// Shared between SetControlNavigation, the timer tick and every button handler. It holds
        /// the pending chart and the _bApply flag that the handlers clear to cancel a queued
        /// switch.
        /// </summary>
        ChartApplyParams _applyParams;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stops SetControlNavigation from restarting a running timer. A second call inside the
        /// window only replaces the pending chart; it does not push the tick back.
        /// </summary>
        bool _bIsTimerStarted;
        private ImageList _imageList;

        /// <summary>
        /// Chart the buttons act on. It stays null until the first timer tick applies a non-null
        /// pending chart.
        /// </summary>
        ControlChartNavigation _currentControl;
        /// <summary>
        /// Last interval copied from a chart by SetSettings; it is what decides which interval
        /// button is shown down.
        /// </summary>
        IntervalType _currentInterval;
        /// <summary>
        /// Consulted only by the zoom and add-line handlers. The interval and toggle handlers
        /// always refocus the chart.
        /// </summary>
        bool _bIsReturnFocus = true;

        /// <summary>
        /// The manager must be assigned before InitializeComponent2, because that method registers
        /// the bar and items with it. EnableAll must run after the items exist, which leaves every
        /// button disabled and the interval buttons up until a chart is applied.
        /// </summary>
        public ChartNavigation(BarManager barManager)
        {
            barManager1 = barManager;
            InitializeComponent2();

            _applyParams = new ChartApplyParams();

            _currentControl = null;

            // Created outside any component container. Ticks go to _ApplyTimer_Tick, which stops
            // the timer on entry, so each Start gives exactly one apply attempt.
            _ApplyTimer = new System.Windows.Forms.Timer();
            _ApplyTimer.Interval = 100;
            _ApplyTimer.Tick += new EventHandler(_ApplyTimer_Tick);
            _bIsTimerStarted = false;

            // Greys out all buttons until SetControlNavigation and the timer supply a chart.
            EnableAll(false);
        }
        
        /// <summary>
        /// Builds a standalone layout: a new BarManager bound to this control, dock controls on all
        /// four sides, an image list read from the resources, and a bar holding only the zoom
        /// buttons. It sets a 50 ms timer interval and subscribes the tick handler. The constructor
        /// shown calls InitializeComponent2 instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartNavigation));
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this._toolBar = new DevExpress.XtraBars.Bar();
            this._barZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this._barZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._ApplyTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this._toolBar});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this._imageList;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this._barZoomIn,
            this._barZoomOut});
            this.barManager1.MaxItemId = 4;
            // 
            // _toolBar
            // 
            this._toolBar.BarName = "Custom 2";
            this._toolBar.DockCol = 0;
            this._toolBar.DockRow = 0;
            this._toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this._toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this._barZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(this._barZoomOut)});
            this._toolBar.Text = "Custom 2";
            // 
            // _barZoomIn
            // 
            this._barZoomIn.Caption = "ZoomIn";
            this._barZoomIn.Id = 0;
            this._barZoomIn.ImageIndex = 0;
            this._barZoomIn.Name = "_barZoomIn";
            this._barZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barZoomIn_ItemClick);
            // 
            // _barZoomOut
            // 
            this._barZoomOut.Caption = "ZoomOut";
            this._barZoomOut.Id = 1;
            this._barZoomOut.ImageIndex = 1;
            this._barZoomOut.Name = "_barZoomOut";
            this._barZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barZoomOut_ItemClick);
            // 
            // _imageList
            // 
            this._imageList.ImageSize = new System.Drawing.Size(16, 16);
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _ApplyTimer
            // 
            this._ApplyTimer.Interval = 50;
            this._ApplyTimer.Tick += new System.EventHandler(this._ApplyTimer_Tick);
            // 
            // ChartNavigation
            // 
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ChartNavigation";
            this.Size = new System.Drawing.Size(416, 150);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Creates the bar and all fourteen items, registers them with the caller's manager, and
        /// wires each button's ItemClick to its own handler and its ItemPress to _bar_ItemPress.
        /// The BeginInit and EndInit calls bracket all property changes, so the manager lays out
        /// the bar once at the end.
        /// </summary>
        private void InitializeComponent2()
        {
            _toolBar = new DevExpress.XtraBars.Bar();
            _barZoomIn = new DevExpress.XtraBars.BarButtonItem();
            _barZoomOut = new DevExpress.XtraBars.BarButtonItem();
            _barM1 = new DevExpress.XtraBars.BarButtonItem();
            _barM5 = new DevExpress.XtraBars.BarButtonItem();
            _barM15 = new DevExpress.XtraBars.BarButtonItem();
            _barM30 = new DevExpress.XtraBars.BarButtonItem();
            _barH1 = new DevExpress.XtraBars.BarButtonItem();
            _barH4 = new DevExpress.XtraBars.BarButtonItem();
            _barD1 = new DevExpress.XtraBars.BarButtonItem();
            _barDrawingLine = new DevExpress.XtraBars.BarButtonItem();
            _barAutoScroll = new DevExpress.XtraBars.BarButtonItem();
            _barCross = new DevExpress.XtraBars.BarButtonItem();
            _barAddHLine = new DevExpress.XtraBars.BarButtonItem();
            _barAddVLine = new DevExpress.XtraBars.BarButtonItem();

            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();

            // Only the bar and items are added here; the manager's form, dock controls and image
            // list are left as the caller set them.
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { _toolBar });
            // Items must be registered with the manager before links to them are added to the bar
            // below.
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                _barZoomIn, _barZoomOut,
                _barM1, _barM5, _barM15, _barM30, _barH1, _barH4, _barD1,
                _barAutoScroll, _barDrawingLine, _barAddHLine, _barAddVLine, _barCross });
            // 
            // _toolBar
            // 
            this._toolBar.BarName = "ChartToolBar";
            this._toolBar.DockCol = 0;
            // DockRow 1 puts this bar on the second row of the top dock area, below any bar
            // already at row 0.
            this._toolBar.DockRow = 1;
            this._toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            // The true flag on a LinkPersistInfo starts a new group, so separators appear before
            // M1, AutoScroll, DrawingLine and Cross. This gives the groups zoom | intervals |
            // autoscroll | line, H line, V line | cross.
            this._toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(_barZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(_barZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(_barM1, true),
            new DevExpress.XtraBars.LinkPersistInfo(_barM5),
            new DevExpress.XtraBars.LinkPersistInfo(_barM15),
            new DevExpress.XtraBars.LinkPersistInfo(_barM30),
            new DevExpress.XtraBars.LinkPersistInfo(_barH1),
            new DevExpress.XtraBars.LinkPersistInfo(_barH4),
            new DevExpress.XtraBars.LinkPersistInfo(_barD1),
            new DevExpress.XtraBars.LinkPersistInfo(_barAutoScroll, true),
            new DevExpress.XtraBars.LinkPersistInfo( _barDrawingLine, true),
            new DevExpress.XtraBars.LinkPersistInfo(_barAddHLine, false),
            new DevExpress.XtraBars.LinkPersistInfo( _barAddVLine, false),
            new DevExpress.XtraBars.LinkPersistInfo( _barCross, true)});
            // Any language other than RUS gets English text. Both branches assign the same ids,
            // image indexes and handlers in the same order and differ only in Caption and Hint.
            if (ResourceStrings.Instance.Localizer.Language != LANGUAGE.RUS)
            {
                this._toolBar.Text = "Chart management";
            }
            else
            {
                this._toolBar.Text = "Управление графиком";
            }
            // 
            // _barZoomIn
            // 
            if (ResourceStrings.Instance.Localizer.Language != LANGUAGE.RUS)
            {
                this._barZoomIn.Caption = "Zoom in";
                this._barZoomIn.Hint = "Zoom in";
                // Ids come from the shared manager, so they cannot clash with items the caller
                // already registered. Because the call order matches in both branches, each button
                // gets the same id whichever language is active.
                this._barZoomIn.Id = barManager1.GetNewItemId();
                this._barZoomIn.Name = "_barZoomIn";
                // ImageIndex points into the Images collection of the caller's manager, which this
                // method does not set.
                this._barZoomIn.ImageIndex = 17;
                this._barZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barZoomIn_ItemClick);
                // Every button also routes ItemPress to _bar_ItemPress, which cancels a pending
                // chart switch as soon as the button is pressed.
                this._barZoomIn.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barZoomOut
                //
                this._barZoomOut.Caption = "Zoom out";
                this._barZoomOut.Hint = "Zoom out";
                this._barZoomOut.Id = barManager1.GetNewItemId();
                this._barZoomOut.Name = "_barZoomOut";
                this._barZoomOut.ImageIndex = 18;
                this._barZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barZoomOut_ItemClick);
                this._barZoomOut.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM1
                // 
                this._barM1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                // Check style makes the bar flip Down on each click before ItemClick runs.
                // _barM1_ItemClick turns that into single-choice behaviour.
                this._barM1.Caption = "1 min";
                this._barM1.Hint = "1 min";
                this._barM1.Id = barManager1.GetNewItemId();
                this._barM1.Name = "_barM1";
                this._barM1.ImageIndex = 19;
                this._barM1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM1_ItemClick);
                this._barM1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barH1
                // 
                this._barH1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                // H1 and D1 are configured before the remaining interval buttons, so their ids are
                // lower than those of M5, M15, M30 and H4 even though they sit later in the
                // toolbar.
                this._barH1.Caption = "1 hour";
                this._barH1.Hint = "1 hour";
                this._barH1.Id = barManager1.GetNewItemId();
                this._barH1.Name = "_barH1";
                this._barH1.ImageIndex = 20;
                this._barH1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barH1_ItemClick);
                this._barH1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barD1
                // 
                this._barD1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barD1.Caption = "1 day";
                this._barD1.Hint = "1 day";
                this._barD1.Id = barManager1.GetNewItemId();
                this._barD1.Name = "_barD1";
                this._barD1.ImageIndex = 21;
                this._barD1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barD1_ItemClick);
                this._barD1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barDrawingLine
                // 
                this._barDrawingLine.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barDrawingLine.Caption = "Line";
                this._barDrawingLine.Hint = "Line";
                this._barDrawingLine.Id = barManager1.GetNewItemId();
                this._barDrawingLine.Name = "_barDrawingLine";
                this._barDrawingLine.ImageIndex = 22;
                this._barDrawingLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barDrawingLine_ItemClick);
                this._barDrawingLine.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barAutoScroll
                // 
                this._barAutoScroll.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barAutoScroll.Caption = "Autoscroll";
                this._barAutoScroll.Hint = "Autoscroll";
                this._barAutoScroll.Id = barManager1.GetNewItemId();
                this._barAutoScroll.Name = "_barAutoScroll";
                this._barAutoScroll.ImageIndex = 23;
                this._barAutoScroll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAutoScroll_ItemClick);
                this._barAutoScroll.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barCross
                // 
                this._barCross.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barCross.Caption = "Cross";
                this._barCross.Hint = "Cross";
                this._barCross.Id = barManager1.GetNewItemId();
                this._barCross.Name = "_barCross";
                this._barCross.ImageIndex = 24;
                this._barCross.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barCross_ItemClick);
                this._barCross.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barAddHLine
                // 
                this._barAddHLine.Caption = "H Line";
                this._barAddHLine.Hint = "H Line";
                this._barAddHLine.Id = barManager1.GetNewItemId();
                this._barAddHLine.Name = "_barAddHLine";
                this._barAddHLine.ImageIndex = 25;
                this._barAddHLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAddHLine_ItemClick);
                this._barAddHLine.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barAddVLine
                // 
                this._barAddVLine.Caption = "V Line";
                this._barAddVLine.Hint = "V Line";
                this._barAddVLine.Id = barManager1.GetNewItemId();
                this._barAddVLine.Name = "_barAddVLine";
                this._barAddVLine.ImageIndex = 26;
                this._barAddVLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAddVLine_ItemClick);
                this._barAddVLine.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM5
                // 
                this._barM5.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                // M5, M15, M30 and H4 are set up last, so they receive the highest ids, yet their
                // links sit between M1 and H1 on the bar.
                this._barM5.Caption = "5 min";
                this._barM5.Hint = "5 min";
                this._barM5.Id = barManager1.GetNewItemId();
                this._barM5.Name = "_barM5";
                this._barM5.ImageIndex = 27;
                this._barM5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM5_ItemClick);
                this._barM5.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM15
                // 
                this._barM15.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barM15.Caption = "15 min";
                this._barM15.Hint = "15 min";
                this._barM15.Id = barManager1.GetNewItemId();
                this._barM15.Name = "_barM15";
                this._barM15.ImageIndex = 28;
                this._barM15.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM15_ItemClick);
                this._barM15.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM30
                // 
                this._barM30.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barM30.Caption = "30 min";
                this._barM30.Hint = "30 min";
                this._barM30.Id = barManager1.GetNewItemId();
                this._barM30.Name = "_barM30";
                this._barM30.ImageIndex = 29;
                this._barM30.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM30_ItemClick);
                this._barM30.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barH4
                // 
                this._barH4.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barH4.Caption = "4 hours";
                this._barH4.Hint = "4 hours";
                this._barH4.Id = barManager1.GetNewItemId();
                this._barH4.Name = "_barH4";
                this._barH4.ImageIndex = 30;
                this._barH4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barH4_ItemClick);
                this._barH4.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
            }
            else
            {
                // Russian captions and hints; ids, image indexes and handlers match the English
                // branch one for one.
                this._barZoomIn.Caption = "Увеличить";
                this._barZoomIn.Hint = "Увеличить";
                this._barZoomIn.Id = barManager1.GetNewItemId();
                this._barZoomIn.Name = "_barZoomIn";
                this._barZoomIn.ImageIndex = 17;
                this._barZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barZoomIn_ItemClick);
                this._barZoomIn.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barZoomOut
                //
                this._barZoomOut.Caption = "Уменьшить";
                this._barZoomOut.Hint = "Уменьшить";
                this._barZoomOut.Id = barManager1.GetNewItemId();
                this._barZoomOut.Name = "_barZoomOut";
                this._barZoomOut.ImageIndex = 18;
                this._barZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barZoomOut_ItemClick);
                this._barZoomOut.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM1
                // 
                this._barM1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barM1.Caption = "1 минута";
                this._barM1.Hint = "1 минута";
                this._barM1.Id = barManager1.GetNewItemId();
                this._barM1.Name = "_barM1";
                this._barM1.ImageIndex = 19;
                this._barM1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM1_ItemClick);
                this._barM1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barH1
                // 
                this._barH1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barH1.Caption = "1 час";
                this._barH1.Hint = "1 час";
                this._barH1.Id = barManager1.GetNewItemId();
                this._barH1.Name = "_barH1";
                this._barH1.ImageIndex = 20;
                this._barH1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barH1_ItemClick);
                this._barH1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barD1
                // 
                this._barD1.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barD1.Caption = "1 день";
                this._barD1.Hint = "1 день";
                this._barD1.Id = barManager1.GetNewItemId();
                this._barD1.Name = "_barD1";
                this._barD1.ImageIndex = 21;
                this._barD1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barD1_ItemClick);
                this._barD1.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barDrawingLine
                // 
                this._barDrawingLine.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barDrawingLine.Caption = "Линия";
                this._barDrawingLine.Hint = "Линия";
                this._barDrawingLine.Id = barManager1.GetNewItemId();
                this._barDrawingLine.Name = "_barDrawingLine";
                this._barDrawingLine.ImageIndex = 22;
                this._barDrawingLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barDrawingLine_ItemClick);
                this._barDrawingLine.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barAutoScroll
                // 
                this._barAutoScroll.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barAutoScroll.Caption = "Автопрокрутка";
                this._barAutoScroll.Hint = "Автопрокрутка";
                this._barAutoScroll.Id = barManager1.GetNewItemId();
                this._barAutoScroll.Name = "_barAutoScroll";
                this._barAutoScroll.ImageIndex = 23;
                this._barAutoScroll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAutoScroll_ItemClick);
                this._barAutoScroll.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barCross
                // 
                this._barCross.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barCross.Caption = "Перекрестие";
                this._barCross.Hint = "Перекрестие";
                this._barCross.Id = barManager1.GetNewItemId();
                this._barCross.Name = "_barCross";
                this._barCross.ImageIndex = 24;
                this._barCross.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barCross_ItemClick);
                this._barCross.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barAddHLine
                // 
                this._barAddHLine.Caption = "Горизонтальная линия";
                this._barAddHLine.Hint = "Горизонтальная линия";
                this._barAddHLine.Id = barManager1.GetNewItemId();
                this._barAddHLine.Name = "_barAddHLine";
                this._barAddHLine.ImageIndex = 25;
                this._barAddHLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAddHLine_ItemClick);
                this._barAddHLine.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barAddVLine
                // 
                this._barAddVLine.Caption = "Вертикальная линия";
                this._barAddVLine.Hint = "Вертикальная линия";
                this._barAddVLine.Id = barManager1.GetNewItemId();
                this._barAddVLine.Name = "_barAddVLine";
                this._barAddVLine.ImageIndex = 26;
                this._barAddVLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAddVLine_ItemClick);
                this._barAddVLine.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM5
                // 
                this._barM5.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barM5.Caption = "5 минут";
                this._barM5.Hint = "5 минут";
                this._barM5.Id = barManager1.GetNewItemId();
                this._barM5.Name = "_barM5";
                this._barM5.ImageIndex = 27;
                this._barM5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM5_ItemClick);
                this._barM5.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM15
                // 
                this._barM15.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barM15.Caption = "15 минут";
                this._barM15.Hint = "15 минут";
                this._barM15.Id = barManager1.GetNewItemId();
                this._barM15.Name = "_barM15";
                this._barM15.ImageIndex = 28;
                this._barM15.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM15_ItemClick);
                this._barM15.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barM30
                // 
                this._barM30.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barM30.Caption = "30 минут";
                this._barM30.Hint = "30 минут";
                this._barM30.Id = barManager1.GetNewItemId();
                this._barM30.Name = "_barM30";
                this._barM30.ImageIndex = 29;
                this._barM30.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barM30_ItemClick);
                this._barM30.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
                // 
                // _barH4
                // 
                this._barH4.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
                this._barH4.Caption = "4 часа";
                this._barH4.Hint = "4 часа";
                this._barH4.Id = barManager1.GetNewItemId();
                this._barH4.Name = "_barH4";
                this._barH4.ImageIndex = 30;
                this._barH4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barH4_ItemClick);
                this._barH4.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(_bar_ItemPress);
            }

            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
        }

        /// <summary>
        /// Gives the owner access to the configured bar, for example to dock or show it.
        /// </summary>
        public DevExpress.XtraBars.Bar ToolBar
        {
            get { return _toolBar;}
        }

        /// <summary>
        /// Returns the pending chart from _applyParams, not _currentControl. Right after
        /// SetControlNavigation it already reports the new chart, even though the buttons still act
        /// on the old one until the timer ticks.
        /// </summary>
        public ControlChartNavigation GetControlNavigation()
        {
            return _applyParams._currentControl;
        }

        /// <summary>
        /// Queues a chart switch when bReturnFocus is true. With false it only stops the zoom and
        /// add-line handlers from refocusing the chart, and the pending chart and timer are left
        /// alone.
        /// </summary>
        public void SetControlNavigation(ControlChartNavigation controlNavigation, bool bReturnFocus)
        {
            if (bReturnFocus)
            {
                // Replaces any chart still waiting from an earlier call, so only the last call
                // within the timer window takes effect.
                _applyParams.Init(controlNavigation);
                _bIsReturnFocus = true;
                // If the timer is already running, the earlier start time stands, so the tick
                // fires 100 ms after the first of several quick calls.
                if (!_bIsTimerStarted)
                {
                    _bIsTimerStarted = true;
                    _ApplyTimer.Start();
                }
            }
            else
            {
                // bReturnFocus is false in this branch, so this always clears the focus-return
                // flag.
                _bIsReturnFocus = bReturnFocus;
            }
        }

        /// <summary>
        /// Reads or applies the button state of the chart currently acted on. Both getter and
        /// setter do nothing useful while no chart has been applied.
        /// </summary>
        public ChartActionSupported CurrentActionSupported
        {
            get
            {
                // Returns null while no chart has been applied yet.
                if (_currentControl != null)
                    return _currentControl.GetActionSupported();
                return null;
            }
            // The setter only repaints the buttons from the given object through SetSettings;
            // nothing is written back to the chart.
            set
            {
                if (_currentControl != null)
                    SetSettings(value, _currentControl);
            }
        }

        /// <summary>
        /// Zoom in: cancel any pending switch, notify subscribers, zoom the chart, then refresh
        /// both zoom buttons from the chart's flags.
        /// </summary>
        void _barZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The current chart is captured before subscribers run and is written back at the end,
            // so any change to _currentControl made while the handler runs is discarded.
            ControlChartNavigation controlNavigation = _currentControl;
            // Clearing _bApply makes the next timer tick skip its apply, keeping the toolbar on
            // the chart the user is working with.
            _applyParams._bApply = false;
            if (ZoomIn != null)
                ZoomIn.Invoke(sender, e);
            if (controlNavigation != null)
            {
                controlNavigation.ZoomIn();
                // Focus goes back to the chart only while _bIsReturnFocus is set;
                // SetControlNavigation with false turns this off.
                if (_bIsReturnFocus)
                    controlNavigation.CurrentControl.Focus();
                else
                    _bIsReturnFocus = false;
            }
            // The zoom flags are read again after the chart acts, so any change the chart made to
            // its zoom availability shows on the buttons at once.
            _barZoomIn.Enabled = _currentControl.GetActionSupported()._barZoomIn_Enabled;
            _barZoomOut.Enabled = _currentControl.GetActionSupported()._barZoomOut_Enabled;
            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Mirror of _barZoomInItemClick that calls ZoomOut on the chart and raises the ZoomOut
        /// event.
        /// </summary>
        void _barZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            if (ZoomOut != null)
                ZoomOut.Invoke(sender, e);
            if (controlNavigation != null)
            {
                controlNavigation.ZoomOut();
                if (_bIsReturnFocus)
                    controlNavigation.CurrentControl.Focus();
                else
                    _bIsReturnFocus = false;
            }
            _barZoomIn.Enabled = _currentControl.GetActionSupported()._barZoomIn_Enabled;
            _barZoomOut.Enabled = _currentControl.GetActionSupported()._barZoomOut_Enabled;
            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Radio-style handler for the 1 minute button. If the click left it down, the other six
        /// are released and the interval change goes ahead. If it left it up, the user clicked the
        /// already active interval, so it is pressed again and nothing else happens. Example: with
        /// M5 active, clicking M1 raises IntervalChanged with MINUTE1; a second click on M1 just
        /// re-presses it.
        /// </summary>
        void _barM1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barM1.Down)
            {
                _barM5.Down = false;
                _barM15.Down = false;
                _barM30.Down = false;
                _barH1.Down = false;
                _barH4.Down = false;
                _barD1.Down = false;
            }
            else
            {
                _barM1.Down = true;
                return;
            }
            DoIntervalChaged(_barM1, IntervalType.MINUTE1);
        }

        /// <summary>
        /// Same single-choice pattern as the 1 minute handler, selecting MINUTE5.
        /// </summary>
        void _barM5_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barM5.Down)
            {
                _barM1.Down = false;
                _barM15.Down = false;
                _barM30.Down = false;
                _barH1.Down = false;
                _barH4.Down = false;
                _barD1.Down = false;
            }
            else
            {
                _barM5.Down = true;
                return;
            }
            DoIntervalChaged(_barM5, IntervalType.MINUTE5);
        }

        /// <summary>
        /// Same single-choice pattern, selecting MINUTE15.
        /// </summary>
        void _barM15_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barM15.Down)
            {
                _barM1.Down = false;
                _barM5.Down = false;
                _barM30.Down = false;
                _barH1.Down = false;
                _barH4.Down = false;
                _barD1.Down = false;
            }
            else
            {
                _barM15.Down = true;
                return;
            }
            DoIntervalChaged(_barM15, IntervalType.MINUTE15);
        }

        /// <summary>
        /// Same single-choice pattern, selecting MINUTE30.
        /// </summary>
        void _barM30_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barM30.Down)
            {
                _barM1.Down = false;
                _barM5.Down = false;
                _barM15.Down = false;
                _barH1.Down = false;
                _barH4.Down = false;
                _barD1.Down = false;
            }
            else
            {
                _barM30.Down = true;
                return;
            }
            DoIntervalChaged(_barM30, IntervalType.MINUTE30);
        }

        /// <summary>
        /// Same single-choice pattern, selecting HOUR1.
        /// </summary>
        void _barH1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barH1.Down)
            {
                _barM1.Down = false;
                _barM5.Down = false;
                _barM15.Down = false;
                _barM30.Down = false;
                _barH4.Down = false;
                _barD1.Down = false;
            }
            else
            {
                _barH1.Down = true;
                return;
            }
            DoIntervalChaged(_barH1, IntervalType.HOUR1);
        }

        /// <summary>
        /// Same single-choice pattern, selecting HOUR4.
        /// </summary>
        void _barH4_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barH4.Down)
            {
                _barM1.Down = false;
                _barM5.Down = false;
                _barM15.Down = false;
                _barM30.Down = false;
                _barH1.Down = false;
                _barD1.Down = false;
            }
            else
            {
                _barH4.Down = true;
                return;
            }
            DoIntervalChaged(_barH4, IntervalType.HOUR4);
        }

        /// <summary>
        /// Same single-choice pattern, selecting DAY1.
        /// </summary>
        void _barD1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_barD1.Down)
            {
                _barM1.Down = false;
                _barM5.Down = false;
                _barM15.Down = false;
                _barM30.Down = false;
                _barH1.Down = false;
                _barH4.Down = false;
            }
            else
            {
                _barD1.Down = true;
                return;
            }
            DoIntervalChaged(_barD1, IntervalType.DAY1);
        }

        /// <summary>
        /// Shared tail of the interval handlers. It raises IntervalChanged, stores the interval in
        /// the chart's ChartActionSupported, asks the chart to switch, and refreshes the zoom
        /// buttons.
        /// </summary>
        void DoIntervalChaged(BarButtonItem barBtn, IntervalType intervalType)
        {
            // The callers reach here only after making the button down; the guard keeps a released
            // button from triggering a change.
            if (!barBtn.Down)
                return;
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            if (IntervalChanged != null)
                IntervalChanged.Invoke(intervalType, null);
            if (controlNavigation != null)
            {
                // Recording the interval in the chart's own object lets SetSettings press the
                // right button when this chart becomes current again after another chart was
                // shown.
                controlNavigation.GetActionSupported()._currentInterval = intervalType;
                controlNavigation.ChangeInterval(intervalType);
                // Unlike the zoom handlers, this refocuses the chart regardless of
                // _bIsReturnFocus.
                controlNavigation.CurrentControl.Focus();
            }
            _barZoomIn.Enabled = _currentControl.GetActionSupported()._barZoomIn_Enabled;
            _barZoomOut.Enabled = _currentControl.GetActionSupported()._barZoomOut_Enabled;
            // Writes back the chart captured at entry, as in the zoom handlers.
            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Toggles line drawing on the current chart using the button's new Down state, and stores
        /// that state in the chart's _barDrawingLine_Pressed flag.
        /// </summary>
        void _barDrawingLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            // The event fires only when the click leaves the button up, that is when drawing is
            // switched off.
            if (DrawingLine != null && !_barDrawingLine.Down)
                DrawingLine.Invoke(sender, e);
            if (controlNavigation != null)
            {
                // Saved before calling DrawLine so SetSettings can restore the pressed state after
                // a chart switch.
                controlNavigation.GetActionSupported()._barDrawingLine_Pressed = _barDrawingLine.Down;
                controlNavigation.DrawLine(_barDrawingLine.Down);
                controlNavigation.CurrentControl.Focus();
            }

            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Toggles autoscroll the same way as line drawing, storing the state in
        /// _barAutoScroll_Pressed and raising EnableAutoScroll only when it is switched off.
        /// </summary>
        void _barAutoScroll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            if (EnableAutoScroll != null && !_barAutoScroll.Down)
                EnableAutoScroll.Invoke(sender, e);
            if (controlNavigation != null)
            {
                controlNavigation.GetActionSupported()._barAutoScroll_Pressed = _barAutoScroll.Down;
                controlNavigation.EnableAutoScroll(_barAutoScroll.Down);
                controlNavigation.CurrentControl.Focus();
            }

            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Toggles the crosshair the same way, storing the state in _barCross_Pressed and raising
        /// EnableCross only when the button ends up released.
        /// </summary>
        void _barCross_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            if (EnableCross != null && !_barCross.Down)
                EnableCross.Invoke(sender, e);
            if (controlNavigation != null)
            {
                controlNavigation.GetActionSupported()._barCross_Pressed = _barCross.Down;
                controlNavigation.EnableCross(_barCross.Down);
                controlNavigation.CurrentControl.Focus();
            }

            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Adds a horizontal line on the current chart after raising AddHLine. No state is stored,
        /// since the button does not stay down.
        /// </summary>
        void _barAddHLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            if (AddHLine != null)
                AddHLine.Invoke(sender, e);
            if (controlNavigation != null)
            {
                controlNavigation.AddHLine();
                // Focus return follows _bIsReturnFocus, as in the zoom handlers.
                if (_bIsReturnFocus)
                    controlNavigation.CurrentControl.Focus();
                else
                    _bIsReturnFocus = false;
            }

            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Adds a vertical line on the current chart after raising AddVLine; it otherwise matches
        /// the horizontal-line handler.
        /// </summary>
        void _barAddVLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ControlChartNavigation controlNavigation = _currentControl;
            _applyParams._bApply = false;
            if (AddVLine != null)
                AddVLine.Invoke(sender, e);
            if (controlNavigation != null)
            {
                controlNavigation.AddVLine();
                if (_bIsReturnFocus)
                    controlNavigation.CurrentControl.Focus();
                else
                    _bIsReturnFocus = false;
            }

            _currentControl = controlNavigation;
        }

        /// <summary>
        /// Runs once per Start. It applies the pending chart only if no button press or click has
        /// cleared _bApply since the chart was queued.
        /// </summary>
        void _ApplyTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, and resetting the flag lets the next
            // SetControlNavigation start it again.
            _ApplyTimer.Stop();
            _bIsTimerStarted = false;
            if (_applyParams._bApply)
            {
                if (_applyParams._currentControl != null)
                {
                    // The buttons take the enabled, pressed and interval state the chart keeps in
                    // its own ChartActionSupported.
                    ChartActionSupported actionSupported = _applyParams._currentControl.GetActionSupported();
                    SetSettings(actionSupported, _applyParams._currentControl);
                }
                else
                    EnableAll(false);

                // Only after the buttons are updated does the chart become the target of the click
                // handlers.
                _currentControl = _applyParams._currentControl;
            }
        }

        /// <summary>
        /// Copies a ChartActionSupported onto the toolbar: the Enabled flag of each button, the
        /// current interval shown as the single pressed interval button, and the Down state of the
        /// three toggles.
        /// </summary>
        void SetSettings(ChartActionSupported actionSupported, ControlChartNavigation controlNavigation)
        {
            _barZoomIn.Enabled = actionSupported._barZoomIn_Enabled;
            _barZoomOut.Enabled = actionSupported._barZoomOut_Enabled;
            _barM1.Enabled = actionSupported._barM1_Enabled;
            _barM5.Enabled = actionSupported._barM5_Enabled;
            _barM15.Enabled = actionSupported._barM15_Enabled;
            _barM30.Enabled = actionSupported._barM30_Enabled;
            _barH1.Enabled = actionSupported._barH1_Enabled;
            _barH4.Enabled = actionSupported._barH4_Enabled;
            _barD1.Enabled = actionSupported._barD1_Enabled;
            _barDrawingLine.Enabled = actionSupported._barDrawingLine_Enabled;
            _barAutoScroll.Enabled = actionSupported._barAutoScroll_Enabled;
            _barCross.Enabled = actionSupported._barCross_Enabled;
            _barAddHLine.Enabled = actionSupported._barAddHLine_Enabled;
            _barAddVLine.Enabled = actionSupported._barAddVLine_Enabled;
            // _currentInterval is updated here and nowhere else, so it always reflects the last
            // state applied.
            _currentInterval = actionSupported._currentInterval;
            // All interval buttons are released first, so the switch below leaves at most the
            // matching one down.
            _barM1.Down = false;
            _barM5.Down = false;
            _barM15.Down = false;
            _barM30.Down = false;
            _barH1.Down = false;
            _barH4.Down = false;
            _barD1.Down = false;
            // An interval outside the seven listed cases leaves every interval button up.
            switch (_currentInterval)
            {
                case IntervalType.MINUTE1:
                    _barM1.Down = true;
                    break;
                case IntervalType.MINUTE5:
                    _barM5.Down = true;
                    break;
                case IntervalType.MINUTE15:
                    _barM15.Down = true;
                    break;
                case IntervalType.MINUTE30:
                    _barM30.Down = true;
                    break;
                case IntervalType.HOUR1:
                    _barH1.Down = true;
                    break;
                case IntervalType.HOUR4:
                    _barH4.Down = true;
                    break;
                case IntervalType.DAY1:
                    _barD1.Down = true;
                    break;
            }
            // Restores the toggles from the chart's own flags, which the toggle handlers keep in
            // step with each click.
            _barDrawingLine.Down = actionSupported._barDrawingLine_Pressed;
            _barAutoScroll.Down = actionSupported._barAutoScroll_Pressed;
            _barCross.Down = actionSupported._barCross_Pressed;
        }

        /// <summary>
        /// Sets every button's Enabled state to the same value. It also sets the seven interval
        /// buttons' Down state to that value, while the three toggles keep their Down state.
        /// </summary>
        void EnableAll(bool bEnable)
        {
            _barZoomIn.Enabled = bEnable;
            _barZoomOut.Enabled = bEnable;
            _barM1.Enabled = bEnable;
            _barM5.Enabled = bEnable;
            _barM15.Enabled = bEnable;
            _barM30.Enabled = bEnable;
            _barH1.Enabled = bEnable;
            _barH4.Enabled = bEnable;
            _barD1.Enabled = bEnable;
            _barDrawingLine.Enabled = bEnable;
            _barAutoScroll.Enabled = bEnable;
            _barCross.Enabled = bEnable;
            _barAddHLine.Enabled = bEnable; ; ;
            _barAddVLine.Enabled = bEnable;
            // Called with false, this releases all interval buttons, so a disabled toolbar shows
            // no selected interval.
            _barM1.Down = bEnable;
            _barM5.Down = bEnable;
            _barM15.Down = bEnable;
            _barM30.Down = bEnable;
            _barH1.Down = bEnable;
            _barH4.Down = bEnable;
            _barD1.Down = bEnable;
        }

        /// <summary>
        /// Runs when any button is pressed. It clears _bApply so a queued chart switch cannot
        /// repaint the toolbar mid-click, and returns focus to the current chart.
        /// </summary>
        void _bar_ItemPress(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Any exception from clearing the flag or focusing the chart is caught and ignored, so
            // a press never throws out of the toolbar.
            try
            {
                _applyParams._bApply = false;
                if (_currentControl != null)
                    _currentControl.CurrentControl.Focus();
            }
            catch
            { }
        }
    }
}
