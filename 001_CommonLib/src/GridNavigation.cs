/*
 * Builds a table-navigation toolbar and a second shared toolbar inside a BarManager supplied by
 * the host, and routes each button click to whichever ControlNavigation is current. The host
 * reports focus changes through SetControlNavigation. Each request is stored in ApplyParams and
 * applied only when a 100 ms timer fires, so a burst of calls collapses into the last one. Every
 * click or press on a toolbar button clears the pending apply flag, so a switch asked for just
 * before the click is dropped if the timer has not yet fired. Applying a control copies its
 * ActionSupported into the buttons' enabled and pressed states, narrowed by ClientSecurity for
 * grid tables. Clicks raise the public events first and then call the matching Navigate_ method on
 * the current control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonLib
{
	/// <summary>
	/// Holds no grid of its own; it keeps references to the buttons it creates in the host's
	/// manager and to the ControlNavigation they currently drive.
	/// </summary>
	public class GridNavigation : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Supplied by the constructor rather than created here, so both bars and all items belong
		/// to the host's manager and share its item ids and images.
		/// </summary>
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.Bar _toolBar;
		private DevExpress.XtraBars.BarButtonItem _barBegin;
		private DevExpress.XtraBars.BarButtonItem _barPrev;
		private DevExpress.XtraBars.BarButtonItem _barAdd;
		private DevExpress.XtraBars.BarButtonItem _barEdit;
		private DevExpress.XtraBars.BarButtonItem _barDelete;
		private DevExpress.XtraBars.BarButtonItem _barNext;
		private DevExpress.XtraBars.BarButtonItem _barEnd;
		private DevExpress.XtraBars.BarButtonItem _barExcel;
		private DevExpress.XtraBars.BarButtonItem _barODBC;
		/// <summary>
		/// The only public button; this class gives it no ItemClick or ItemPress handler, and
		/// neither SetSettings nor EnableAll touches it.
		/// </summary>
		public DevExpress.XtraBars.BarButtonItem _barMetaStock;
		/// <summary>
		/// Debounce timer for SetControlNavigation; see _ApplyTimer_Tick.
		/// </summary>
		private System.Windows.Forms.Timer _ApplyTimer;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Pending switch: the control asked for by the last SetControlNavigation, plus the _bApply
		/// flag that the timer checks and that every button click or press clears.
		/// </summary>
		private ApplyParams     _applyParams;
		/// <summary>
		/// Guards against restarting the timer, so repeated calls within one interval do not push
		/// the tick further back.
		/// </summary>
		private bool            _bIsTimerStarted;
		private System.Windows.Forms.ImageList _imageList;

		/// <summary>
		/// The control the buttons act on now. It changes only in _ApplyTimer_Tick and is written
		/// back by each click handler, so it can lag behind _applyParams._currentControl by up to
		/// one timer interval.
		/// </summary>
		private ControlNavigation _currentControl;

		/// <summary>
		/// Raised before the current control's matching Navigate_ call, and also when no control is
		/// current.
		/// </summary>
		public event EventHandler Begin;	
		public event EventHandler End;	
		public event EventHandler Add;	
		public event EventHandler Edit;	
		public event EventHandler View;	
		public event EventHandler Delete;	
		public event EventHandler Prev;	
		public event EventHandler Next;	
		/// <summary>
		/// Raised only on the click that leaves the Excel toggle pressed, before the export starts;
		/// releasing the toggle does not raise it.
		/// </summary>
		public event EventHandler EndExportToExcel;
		/// <summary>
		/// Raised only on the click that leaves the ODBC toggle pressed, before the export starts.
		/// </summary>
		public event EventHandler EndExportToODBC;
        private DevExpress.XtraBars.BarButtonItem _barView;
        private Bar _sharedToolbar;
        /// <summary>
        /// When true, navigation clicks move focus back to the current control's CurrentControl.
        /// Only SetControlNavigation with bReturnFocus false changes it, to false, and nothing in
        /// this class sets it back to true.
        /// </summary>
        private bool _bIsReturnFocus = true;

		

		/// <summary>
		/// InitializeComponent2 must run first, because everything after it configures the bars and
		/// items it creates.
		/// </summary>
		public GridNavigation(DevExpress.XtraBars.BarManager barManager)
		{
			barManager1 = barManager;
			InitializeComponent2();

			_applyParams = new ApplyParams();
			_currentControl = null;

			// With the 100 ms interval, calls to SetControlNavigation at 0 and 40 ms start the
			// timer once, and the tick near 100 ms applies only the control from the 40 ms call.
			_ApplyTimer = new System.Windows.Forms.Timer();
			_ApplyTimer.Interval = 100;
			_ApplyTimer.Tick +=new EventHandler(_ApplyTimer_Tick);

			_bIsTimerStarted = false;

            // Every item later linked to the shared bar gets the same cancel-and-refocus handling
            // as the built-in buttons.
            _sharedToolbar.LinkAdded += new LinkEventHandler(_sharedToolbar_LinkAdded);
			
			// All buttons start disabled until a timer tick applies the first control.
			EnableAll(false);
			// Overwrites the captions and hints set in InitializeComponent2: Russian when the
			// localizer language is RUS, English for any other language.
			if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language == SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS) 
			{
				_toolBar.Text = "Управление таблицей";
			    _sharedToolbar.Text = "Быстрый запуск";
				this._barBegin.Caption = "В начало";
				this._barPrev.Caption = "Назад";
				this._barAdd.Caption = "Добавить";
				_barEdit.Caption = "Изменить";
				_barView.Caption = "Просмотр";
				this._barDelete.Caption = "Удалить";
				this._barNext.Caption = "Вперед";
				this._barEnd.Caption = "В конец";
				this._barExcel.Caption = "Экспорт в Excel";
				this._barODBC.Caption = "Экспорт в БД";
				this._barMetaStock.Caption = "Экспорт в MetaStock";

				_barBegin.Hint = "В начало";
				_barPrev.Hint = "Назад";
				_barAdd.Hint = "Добавить";
				_barEdit.Hint = "Изменить";
                _barView.Hint = "Просмотр";
				_barDelete.Hint = "Удалить";
				_barNext.Hint = "Вперед";
				_barEnd.Hint = "В конец";
				_barExcel.Hint = "Экспорт в Excel";
				_barODBC.Hint = "Экспорт в БД";
				_barMetaStock.Hint = "Экспорт в MetaStock";
			}
			else
			{
				_toolBar.Text = "Table management";
			    _sharedToolbar.Text = "Quick start";
				this._barBegin.Caption = "To begin";
				this._barPrev.Caption = "Back";
				this._barAdd.Caption = "Add";
				_barEdit.Caption = "Edit";
			    _barView.Caption = "View";
				this._barDelete.Caption = "Delete";
				this._barNext.Caption = "Forward";
				this._barEnd.Caption = "To end";
				this._barExcel.Caption = "Export to Excel";
				this._barODBC.Caption = "Export to Database";
				this._barMetaStock.Caption = "Export to MetaStock";

				_barBegin.Hint = "To begin";
				_barPrev.Hint = "Back";
				_barAdd.Hint = "Add";
				_barEdit.Hint = "Edit";
			    _barView.Hint = "View";
				_barDelete.Hint = "Delete";
				_barNext.Hint = "Forward";
				_barEnd.Hint = "To end";
				_barExcel.Hint = "Export to Excel";
				_barODBC.Hint = "Export to Database";
				_barMetaStock.Hint = "Export to MetaStock";
			}
		}

        
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GridNavigation));
			this.barManager1 = new DevExpress.XtraBars.BarManager();
			this._toolBar = new DevExpress.XtraBars.Bar();
			this._barBegin = new DevExpress.XtraBars.BarButtonItem();
			this._barPrev = new DevExpress.XtraBars.BarButtonItem();
			this._barAdd = new DevExpress.XtraBars.BarButtonItem();
			this._barEdit = new DevExpress.XtraBars.BarButtonItem();
		    this._barView = new DevExpress.XtraBars.BarButtonItem();
			this._barDelete = new DevExpress.XtraBars.BarButtonItem();
			this._barNext = new DevExpress.XtraBars.BarButtonItem();
			this._barEnd = new DevExpress.XtraBars.BarButtonItem();
			this._barExcel = new DevExpress.XtraBars.BarButtonItem();
			this._barMetaStock = new DevExpress.XtraBars.BarButtonItem();
			this._barODBC = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._ApplyTimer = new System.Windows.Forms.Timer(this.components);
            this._sharedToolbar = new DevExpress.XtraBars.Bar();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager1
			// 
			this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																			 this._toolBar,
                                                                             this._sharedToolbar});
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.Form = this;
			this.barManager1.Images = this._imageList;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																				  this._barBegin,
																				  this._barPrev,
																				  this._barAdd,
																				  this._barEdit,
																				  this._barDelete,
																				  this._barNext,
																				  this._barEnd,
																				  this._barExcel,
																				  this._barODBC,
																				  this._barMetaStock,
															                      this._barView});
			this.barManager1.MaxItemId = 15;
			// 
			// _toolBar
			// 
			this._toolBar.BarName = "Custom 2";
			this._toolBar.DockCol = 0;
			this._toolBar.DockRow = 0;
			this._toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this._toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barBegin),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barPrev),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barAdd),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barEdit),
															                                      new DevExpress.XtraBars.LinkPersistInfo(this._barView),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barDelete),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barNext),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barEnd),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barExcel),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barODBC),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barMetaStock)});
			this._toolBar.Text = "Custom 2";
			// 
			// _barBegin
			// 
			this._barBegin.Caption = "Begin";
			this._barBegin.Id = 0;
			this._barBegin.ImageIndex = 0;
			this._barBegin.Name = "_barBegin";
			this._barBegin.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barBegin_ItemClick);
			// 
			// _barPrev
			// 
			this._barPrev.Caption = "Prev";
			this._barPrev.Id = 1;
			this._barPrev.ImageIndex = 1;
			this._barPrev.Name = "_barPrev";
			this._barPrev.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barPrev_ItemClick);
			// 
			// _barAdd
			// 
			this._barAdd.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this._barAdd.Caption = "Add";
			this._barAdd.Id = 2;
			this._barAdd.ImageIndex = 2;
			this._barAdd.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F2));
			this._barAdd.Name = "_barAdd";
			this._barAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAdd_ItemClick);
			// 
			// _barEdit
			// 
			this._barEdit.Caption = "Edit";
			this._barEdit.Id = 3;
			this._barEdit.ImageIndex = 3;
			this._barEdit.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control));
			this._barEdit.Name = "_barEdit";
			this._barEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barEdit_ItemClick);
			// 
			// _barView
			// 
            this._barView.Caption = "Просмотр";
            this._barView.Id = 14;
			this._barView.ImageIndex = 9;
			this._barView.Name = "_barView";
			// 
			// _barDelete
			// 
			this._barDelete.Caption = "Del";
			this._barDelete.Id = 4;
			this._barDelete.ImageIndex = 4;
			this._barDelete.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control));
			this._barDelete.Name = "_barDelete";
			this._barDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barDelete_ItemClick);
			// 
			// _barNext
			// 
			this._barNext.Caption = "Next";
			this._barNext.Id = 5;
			this._barNext.ImageIndex = 5;
			this._barNext.Name = "_barNext";
			this._barNext.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barNext_ItemClick);
			this._barNext.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barEnd
			// 
			this._barEnd.Caption = "End";
			this._barEnd.Id = 6;
			this._barEnd.ImageIndex = 6;
			this._barEnd.Name = "_barEnd";
			this._barEnd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barEnd_ItemClick);
			// 
			// _barExcel
			// 
			this._barExcel.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this._barExcel.Caption = "Excel";
			this._barExcel.Id = 12;
			this._barExcel.ImageIndex = 7;
			this._barExcel.Name = "_barExcel";
			this._barExcel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barExcel_ItemClick);
			// 
			// _barODBC
			// 
			this._barODBC.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this._barODBC.Caption = "ODBC";
			this._barODBC.Id = 13;
			this._barODBC.ImageIndex = 8;
			this._barODBC.Name = "_barODBC";

			this._barMetaStock.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this._barMetaStock.Caption = "MetaStock";
			this._barMetaStock.Id = 13;
			this._barMetaStock.ImageIndex = 8;
			this._barMetaStock.Name = "_barMetaStock";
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
			// _sharedToolbar
			// 
			this._sharedToolbar.BarName = "Custom 3";
			this._sharedToolbar.DockCol = 0;
			this._sharedToolbar.DockRow = 1;
			this._sharedToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this._sharedToolbar.Text = "Custom 3";
			// 
			// GridNavigation
			// 
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "GridNavigation";
			this.Size = new System.Drawing.Size(416, 150);
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Creates both bars and all eleven buttons directly in the passed-in manager instead of a
		/// new one. Item ids come from GetNewItemId so they do not collide with items the host
		/// already registered, and the changes are wrapped in the manager's BeginInit/EndInit.
		/// </summary>
		private void InitializeComponent2()
		{
			_toolBar = new DevExpress.XtraBars.Bar();
			_barBegin = new DevExpress.XtraBars.BarButtonItem();
			_barPrev = new DevExpress.XtraBars.BarButtonItem();
			_barAdd = new DevExpress.XtraBars.BarButtonItem();
			_barEdit = new DevExpress.XtraBars.BarButtonItem();
			_barDelete = new DevExpress.XtraBars.BarButtonItem();
			_barNext = new DevExpress.XtraBars.BarButtonItem();
			_barEnd = new DevExpress.XtraBars.BarButtonItem();
			_barExcel = new DevExpress.XtraBars.BarButtonItem();
			_barODBC = new DevExpress.XtraBars.BarButtonItem();
			_barMetaStock = new DevExpress.XtraBars.BarButtonItem();
            this._barView = new DevExpress.XtraBars.BarButtonItem();
            this._sharedToolbar = new DevExpress.XtraBars.Bar();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit(); 
			// 
			// barManager1
			// 
			this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { this._toolBar, this._sharedToolbar});
			// This order only registers the items with the manager; the order on screen comes from
			// LinksPersistInfo below.
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																				  this._barBegin,
																				  this._barPrev,
																				  this._barAdd,
																				  this._barEdit,
                                                                                  this._barView,
																				  this._barDelete,
																				  this._barNext,
																				  this._barEnd,
																				  this._barExcel,
																				  this._barODBC,
															                      this._barMetaStock});
			// 
			// _toolBar
			// 
			this._toolBar.BarName = "NavigationToolBar";
			this._toolBar.DockCol = 0;
			// Both _toolBar and _sharedToolbar ask for the top dock, row 1, column 0.
			this._toolBar.DockRow = 1;
			this._toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			// The true flag on the _barExcel link starts a new group, setting the export toggles
			// apart from the navigation and edit buttons.
			this._toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barBegin),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barPrev),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barAdd),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barEdit),
															                                      new DevExpress.XtraBars.LinkPersistInfo(this._barView),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barDelete),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barNext),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barEnd),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barExcel, true),
																								  new DevExpress.XtraBars.LinkPersistInfo(this._barODBC),
															                                      new DevExpress.XtraBars.LinkPersistInfo(this._barMetaStock)});
			this._toolBar.Text = "Управление таблицей";
			// 
			// _barBegin
			// 
			this._barBegin.Caption = "В начало";
			this._barBegin.Hint = "В начало";
			this._barBegin.Id = barManager1.GetNewItemId();
			this._barBegin.Name = "_barBegin";
			// Image indexes point into the host manager's image list, because this method assigns
			// none.
			this._barBegin.ImageIndex = 2;
			this._barBegin.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barBegin_ItemClick);
			// Every button except _barMetaStock also gets _bar_ItemPress, which cancels a pending
			// switch and refocuses the current control when the button is pressed.
			this._barBegin.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barPrev
			// 
			this._barPrev.Caption = "Назад";
			this._barPrev.Hint = "Назад";
			this._barPrev.Id = barManager1.GetNewItemId();
			this._barPrev.Name = "_barPrev";
			this._barPrev.ImageIndex = 3;
			this._barPrev.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barPrev_ItemClick);
			this._barPrev.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barAdd
			// 
			this._barAdd.Caption = "Добавить";
			this._barAdd.Hint = "Добавить";
			this._barAdd.Id = barManager1.GetNewItemId();
			this._barAdd.Name = "_barAdd";
			this._barAdd.ImageIndex = 4;
			this._barAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAdd_ItemClick);
			this._barAdd.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barEdit
			// 
			this._barEdit.Caption = "Изменить";
			this._barEdit.Hint = "Изменить";
			this._barEdit.Id = barManager1.GetNewItemId();
			this._barEdit.Name = "_barEdit";
			this._barEdit.ImageIndex = 5;
			this._barEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barEdit_ItemClick);
			this._barEdit.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barView
			// 
            this._barView.Caption = "Просмотр";
            this._barView.Hint = "Просмотр";
            this._barView.Id = barManager1.GetNewItemId();
			this._barView.Name = "_barView";
			this._barView.ImageIndex = 11;
            this._barView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barView_ItemClick);
			this._barView.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barDelete
			// 
            this._barDelete.Caption = "Удалить";
            this._barDelete.Hint = "Удалить";
			this._barDelete.Id = barManager1.GetNewItemId();
			this._barDelete.Name = "_barDelete";
			this._barDelete.ImageIndex = 6;
			this._barDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barDelete_ItemClick);
			this._barDelete.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barNext
			// 
			this._barNext.Caption = "Вперед";
			this._barNext.Hint = "Вперед";
			this._barNext.Id = barManager1.GetNewItemId();
			this._barNext.Name = "_barNext";
			this._barNext.ImageIndex = 7;
			this._barNext.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barNext_ItemClick);
			this._barNext.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barEnd
			// 
			this._barEnd.Caption = "В конец";
			this._barEnd.Hint = "В конец";
			this._barEnd.Id = barManager1.GetNewItemId();
			this._barEnd.Name = "_barEnd";
			this._barEnd.ImageIndex = 8;
			this._barEnd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barEnd_ItemClick);
			this._barEnd.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barExcel
			// 
			this._barExcel.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			// The Check style makes each click toggle Down, and _barExcel_ItemClick reads Down
			// after the toggle; _barODBC and _barMetaStock work the same way.
			this._barExcel.Caption = "Экспорт в Excel";
			this._barExcel.Hint = "Экспорт в Excel";
			this._barExcel.Id = barManager1.GetNewItemId();
			this._barExcel.Name = "_barExcel";
			this._barExcel.ImageIndex = 9;
			this._barExcel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barExcel_ItemClick);
			this._barExcel.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
			// 
			// _barODBC
			// 
			this._barODBC.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this._barODBC.Caption = "Экспорт в БД";
			this._barODBC.Hint = "Экспорт в БД";
			this._barODBC.Id = barManager1.GetNewItemId();
			this._barODBC.Name = "_barODBC";
			this._barODBC.ImageIndex = 10;
			this._barODBC.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barODBC_ItemClick);
			this._barODBC.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);

			this._barMetaStock.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this._barMetaStock.Caption = "Экспорт в MetaStock";
			this._barMetaStock.Hint = "Экспорт в MetaStock";
			this._barMetaStock.Id = barManager1.GetNewItemId();
			this._barMetaStock.Name = "_barMetaStock";
			this._barMetaStock.ImageIndex = 16;
			// 
			// _sharedToolbar
			// 
			this._sharedToolbar.BarName = "SharedToolBar";
			this._sharedToolbar.DockCol = 0;
			this._sharedToolbar.DockRow = 1;
			this._sharedToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this._sharedToolbar.Text = "Быстрый запуск";

			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
		}

        /// <summary>
        /// Exposed so the host can work with the navigation bar's links.
        /// </summary>
        public DevExpress.XtraBars.Bar ToolBar
        {
            get { return _toolBar; }
        }

        /// <summary>
        /// Links the host adds to this bar are hooked by _sharedToolbar_LinkAdded.
        /// </summary>
        public Bar SharedToolBar
        {
            get { return _sharedToolbar; }
        }

		/// <summary>
		/// Returns the pending control from the last SetControlNavigation call; until the timer
		/// fires, the buttons may still act on a different one.
		/// </summary>
		public ControlNavigation GetControlNavigation()
		{
			return _applyParams._currentControl;
		}

		/// <summary>
		/// With bReturnFocus true, records controlNavigation as pending and starts the timer if it
		/// is not already running; the buttons change later in _ApplyTimer_Tick. With false, the
		/// control is ignored and only focus return for later clicks is switched off.
		/// </summary>
		public void SetControlNavigation(ControlNavigation controlNavigation, bool bReturnFocus)
		{
		   if (bReturnFocus)
		   {	
			   _applyParams.Init(controlNavigation);
			   if (!_bIsTimerStarted)
			   {
				   _bIsTimerStarted = true;
				   _ApplyTimer.Start();
			   }
		   }
			else
			{
				_bIsReturnFocus = false;
			}
		}

		/// <summary>
		/// Reads and writes the ActionSupported of the control driven now, not the pending one.
		/// With no current control the getter returns null and the setter does nothing.
		/// </summary>
		public ActionSupported CurrentActionSupported
		{
			get
			{
				if (_currentControl != null)
					return _currentControl.GetActionSupported();
				return null;
			}
			// Applies to the buttons at once, bypassing the timer.
			set
			{
				if (_currentControl != null)
					SetSettings(value, _currentControl);
			}
		}

		/// <summary>
		/// Each navigation handler follows the same steps: snapshot the current control, cancel any
		/// pending switch, raise the public event, run the control's action, optionally refocus it,
		/// then write the snapshot back.
		/// </summary>
		private void _barBegin_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Taken before the event handlers run, so the action and the refocus go to the control
			// that was current at the click.
			ControlNavigation currentControl = _currentControl;
			// Cancels a switch requested but not yet applied, so the next tick leaves
			// _currentControl as it is.
			_applyParams._bApply = false;
			if (Begin != null)
				Begin(sender, e);
			if (currentControl != null)
			{
				// Runs after the public event, so subscribers see the state before the navigation.
				currentControl.Navigate_Begin();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			// Writes the snapshot back, undoing any change to _currentControl made while the
			// handlers ran, for example by a timer tick.
			_currentControl = currentControl;		
		}

		private void _barPrev_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (Prev != null)
				Prev(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_Prev();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		private void _barAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (Add != null)
				Add(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_Add();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		private void _barEdit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (Edit != null)
				Edit(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_Edit(false);
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		private void _barView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (View != null)
				View(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_View();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		private void _barDelete_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (Delete != null)
				Delete(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_Del();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		private void _barNext_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (Next != null)
				Next(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_Next();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		private void _barEnd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
			if (End != null)
				End(sender, e);
			if (currentControl != null)
			{
				currentControl.Navigate_End();
				if (_bIsReturnFocus)
                    currentControl.CurrentControl.Focus();
				else
					_bIsReturnFocus = false;
			}
			_currentControl = currentControl;
		}

		/// <summary>
		/// Unlike the navigation handlers, this one refocuses the control regardless of
		/// _bIsReturnFocus.
		/// </summary>
		private void _barExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
            // The Check style has already toggled Down, so true means this click turned the toggle
            // on.
            if (EndExportToExcel != null && _barExcel.Down)
				EndExportToExcel(sender, e);
			if (currentControl != null)
			{
				// Records the new state in the ActionSupported field that SetSettings later copies
				// back into Down.
				currentControl.GetActionSupported()._barExcel_Pressed = _barExcel.Down;
				if (_barExcel.Down)
				{
					// If the control cannot start the export, the toggle pops back up and the
					// recorded state is set to false to match.
					if (!currentControl.Navigate_StartExportToExcel())
					{
						_barExcel.Down = false;
						currentControl.GetActionSupported()._barExcel_Pressed = _barExcel.Down;
					}
				}
				else
					currentControl.Navigate_EndExportToExcel();
				currentControl.CurrentControl.Focus();
			}
			_currentControl = currentControl;
		}

		/// <summary>
		/// Fires once per start: it stops itself and clears the started flag, so the next
		/// SetControlNavigation can start it again.
		/// </summary>
		private void _ApplyTimer_Tick(object sender, EventArgs e)
		{
			_ApplyTimer.Stop();
			_bIsTimerStarted = false;
			// Skipped when a click or press has cleared _bApply since the request; the buttons and
			// _currentControl then stay unchanged.
			if (_applyParams._bApply)
			{
				// A null pending control disables the buttons and still becomes current, so later
				// clicks only raise the public events.
				if (_applyParams._currentControl != null)
				{
					ActionSupported actionSupported = _applyParams._currentControl.GetActionSupported();
					SetSettings(actionSupported, _applyParams._currentControl);
				}
				else
					EnableAll(false);
				// Becomes current even when it is the same control as before; its ActionSupported
				// has just been read again above.
				_currentControl = _applyParams._currentControl;
			}
		}

		/// <summary>
		/// Add, Edit, View and Delete need a UnitWorker. Access rights can only narrow what
		/// ActionSupported allows, and they are checked when the control is a GridControlEx or
		/// derives from it. Navigation and export buttons follow
		/// ActionSupported alone.
		/// </summary>
		private void SetSettings(ActionSupported actionSupported, ControlNavigation controlNavigation)
		{
			if (controlNavigation.UnitWorker != null)
			{
				_barAdd.Enabled = actionSupported._barAdd_Enabled;
				_barEdit.Enabled = actionSupported._barEdit_Enabled;
                _barView.Enabled = actionSupported._barView_Enabled;
				_barDelete.Enabled = actionSupported._barDelete_Enabled;
				if (controlNavigation.CurrentControl != null && controlNavigation.CurrentControl is GridControlEx)
				{
					// The grid's TableName is the key given to ObjFromTableName for all four
					// checks. A check is skipped for any button that is already off.
					string tableName = ((GridControlEx)controlNavigation.CurrentControl).TableName;
					if (_barAdd.Enabled)
                        _barAdd.Enabled = ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.Add, ClientSecurity.ObjFromTableName(tableName));
					if (_barEdit.Enabled)
                        _barEdit.Enabled = ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.Change, ClientSecurity.ObjFromTableName(tableName));
					if (_barView.Enabled)
                        _barView.Enabled = ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.View, ClientSecurity.ObjFromTableName(tableName));
					if (_barDelete.Enabled)
                        _barDelete.Enabled = ClientSecurity.Instance.AccessCheck(ClientSecurity.AccessMode.Delete, ClientSecurity.ObjFromTableName(tableName));
				}
			}
			else
			{
				_barAdd.Enabled = false;
				_barEdit.Enabled = false;
			    _barView.Enabled = false;
				_barDelete.Enabled = false;
			}
			_barPrev.Enabled = actionSupported._barPrev_Enabled;
			_barNext.Enabled = actionSupported._barNext_Enabled;
			_barEnd.Enabled = actionSupported._barEnd_Enabled;
			_barBegin.Enabled = actionSupported._barBegin_Enabled;
			_barExcel.Enabled = actionSupported._barExcel_Enabled;
			_barODBC.Enabled = actionSupported._barODBC_Enabled;
			// Down comes from the pressed states recorded by the export click handlers, so the
			// toggles show what was last recorded in this control's ActionSupported.
			_barExcel.Down = actionSupported._barExcel_Pressed;
			_barODBC.Down = actionSupported._barODBC_Pressed;
		}

		/// <summary>
		/// Sets Enabled only; the export toggles keep their pressed state, and _barMetaStock is
		/// left as it is.
		/// </summary>
		private void EnableAll(bool bEnable)
		{
			_barPrev.Enabled = bEnable;
			_barAdd.Enabled = bEnable;
			_barEdit.Enabled = bEnable;
		    _barView.Enabled = bEnable;
			_barDelete.Enabled = bEnable;
			_barNext.Enabled = bEnable;
			_barEnd.Enabled = bEnable;
			_barBegin.Enabled = bEnable;
			_barExcel.Enabled = bEnable;
			_barODBC.Enabled = bEnable;
		}

		/// <summary>
		/// Shared press handler for every built-in button except _barMetaStock and for items added
		/// to the shared bar. It cancels a pending switch and refocuses the current control
		/// regardless of _bIsReturnFocus. Any exception from Focus, such as from a null
		/// CurrentControl, is swallowed.
		/// </summary>
		private void _bar_ItemPress(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				_applyParams._bApply = false;
				if (_currentControl != null)
					_currentControl.CurrentControl.Focus();
			}
			catch
			{}
		}

		/// <summary>
		/// Mirrors _barExcel_ItemClick for the ODBC toggle, using Navigate_StartExportToODBC,
		/// Navigate_EndExportToODBC and the _barODBC_Pressed flag.
		/// </summary>
		private void _barODBC_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ControlNavigation currentControl = _currentControl;
			_applyParams._bApply = false;
            if (EndExportToODBC != null && _barODBC.Down)
				EndExportToODBC(sender, e);
			if (currentControl != null)
			{
				currentControl.GetActionSupported()._barODBC_Pressed = _barODBC.Down;
				if (_barODBC.Down)
				{
					if (!currentControl.Navigate_StartExportToODBC())
					{
						_barODBC.Down = false;
						currentControl.GetActionSupported()._barODBC_Pressed = _barODBC.Down;
					}
				}
				else
					currentControl.Navigate_EndExportToODBC();
				currentControl.CurrentControl.Focus();
			}
			_currentControl = currentControl;
		}

        /// <summary>
        /// Only links placed on _sharedToolbar get the handlers. Adding the same item twice
        /// subscribes it twice, which only repeats the cancel and the refocus.
        /// </summary>
        private void _sharedToolbar_LinkAdded(object sender, LinkEventArgs e)
        {
            if (e.Link.Bar != _sharedToolbar) return;
            e.Link.Item.ItemClick += new ItemClickEventHandler(sharedToolBar_ItemClick);
            e.Link.Item.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._bar_ItemPress);
        }

        /// <summary>
        /// Only cancels a pending switch; it neither changes _currentControl nor raises any event.
        /// </summary>
        private void sharedToolBar_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            _applyParams._bApply = false;
        }
    }
}
