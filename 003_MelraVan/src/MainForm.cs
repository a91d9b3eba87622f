/*
 * Runs the client's main window and its start-up sequence. Main loads the base and server settings
 * and sets the thread culture. It then runs the login dialog, the optional password-change dialog
 * and the upgrade check, and only after that constructs the form, because the constructor already
 * builds per-login settings paths from the login. The Load handler calls LoadData. LoadData fills
 * the shared client data cache from the server, builds menus from the libraries listed in
 * Components.xml, and restores workspace, bar and window layouts from a per-login folder; it falls
 * back to the shipped layouts when the stored layout versions differ. Windows Forms timers poll
 * traffic counters, server time, messages and pending new-instrument notices. Transport events
 * raised on other threads are marshalled onto the UI thread, and a restored connection clears the
 * caches and logs in again on a thread-pool thread.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using DevExpress.XtraGrid;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels.TransportContext;
using Belikov.GenuineChannels.GenuineTcp;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
using MelraVan;
using CommonLib;
using CommonLib.Export;
using ClientLoader;

using DXChannels.Proxies;

namespace MelraVan
{
	/// <summary>
	/// Implements <see cref="IBSHost" /> interface.
	/// </summary>
	public class MainForm : DevExpress.XtraEditors.XtraForm, IBSHost, IShowErrorProvider
	{
		/// <summary>
		/// Version always will write in docs.xml file
		/// </summary>
		private const string DOC_VERSION = "2.1.33";
		/// <summary>
		/// Version always will write in bars.xml file
		/// </summary>
		private const string BAR_VERSION = "2.1.17";
		/// <summary>
		/// Per-user file names; every read and write goes through GetPathToUserSetting, so each
		/// resolves inside the folder for the current login and server.
		/// </summary>
		private const string BARS_SETTINGS = "bars.xml";
		private const string DOCS_SETTINGS = "docs.xml";
		private const string DOCS_FORM_SETTINGS = "fdocs.xml";

		/// <summary>
		/// These share names with the per-user files but are passed to the workspace manager
		/// unqualified. They therefore resolve against the current directory, which Main sets to
		/// the application base directory, so they read the layouts shipped with the program.
		/// </summary>
		private const string DEFAULT_DOCS_SETTINGS = "docs.xml";
		private const string DEFAULT_DOCS_FORM_SETTINGS = "fdocs.xml";
		/// <summary>
		/// Read by MainSettings.Load in RestoreFromXml and written by MainSettings.Save in
		/// SaveToXml. It holds window bounds, skin, style and the stored layout versions.
		/// </summary>
		private const string FORM_SETTINGS = "form.bin";
		/// <summary>
		/// Holds _templates, written by BinaryFormatter in SaveTemplates and read back through
		/// TemplatesBinder in LoadTemplates.
		/// </summary>
		private const string VIEW_TEPMLATES = "templates.bin";
		private const string METASTOCK_DATA = "ms.xml";
		public const string TRADEX_SETTING_FOLDER = "Tradex";
		/// <summary>
		/// One ticker Guid per line. CheckNewInstruments reads it, then rewrites it with every
		/// current ticker id on each start.
		/// </summary>
		private const string INSTR_LIST = "lastinstr.txt";

		private ClientDataCache _clientDataCache;
		private OrderDataCache _orderDataCache;
		private PortfolioDataCache _potfolioDataCache;
		private ArcDataCache _arcDataCache;
		private ClientSecurity _clientSecurity;
		private Logger _logger;
		private SpbBSKnownLayer.MainDataset _ds;

		/// <summary>
		/// Maps a library file path, lower-cased, to the IControlLib instance created from it.
		/// LoadComponents fills it and hands it to the workspace manager.
		/// </summary>
		private Hashtable _libInfoToIControlLib = new Hashtable();
		/// <summary>
		/// Keys are ViewTemplateKey values (view type name plus workspace id); values are inner-XML
		/// strings stored by SetTemplateData.
		/// </summary>
		private Hashtable _templates = new Hashtable();

		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Stays true until Form1_Load finishes without an exception. While it is true, closing
		/// skips both the exit prompt and saving.
		/// </summary>
		private bool _errorLoadApp = true;
		/// <summary>
		/// DateTime.MinValue means no read time is known. The message timer then treats any message
		/// as new.
		/// </summary>
		private DateTime _dtLastReadMsgTime = DateTime.MinValue;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.BarButtonItem _barRefresh;
		private DevExpress.XtraBars.Bar _mainMenu;
		private DevExpress.XtraBars.BarButtonItem barBtnAddWS;
		private GridNavigation	_gridNavigation;
		private ChartNavigation	_chartNavigation;

		/// <summary>
		/// This timer, _bIsTimerStarted and _barRefreshApplyParams delay a change of the current
		/// control by 100 ms. A toolbar press within that window can drop the pending change.
		/// </summary>
		private System.Windows.Forms.Timer			_toolBarRefreshTimer;
		private bool								_bIsTimerStarted;
		private BarRefreshApplyParams				_barRefreshApplyParams;

		private BarManager	_barManager1;
		private UserControlWrapper			_currentControlWrapper;
		private DevExpress.XtraBars.BarButtonItem	_barBtnFont;
		private System.Windows.Forms.FontDialog _fDialog;
		/// <summary>
		/// Stays false until RestoreFromXml has applied the stored size and location. The resize
		/// events raised while those values are applied therefore do not write them back.
		/// </summary>
		private bool _canSaveWindowSize = false; 
		private CommonLib.MainSettings _formSettings;
		private DevExpress.XtraBars.BarButtonItem barButtonItem1;
		private DevExpress.XtraBars.BarButtonItem barButtonItem2;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.ImageList _connStateimageList;
		private DevExpress.XtraBars.Docking.DockManager _dockManager;
		private DevExpress.XtraBars.BarCheckItem _barCheckErrorMsg;
		/// <summary>
		/// Count of error-table rows already accounted for. UpdateTrafficIndicators compares it
		/// with the table count each second to decide whether to show the error icon.
		/// </summary>
		private int										_nErrorCount;
		private BSWorkspaceManager _workspaceManager;
		private DevExpress.XtraBars.BarButtonItem _barSettings;
		private DevExpress.XtraBars.Bar _sbMainDev;
		private DevExpress.XtraBars.BarStaticItem _sendPanelDev;
		private DevExpress.XtraBars.BarStaticItem _receivedPanelDev;
		private DevExpress.XtraBars.BarStaticItem _allPanelDev;
		private DevExpress.XtraBars.BarStaticItem _errStatusDev;
		private DevExpress.XtraBars.BarStaticItem _connectionStatePanelDev;
		private DevExpress.XtraBars.BarButtonItem _btnFullErrMsg;
		private DevExpress.XtraBars.BarButtonItem	_btnClearErrLog;
		private CustomDataset.ClientErrorTableDataTable			_errTable;
		private DevExpress.XtraBars.BarSubItem	_barWindows;
		private DevExpress.XtraBars.BarButtonItem	_barCloseAll;
		private DevExpress.XtraBars.BarSubItem	_barActiveWnd;
		private ErrorListControl		_errControl;
		private DevExpress.XtraBars.BarSubItem		_barFile;
		private DevExpress.XtraBars.BarSubItem		_barFunction;
		private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem _barBtnExit;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
		
		private DevExpress.XtraBars.BarSubItem _barHelp;
		private DevExpress.XtraBars.BarButtonItem _barAbout;
		private DevExpress.XtraBars.BarButtonItem _barAutoArrange;

		/// <summary>
		/// Links of the menus created from Components.xml. SaveSettings removes them before saving
		/// the bar layout, and LoadComponents adds them again on each start.
		/// </summary>
		ArrayList _dynamicBarButtonLinks = new ArrayList();
		/// <summary>
		/// When true, MainForm_Closing closes without the exit dialog. It is set by failed
		/// reconnects, a declined overdraft dialog and RestartApp.
		/// </summary>
		private bool _bCloseNotWarning = false;
		/// <summary>
		/// Makes RestartApp start the starter process at most once per run.
		/// </summary>
		private bool _bIsRestarted = false;
        System.Windows.Forms.Timer _timerMsg = new System.Windows.Forms.Timer();
		/// <summary>
		/// Set while a reconnect and its relogin are running, so that further ConnectionRestored
		/// events are ignored until Relogin finishes.
		/// </summary>
		private bool _reloginInProgress = false;
		/// <summary>
		/// Owned by the main form and only hidden, never closed: _errForm_Closing cancels every
		/// close request.
		/// </summary>
		private ErrorListForm _errForm;

		/// <summary>
		/// One ticker that became visible to the user since the last start. CheckNewInstruments
		/// fills it with the id, name and section name, and NewInstrForm displays it.
		/// </summary>
		public class NewInstrInfo
		{
			private bool _add = false;
			private Guid _instrId;
			private string _instrName;
			private string _sectionName;

			public bool Add
			{
				get
				{
					return _add;
				}
				set
				{
					_add = value;
				}
			}

			public Guid ID
			{
				get
				{
					return _instrId;
				}
				set
				{
					_instrId = value;
				}
			}

			public string InstrName
			{
				get
				{
					return _instrName;
				}
				set
				{
					_instrName = value;
				}
			}

			public string SectionName
			{
				get
				{
					return _sectionName;
				}
				set
				{
					_sectionName = value;
				}
			}
		}

		/// <summary>
		/// One-shot: its Tick handler stops it first. Form1_Load starts it, so pending
		/// new-instrument notices appear about two seconds after loading.
		/// </summary>
		private System.Windows.Forms.Timer _newInstrTimer = new System.Windows.Forms.Timer();
		private List<NewInstrInfo> _newInstrForUser = new List<NewInstrInfo>();
		/// <summary>
		/// Current process id, compared with the owner of the active window in GoUserNotification.
		/// When it stays 0, flashing is skipped.
		/// </summary>
		private int _processId = 0;

		private delegate void ErrorOverdraftEventDelegate();
		#region flash window
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		private static extern bool LockWindowUpdate(IntPtr handle);
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		public static extern UInt32 GetWindowThreadProcessId(IntPtr hwnd, ref UInt32 uiProcessId);
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		public static extern IntPtr GetActiveWindow();
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		public static extern UInt32 FlashWindowEx(ref FLASHWINFO ptrFlashInfo);
		/// <summary>
		/// Field order and types follow the Win32 FLASHWINFO structure passed to FlashWindowEx;
		/// Size must hold the marshalled size of the structure.
		/// </summary>
		public struct FLASHWINFO
		{
			public UInt32 Size;

			public IntPtr Hahdle;

			public MainForm.FlashFlags Flags;

			public UInt32 Count;

			public UInt32 Timeout;
		}
    
		/// <summary>
		/// Values match the Win32 FLASHW_* constants. FLASHW_ALL is CAPTION | TRAY, and
		/// FLASHW_TIMERNOFG (0xC) keeps flashing until the window comes to the foreground.
		/// </summary>
		public enum FlashFlags
		{
			FLASHW_STOP = 0x00000000,
			FLASHW_CAPTION = 0x00000001,
			FLASHW_TRAY	= 0x00000002,
			FLASHW_ALL = 0x00000003,
			FLASHW_TIMER = 0x00000004,
			FLASHW_TIMERNOFG = 0x0000000c,
		}
		#endregion
		/// <summary>
		/// Copy of MainSettings.UseOldStyle taken right after the form settings load. It chooses
		/// between fdocs.xml and docs.xml when saving and when resetting workspaces.
		/// </summary>
		private bool _isOldStyle = false;
		private DevExpress.XtraBars.BarSubItem _barExportedWnd;
		private DevExpress.XtraBars.BarStaticItem _srvTimePanelDev;
		private BarStaticItem _msgStatusDev;
		private BarSubItem _barBtnTESTVER;
		private BarButtonItem _barBSPB;
		private BarButtonItem _barTechHelp;

		/// <summary>
		/// Non-null only while a MetaStock export is running. It is created when the toolbar button
		/// goes down and cleared when the button goes up or on any failure.
		/// </summary>
		private MetaStockWorker _metaStockExportWorker;
		private BarButtonItem _barBtnTalnezaReport;

		#region ver 2.1.20
		/// <summary>
		/// Offset of the time zone with the ID given in the constructor minus the local offset,
		/// handed to the data cache in LoadData.
		/// </summary>
		private TimeSpan _localTimeZoneDiff;
		/// <summary>
		/// Set through SetMsgHelper and used only when the message icon is double-clicked.
		/// </summary>
		private IMsgHelper _iMsgHelper = null;
		#endregion


        /// <summary>
        /// Message-table row count seen on the last tick. The unread check runs only when the count
        /// changes.
        /// </summary>
        private int _lastCountMsg = 0;
        /// <summary>
        /// Runs every 2 seconds once LoadData has attached it. It refreshes the client-related
        /// tables, the message table, the ADR-deal message table and the certificate table.
        /// </summary>
        private void _timerMsg_Tick(object sender, EventArgs e)
        {
            try
            {
                ClientDataCache.Instance.DataCache.RefreshTablesWithFilters(new string[] { ClientDataCache.Instance.DataSet.ClientTable.TableName, ClientDataCache.Instance.DataSet.GroupToClientsTable.TableName, ClientDataCache.Instance.DataSet.ClientToSectionsTable.TableName }, null);

                ClientDataCache.Instance.DataCache.RefreshTable(ClientDataCache.Instance.DataSet.MessagesTable.TableName);
                // Example: the stored count is 5 and the table now has 6 rows, so the unread check
                // runs and the stored count becomes 6. With 5 rows again on the next tick, it is
                // skipped.
                if (_lastCountMsg != ClientDataCache.Instance.DataSet.MessagesTable.Count)
                {
                    #region 2.1.19
                    bool isReadedMsg = false;//есть ли неписанные сообщения
                    // With no saved read time, any change in the message count counts as unread.
                    if (_dtLastReadMsgTime == DateTime.MinValue)//если время последенего чтения не сохранено
                    {
                        isReadedMsg = true;//то сообщения еще не читал, если время последенего чтения не сохранено
                    }
                    else
                    {
                        // A message counts as unread when its time is later than the saved read
                        // time; the first such row is enough.
                        foreach (MainDataset.MessagesTableRow row in ClientDataCache.Instance.DataSet.MessagesTable)
                        {
                            if (row.msgTime > _dtLastReadMsgTime)
                            {
                                isReadedMsg = true;
                                break;
                            }
                        }
                    }
                    if (isReadedMsg)
                    {
                        // Index 31 of _imageList is the message icon;
                        // _msgStatusDev_ItemDoubleClick resets it to the empty icon.
                        _msgStatusDev.ImageIndex = 31;
                        if (ClientBaseSettings.Instance.Culture == "ru-RU")
                        {
                            _msgStatusDev.Hint = "Новое сообщение";
                        }
                        else
                        {
                            _msgStatusDev.Hint = "New message";
                        }
                    }
                    #endregion
                    _lastCountMsg = ClientDataCache.Instance.DataSet.MessagesTable.Count;

                }
                ClientDataCache.Instance.DataCache.RefreshTable(ClientDataCache.Instance.DataSet.AdrDealsMessagesTable.TableName);
                ClientDataCache.Instance.DataCache.RefreshTable(ClientDataCache.Instance.DataSet.CertificateTable.TableName);
            }
            catch (System.Exception ex)
            {
                // A failing refresh skips the remaining refreshes of this tick only; the timer
                // keeps running and tries again 2 seconds later.
                ClientLogger.ShowErrorInPanel(ex, false);
            }
        }
        /// <summary>
        /// Must be called before the user double-clicks the message icon, or the panel cannot be
        /// shown.
        /// </summary>
        public void SetMsgHelper(IMsgHelper iMsgHelper)
        {
            _iMsgHelper = iMsgHelper;
        }




		public MainForm()
		{
			InitializeComponent();
			#region ver 2.1.20
			// The zone ID is a Windows registry ID, and FindSystemTimeZoneById throws if it is not
			// present. The constructor does not catch that, so the form would not be created.
			TimeZoneInfo spbZone = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");
			TimeZoneInfo fnZone = TimeZoneInfo.Local;
			DateTimeOffset utcTime = DateTimeOffset.UtcNow;
			TimeSpan spbOffSet = spbZone.GetUtcOffset(utcTime);
			TimeSpan localOffSet = fnZone.GetUtcOffset(utcTime);
			// Both offsets are taken at the same instant, so daylight saving is applied to each.
			// Example: +3 h for that zone and +1 h locally give a difference of 2 h.
			_localTimeZoneDiff = spbOffSet - localOffSet;
			#endregion

            // The test menu is shown only when Form1_Load finds the marker file, and
            // barButtonItem2 stays hidden.
            _barBtnTESTVER.Visibility = BarItemVisibility.Never;
            barButtonItem2.Visibility = BarItemVisibility.Never;

			#region Adopted Security
			if( ClientBaseSettings.Instance._isGAZ )
			{
				Text = "TRADEX-GAS";
			}
			else
			{
				Text = ResourceStrings.Instance.APP_NAME;
			}
			#endregion

			_isOldStyle = false;
			_libInfoToIControlLib = new Hashtable();
			_dynamicBarButtonLinks = new ArrayList();
			_canSaveWindowSize = false;
			_formSettings = CommonLib.MainSettings.Instance;
			// Hooked before any settings change, so a workspace reset requested from the settings
			// reaches _formSettings_ResetWS.
			_formSettings.ResetWS += new EventHandler(_formSettings_ResetWS);
			// The bar localizer makes the program's settings dialog, which has a layout for each language.
			DevExpress.XtraBars.Localization.BarLocalizer.Active = new CommonLib.Localization.RussianBarLocalizer(_barManager1);
			// Grid and editor localizers are replaced only for the Russian localizer; for other
			// languages the library defaults stay active.
			if(ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
			{
				DevExpress.XtraGrid.Localization.GridLocalizer.Active = new CommonLib.Localization.RussianGridLocalizer();
				DevExpress.XtraEditors.Controls.Localizer.Active = new CommonLib.Localization.RussianEditorsLocalizer();
			}
			// Every paint-style or skin change is copied into _formSettings by BarStyle_Changed
			// and saved on exit.
			_barManager1.GetController().Changed += new EventHandler( BarStyle_Changed );

			_currentControlWrapper = null;
			// 100 ms debounce for CurrentControlWrapper; see _toolBarRefreshTimer_Tick.
			_toolBarRefreshTimer = new System.Windows.Forms.Timer();
			_toolBarRefreshTimer.Interval = 100;
			_toolBarRefreshTimer.Tick += new EventHandler(_toolBarRefreshTimer_Tick);
			
			_bIsTimerStarted = false;
			_barRefreshApplyParams = new BarRefreshApplyParams();

			// The grid navigation toolbar also carries the MetaStock toggle button, whose clicks
			// go to _gridNavigation_MetaStockItemClick.
			_gridNavigation = new GridNavigation(_barManager1);
			_gridNavigation._barMetaStock.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(_gridNavigation_MetaStockItemClick);

			_chartNavigation = new ChartNavigation(_barManager1);

			_fDialog = new System.Windows.Forms.FontDialog();
			_fDialog.ShowApply = true;
			_fDialog.ShowColor = true;
			_fDialog.ShowEffects = true;
			_fDialog.ShowHelp = true;
			// Apply lets the font dialog change the active control before the dialog is closed.
			_fDialog.Apply+=new EventHandler(_fDialog_Apply);


			_nErrorCount = 0;
			_errStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;
			_msgStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;

			// UpdateUserSettings and LoadLastReadMsgTime build paths from the RemoteServices login
			// and server names, so the form must be constructed only after a successful login, as
			// Main does.
			this.UpdateUserSettings();

			#region ver 2.1.19
			LoadLastReadMsgTime();
			#endregion 

			// ClientLogger routes panel errors to ShowErrorInPanel on this form from here on.
			ClientLogger.SetErrorProvider( this );
			_workspaceManager.SetHost(this);
			UserTickersHolder.Instance.Init(this);
			UserTickersHolder.Instance.LoadTickers();

			_logger = Logger.Instance;

			// Created hidden and owned by this form. LoadData adds the error list control to it.
			_errForm = new ErrorListForm();
			_errForm.Visible = false;
			_errForm.Owner = this;
			_errForm.Closing += new CancelEventHandler(_errForm_Closing);
			
			// Title so far: the application name plus the version from GetVersion. LoadData later
			// appends the login and the server description.
			if(ClientBaseSettings.Instance.Culture=="ru-RU")
			{
				this.Text = this.Text + " (версия: " + this.GetVersion() +") АО «Пример-Биржа» ";
			}
			else
			{
				this.Text = this.Text + " (version: " + this.GetVersion() +") Example Exchange, JSC ";
			}
			
			try
			{
				// A failure leaves 0, which turns off taskbar flashing in GoUserNotification.
				_processId = System.Diagnostics.Process.GetCurrentProcess().Id; 
			}
			catch(Exception)
			{
				_processId = 0;
			}

			try
			{
				// Registers two types as COM class objects under fixed CLSIDs for as long as the
				// process runs. Any failure is ignored, and the form loads without them.
				Guid comClsId = new Guid("56B5076D-DA5D-4f3a-B9A2-7E40847A877F");
				new System.Runtime.InteropServices.RegistrationServices().RegisterTypeForComClients(typeof(ClientLoader.TransactionWorker), ref comClsId);

				comClsId = new Guid("282ADE55-EF41-4c2d-BC2E-A687841AFC45");
				new System.Runtime.InteropServices.RegistrationServices().RegisterTypeForComClients(typeof(CommonLib.AdminWorker), ref comClsId);
			}
			catch(Exception)
			{
			}

			// Stays false until RestoreFromXml succeeds, so the taskbar button appears only once
			// stored bounds and style are applied.
			this.ShowInTaskbar = false;

			MainSettings.Instance.DownloadHistoryChanged += new EventHandler(Instance_DownloadHistoryChanged);

            // The timer starts here, but its Tick handler and its 2-second interval are attached
            // at the end of LoadData, so ticks before that call nothing.
            _timerMsg.Start();
			_newInstrTimer.Tick += new EventHandler(_newInstrTimer_Tick);
			_newInstrTimer.Interval = 2000;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the bars, menus, status-bar items, dock manager and image lists. The bar item Id
		/// values stay below MaxItemId (44). The order of _imageList fixes the icon indices used in
		/// code, for example 12 for the error icon and 31 for the message icon.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.timer1 = new System.Windows.Forms.Timer();
			this._barManager1 = new DevExpress.XtraBars.BarManager();
			this.bar1 = new DevExpress.XtraBars.Bar();
			this._barRefresh = new DevExpress.XtraBars.BarButtonItem();
			this._barBtnFont = new DevExpress.XtraBars.BarButtonItem();
			this._mainMenu = new DevExpress.XtraBars.Bar();
			this._barFile = new DevExpress.XtraBars.BarSubItem();
            this._barBtnExit = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
			this._barFunction = new DevExpress.XtraBars.BarSubItem();
			this.barBtnAddWS = new DevExpress.XtraBars.BarButtonItem();
			this._barCheckErrorMsg = new DevExpress.XtraBars.BarCheckItem();
			this._barSettings = new DevExpress.XtraBars.BarButtonItem();
			this._barBtnTalnezaReport = new DevExpress.XtraBars.BarButtonItem();
			this._barWindows = new DevExpress.XtraBars.BarSubItem();
			this._barCloseAll = new DevExpress.XtraBars.BarButtonItem();
			this._barAutoArrange = new DevExpress.XtraBars.BarButtonItem();
			this._barActiveWnd = new DevExpress.XtraBars.BarSubItem();
			this._barExportedWnd = new DevExpress.XtraBars.BarSubItem();
			this._barHelp = new DevExpress.XtraBars.BarSubItem();
			this._barAbout = new DevExpress.XtraBars.BarButtonItem();
			this._barBSPB = new DevExpress.XtraBars.BarButtonItem();
			this._barTechHelp = new DevExpress.XtraBars.BarButtonItem();
			this._barBtnTESTVER = new DevExpress.XtraBars.BarSubItem();
			this._sbMainDev = new DevExpress.XtraBars.Bar();
			this._sendPanelDev = new DevExpress.XtraBars.BarStaticItem();
			this._receivedPanelDev = new DevExpress.XtraBars.BarStaticItem();
			this._allPanelDev = new DevExpress.XtraBars.BarStaticItem();
			this._srvTimePanelDev = new DevExpress.XtraBars.BarStaticItem();
			this._errStatusDev = new DevExpress.XtraBars.BarStaticItem();
			this._msgStatusDev = new DevExpress.XtraBars.BarStaticItem();
			this._connectionStatePanelDev = new DevExpress.XtraBars.BarStaticItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this._dockManager = new DevExpress.XtraBars.Docking.DockManager();
			this._imageList = new System.Windows.Forms.ImageList();
			this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
			this._btnFullErrMsg = new DevExpress.XtraBars.BarButtonItem();
			this._btnClearErrLog = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
			this._workspaceManager = new MelraVan.BSWorkspaceManager();
			this._connStateimageList = new System.Windows.Forms.ImageList();
			((System.ComponentModel.ISupportInitialize)(this._barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dockManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._workspaceManager)).BeginInit();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// _barManager1
			// 
			this._barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this._mainMenu,
            this._sbMainDev});
			this._barManager1.DockControls.Add(this.barDockControlTop);
			this._barManager1.DockControls.Add(this.barDockControlBottom);
			this._barManager1.DockControls.Add(this.barDockControlLeft);
			this._barManager1.DockControls.Add(this.barDockControlRight);
			this._barManager1.DockManager = this._dockManager;
			this._barManager1.Form = this;
			this._barManager1.Images = this._imageList;
			this._barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this._barRefresh,
            this._barFile,
            this._barFunction,
            this.barBtnAddWS,
            this._barBtnFont,
            this.barButtonItem1,
            this.barButtonItem2,
            this._barCheckErrorMsg,
            this._barSettings,
            this._sendPanelDev,
            this._receivedPanelDev,
            this._allPanelDev,
            this._srvTimePanelDev,
            this._errStatusDev,
            this._connectionStatePanelDev,
            this._btnFullErrMsg,
            this._btnClearErrLog,
            this._barWindows,
            this._barCloseAll,
            this._barActiveWnd,
            this.barButtonItem3,
            this._barBtnExit,
            this.barButtonItem4,
            this._barHelp,
            this._barAbout,
            this._barAutoArrange,
            this._barExportedWnd,
            this._msgStatusDev,
            this._barBtnTESTVER,
            this._barBSPB,
            this._barTechHelp,
            this._barBtnTalnezaReport});
			this._barManager1.MainMenu = this._mainMenu;
			this._barManager1.MaxItemId = 44;
			this._barManager1.StatusBar = this._sbMainDev;
			// 
			// bar1
			// 
			this.bar1.BarName = "Custom 1";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 1;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar1.FloatLocation = new System.Drawing.Point(36, 171);
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this._barRefresh, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(this._barBtnFont)});
			resources.ApplyResources(this.bar1, "bar1");
			// 
			// _barRefresh
			// 
			resources.ApplyResources(this._barRefresh, "_barRefresh");
			this._barRefresh.Id = 0;
			this._barRefresh.ImageIndex = 0;
			this._barRefresh.Name = "_barRefresh";
			this._barRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barRefresh_ItemClick);
			this._barRefresh.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._barRefresh_ItemPress);
			// 
			// _barBtnFont
			// 
			resources.ApplyResources(this._barBtnFont, "_barBtnFont");
			this._barBtnFont.Id = 8;
			this._barBtnFont.ImageIndex = 1;
			this._barBtnFont.Name = "_barBtnFont";
			this._barBtnFont.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barBtnFont_ItemClick);
			this._barBtnFont.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this._barBtnFont_ItemPress);
			// 
			// _mainMenu
			// 
			this._mainMenu.BarName = "MainMenu";
			this._mainMenu.DockCol = 0;
			this._mainMenu.DockRow = 0;
			this._mainMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this._mainMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this._barFile),
            new DevExpress.XtraBars.LinkPersistInfo(this._barFunction),
            new DevExpress.XtraBars.LinkPersistInfo(this._barWindows),
            new DevExpress.XtraBars.LinkPersistInfo(this._barHelp),
            new DevExpress.XtraBars.LinkPersistInfo(this._barBtnTESTVER)});
			this._mainMenu.OptionsBar.MultiLine = true;
			this._mainMenu.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this._mainMenu, "_mainMenu");
			// 
			// _barFile
			// 
			resources.ApplyResources(this._barFile, "_barFile");
			this._barFile.Id = 1;
			this._barFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this._barBtnExit),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem2)});
			this._barFile.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barFile.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barFile.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barFile.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barFile.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barFile.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barFile.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barFile.MenuAppearance.HeaderItemAppearance.Image")));
			this._barFile.Name = "_barFile";
			// 
			// _barBtnExit
			// 
			resources.ApplyResources(this._barBtnExit, "_barBtnExit");
			this._barBtnExit.Id = 31;
			this._barBtnExit.Name = "_barBtnExit";
			this._barBtnExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barBtnExit_ItemClick);
			// 
			// barButtonItem2
			// 
			resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
			this.barButtonItem2.Id = 11;
			this.barButtonItem2.Name = "barButtonItem2";
			// 
			// _barFunction
			// 
			resources.ApplyResources(this._barFunction, "_barFunction");
			this._barFunction.Id = 3;
			this._barFunction.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barBtnAddWS, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(this._barCheckErrorMsg),
            new DevExpress.XtraBars.LinkPersistInfo(this._barSettings)});
			this._barFunction.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barFunction.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barFunction.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barFunction.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barFunction.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barFunction.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barFunction.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barFunction.MenuAppearance.HeaderItemAppearance.Image")));
			this._barFunction.Name = "_barFunction";
			// 
			// barBtnAddWS
			// 
			resources.ApplyResources(this.barBtnAddWS, "barBtnAddWS");
			this.barBtnAddWS.CategoryGuid = new System.Guid("125e93d6-a421-49ca-93f0-a572f640085b");
			this.barBtnAddWS.Id = 4;
			this.barBtnAddWS.Name = "barBtnAddWS";
			this.barBtnAddWS.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBtnAddWS_ItemClick);
			// 
			// _barCheckErrorMsg
			// 
			resources.ApplyResources(this._barCheckErrorMsg, "_barCheckErrorMsg");
			this._barCheckErrorMsg.BindableChecked = true;
			this._barCheckErrorMsg.Checked = true;
			this._barCheckErrorMsg.Id = 13;
			this._barCheckErrorMsg.Name = "_barCheckErrorMsg";
			this._barCheckErrorMsg.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._barCheckErrorMsg_CheckedChanged);
			// 
			// _barSettings
			// 
			resources.ApplyResources(this._barSettings, "_barSettings");
			this._barSettings.CategoryGuid = new System.Guid("125e93d6-a421-49ca-93f0-a572f640085b");
			this._barSettings.Id = 14;
			this._barSettings.Name = "_barSettings";
			this._barSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barSettings_ItemClick);
			// 
			// _barBtnTalnezaReport
			// 
			resources.ApplyResources(this._barBtnTalnezaReport, "_barBtnTalnezaReport");
			this._barBtnTalnezaReport.Id = 43;
			this._barBtnTalnezaReport.Name = "_barBtnTalnezaReport";
			this._barBtnTalnezaReport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barBtnTalnezaReport_ItemClick);
			// 
			// _barWindows
			// 
			resources.ApplyResources(this._barWindows, "_barWindows");
			this._barWindows.Id = 23;
			this._barWindows.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this._barCloseAll),
            new DevExpress.XtraBars.LinkPersistInfo(this._barAutoArrange),
            new DevExpress.XtraBars.LinkPersistInfo(this._barActiveWnd),
            new DevExpress.XtraBars.LinkPersistInfo(this._barExportedWnd)});
			this._barWindows.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barWindows.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barWindows.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barWindows.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barWindows.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barWindows.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barWindows.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barWindows.MenuAppearance.HeaderItemAppearance.Image")));
			this._barWindows.Name = "_barWindows";
			this._barWindows.Popup += new System.EventHandler(this._barWindows_Popup);
			// 
			// _barCloseAll
			// 
			resources.ApplyResources(this._barCloseAll, "_barCloseAll");
			this._barCloseAll.Id = 24;
			this._barCloseAll.Name = "_barCloseAll";
			this._barCloseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barCloseAll_ItemClick);
			// 
			// _barAutoArrange
			// 
			resources.ApplyResources(this._barAutoArrange, "_barAutoArrange");
			this._barAutoArrange.Id = 35;
			this._barAutoArrange.Name = "_barAutoArrange";
			this._barAutoArrange.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAutoArrange_ItemClick);
			// 
			// _barActiveWnd
			// 
			resources.ApplyResources(this._barActiveWnd, "_barActiveWnd");
			this._barActiveWnd.Id = 26;
			this._barActiveWnd.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barActiveWnd.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barActiveWnd.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barActiveWnd.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barActiveWnd.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barActiveWnd.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barActiveWnd.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barActiveWnd.MenuAppearance.HeaderItemAppearance.Image")));
			this._barActiveWnd.Name = "_barActiveWnd";
			// 
			// _barExportedWnd
			// 
			resources.ApplyResources(this._barExportedWnd, "_barExportedWnd");
			this._barExportedWnd.Id = 37;
			this._barExportedWnd.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barExportedWnd.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barExportedWnd.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barExportedWnd.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barExportedWnd.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barExportedWnd.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barExportedWnd.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barExportedWnd.MenuAppearance.HeaderItemAppearance.Image")));
			this._barExportedWnd.Name = "_barExportedWnd";
			// 
			// _barHelp
			// 
			resources.ApplyResources(this._barHelp, "_barHelp");
			this._barHelp.Id = 33;
			this._barHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this._barAbout),
            new DevExpress.XtraBars.LinkPersistInfo(this._barBSPB),
            new DevExpress.XtraBars.LinkPersistInfo(this._barTechHelp)});
			this._barHelp.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barHelp.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barHelp.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barHelp.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barHelp.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barHelp.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barHelp.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barHelp.MenuAppearance.HeaderItemAppearance.Image")));
			this._barHelp.Name = "_barHelp";
			// 
			// _barAbout
			// 
			resources.ApplyResources(this._barAbout, "_barAbout");
			this._barAbout.Id = 34;
			this._barAbout.Name = "_barAbout";
			this._barAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barAbout_ItemClick);
			// 
			// _barBSPB
			// 
			resources.ApplyResources(this._barBSPB, "_barBSPB");
			this._barBSPB.Id = 41;
			this._barBSPB.Name = "_barBSPB";
			this._barBSPB.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barBSPB_ItemClick);
			// 
			// _barTechHelp
			// 
			resources.ApplyResources(this._barTechHelp, "_barTechHelp");
			this._barTechHelp.Id = 42;
			this._barTechHelp.Name = "_barTechHelp";
			this._barTechHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barTechHelp_ItemClick);
			// 
			// _barBtnTESTVER
			// 
			resources.ApplyResources(this._barBtnTESTVER, "_barBtnTESTVER");
			this._barBtnTESTVER.Id = 40;
			this._barBtnTESTVER.MenuAppearance.HeaderItemAppearance.FontSizeDelta = ((int)(resources.GetObject("_barBtnTESTVER.MenuAppearance.HeaderItemAppearance.FontSizeDelta")));
			this._barBtnTESTVER.MenuAppearance.HeaderItemAppearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_barBtnTESTVER.MenuAppearance.HeaderItemAppearance.FontStyleDelta")));
			this._barBtnTESTVER.MenuAppearance.HeaderItemAppearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_barBtnTESTVER.MenuAppearance.HeaderItemAppearance.GradientMode")));
			this._barBtnTESTVER.MenuAppearance.HeaderItemAppearance.Image = ((System.Drawing.Image)(resources.GetObject("_barBtnTESTVER.MenuAppearance.HeaderItemAppearance.Image")));
			this._barBtnTESTVER.Name = "_barBtnTESTVER";
			// 
			// _sbMainDev
			// 
			this._sbMainDev.BarName = "StatusBar";
			this._sbMainDev.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this._sbMainDev.DockCol = 0;
			this._sbMainDev.DockRow = 0;
			this._sbMainDev.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this._sbMainDev.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this._sendPanelDev),
            new DevExpress.XtraBars.LinkPersistInfo(this._receivedPanelDev),
            new DevExpress.XtraBars.LinkPersistInfo(this._allPanelDev),
            new DevExpress.XtraBars.LinkPersistInfo(this._srvTimePanelDev),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this._errStatusDev, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this._msgStatusDev, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this._connectionStatePanelDev, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
			this._sbMainDev.OptionsBar.AllowQuickCustomization = false;
			this._sbMainDev.OptionsBar.DrawDragBorder = false;
			this._sbMainDev.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this._sbMainDev, "_sbMainDev");
			// 
			// _sendPanelDev
			// 
			resources.ApplyResources(this._sendPanelDev, "_sendPanelDev");
			this._sendPanelDev.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
			this._sendPanelDev.Id = 15;
			this._sendPanelDev.Name = "_sendPanelDev";
			this._sendPanelDev.TextAlignment = System.Drawing.StringAlignment.Near;
			this._sendPanelDev.Width = 200;
			// 
			// _receivedPanelDev
			// 
			resources.ApplyResources(this._receivedPanelDev, "_receivedPanelDev");
			this._receivedPanelDev.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
			this._receivedPanelDev.Id = 16;
			this._receivedPanelDev.Name = "_receivedPanelDev";
			this._receivedPanelDev.TextAlignment = System.Drawing.StringAlignment.Near;
			this._receivedPanelDev.Width = 200;
			// 
			// _allPanelDev
			// 
			resources.ApplyResources(this._allPanelDev, "_allPanelDev");
			this._allPanelDev.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
			this._allPanelDev.Id = 17;
			this._allPanelDev.Name = "_allPanelDev";
			this._allPanelDev.TextAlignment = System.Drawing.StringAlignment.Near;
			this._allPanelDev.Width = 150;
			// 
			// _srvTimePanelDev
			// 
			resources.ApplyResources(this._srvTimePanelDev, "_srvTimePanelDev");
			this._srvTimePanelDev.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this._srvTimePanelDev.Id = 18;
			this._srvTimePanelDev.Name = "_srvTimePanelDev";
			this._srvTimePanelDev.TextAlignment = System.Drawing.StringAlignment.Far;
			this._srvTimePanelDev.Width = 32;
			// 
			// _errStatusDev
			// 
			resources.ApplyResources(this._errStatusDev, "_errStatusDev");
			this._errStatusDev.Id = 19;
			this._errStatusDev.ImageIndex = 12;
			this._errStatusDev.Name = "_errStatusDev";
			this._errStatusDev.TextAlignment = System.Drawing.StringAlignment.Center;
			this._errStatusDev.ItemDoubleClick += new DevExpress.XtraBars.ItemClickEventHandler(this._errStatusDev_ItemClick);
			// 
			// _msgStatusDev
			// 
			resources.ApplyResources(this._msgStatusDev, "_msgStatusDev");
			this._msgStatusDev.Id = 38;
			this._msgStatusDev.ImageIndex = 31;
			this._msgStatusDev.Name = "_msgStatusDev";
			this._msgStatusDev.TextAlignment = System.Drawing.StringAlignment.Center;
			this._msgStatusDev.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._msgStatusDev_ItemClick);
			this._msgStatusDev.ItemDoubleClick += new DevExpress.XtraBars.ItemClickEventHandler(this._msgStatusDev_ItemDoubleClick);
			// 
			// _connectionStatePanelDev
			// 
			resources.ApplyResources(this._connectionStatePanelDev, "_connectionStatePanelDev");
			this._connectionStatePanelDev.Id = 20;
			this._connectionStatePanelDev.Name = "_connectionStatePanelDev";
			this._connectionStatePanelDev.TextAlignment = System.Drawing.StringAlignment.Center;
			this._connectionStatePanelDev.Width = 150;
			// 
			// barDockControlTop
			// 
			resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
			this.barDockControlTop.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlTop.Appearance.FontSizeDelta")));
			this.barDockControlTop.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlTop.Appearance.FontStyleDelta")));
			this.barDockControlTop.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlTop.Appearance.GradientMode")));
			this.barDockControlTop.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlTop.Appearance.Image")));
			this.barDockControlTop.CausesValidation = false;
			// 
			// barDockControlBottom
			// 
			resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
			this.barDockControlBottom.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlBottom.Appearance.FontSizeDelta")));
			this.barDockControlBottom.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlBottom.Appearance.FontStyleDelta")));
			this.barDockControlBottom.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlBottom.Appearance.GradientMode")));
			this.barDockControlBottom.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlBottom.Appearance.Image")));
			this.barDockControlBottom.CausesValidation = false;
			// 
			// barDockControlLeft
			// 
			resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
			this.barDockControlLeft.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlLeft.Appearance.FontSizeDelta")));
			this.barDockControlLeft.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlLeft.Appearance.FontStyleDelta")));
			this.barDockControlLeft.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlLeft.Appearance.GradientMode")));
			this.barDockControlLeft.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlLeft.Appearance.Image")));
			this.barDockControlLeft.CausesValidation = false;
			// 
			// barDockControlRight
			// 
			resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
			this.barDockControlRight.Appearance.FontSizeDelta = ((int)(resources.GetObject("barDockControlRight.Appearance.FontSizeDelta")));
			this.barDockControlRight.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("barDockControlRight.Appearance.FontStyleDelta")));
			this.barDockControlRight.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("barDockControlRight.Appearance.GradientMode")));
			this.barDockControlRight.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("barDockControlRight.Appearance.Image")));
			this.barDockControlRight.CausesValidation = false;
			// 
			// _dockManager
			// 
			this._dockManager.Form = this;
			this._dockManager.MenuManager = this._barManager1;
			this._dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar"});
			// 
			// _imageList
			// 
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			this._imageList.Images.SetKeyName(0, "");
			this._imageList.Images.SetKeyName(1, "");
			this._imageList.Images.SetKeyName(2, "goleftend.ico");
			this._imageList.Images.SetKeyName(3, "gileft.ico");
			this._imageList.Images.SetKeyName(4, "plus.ico");
			this._imageList.Images.SetKeyName(5, "edit.ico");
			this._imageList.Images.SetKeyName(6, "minus.ico");
			this._imageList.Images.SetKeyName(7, "goright.ico");
			this._imageList.Images.SetKeyName(8, "gorightend.ico");
			this._imageList.Images.SetKeyName(9, "excel.ico");
			this._imageList.Images.SetKeyName(10, "ODBC.ico");
			this._imageList.Images.SetKeyName(11, "viewprop.ico");
			this._imageList.Images.SetKeyName(12, "err.ico");
			this._imageList.Images.SetKeyName(13, "emptyIcon.ico");
			this._imageList.Images.SetKeyName(14, "server.ico");
			this._imageList.Images.SetKeyName(15, "servers.ico");
			this._imageList.Images.SetKeyName(16, "MetaStock.ico");
			this._imageList.Images.SetKeyName(17, "zoomIn.ico");
			this._imageList.Images.SetKeyName(18, "zoomOut.ico");
			this._imageList.Images.SetKeyName(19, "m1.ico");
			this._imageList.Images.SetKeyName(20, "h1.ico");
			this._imageList.Images.SetKeyName(21, "d1.ico");
			this._imageList.Images.SetKeyName(22, "drawLine.ico");
			this._imageList.Images.SetKeyName(23, "as.ico");
			this._imageList.Images.SetKeyName(24, "cross.ico");
			this._imageList.Images.SetKeyName(25, "hLine.ico");
			this._imageList.Images.SetKeyName(26, "vLine.ico");
			this._imageList.Images.SetKeyName(27, "m5.ico");
			this._imageList.Images.SetKeyName(28, "m15.ico");
			this._imageList.Images.SetKeyName(29, "m30.ico");
			this._imageList.Images.SetKeyName(30, "h4.ico");
			this._imageList.Images.SetKeyName(31, "msg.ico");
			// 
			// barButtonItem1
			// 
			resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
			this.barButtonItem1.Id = 10;
			this.barButtonItem1.Name = "barButtonItem1";
			// 
			// _btnFullErrMsg
			// 
			resources.ApplyResources(this._btnFullErrMsg, "_btnFullErrMsg");
			this._btnFullErrMsg.Id = 21;
			this._btnFullErrMsg.Name = "_btnFullErrMsg";
			// 
			// _btnClearErrLog
			// 
			resources.ApplyResources(this._btnClearErrLog, "_btnClearErrLog");
			this._btnClearErrLog.Id = 22;
			this._btnClearErrLog.Name = "_btnClearErrLog";
			// 
			// barButtonItem3
			// 
			resources.ApplyResources(this.barButtonItem3, "barButtonItem3");
			this.barButtonItem3.Id = 30;
			this.barButtonItem3.Name = "barButtonItem3";
			// 
			// barButtonItem4
			// 
			resources.ApplyResources(this.barButtonItem4, "barButtonItem4");
			this.barButtonItem4.Id = 32;
			this.barButtonItem4.Name = "barButtonItem4";
			// 
			// _workspaceManager
			// 
			resources.ApplyResources(this._workspaceManager, "_workspaceManager");
			this._workspaceManager.ActiveBSWorkspace = null;
			this._workspaceManager.ControlLibs = ((System.Collections.Hashtable)(resources.GetObject("_workspaceManager.ControlLibs")));
			this._workspaceManager.IsOldMode = false;
			this._workspaceManager.Name = "_workspaceManager";
			// 
			// _connStateimageList
			// 
			this._connStateimageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_connStateimageList.ImageStream")));
			this._connStateimageList.TransparentColor = System.Drawing.Color.Transparent;
			this._connStateimageList.Images.SetKeyName(0, "");
			this._connStateimageList.Images.SetKeyName(1, "");
			this._connStateimageList.Images.SetKeyName(2, "");
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._workspaceManager);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "MainForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.LocationChanged += new System.EventHandler(this.OnLocationOrSizeChanged);
			this.SizeChanged += new System.EventHandler(this.OnLocationOrSizeChanged);
			((System.ComponentModel.ISupportInitialize)(this._barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dockManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._workspaceManager)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Windows Forms and the COM class registration in the constructor need the main thread to
		/// be a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			bool messageBoxShowed = false;
			try
			{
				// Relative paths used later depend on this: the shipped default layouts,
				// Components.xml fallbacks, the login-named folder in UpdateUserSettings and
				// bsclientstarter.exe.
				System.IO.Directory.SetCurrentDirectory(System.AppDomain.CurrentDomain.BaseDirectory);
				try 
				{
					// Settings are loaded before anything reads the culture, because the localizer
					// and every later culture check read ClientBaseSettings.Instance.Culture.
					ClientBaseSettings.Load(AppDomain.CurrentDomain.BaseDirectory);

					if(ClientBaseSettings.Instance.Culture=="ru-RU")
					{
						ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.RUS);
					}
					else
					{
						ResourceStrings.Instance.Localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.LANGUAGE_ENGLISH);
					}
						
				}
				catch(Exception ex)
				{
					// Marks that the user already saw a message box, so the outer catch does not
					// report the same failure a second time.
					messageBoxShowed = true;
					if(ClientBaseSettings.Instance.Culture=="ru-RU")
					{
						System.Windows.Forms.MessageBox.Show("Ошибка при загрузке базовых настроек клиента: "+ex.Message);
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("Load client settings error: "+ex.Message);
					}
					// Rethrowing ends Main through the outer catch; no login dialog is shown after
					// a settings failure.
					throw;
				}

				try 
				{
					ServersBaseSettings.Load(AppDomain.CurrentDomain.BaseDirectory);
				}
				catch(Exception ex)
				{
					messageBoxShowed = true;
					if(ClientBaseSettings.Instance.Culture=="ru-RU")
					{
						System.Windows.Forms.MessageBox.Show("Ошибка при загрузке базовых настроек сервера: "+ex.Message);
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("Load server settings error: "+ex.Message);
					}
					throw;
				}

				try
				{
					System.Globalization.CultureInfo ci  = System.Globalization.CultureInfo.CreateSpecificCulture(ClientBaseSettings.Instance.Culture); 
					System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
					System.Threading.Thread.CurrentThread.CurrentCulture = ci;
					// The default cultures also cover threads created later, such as the
					// thread-pool thread that runs Relogin.
					System.Globalization.CultureInfo.DefaultThreadCurrentCulture = ci;
					System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = ci;
				}
				catch(Exception ex)
				{
					messageBoxShowed = true;
					if(ClientBaseSettings.Instance.Culture=="ru-RU")
					{
						System.Windows.Forms.MessageBox.Show("Ошибка при загрузке региональных настроек: "+ex.Message);
					}
					else
					{
						System.Windows.Forms.MessageBox.Show("Load regional setting error: "+ex.Message);
					}
					throw;
				}

				Form loginForm;
				loginForm=new LoginForm();

				if (loginForm.ShowDialog()==DialogResult.OK) 
				{
					// When the server asks for a password change, cancelling that dialog ends the
					// program before the upgrade check.
					if(RemoteServices.Instance.ServerLoginResult.ChangePwd == true)
					{
						Form f = new FirstLoginForm(RemoteServices.Instance.GenuineTcpChannel, RemoteServices.Instance.HostInformation);
						if(f.ShowDialog() != DialogResult.OK) return;
					}
					bool newVer = false;
					// UpgradeIfNeeded returns true only when an upgrade completed, and the starter
					// is then launched. When a prompt was shown but declined or failed, newVer is
					// true and the program exits. Only when no prompt appeared does the main form
					// run.
					if(!UpgradeIfNeeded(ref newVer))
					{
						if(!newVer)
						{
							// The splash stays up through construction and LoadData and is closed
							// at the end of Form1_Load.
							RemoteServices.Instance.ShowSplash();

							Application.DoEvents();
							Application.Run(new MainForm());
						}
					}
					else
					{
						System.Diagnostics.Process.Start("bsclientstarter.exe");
					}
				}
			}
			catch(Exception ex)
			{
				// Errors already shown in a message box are not shown again; anything else goes to
				// ClientLogger.ShowError with no owner window.
				if( !messageBoxShowed )
				{
					ClientLogger.ShowError( null, ex );
				}
			}
		}

        /// <summary>
        /// Raises the stored message count by one. If the table then grows by exactly one row, for
        /// example from 5 to 6, the next tick sees no change and shows no new-message icon.
        /// </summary>
        public void UpdateLastMsgCount()
        {
            ++_lastCountMsg;
        }

		/// <summary>
		/// Compares the version reported at login with the hard-coded client version and offers an
		/// upgrade. newVer is set whenever a prompt was shown, and the return value is true only
		/// after the user agreed and UpgradeClientForm returned OK.
		/// </summary>
		private static bool UpgradeIfNeeded( ref bool newVer )
		{
			bool upgraded = false;
			newVer = false;
			
			try
			{
				// An empty or missing server version means no check at all, so both outputs stay
				// false and Main opens the main form.
				if(RemoteServices.Instance.ServerLoginResult.Version!=null && 
					RemoteServices.Instance.ServerLoginResult.Version.Length > 0)
				{
					// The Version constructor throws on a malformed string. The catch below logs
					// it and returns false with newVer false, so the client starts normally.
					Version serverVersion = new Version( RemoteServices.Instance.ServerLoginResult.Version );
					Version clientVersion = new Version("2.1.20.10"); 
					// When the client is set to always download the last version, a prompt appears
					// even for equal versions: the replace text when they differ, the repair text
					// when they are equal.
					if( ClientBaseSettings.Instance.DownloadLastVersion == true )
					{
						string message = "";
						if( serverVersion != clientVersion )
						{
							message = ResourceStrings.Instance.MSG_UPGRADE_CLIENT_REPLACE;
						}
						else
						{
							message = ResourceStrings.Instance.MSG_UPGRADE_CLIENT_REPAIR;
						}
						newVer = true;

						if( XtraMessageBox.Show( message, ResourceStrings.Instance.MSG_WARNING, 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == 
							DialogResult.Yes && 
							( new UpgradeClientForm( RemoteServices.Instance.ServerLoginResult.VersionSize)).ShowDialog() == 
							DialogResult.OK )
						{
							upgraded = true;
						}
					}
					else if( serverVersion > clientVersion )
					{
						newVer = true;
						if( XtraMessageBox.Show( 
							ResourceStrings.Instance.MSG_UPGRADE_CLIENT_NEW,
							ResourceStrings.Instance.MSG_WARNING, 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == 
							DialogResult.Yes && 
							( new UpgradeClientForm( RemoteServices.Instance.ServerLoginResult.VersionSize)).ShowDialog() == 
							DialogResult.OK )
						{
							upgraded = true;
						}
					}
				}
			}
			catch( Exception ex )
			{
				ClientLogger.ShowError( null, ex );
			}

			return upgraded;
		}

		/// <summary>
		/// Restores the user's bar layout only when both stored layout versions match DOC_VERSION
		/// and BAR_VERSION. Otherwise it deletes bars.xml so the next save writes a layout for the
		/// current bars. All errors are ignored and the designer layout stays.
		/// </summary>
		private void LoadMenuAndToolbars()
		{
			try
			{
				if(_formSettings.DocVersion==DOC_VERSION && _formSettings.BarVersion==BAR_VERSION)
				{
					_barManager1.RestoreFromXml(GetPathToUserSetting(BARS_SETTINGS));
				}
				else
				{
					try
					{
						File.Delete(GetPathToUserSetting(BARS_SETTINGS));
					}
					catch{}
				}
			}
			catch(System.Exception)
			{
			}		
		}

		/// <summary>
		/// Builds one main-menu submenu per MenuItem element in Components.xml. It creates each
		/// listed Library type from its file, casts it to IControlLib and lets it add its menu
		/// entries and toolbar buttons. A failure in one library or one menu is shown and the loop
		/// goes on with the next; a missing Components.xml throws out to Form1_Load.
		/// </summary>
		private void LoadComponents()
		{
			object libObj = null;
			IControlLib iControlLib = null;

			XmlDocument xmlComponentsInfo = new System.Xml.XmlDocument();
			XmlNodeList xmlMenuArray = null;		

			BarSubItem	barMenu = null;
			bool createSubMenu=true;

			// Forces the bar manager to finish initializing, so the main menu's item links exist
			// before they are indexed below.
			this._barManager1.ForceInitialize();
			
			xmlComponentsInfo.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Components.xml"));
			
			xmlMenuArray = xmlComponentsInfo.SelectNodes("//MenuItem");

			if(xmlMenuArray!=null)
			{
				foreach(XmlNode nodeMenu in xmlMenuArray)
				{
					try
					{
						barMenu = new BarSubItem(_barManager1, ResourceStrings.Instance.Localizer.Localize(nodeMenu.Attributes["name"].Value));
						// With the five menu links set up by InitializeComponent (File, Function,
						// Windows, Help, test), Count-3 points at Windows. After one insert the
						// count is 6 and Count-3 still points at Windows, so each new menu lands
						// just before Windows, in file order.
						BarItemLink barLink = _mainMenu.InsertItem(_mainMenu.ItemLinks[_mainMenu.ItemLinks.Count-3], barMenu);
						_dynamicBarButtonLinks.Add(barLink);

						foreach(XmlNode dllNode in nodeMenu.SelectNodes(".//Library"))
						{

							try
							{
								// The type name is matched case-insensitively through the public
								// instance constructor. A missing file or type throws and is
								// reported by the inner catch for this library only.
								libObj = AppDomain.CurrentDomain.CreateInstanceFromAndUnwrap(dllNode.Attributes["file"].Value,
									dllNode.Attributes["type"].Value,
									true,
									System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.CreateInstance,
									null,
									null,
									null,
									null);

									if(libObj!=null)
									{
										// An object that does not implement IControlLib throws
										// InvalidCastException here, which is reported the same
										// way.
										iControlLib = (IControlLib)libObj;
										iControlLib.Init(this);

										createSubMenu = true;
										// A submenu is created unless the attribute equals "false"
										// in any letter case; a missing attribute or any other
										// value keeps true.
										if(dllNode.Attributes["createSubMenu"] != null &&
											dllNode.Attributes["createSubMenu"].Value != null &&
											string.Compare(dllNode.Attributes["createSubMenu"].Value, "false", true)==0)
										{
											createSubMenu = false;
										}
										else
										{
											createSubMenu = true;
										}

										iControlLib.AddToViewMenu(barMenu, createSubMenu);
										iControlLib.AddToToolBar(_gridNavigation.SharedToolBar);
										// Keyed by the lower-cased file path, so the same library
										// listed under two menus keeps only the last instance.
										_libInfoToIControlLib[dllNode.Attributes["file"].Value.ToLower()] = iControlLib;
									}
							}
							catch(Exception exc)
							{
								ClientLogger.ShowError( this, exc );
							}
						}
					}
					catch(Exception exc)
					{
						ClientLogger.ShowError( this, exc );
					}
				}
			}

			_workspaceManager.ControlLibs = _libInfoToIControlLib;
		}

		/// <summary>
		/// Restricts deserialization of templates.bin to Hashtable, ViewTemplateKey, Guid and
		/// string. Any other type name throws SerializationException, which LoadTemplates swallows.
		/// </summary>
		private class TemplatesBinder : System.Runtime.Serialization.SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if(typeName == typeof(Hashtable).FullName)
					return typeof(Hashtable);
				if(typeName == typeof(ViewTemplateKey).FullName)
					return typeof(ViewTemplateKey);
				if(typeName == typeof(Guid).FullName)
					return typeof(Guid);
				if(typeName == typeof(string).FullName)
					return typeof(string);
				throw new System.Runtime.Serialization.SerializationException(typeName);
			}
		}

		private void LoadTemplates()
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = null;
			FileStream	fileStream = null;
			try
			{
				fileStream = new System.IO.FileStream(GetPathToUserSetting(VIEW_TEPMLATES), FileMode.Open, FileAccess.Read);
				bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				bf.Binder = new TemplatesBinder();
				// On any failure, such as a missing file or a rejected type, _templates keeps its
				// previous value, an empty Hashtable on the first load.
				_templates = (Hashtable)bf.Deserialize(fileStream);
			}
			catch
			{
			}
			finally
			{
				if(fileStream!=null)
					fileStream.Close();
			}
		}

		/// <summary>
		/// Drops templates whose workspace id matches no open workspace tab, then writes the rest
		/// to templates.bin, replacing the file. Errors are shown, not thrown.
		/// </summary>
		private void SaveTemplates()
		{
			FileStream	fileStream = null;
			ArrayList	extraKeys = new ArrayList();
			try
			{
				bool bIsInList = false;
				// Keys are collected first and removed afterwards, because removing from a
				// Hashtable while enumerating its Keys throws InvalidOperationException.
				foreach( ViewTemplateKey key in _templates.Keys )
				{
					bIsInList = false;
					foreach(BSWorkspace ws in _workspaceManager.TabPages)
					{
						if(key.WsID==ws.ID)
						{
							bIsInList = true;
							break;
						}
					}
					if(!bIsInList)
					{
						extraKeys.Add(key);
					}
				}

				foreach(ViewTemplateKey key in extraKeys)
				{
					_templates.Remove(key);
				}

				fileStream = new System.IO.FileStream(GetPathToUserSetting(VIEW_TEPMLATES), FileMode.Create, FileAccess.Write);
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				bf.Serialize(fileStream, _templates);
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
			finally
			{
				if(fileStream!=null)
					fileStream.Close();
			}
		}

		/// <summary>
		/// Order matters here. The data cache must exist before tables are refreshed. The refresh
		/// must come before the user row lookup and before CheckNewInstruments. RestoreFromXml must
		/// run before UseOldStyle is read to choose the layout file. LoadComponents must run before
		/// the workspace layout that hosts the library views is restored.
		/// </summary>
		private void LoadData()
		{
			LoadTemplates();

			_ds = new SpbBSKnownLayer.MainDataset();

			DXChannels.DXQueries.DXStandartParametersCreator paramCreator = new DXChannels.DXQueries.DXStandartParametersCreator(_ds);
            string strHost = String.Format("gtcp://{0}:{1}/{2}", ClientBaseSettings.Instance.Server, ClientBaseSettings.Instance.Port, "dxchs");

			string strRelativeAddress;
			strHost = Belikov.GenuineChannels.GenuineUtility.Parse(strHost, out strRelativeAddress);

            System.Security.Cryptography.ICryptoTransform encryptor = null;
            System.Security.Cryptography.ICryptoTransform decryptor = null;
            // Without a TDes key both transforms stay null and are passed to the proxy that way.
            if (RemoteServices.Instance.TDes != null)
            {
                encryptor = RemoteServices.Instance.TDes.CreateEncryptor();
                decryptor = RemoteServices.Instance.TDes.CreateDecryptor();
            }
			ClientDataCache.CreateAndInit(new DataCache(new ServerTablesProxy( 
				RemoteServices.Instance.ITransportContext.KnownHosts.Get(strHost),
				"dxchs",
				RemoteServices.Instance.GenuineTcpChannel,
				paramCreator,
				_logger,
                encryptor,
                decryptor,
				ResourceStrings.Instance.Localizer ),
                _ds, this, RemoteServices.Instance.ServerLoginResult.UserId));
			_clientDataCache = ClientDataCache.Instance;
			// Overdraft, user-notification and import events from the cache are wired here, before
			// any table is refreshed.
			_clientDataCache.DataCache.ErrorOverdraft += new EventHandler(DataCache_ErrorOverdraft);
			_clientDataCache.DataCache.DoUserNotification += new EventHandler(DataCache_DoUserNotification);
			_clientDataCache.DataCache.ImportON += new ClientLoader.DataCache.ImportONEventHandler(DataCache_ImportON);
			_orderDataCache = OrderDataCache.Instance;
			_potfolioDataCache = PortfolioDataCache.Instance;
			_arcDataCache = ArcDataCache.Instance;
			#region ver 2.1.20
			ClientDataCache.Instance.DataCache.LocalTimeZoneDiff = _localTimeZoneDiff;
			#endregion

			// Starts the 100 ms toolbar debounce with no control, which turns off the refresh and
			// font buttons once it fires.
			this.CurrentControlWrapper = null;
			_clientSecurity = ClientSecurity.Instance;

			_errControl = new ErrorListControl(this, this._errStatusDev);
			this._errForm.Controls.Add(_errControl);
			_errControl.Dock = DockStyle.Fill;
			_errTable = _errControl.ErrorTable;
			UserControlWrapper controlWrapper = new UserControlWrapper(_errTable.TableName, (RSUserControl)_errControl);
			// The error list cannot be refreshed or re-fonted, so those toolbar buttons stay
			// disabled while it is current.
			controlWrapper._actionSupported._bIsRefreshSupported = false;
			controlWrapper._actionSupported._bIsFontChangeSupported = false;
			_errControl.Tag = controlWrapper;

			// Loads the user and group tables synchronously; without this the user row lookup
			// below finds nothing and the title gets no login.
			RefreshNeededData();
			MainDataset.UserGroupTableRow groupRow = null;
			MainDataset.UserTableRow userRow = null;
			Guid groupId = Guid.Empty;
			userRow = _clientDataCache.DataSet.UserTable.FindByid(RemoteServices.Instance.ServerLoginResult.UserId);
			if(userRow!=null)
			{
				groupId = userRow.groupId;
				groupRow = _clientDataCache.DataSet.UserGroupTable.FindByid(groupId);
				if(groupRow!=null)
				{
					// Example: login "user1" with name "N" gives " - user1 (N)"; with an empty
					// name only " - user1". Nothing is added when the user or group row is
					// missing.
					if(userRow.name!=null && userRow.name.Length>0)
					{
						this.Text = this.Text + " - " + userRow.login + " (" + userRow.name + ")";
					}
					else
					{
						this.Text = this.Text + " - " + userRow.login;
					}
				}
			}

			this.Text = this.Text + " - " + RemoteServices.Instance.ServerDescription;

			// Loaded after the title is set and before any library is created in LoadComponents.
			ClientSecurity.Instance.LoadAccessMatrix(RemoteServices.Instance.ServerLoginResult.UserId);

			CheckNewInstruments(userRow, groupRow);

			// Loads form.bin, applies the window bounds and style, and sets
			// MainSettings.UseOldStyle, which the layout choice below reads.
			RestoreFromXml(GetPathToUserSetting(FORM_SETTINGS));
			_isOldStyle = CommonLib.MainSettings.Instance.UseOldStyle;

			DownloadUserDeals();
			ClientDataCache.Instance.DataCache.AutoRefreshOwnOrders.EnableRefreshOwnOrders = true;

			LoadMenuAndToolbars();
			Application.DoEvents();

			LoadComponents();
			Application.DoEvents();

			// A matching stored version restores the user's workspace layout and falls back to
			// defaults if that fails. A different version always uses defaults and deletes the
			// user's layout file, so the stale layout is never read again.
			if(_formSettings.DocVersion==DOC_VERSION)
			{
				string strFormSettingsFile;
				if( CommonLib.MainSettings.Instance.UseOldStyle==true )
				{
					strFormSettingsFile = DOCS_FORM_SETTINGS;
				}
				else
				{
					strFormSettingsFile = DOCS_SETTINGS;
				}
				if(!_workspaceManager.RestoreFromXml(GetPathToUserSetting(strFormSettingsFile)))
				{
					LoadDefaultSettings();
				}
			}
			else
			{
				LoadDefaultSettings();
				try
				{
					string strFormSettingsFile;
					if( CommonLib.MainSettings.Instance.UseOldStyle==true )
					{
						strFormSettingsFile = DOCS_FORM_SETTINGS;
					}
					else
					{
						strFormSettingsFile = DOCS_SETTINGS;
					}
					File.Delete(GetPathToUserSetting(strFormSettingsFile));
				}
				catch{}
			}

			this._errStatusDev.ImageIndex = (int)IconIndex.ErrIconIndex;
			this._errStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;

			this._msgStatusDev.ImageIndex = (int)IconIndex.MsgIconIndex;
			this._msgStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;


			// The final height and border style equal the starting ones. These assignments only
			// make the form pass through a resize and a style change after the layouts are
			// applied.
			Height = Height + 1;
			Height = Height - 1;

			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;

			// The versions are stamped only now, so form.bin saved on exit records the current
			// layout versions, and the next start restores this session's layout.
			_formSettings.Version = this.GetVersion();
			_formSettings.DocVersion = DOC_VERSION;
			_formSettings.BarVersion = BAR_VERSION;

			System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Until here the message timer, started in the constructor, had no handler; from now
            // it polls every 2 seconds.
            _timerMsg.Tick += new EventHandler(_timerMsg_Tick);
            _timerMsg.Interval = 2000;
		}

		/// <summary>
		/// Replaces the workspaces with a shipped layout, discarding all templates. The file and
		/// the MDI mode follow UseOldStyle. An empty result gets one default workspace, and
		/// otherwise the first workspace is renamed to the default workspace name.
		/// </summary>
		private void LoadDefaultSettings()
		{
			_templates = new Hashtable();

			string strFormSettingsFile;
			if( CommonLib.MainSettings.Instance.UseOldStyle )
			{
				strFormSettingsFile = DEFAULT_DOCS_FORM_SETTINGS;
			}
			else
			{
				strFormSettingsFile = DEFAULT_DOCS_SETTINGS;
			}
			// Old style runs the form as an MDI container, and the workspace manager is switched
			// to match before the layout is read.
			IsMdiContainer = CommonLib.MainSettings.Instance.UseOldStyle;
			_workspaceManager.IsOldMode = CommonLib.MainSettings.Instance.UseOldStyle;
			// For a non-Russian localizer the shipped layout's English copy is read, from the "en"
			// folder beside the English satellite assemblies.
			if( ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS )
			{
				strFormSettingsFile = Path.Combine("en", strFormSettingsFile);
			}
			_workspaceManager.RestoreFromXml( strFormSettingsFile );
			
			if(_workspaceManager.TabPages.Count==0)
			{
				_workspaceManager.AddWorkspace(ResourceStrings.Instance.MSG_DEFAULT_WORKSPACE);
			}
			else
			{
				_workspaceManager.BSWorkspaces[0].Text = ResourceStrings.Instance.MSG_DEFAULT_WORKSPACE;
				if( _workspaceManager.BSWorkspaces[0].Panels != null && _workspaceManager.BSWorkspaces[0].Panels.Length > 0 )
				{
					if(ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
					{
						// Only the first panel of the first workspace gets an English caption; its
						// other panels keep the captions stored in the layout file.
						_workspaceManager.BSWorkspaces[0].Panels[0].Text = "Quotations";
					}
				}
			}
		}

		/// <summary>
		/// Loads all data and layouts, then starts the timers and closes the splash. On failure the
		/// error is shown and the form closes; _errorLoadApp then stays true, so closing neither
		/// prompts nor saves.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Hooked first, so UI-thread exceptions thrown during LoadData go to the error
				// list instead of the default dialog.
				System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
				LoadData();
				GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += new GenuineChannelsGlobalEventHandler(GenuineTcpChannel_GenuineChannelsEvent);

				timer1.Start();
				_newInstrTimer.Start();

				// The designer starts this item checked. Unchecking it here fires CheckedChanged,
				// which hides the error form.
				_barCheckErrorMsg.Checked = false;
				Focus();
				RemoteServices.Instance.CloseSplash();
				_errorLoadApp = false;
			}
			catch(Exception ex)
			{
				ClientLogger.ShowError( this, ex );
				Close();
			}
			try
			{
				// The reader is opened only to test that the marker file exists; when it is
				// missing, the exception is swallowed and the test menu stays hidden.
				using (StreamReader sr = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "testVer12.txt")))
				{
					_barBtnTESTVER.Visibility = BarItemVisibility.Always;
				}
			}
			catch
			{
			}

			// Runs even when loading failed, and then reads whatever the client tables hold.
			this.EnableTalneza(this.IsTalnezaExsist());
		}

		/// <summary>
		/// Returns true when some user in the user table has a group for which an enabled client
		/// whose name contains a fixed text can be found. For a group with no parent every client
		/// is checked, and for other groups only clients linked to that group.
		/// </summary>
		private bool IsTalnezaExsist()
		{
			foreach(MainDataset.UserTableRow userRow in ClientDataCache.Instance.DataSet.UserTable)
			{
				MainDataset.UserGroupTableRow groupRow = ClientDataCache.Instance.DataSet.UserGroupTable.FindByid(userRow.groupId);
				if (groupRow != null)
				{
					foreach ( MainDataset.ClientTableRow clientRow in ClientDataCache.Instance.DataSet.ClientTable )
					{
						if (groupRow.IsparentGroupIdNull() == true)
						{
							if (clientRow.disabled == true)
								continue;

							if (clientRow.name.IndexOf("Сургутнефтегаз") < 0)
								continue;
							return true;
						}

						DataRow row = ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId(clientRow.id, groupRow.id);
						if (row == null)
							continue;

						if(clientRow.disabled==true)
							continue;

						if(clientRow.name.IndexOf("Сургутнефтегаз")<0)
							continue;

						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Adds the report button to the Function menu or removes it, depending on the flag. The
		/// search first prevents a second link or a removal of a link that is not there.
		/// </summary>
		private void EnableTalneza(bool bEnable)
		{
			#region поиск кнопки среди кнопок окна функций
			BarItemLink currentBarLink = null;
			foreach (BarItemLink barLink in this._barFunction.ItemLinks)
			{
				if (barLink.Item == this._barBtnTalnezaReport)
				{
					currentBarLink = barLink;
					break;
				}
			}
			#endregion

			if(bEnable == true)
			{
				if(currentBarLink == null)
					this._barFunction.AddItem(this._barBtnTalnezaReport);
			}
			else
			{
				if(currentBarLink != null)
					this._barFunction.RemoveLink(currentBarLink);
			}
		}


		/// <summary>
		/// Fires every second, so the traffic deltas below are bytes per second.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			UpdateTrafficIndicators();
			UpdateServerTime();
		}

		private void _newInstrTimer_Tick(object sender, EventArgs e)
		{
			// Stopped before anything else, so the handler runs once even when creating or showing
			// the form throws.
			_newInstrTimer.Stop();
			try
			{
				if(_newInstrForUser.Count>0)
				{
					// The form gets the list, then the list is cleared and refilled only by the
					// next CheckNewInstruments run.
					NewInstrForm frmNewInst = new NewInstrForm(_newInstrForUser);
					_newInstrForUser.Clear();
					frmNewInst.Show(this);
				}
			}
			catch
			{}
		}

		/// <summary>
		/// TimeSpan.MinValue means the cache has no server offset yet, and the caption keeps its
		/// last text. Example: an offset of 5 s shows a time 5 s behind the local clock.
		/// </summary>
		private void UpdateServerTime()
		{
			if(ClientDataCache.Instance.DataCache.ServTimeSpan!=TimeSpan.MinValue)
			{
				DateTime dtServerTime = DateTime.Now - ClientDataCache.Instance.DataCache.ServTimeSpan;
				_srvTimePanelDev.Caption = string.Format(ResourceStrings.Instance.MSG_SERVER_TIME, dtServerTime.ToString("HH:mm:ss"));
			}
		}

		#region Traffic indicators updating
		private long _prevSent = 0;
		private long _prevReceived = 0;
		/// <summary>
		/// Shows bytes sent and received since the last tick and in total. Example: received goes
		/// from 1000 to 3000, so the received panel shows "1000; 1500", because the received
		/// figures are halved before display.
		/// </summary>
		private void UpdateTrafficIndicators()
		{
			if(RemoteServices.Instance.ITransportContext!=null)
			{
				long sentDelta = 0;
				long recvDelta = 0;
				long bytesReceived = RemoteServices.Instance.ITransportContext.ConnectionManager.BytesReceived;
				long bytesSend = RemoteServices.Instance.ITransportContext.ConnectionManager.BytesSent;

				if(bytesSend-_prevSent!=0)
				{
					sentDelta = bytesSend-_prevSent;
				}
				if(bytesReceived-_prevReceived!=0)
				{
					recvDelta = bytesReceived-_prevReceived;
				}

				if(ClientBaseSettings.Instance.Culture=="ru-RU")
				{
					_sendPanelDev.Caption = string.Format("от.: {0}; {1}", sentDelta, bytesSend);
					_receivedPanelDev.Caption = string.Format("пр.: {0}; {1}", recvDelta/2, bytesReceived/2);
					_allPanelDev.Caption = string.Format("всего: {0} (байт)", bytesReceived/2+bytesSend);
				}
				else
				{
					_sendPanelDev.Caption = string.Format("send: {0}; {1}", sentDelta, bytesSend);
					_receivedPanelDev.Caption = string.Format("rcv: {0}; {1}", recvDelta/2, bytesReceived/2);
					_allPanelDev.Caption = string.Format("all: {0} (bytes)", bytesReceived/2+bytesSend);
				}
				
				_prevSent = bytesSend;
				_prevReceived = bytesReceived;

				// Shown rows come from ShowErrorInPanel. Rows added with bDisplayed raise
				// _nErrorCount too, so only rows added without it make the counts differ and set
				// the error icon with the newest message as hint.
				if(_nErrorCount!=_errTable.Count)
				{
					_errStatusDev.ImageIndex = (int)IconIndex.ErrIconIndex;
					if(_errTable.Count>0)
					{
						_errStatusDev.Hint = string.Format(ResourceStrings.Instance.MSG_ERROR_OCCURED, _errTable[_errTable.Count-1].message);
					}
				}
				_nErrorCount = _errTable.Count;
				
				// An empty error table always shows the empty icon, for example after the list is
				// cleared.
				if(_nErrorCount==0)
				{
					_errStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;
				}
			}
		}
		#endregion

		/// <summary>
		/// Clearing the apply flag cancels a pending control switch caused by the click's own focus
		/// change. Focus goes back to the control before it refreshes.
		/// </summary>
		private void _barRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{

				_barRefreshApplyParams._bApply = false;
				if(_currentControlWrapper!=null)
				{
					if(_currentControlWrapper._owner!=null)
					{
						_currentControlWrapper._owner.Focus();
					}
					_currentControlWrapper.Refresh();				
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Enables refresh and font change according to what the control supports; with no control
		/// both are disabled.
		/// </summary>
		private void SetPanelsAction(MainActionSupported actionSupported)
		{
			_barRefreshApplyParams._bApply = false;
			if(actionSupported!=null)
			{
				_barRefresh.Enabled = actionSupported._bIsRefreshSupported;
				_barBtnFont.Enabled = actionSupported._bIsFontChangeSupported;
			}
			else
			{
				_barRefresh.Enabled = false;
				_barBtnFont.Enabled = false;
			}
		}

		public void SetSettingsForControl( UserControlWrapper currentControlWrapper )
		{
			if( currentControlWrapper != null )
			{
				SetPanelsAction(currentControlWrapper._actionSupported );
			}
			else
			{
				SetPanelsAction(null);
			}
		}


		private void barBtnSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				SaveSettings();
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}
		
		/// <summary>
		/// Workspace layout, templates and bar layout are saved only when auto-save is on, while
		/// form.bin with window bounds and style is always written.
		/// </summary>
		private void SaveSettings()
		{
			if(MainSettings.Instance.AutoSaveSettings==true)
			{
				SaveTemplates();
				string strFormSettingsFile;
				if( _isOldStyle )
				{
					strFormSettingsFile = DOCS_FORM_SETTINGS;
				}
				else
				{
					strFormSettingsFile = DOCS_SETTINGS;
				}
				_workspaceManager.SaveToXml(
					GetPathToUserSetting(strFormSettingsFile));
				// Library menus are removed before saving the bars, so the saved layout does not
				// keep them and LoadComponents can add them again on the next start.
				foreach(BarItemLink barLink in _dynamicBarButtonLinks)
				{
					_mainMenu.RemoveLink(barLink);
				}
				
				_gridNavigation.SharedToolBar.Reset();
				_barManager1.SaveToXml(GetPathToUserSetting(BARS_SETTINGS));
			}
			SaveToXml(GetPathToUserSetting(FORM_SETTINGS));
		}

		private void SaveToXml(string strFileName)
		{
			try
			{
				_formSettings.Save(strFileName);
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Applies window bounds, maximized state, skin or bar paint style and old-style MDI mode
		/// from form.bin. On failure the error is shown and the window keeps its designer size and
		/// stays out of the taskbar.
		/// </summary>
		private void RestoreFromXml( string strFileName )
		{
			try
			{
				_formSettings.Load(strFileName);
				this.Size = _formSettings.WindowSize;
				this.Location = _formSettings.WindowLocation;
				if( _formSettings.Maximized == true )
				{
					this.WindowState = FormWindowState.Maximized;
				}
				if( _formSettings.IsSkin == true )
				{
					DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle( _formSettings.BarStyle );
					_barManager1.GetController().PaintStyleName = "Skin";
				}
				else
				{
					_barManager1.GetController().PaintStyleName = _formSettings.BarStyle;
					_barManager1.GetController().ResetStyleDefaults();
					DevExpress.LookAndFeel.UserLookAndFeel.Default.SetDefaultStyle();
				}
				// From here on, move and resize events update the stored bounds.
				_canSaveWindowSize = true;
				if(_formSettings.UseOldStyle == true)
				{
					this.IsMdiContainer = true;
					this._workspaceManager.IsOldMode = true;
				}
				this.ShowInTaskbar=true;
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		private void barBtnAddWS_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				AddNewWS();
				
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Returns true only when the workspace-name dialog closes with OK.
		/// </summary>
		private bool AddNewWS()
		{
			bool bIsAdded = false;
			WSNameForm form = new WSNameForm(_workspaceManager);

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				bIsAdded = true;
			}
			return bIsAdded;
		}

		
		/// <summary>
		/// Applies the control stored by the setter only when no press or click cleared _bApply
		/// during the 100 ms wait.
		/// </summary>
		void _toolBarRefreshTimer_Tick(object sender, EventArgs e)
		{
			_toolBarRefreshTimer.Stop();
			_bIsTimerStarted = false;
			if(_barRefreshApplyParams._bApply == true)
			{
				_currentControlWrapper = _barRefreshApplyParams._currentControlWrapper;
				SetSettingsForControl(_currentControlWrapper);
			}
		}

		public UserControlWrapper CurrentControlWrapper
		{
			get
			{
				return _currentControlWrapper;
			}
			// Repeated sets within 100 ms only replace the stored value; the timer starts once, so
			// the last value wins.
			set
			{
				_barRefreshApplyParams.Init(value);
				if( _bIsTimerStarted == false)
				{
					_bIsTimerStarted = true;
					_toolBarRefreshTimer.Start();
				}
			}
		}

		public ControlNavigation CurrentControlNavigation
		{
			get
			{
				ControlNavigation controlNavigation = null;
				if(_gridNavigation!=null)
				{
					controlNavigation = _gridNavigation.GetControlNavigation();
				}
				return controlNavigation;
			}
			set
			{
				if(_gridNavigation!=null)
				{
					_gridNavigation.SetControlNavigation(value, true);
				}
			}
		}

		private void _barRefresh_ItemPress(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			_barRefreshApplyParams._bApply = false;
			if(_currentControlWrapper!=null)
			{
				if(_currentControlWrapper._owner!=null)
				{
					_currentControlWrapper._owner.Focus();
				}
			}
		}

		public ControlChartNavigation CurrentChartNavigation
		{
			get
			{
				ControlChartNavigation controlNavigation = null;
				if(_chartNavigation!=null)
				{
					controlNavigation = _chartNavigation.GetControlNavigation();
				}
				return controlNavigation;
			}
			set
			{
				if(_chartNavigation!=null)
				{
					_chartNavigation.SetControlNavigation(value, true);
				}
			}
		}

		public void DeleteCurrentControlNavigation()
		{
			_gridNavigation.SetControlNavigation((ControlNavigation)null, false);
		}

		public void DeleteCurrentChartNavigation()
		{
			_chartNavigation.SetControlNavigation((ControlChartNavigation)null, false);
		}

		public ActionSupported CurrentActionSupported
		{
			get
			{
				ActionSupported actionSupported = null;
				if(_gridNavigation != null && _gridNavigation.GetControlNavigation()!=null)
				{
					actionSupported = _gridNavigation.GetControlNavigation().GetActionSupported();
				}
				return actionSupported;
			}
			set
			{
				if(_gridNavigation != null)
				{
					_gridNavigation.CurrentActionSupported = value;
				}
			}
		}

		public ChartActionSupported CurrentChartActionSupported
		{
			get
			{
				ChartActionSupported actionSupported = null;
				if(_chartNavigation != null && _chartNavigation.GetControlNavigation()!=null)
				{
					actionSupported = _chartNavigation.GetControlNavigation().GetActionSupported();
				}
				return actionSupported;
			}
			set
			{
				if(_chartNavigation != null)
				{
					_chartNavigation.CurrentActionSupported = value;
				}
			}
		}

		public BarManager BarManager
		{
			get
			{
				return _barManager1;
			}
		}

		/// <summary>
		/// With no active workspace the user is asked to create one, and cancelling throws with the
		/// localized need-new-workspace message.
		/// </summary>
		public IBSPanel CreateDockPanelOnActiveWS( string strPanelName, int nOptimalWidth, int nOptimalHeight)
		{
			if ( _workspaceManager.ActiveBSWorkspace == null )
			{
				if(AddNewWS()==false)
				{
					throw new Exception( ResourceStrings.Instance.MSG_NEED_NEW_WS );
				}
			}
			return _workspaceManager.AddPanelToActiveWS( strPanelName, true, nOptimalWidth, nOptimalHeight );
		}

		public bool IsDockPanelExistOnActiveWS( IBSPanel dockPanel )
		{
			bool bIsExist = false;
			if(_workspaceManager.ActiveBSWorkspace!=null)
			{
				bIsExist = _workspaceManager.ActiveBSWorkspace.IsPanelExist(dockPanel);
			}
			return bIsExist;
		}

		public Form GetMainWnd()
		{
			return this;
		}

		/// <summary>
		/// An explicit workspace id wins, otherwise the active workspace is used; with neither,
		/// nothing is stored. The stored text is the element's inner XML, not the element itself.
		/// </summary>
		public void SetTemplateData( Guid wsId, string strTypeName, System.Xml.XmlElement xmlData )
		{
			Guid guidWs = Guid.Empty;
			if(wsId!=Guid.Empty)
			{
				guidWs = wsId;
			}
			else if ( this._workspaceManager.ActiveBSWorkspace != null )
			{
				guidWs = _workspaceManager.ActiveBSWorkspace.ID;
			}
			if( guidWs != Guid.Empty )
			{
				_templates[new ViewTemplateKey(strTypeName, guidWs)] = xmlData.InnerXml;
			}
		}

		/// <summary>
		/// Looks up the same key as SetTemplateData and parses the stored text. It returns the
		/// first ViewForSave element anywhere in it, or null when there is no workspace, no entry
		/// or no such element.
		/// </summary>
		public System.Xml.XmlElement GetTemplateData( Guid wsId, string strTypeName )
		{
			Guid guidWs = Guid.Empty;
			System.Xml.XmlElement xmlData = null;
			if(wsId!=Guid.Empty)
			{
				guidWs = wsId;
			}
			else if ( this._workspaceManager.ActiveBSWorkspace != null )
			{
				guidWs = _workspaceManager.ActiveBSWorkspace.ID;
			}
			if( guidWs != Guid.Empty )
			{
				XmlDocument xmlDoc = new System.Xml.XmlDocument();
				string strData = (string)_templates[new ViewTemplateKey(strTypeName, guidWs)];
				if(strData!=null && strData.Length>0)
				{
					xmlDoc.LoadXml(strData);
					xmlData = (XmlElement)xmlDoc.SelectSingleNode("//ViewForSave");
				}
			}
			return xmlData;
		}

		/// <summary>
		/// Returns a path inside Documents\Tradex\&lt;login&gt;_&lt;server&gt;, with an "EN" suffix
		/// for non-Russian languages; for example "user1_srv" or "user1_srvEN". It creates the
		/// folders on every call. When the login folder is first created, it copies known settings
		/// files from the same-named folder under the base directory, without overwriting.
		/// </summary>
		public string GetPathToUserSetting(string strFile)
		{
			string strLoginDirectory = RemoteServices.Instance.LoginName + "_" + RemoteServices.Instance.ServerName;
			if( ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS )
			{
				strLoginDirectory += "EN";
			}
			string strOldPathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strLoginDirectory);
			string strPathName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), TRADEX_SETTING_FOLDER);
			if(!Directory.Exists(strPathName))
			{
				Directory.CreateDirectory(strPathName);
			}
			strPathName = Path.Combine(strPathName, strLoginDirectory);
			if(!Directory.Exists(strPathName))
			{
				Directory.CreateDirectory(strPathName);
				if(Directory.Exists(strOldPathName))
				{
					try
					{
						if(File.Exists(Path.Combine(strOldPathName, BARS_SETTINGS)))
						{
							File.Copy(Path.Combine(strOldPathName, BARS_SETTINGS), Path.Combine(strPathName, BARS_SETTINGS), false);
						}
						if(File.Exists(Path.Combine(strOldPathName, DOCS_SETTINGS)))
						{
							File.Copy(Path.Combine(strOldPathName, DOCS_SETTINGS), Path.Combine(strPathName, DOCS_SETTINGS), false);
						}
						if(File.Exists(Path.Combine(strOldPathName, DOCS_FORM_SETTINGS)))
						{
							File.Copy(Path.Combine(strOldPathName, DOCS_FORM_SETTINGS), Path.Combine(strPathName, DOCS_FORM_SETTINGS), false);
						}
						if(File.Exists(Path.Combine(strOldPathName, FORM_SETTINGS)))
						{
							File.Copy(Path.Combine(strOldPathName, FORM_SETTINGS), Path.Combine(strPathName, FORM_SETTINGS), false);
						}
						if(File.Exists(Path.Combine(strOldPathName, VIEW_TEPMLATES)))
						{
							File.Copy(Path.Combine(strOldPathName, VIEW_TEPMLATES), Path.Combine(strPathName, VIEW_TEPMLATES), false);
						}
						if(File.Exists(Path.Combine(strOldPathName, METASTOCK_DATA)))
						{
							File.Copy(Path.Combine(strOldPathName, METASTOCK_DATA), Path.Combine(strPathName, METASTOCK_DATA), false);
						}
						if(File.Exists(Path.Combine(strOldPathName, "tickers.dat")))
						{
							File.Copy(Path.Combine(strOldPathName, "tickers.dat"), Path.Combine(strPathName, "tickers.dat"), false);
						}
					}
					catch
					{}
				}
			}
			return Path.Combine(strPathName, strFile);
		}

		/// <summary>
		/// Copies files from a folder named only after the login, relative to the current
		/// directory, into BaseDirectory\&lt;login&gt;_&lt;server&gt;, but only when the target
		/// does not exist yet. Errors are ignored.
		/// </summary>
		public void UpdateUserSettings()
		{
			#region Adopt from old version of the skin if needed
			try
			{
				string strUserSettingDirectory = RemoteServices.Instance.LoginName + "_" + RemoteServices.Instance.ServerName;
				
				string strNewUserSettingDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strUserSettingDirectory);
				if(!Directory.Exists(strNewUserSettingDir))
				{
					if(Directory.Exists(RemoteServices.Instance.LoginName))
					{
						Directory.CreateDirectory(strNewUserSettingDir);
						foreach(string file in Directory.GetFiles(RemoteServices.Instance.LoginName))
						{
							File.Copy(file, Path.Combine(strNewUserSettingDir, Path.GetFileName(file)));
						}
					}
				}
			}
			catch
			{}
			#endregion
		}

		/// <summary>
		/// Moves to the next workspace tab and wraps around. Example: with 3 tabs, index 2 becomes
		/// 0. With one tab or none nothing changes.
		/// </summary>
		public void SelectNextWS()
		{
			try
			{
				if(this._workspaceManager!=null && this._workspaceManager.TabPages!=null && this._workspaceManager.TabPages.Count>1)
				{
					int selectedTabPageIndex = this._workspaceManager.SelectedTabPageIndex;
					++selectedTabPageIndex;
					if(selectedTabPageIndex>=this._workspaceManager.TabPages.Count)
					{
						selectedTabPageIndex = 0;
					}
					this._workspaceManager.SelectedTabPageIndex = selectedTabPageIndex;
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Shown in the title and the About box. UpgradeIfNeeded compares the server version with
		/// its own hard-coded string, so the two are separate values.
		/// </summary>
		public string GetVersion()
		{
			return "2.1.20.10";
		}
		public Guid UserId
		{
			get { return RemoteServices.Instance.ServerLoginResult.UserId; }
		}

		/// <summary>
		/// Starts the font dialog with the active control's font and color and applies them on OK;
		/// Apply in the dialog applies them earlier through _fDialog_Apply.
		/// </summary>
		private void _barBtnFont_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				_barRefreshApplyParams._bApply = false;
				if(this._workspaceManager.ActiveBSWorkspace!=null && this._workspaceManager.ActiveBSWorkspace.ActiveControl!=null)
				{
					_fDialog.Font = this._workspaceManager.ActiveBSWorkspace.ActiveControl.Font;
					_fDialog.Color = this._workspaceManager.ActiveBSWorkspace.ActiveControl.ForeColor;
					if(_fDialog.ShowDialog()==DialogResult.OK)
					{
						this._workspaceManager.ActiveBSWorkspace.ActiveControl.ForeColor = _fDialog.Color;
						this._workspaceManager.ActiveBSWorkspace.ActiveControl.Font = _fDialog.Font;
					}
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		private void _fDialog_Apply(object sender, EventArgs e)
		{
			try
			{
				if(this._workspaceManager.ActiveBSWorkspace!=null && this._workspaceManager.ActiveBSWorkspace.ActiveControl!=null)
				{
					this._workspaceManager.ActiveBSWorkspace.ActiveControl.ForeColor = _fDialog.Color;
					this._workspaceManager.ActiveBSWorkspace.ActiveControl.Font = _fDialog.Font;
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		private void _barBtnFont_ItemPress(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			_barRefreshApplyParams._bApply = false;
		}

		private void GenuineTcpChannel_GenuineChannelsEvent(object sender, GenuineEventArgs e)
		{
			GenuineChannelsEvent( e );
		}

		private delegate void GenuineChannelsEventDelegate( GenuineEventArgs e );
		/// <summary>
		/// Transport events can arrive on any thread, so they are re-dispatched synchronously onto
		/// the UI thread. Drops and resumes only change the status text, while a restored
		/// connection triggers the full reconnect below.
		/// </summary>
		private void GenuineChannelsEvent( GenuineEventArgs e )
		{
			if( this.InvokeRequired )
			{
				this.Invoke( new GenuineChannelsEventDelegate( GenuineChannelsEvent ), new object[] { e } );
			}
			else
			{
				if( e.EventType == GenuineEventType.ConnectionDropped )
				{
					SetConnStateText( ConnectionState.Disconnected );
				}
				else if( e.EventType == GenuineEventType.ConnectionResumed )
				{
					SetConnStateText( ConnectionState.Connected );
				}
				else if( e.EventType == GenuineEventType.ConnectionDroppedForever )
				{
					SetConnStateText( ConnectionState.Disconnected );
				}
				else if( e.EventType == GenuineEventType.ConnectionRestored && _reloginInProgress == false)
				{
					// Set before any work, so events arriving during the reconnect do not start a
					// second one; Relogin clears it when it finishes.
					_reloginInProgress = true;
					try
					{
						ClientDataCache.Instance.DataCache.ConnectionLost = true;
						// Cached data from the lost session is discarded before logging in again,
						// so views do not mix old and new rows.
						ClientDataCache.Instance.DataSet.Clear();
						ClientDataCache.Instance.DataSet.AcceptChanges();

						OrderDataCache.Instance.OrderTable.Clear();
						OrderDataCache.Instance.ClearMyOrders();
						OrderDataCache.Instance.ClearOrderLevelCache();
						
						PortfolioDataCache.Instance.PortfolioViewTable.Clear();
						PortfolioDataCache.Instance.PortfolioViewTable.AcceptChanges();

						ClientDataCache.Instance.DataCache.FireReconnectEvent();
						
						// Relogin can retry and block, so it runs on a thread-pool thread while
						// the UI thread stays free for the dialogs it invokes.
						ThreadPool.QueueUserWorkItem(new WaitCallback(Relogin));
					}
					catch(System.Exception relgExc)
					{
						if(ClientBaseSettings.Instance.Culture=="ru-RU")
						{
							ClientLogger.ShowError( this, new Exception("Невозможно восстановить соединение с сервером:\r\n "+relgExc.Message) );
						}
						else
						{
							ClientLogger.ShowError( this, new Exception("Connection lost:\r\n "+relgExc.Message) );
						}

						_reloginInProgress = false;

						// If preparing the reconnect fails, the form closes without the exit
						// prompt.
						_bCloseNotWarning = true;		
						Close();
					}
				}
			}
		}

		private delegate bool IsTryConnectionReestablishDelegate();

		/// <summary>
		/// Retries RemoteServices.Relogin until it succeeds or the user declines another try in the
		/// dialog shown on the UI thread. It then clears the reconnect flag and passes the result
		/// to ReloginResult on the UI thread.
		/// </summary>
		private void Relogin(object o)
		{
			bool ok = false;
			bool forceExit = false;
			while(!forceExit)
			{
				try
				{
					RemoteServices.Instance.Relogin();
					Thread.Sleep(500);

					ok = true;
					forceExit = true;
				}
				catch(Exception exc)
				{
					ClientLogger.ShowErrorInPanel( exc, false ); 
					// Invoke blocks this thread until the dialog closes; OK means try again.
					forceExit = !(bool)this.Invoke(new IsTryConnectionReestablishDelegate(IsTryConnectionReestablish));
				}
			}
			_reloginInProgress = false;
			this.Invoke(new ReloginResultDelegate(ReloginResult), new object[]{ok});
		}

		private bool IsTryConnectionReestablish()
		{
			bool bConnectionReestablish = true;
			ErrorOverdraftForm form = new ErrorOverdraftForm();
			if(form.ShowDialog(this)==DialogResult.OK)
			{
				bConnectionReestablish = true;
			}
			else
			{
				bConnectionReestablish = false;
			}
			return bConnectionReestablish;
		}

		private delegate void ReloginResultDelegate(bool result);
		/// <summary>
		/// On success, builds a new table proxy for the new session, clears the lost-connection
		/// flag and reloads the base tables and access matrix. On failure the form closes without
		/// the exit prompt.
		/// </summary>
		private void ReloginResult(bool result)
		{
			try
			{
				if(result==true)
				{
                    System.Security.Cryptography.ICryptoTransform encryptor = null;
                    System.Security.Cryptography.ICryptoTransform decryptor = null;
                    if (RemoteServices.Instance.TDes != null)
                    {
                        encryptor = RemoteServices.Instance.TDes.CreateEncryptor();
                        decryptor = RemoteServices.Instance.TDes.CreateDecryptor();
                    }
					string strHost = String.Format("gtcp://{0}:{1}/{2}", ClientBaseSettings.Instance.Server, ClientBaseSettings.Instance.Port, "dxchs");
					string strRelativeAddress;
					strHost = Belikov.GenuineChannels.GenuineUtility.Parse(strHost, out strRelativeAddress);

					DXChannels.DXQueries.DXStandartParametersCreator paramCreator = new DXChannels.DXQueries.DXStandartParametersCreator(_ds);
					DXChannels.DXQueryTypesHolder.SetTypeNamesToTypeId( RemoteServices.Instance.ServerLoginResult.TypeNameToTypeId );

                    if (RemoteServices.Instance.TDes != null)
                    {
                        encryptor = RemoteServices.Instance.TDes.CreateEncryptor();
                        decryptor = RemoteServices.Instance.TDes.CreateDecryptor();
                    }
					ServerTablesProxy _serverTablesProxy = new ServerTablesProxy(
						RemoteServices.Instance.ITransportContext.KnownHosts.Get(strHost),
						"dxchs",
						RemoteServices.Instance.GenuineTcpChannel,
						paramCreator,
						_logger,
						encryptor,
                        decryptor,
						ResourceStrings.Instance.Localizer);
					ClientDataCache.Instance.DataCache.ServerTablesProxy = _serverTablesProxy;
					ClientDataCache.Instance.DataCache.ConnectionLost = false;
					SetConnStateText( ConnectionState.Connected );

					this.RefreshNeededData();
					ClientSecurity.Instance.LoadAccessMatrix(RemoteServices.Instance.ServerLoginResult.UserId);
				}
				else
				{
					_bCloseNotWarning = true;
					this.Close();
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Closes the form without the prompt, then starts the starter process once; any error is
		/// ignored.
		/// </summary>
		private void RestartApp()
		{
			System.Diagnostics.Process prc = new System.Diagnostics.Process();
			try
			{
				_bCloseNotWarning = true;
				Close();
				if( !_bIsRestarted )
				{
					_bIsRestarted = true;
					System.Diagnostics.Process.Start("bsclientstarter.exe");
				}
			}
			catch{}
		}

		private delegate void SetConnStateTextDelegate( ConnectionState state );
		/// <summary>
		/// Marshals to the UI thread when needed. Only Connected and Disconnected change the panel;
		/// the disconnect state also sets a longer hint.
		/// </summary>
		private void SetConnStateText( ConnectionState state )
		{
			if(this.InvokeRequired)
			{
				this.Invoke( new SetConnStateTextDelegate( SetConnStateText ), new object[]{state} );
			}
			else
			{
				switch(state)
				{
					case ConnectionState.Connected:
						_connectionStatePanelDev.Caption = ResourceStrings.Instance.MSG_CONNECTED;
						_connectionStatePanelDev.Hint = "";
						break;
					case ConnectionState.Disconnected:
						_connectionStatePanelDev.Caption = ResourceStrings.Instance.MSG_DISCONNECTED;
						_connectionStatePanelDev.Hint = ResourceStrings.Instance.MSG_DISCONNECTED_FULL_MESSAGE;
						break;
				}
			}
		}

		private delegate void RefreshNeededDataDelegate();

		/// <summary>
		/// Loads the reference tables in one synchronous batch, then the user, group and
		/// group-to-client tables in a second batch. It runs on the UI thread, invoking itself when
		/// called elsewhere.
		/// </summary>
		private void RefreshNeededData()
		{
			if(this.InvokeRequired)
			{
				this.Invoke( new RefreshNeededDataDelegate(RefreshNeededData));
			}
			else
			{
				TableRefresher refresher = new TableRefresher();
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.TickerTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.PaperTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.ClientToSectionsTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.SectionsTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.GatewayTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.ClientTable.TableName);

				refresher.SyncRefresh(null);
				refresher.TablesForRefresh.Clear();

				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.UserTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.UserGroupTable.TableName);
				refresher.TablesForRefresh.Add(_clientDataCache.DataSet.GroupToClientsTable.TableName);
				refresher.SyncRefresh(null);
			}
		}

		/// <summary>
		/// Builds the new-instrument list by comparing the current tickers with the ids saved at
		/// the last start, then saves the current ids. When no ids were saved, as on a first start,
		/// nothing is flagged.
		/// </summary>
		private void CheckNewInstruments(MainDataset.UserTableRow userRow, MainDataset.UserGroupTableRow groupRow)
		{
			try
			{
				Dictionary<Guid, int> dictInstr = new Dictionary<Guid, int>();
				string strFilePath = GetPathToUserSetting(INSTR_LIST);
				if(File.Exists(strFilePath))
				{
					using (StreamReader sr = new StreamReader(strFilePath))
					{
						string s;
						while ( (s = sr.ReadLine()) != null )
						{
							if(!string.IsNullOrEmpty(s))
							{
								// Duplicate lines collapse into one key. A line that is not a Guid
								// throws, which skips the rest, including the rewrite of the file,
								// and shows the error.
								dictInstr[Guid.Parse(s)] = 1;
							}
						}
					}
				}

				this._newInstrForUser.Clear();
				if(dictInstr.Count>0)
				{
					List<Guid> listClientId = new List<Guid>();

					foreach(MainDataset.ClientTableRow row in ClientDataCache.Instance.DataSet.ClientTable)
					{
						if(groupRow != null && ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId(row.id, groupRow.id)!=null)
						{
							// A non-admin sees a ticker as new only through a client in the user's
							// group that is enabled, has both contract fields set, uses the
							// contract date and whose contract is valid today or later.
							if(row.disabled==false && row.IsuseDogovorValidDateNull()==false && row.IsnewContractValidToNull()==false)
							{
								if(row.useDogovorValidDate==true)
								{
									if(row.newContractValidTo.Date>=DateTime.Now.Date)
									{
										listClientId.Add(row.id);
									}
								}
							}
						}
					}

					foreach(MainDataset.TickerTableRow row in ClientDataCache.Instance.DataSet.TickerTable)
					{
						if(!dictInstr.ContainsKey(row.id))
						{
							bool bAdd = false;
							// Admins get every ticker missing from the saved list; others need a
							// qualifying client mapped to the ticker's section.
							if(ClientSecurity.Instance.IsAdmin)
							{
								bAdd = true;
							}
							else
							{
								foreach(Guid clientId in listClientId)
								{
									if(ClientDataCache.Instance.DataSet.ClientToSectionsTable.FindByclientIdsectionId(clientId, row.sectionId)!=null)
									{
										bAdd = true;
										break;
									}
								}
							}
							if(bAdd)
							{
								MainDataset.SectionsTableRow sectionRow = ClientDataCache.Instance.DataSet.SectionsTable.FindByid(row.sectionId);
								// Tickers whose section row is missing are not listed.
								if(sectionRow!=null)
								{
									NewInstrInfo info = new NewInstrInfo();
									info.ID = row.id;
									info.InstrName = row.name;
									info.SectionName = sectionRow.name;
									this._newInstrForUser.Add(info);
								}
							}
						}
					}
				}
				
				// The file is rewritten with all current tickers, so each ticker is reported as
				// new at most once.
				using (StreamWriter sw = new StreamWriter(strFilePath, false))
				{
					foreach(MainDataset.TickerTableRow row in ClientDataCache.Instance.DataSet.TickerTable)
					{
						sw.WriteLine(row.id.ToString());
					}
				}
			}
			catch(Exception exc)
			{
				ClientLogger.ShowError(this, exc);
			}
		}

		/// <summary>
		/// Failed loads and forced closes skip the prompt. In both cases the auto-refreshers are
		/// stopped, settings are saved unless loading failed, and the session logs out only while
		/// the connection is up.
		/// </summary>
		private void MainForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				if(_errorLoadApp==true)
				{
					_bCloseNotWarning = true;
				}

				if(_bCloseNotWarning==false)
				{
					ExitForm exitForm = new ExitForm();
					// Cancelling the exit dialog cancels the close and leaves everything running.
					if(exitForm.ShowDialog(this)==DialogResult.OK)
					{
						if(_clientDataCache.DataCache.AutoRefreshTables!=null)
						{
							_clientDataCache.DataCache.AutoRefreshTables.Stop();
						}
						if(_clientDataCache.DataCache.AutoRefreshOwnOrders!=null)
						{
							_clientDataCache.DataCache.AutoRefreshOwnOrders.Stop();
						}
						if(CommonLib.MainSettings.Instance.AutoSaveSettings==false)
						{
							if(XtraMessageBox.Show(this, ResourceStrings.Instance.MSG_QUERY_SAVE_SETTINGS, ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.No)
							{
								CommonLib.MainSettings.Instance.AutoSaveSettings = true;
							}
						}
						SaveSettings();
					}
					else
					{
						e.Cancel = true;
					}
				}
				else
				{
					if(_clientDataCache.DataCache.AutoRefreshTables!=null)
					{
						_clientDataCache.DataCache.AutoRefreshTables.Stop();
					}
					if(_clientDataCache.DataCache.AutoRefreshOwnOrders!=null)
					{
						_clientDataCache.DataCache.AutoRefreshOwnOrders.Stop();
					}


					if(_errorLoadApp==false)
					{
						SaveSettings();
					}
				}

				// Logout and its log entry happen only for a close that goes ahead; their errors
				// are ignored.
				if(e.Cancel==false)
				{
					try
					{
						_logger.WriteDescriptionString( ResourceStrings.Instance.LOG_LOGOUT, null );
						if(ClientDataCache.Instance.DataCache.ConnectionLost==false)
						{
							RemoteServices.Instance.Logout();
						}
					}
					catch{}
				}
				// Saved even when the close was cancelled.
				SaveLastReadMsgTime();
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Writes the read time in the format LoadLastReadMsgTime parses. An unset time is written
		/// as 0001-01-01 00:00:00.000 and reads back as DateTime.MinValue, so "never read" survives
		/// a restart.
		/// </summary>
		private void SaveLastReadMsgTime()
		{
			try
			{
				using (StreamWriter sw = new StreamWriter(GetPathToUserSetting("lastReadMsgTime.txt"), false))
				{
					sw.WriteLine(_dtLastReadMsgTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
				}
			}
			catch{}
		}

		/// <summary>
		/// A missing or unreadable file leaves the read time at MinValue, so the next change in
		/// message count shows the new-message icon.
		/// </summary>
		private void LoadLastReadMsgTime()
		{
			try
			{
				string strFilePath = GetPathToUserSetting("lastReadMsgTime.txt");
				if (File.Exists(strFilePath))
				{
					using (StreamReader sr = new StreamReader(strFilePath))
					{
						string strLastTime = sr.ReadLine();
						_dtLastReadMsgTime = DateTime.ParseExact(strLastTime, "yyyy-MM-dd HH:mm:ss.fff", null);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// The maximized flag is kept unless the window is minimized. Bounds are stored only in the
		/// normal state, so restoring a maximized window returns to its last normal size and place.
		/// </summary>
		private void OnLocationOrSizeChanged(object sender, EventArgs e)
		{
			if(_canSaveWindowSize==true)
			{
				if(this.WindowState!=System.Windows.Forms.FormWindowState.Minimized)
				{
					this._formSettings.Maximized = this.WindowState==System.Windows.Forms.FormWindowState.Maximized;
				}
				if(this.WindowState==System.Windows.Forms.FormWindowState.Normal)
				{
					_formSettings.WindowSize = this.Size;
					_formSettings.WindowLocation = this.Location;
				}
			}
		}

		#region Show Error
		private delegate void ShowErrorInPanelDelegate( Exception ex, bool bDisplayed );
		/// <summary>
		/// Adds a row to the error table on the UI thread and tells the cache that the table was
		/// refreshed, so the error list redraws. With bDisplayed the counter rises too, and the
		/// status icon does not light for that row.
		/// </summary>
		public void ShowErrorInPanel( Exception ex, bool bDisplayed )
		{
			if( this.InvokeRequired ) 
			{ 
				this.Invoke( new ShowErrorInPanelDelegate( ShowErrorInPanel ), 
					new object[]{ ex, bDisplayed } ); 
			} 
			else 
			{
				if( bDisplayed )
				{
					_nErrorCount++;
				}

				_errTable.AddClientErrorTableRow( DateTime.Now, ex.Message, 
					ClientLogger.GetFullErrDescription( ex ) );
				_errTable.AcceptChanges();
				ClientDataCache.Instance.DataCache.FireTableRefreshedEvent(_errTable.TableName);
			}
		}
		#endregion

		/// <summary>
		/// The check item only shows or hides the owned error form; showing it also selects the
		/// first error row.
		/// </summary>
		private void _barCheckErrorMsg_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if( _barCheckErrorMsg.Checked == true )
			{
				_errForm.Show();
				_errForm.Select();
				_errControl.Select();
				_errControl.SelectRow( 0 );
			}
			else
			{
				_errForm.Hide();
			}
		}

		private void _barSettings_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			_barManager1.Customize();
		}

		/// <summary>
		/// Wired to a double-click. It acts only while the error icon is lit: it clears the icon
		/// and hint, opens the error form on its first row and checks the menu item to match.
		/// </summary>
		private void _errStatusDev_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{

			
			if ( this._errStatusDev.ImageIndex !=  (int)IconIndex.IEmptyStatusIconIndex )
			{
				this._errStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;
				_errStatusDev.Hint = "";
				_errForm.Show();
				_errForm.Select();
				_errControl.Select();
				_errControl.SelectRow( 0 );
				_barCheckErrorMsg.Checked = true;
			}

		}

		/// <summary>
		/// Saves the skin name when a skin is in use, otherwise the paint style name;
		/// RestoreFromXml applies them back the other way.
		/// </summary>
		private void BarStyle_Changed( object sender, EventArgs e )
		{
			if(_barManager1.GetController().PaintStyleName == "Skin")
			{
				_formSettings.BarStyle = (string)DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName.Clone();
				_formSettings.IsSkin = true;
			}
			else
			{
				_formSettings.BarStyle = (string)_barManager1.GetController().PaintStyleName.Clone();
				_formSettings.IsSkin = false;
			}
		}

		/// <summary>
		/// Rebuilds both submenus each time the Windows menu opens. Panels with the default caption
		/// or the group caption are skipped. An empty submenu gets one disabled placeholder item.
		/// </summary>
		private void _barWindows_Popup(object sender, EventArgs e)
		{
			try
			{
				string strTmpPanelName = "";
				if(ClientBaseSettings.Instance.Culture=="ru-RU")
				{
					strTmpPanelName = "Группа окон";
				}
				else
				{
					strTmpPanelName = "Panel group";
				}
				#region Popup Panels in ActiveWorkspace
				bool bIsPanels = false;
				_barActiveWnd.ClearLinks();
				if(this._workspaceManager.ActiveBSWorkspace!=null)
				{
					foreach (IBSPanel panel in _workspaceManager.ActiveBSWorkspace.Panels)
					{
						if(panel.Text != "DockPanel" && panel.Text != strTmpPanelName)
						{
							BarButtonItem barActivePanelItem = new BarButtonItem(_barManager1, panel.Text, -1);
							barActivePanelItem.ItemClick+=new ItemClickEventHandler(ActiveWnd_ItemClick);
							barActivePanelItem.Tag = panel;
							_barActiveWnd.AddItem(barActivePanelItem);
							bIsPanels = true;
						}
					}
				}
				if(!bIsPanels)
				{
					BarButtonItem emptyBarItem = null;
					if(ClientBaseSettings.Instance.Culture=="ru-RU")
					{
						emptyBarItem = new BarButtonItem(this._barManager1, "нет", -1);
					}
					else
					{
						emptyBarItem = new BarButtonItem(this._barManager1, "empty", -1);
					}
					emptyBarItem.Enabled=false;
					_barActiveWnd.AddItem(emptyBarItem);
				}
				#endregion
				#region Exported panels
				bIsPanels = false;
				_barExportedWnd.ClearLinks();
				foreach(BSWorkspace workspace in _workspaceManager.BSWorkspaces)
				{
					foreach (IBSPanel panel in workspace.Panels)
					{
						if(panel.Text != "DockPanel" && panel.Text != strTmpPanelName)
						{
							// Lists panels from every workspace whose control has export turned
							// on, captioned "workspace : panel", with the workspace and panel
							// stored in the item's Tag.
							if(panel.GetRSUserControl()!=null && panel.GetRSUserControl().ExportON==true)
							{
								BarButtonItem barExportedPanelItem = new BarButtonItem(_barManager1, string.Format("{0} : {1}",workspace.Text, panel.Text), -1);
								barExportedPanelItem.ItemClick+=new ItemClickEventHandler(ExportWnd_ItemClick);
								barExportedPanelItem.Tag = new PanelCoordinate(workspace, panel);
								_barExportedWnd.AddItem(barExportedPanelItem);
								bIsPanels = true;
							}
						}
					}
				}
				if(!bIsPanels)
				{
					BarButtonItem emptyBarItem = null;
					if(ClientBaseSettings.Instance.Culture=="ru-RU")
					{
						emptyBarItem = new BarButtonItem(this._barManager1, "нет", -1);
					}
					else
					{
						emptyBarItem = new BarButtonItem(this._barManager1, "empty", -1);
					}
					emptyBarItem.Enabled=false;
					_barExportedWnd.AddItem(emptyBarItem);
				}
				#endregion
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowErrorInPanel( exc, false );
			}
		}

		private void ActiveWnd_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				if(e.Item.Tag!=null)
				{
					IBSPanel panel = (IBSPanel)e.Item.Tag;
					panel.Visible = true;
					// The panel is shown, floated at the main form's screen location and
					// activated.
					panel.MakeFloat(this.Location.X, this.Location.Y);
					panel.SetActive();
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		private void ExportWnd_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				if(e.Item.Tag!=null)
				{
					PanelCoordinate coordinate = (PanelCoordinate)e.Item.Tag;
					// The owning workspace becomes active first, so the panel is shown in its own
					// workspace.
					this._workspaceManager.ActiveBSWorkspace = coordinate._workspace;
					IBSPanel panel = coordinate._iBSPanel;
					panel.Visible = true;
					panel.SetActive();
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		private void _barCloseAll_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				if(this._workspaceManager.ActiveBSWorkspace!=null)
				{
					ArrayList list = new ArrayList();
					// The panels are copied into a list before any is closed, so the loop does not
					// depend on how Panels changes as panels close.
					foreach (IBSPanel panel in _workspaceManager.ActiveBSWorkspace.Panels)
					{
						list.Add(panel);
					}
					foreach(object obj in list)
					{
						((IBSPanel)obj).Close();
					}
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Exceptions that reach the application domain are listed only as a generic localized
		/// message; their details are not recorded.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if(ClientBaseSettings.Instance.Culture=="ru-RU")
			{
				ShowErrorInPanel( new Exception("Неизвестная ошибка."), false );
			}
			else
			{
				ShowErrorInPanel( new Exception("Unknown error."), false );
			}
		}

		private void _barBtnExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			Close();
		}
				
		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			try
			{
				ShowErrorInPanel( e.Exception, false );
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		private void _barAbout_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			AboutForm form = new AboutForm( this.GetVersion() );
			form.ShowDialog(this);
		}

		private void _barAutoArrange_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				if(this._workspaceManager.ActiveBSWorkspace!=null)
				{
					this._workspaceManager.ActiveBSWorkspace.AutoArrangePanels();
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		/// <summary>
		/// Closing the error form is turned into hiding it and unchecking the menu item, so the
		/// form and its control stay alive for the whole run.
		/// </summary>
		private void _errForm_Closing(object sender, CancelEventArgs e)
		{
			Select();
			Focus();
			_barCheckErrorMsg.Checked = false;
			e.Cancel = true;
			_errForm.Hide();
		}

		/// <summary>
		/// Acts only on the first overdraft while the connection is still seen as up, and marks it
		/// lost right away. Declining the dialog closes the form without the prompt, while OK
		/// starts the same reconnect path as a restored connection.
		/// </summary>
		private void OnErrorOverdraftEvent()
		{
			try
			{
				if(_clientDataCache.DataCache.ConnectionLost==false)
				{
					this._clientDataCache.DataCache.ConnectionLost = true;
					ErrorOverdraftForm form = new ErrorOverdraftForm();
					if(form.ShowDialog(this)!=DialogResult.OK)
					{
						_bCloseNotWarning = true;
						this.Close();
					}
					else
					{
						GenuineChannelsEvent(new GenuineEventArgs(GenuineEventType.ConnectionRestored, null, null, null));
					}
				}
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}
		/// <summary>
		/// Cache events may come from other threads, so the handler is invoked on the UI thread
		/// before the dialog is shown.
		/// </summary>
		private void DataCache_ErrorOverdraft(object sender, EventArgs e)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new ErrorOverdraftEventDelegate(OnErrorOverdraftEvent));
			}
			else
			{
				OnErrorOverdraftEvent();
			}
		}

		private void DataCache_DoUserNotification( object sender, EventArgs e )
		{
			GoUserNotification();
		}

		/// <summary>
		/// Flashes the taskbar button only when notification is on and the process id is known.
		/// GetActiveWindow returns null when this thread's window is not active, which gives a
		/// process id of 0 and therefore flashes; while the form is active, the ids match and
		/// nothing happens.
		/// </summary>
		public void GoUserNotification()
		{
			try
			{
				if(CommonLib.MainSettings.Instance.NotifyUser==true && _processId!=0)
				{
					UInt32 pidProc=0;
					GetWindowThreadProcessId(GetActiveWindow(), ref pidProc);
					if(pidProc!=_processId)
					{
						FLASHWINFO info = new FLASHWINFO();
						info.Size = (uint)System.Runtime.InteropServices.Marshal.SizeOf(info);
						// TRAY with TIMERNOFG and Count 0 keeps the taskbar button flashing until
						// the window comes to the foreground.
						info.Flags = FlashFlags.FLASHW_TRAY | FlashFlags.FLASHW_TIMERNOFG;
						info.Count = 0;
						info.Hahdle = this.Handle;
						FlashWindowEx(ref info);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Returns true without asking when the import warning is turned off; otherwise only a Yes
		/// answer returns true.
		/// </summary>
		private bool DataCache_ImportON()
		{
			bool bRetValue = false;
			if(CommonLib.MainSettings.Instance.WarningImportON==true)
			{
				if (XtraMessageBox.Show(this, ResourceStrings.Instance.MSG_IMPORT_ON_QUERY, ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					bRetValue = true;
				}
			}
			else
			{
				bRetValue = true;
			}
			return bRetValue;
		}

		/// <summary>
		/// Clears all workspaces, deletes the user's layout and bar files, and reloads the shipped
		/// layout for the current style from the base directory.
		/// </summary>
		private void _formSettings_ResetWS(object sender, EventArgs e)
		{
			try
			{
				_workspaceManager.ClearAll();
				string strFormSettings;
				string strComponents;
				if( _isOldStyle == true )
				{
					strFormSettings = DOCS_FORM_SETTINGS;
					strComponents = DOCS_FORM_SETTINGS;
				}
				else
				{
					strFormSettings = DOCS_SETTINGS;
					strComponents = DOCS_SETTINGS;
				}
				File.Delete(GetPathToUserSetting(strFormSettings));
				File.Delete(GetPathToUserSetting(BARS_SETTINGS));
				_workspaceManager.RestoreFromXml(strComponents);
			}
			catch(System.Exception exc)
			{
				ClientLogger.ShowError( this, exc );
			}
		}

		#region MetaStock Export
		/// <summary>
		/// Down starts an export only when no worker exists and both PrepareToStart and StartExport
		/// succeed; every other outcome clears the worker and pops the button back up. Up ends a
		/// running export and clears the worker.
		/// </summary>
		private void _gridNavigation_MetaStockItemClick(object sender, ItemClickEventArgs e)
		{
			if(this._gridNavigation._barMetaStock.Down == true)
			{
				try
				{
					if(this._metaStockExportWorker == null)
					{
						this._metaStockExportWorker = new MetaStockWorker(null, this.GetPathToUserSetting(METASTOCK_DATA), this);
						if (this._metaStockExportWorker.PrepareToStart() == true )
						{
							if(_metaStockExportWorker.StartExport() == true)
								return;
						}
					}
					
					this._metaStockExportWorker = null;
					this._gridNavigation._barMetaStock.Down = false;
					return;
				}
				catch(Exception exc)
				{
					this._metaStockExportWorker = null;
					this._gridNavigation._barMetaStock.Down = false;
					ClientLogger.ShowError(this, exc);
				}
			}
			else
			{
				try
				{
					if(this._metaStockExportWorker != null)
					{
						this._metaStockExportWorker.EndExport();
						this._metaStockExportWorker = null;
					}
					return;
				}
				catch(Exception exc)
				{
					this._metaStockExportWorker = null;
					ClientLogger.ShowError(this, exc);
				}
			}
		}
		#endregion

		/// <summary>
		/// Asks the cache for the user's deal history according to the download setting. Example
		/// for COUNT_DAYS with 3 days at 14:25: the start becomes midnight three days earlier.
		/// MAX_COUNT leaves the start at MinValue and the count at -1.
		/// </summary>
		private void DownloadUserDeals()
		{
			DateTime dtStart = DateTime.MinValue;
			long nMaxCount = -1;
			switch(CommonLib.MainSettings.Instance.CurrentDownloadHistoryDealsType)
			{
				case MainSettings.DownloadHistoryDealsType.NOT_DOWNLOAD:
					return;
				case MainSettings.DownloadHistoryDealsType.FROM_SOOB_DATE:
					dtStart = (DateTime)CommonLib.MainSettings.Instance.DownloadHistoryPeriodVal;
					break;
				case MainSettings.DownloadHistoryDealsType.COUNT_DAYS:
					dtStart = DateTime.Now.AddDays(-(Int32)CommonLib.MainSettings.Instance.DownloadHistoryPeriodVal);
					dtStart = new DateTime(dtStart.Year, dtStart.Month, dtStart.Day);
					break;
				case MainSettings.DownloadHistoryDealsType.MAX_COUNT:
					break;
			}

			ClientLoader.ClientDataCache.Instance.DataCache.DownloadUserDeals(dtStart, nMaxCount);
		}

		/// <summary>
		/// A change to the history setting downloads again at once with the new setting.
		/// </summary>
		private void Instance_DownloadHistoryChanged(object sender, EventArgs e)
		{
			DownloadUserDeals();
		}

		/// <summary>
		/// Acts only while the new-message icon is shown. It clears the icon and shows the message
		/// panel, then records the read time; if the panel cannot be shown, the read time is left
		/// unchanged.
		/// </summary>
		private void _msgStatusDev_ItemDoubleClick(object sender, ItemClickEventArgs e)
		{
			#region 2.1.19
			if (_msgStatusDev.ImageIndex != (int)IconIndex.IEmptyStatusIconIndex)
			{
				_msgStatusDev.ImageIndex = (int)IconIndex.IEmptyStatusIconIndex;
				_msgStatusDev.Hint = "";
				try
				{
					_iMsgHelper.ShowMsgPanel();
					_dtLastReadMsgTime = DateTime.Now;
				}
				catch (Exception)
				{ }
			}
			#endregion
		}

		private void _barBSPB_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.exchange.example/161");
			}
			catch(Exception)
			{
				// Mono on Linux hands no URL to the shell: the desktop's opener is asked directly.
				try
				{
					System.Diagnostics.Process.Start("xdg-open", "http://www.exchange.example/161");
				}
				catch(Exception)
				{ }
			}
		}

		private void _barTechHelp_ItemClick(object sender, ItemClickEventArgs e)
		{
			TechHelpForm form = new TechHelpForm();
			form.ShowDialog(this);
		}

		private void _msgStatusDev_ItemClick(object sender, ItemClickEventArgs e)
		{

		}

		/// <summary>
		/// The report is built only when a panel with one of the two My deals captions is open in
		/// some workspace; otherwise a warning explains that the window must be opened first.
		/// </summary>
		private void _barBtnTalnezaReport_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				#region Находим открыта ли панель Мои Сделки
				bool bIsMyDealsOpen = false;
				foreach (BSWorkspace workspace in _workspaceManager.BSWorkspaces)
				{
					foreach (IBSPanel panel in workspace.Panels)
					{
						if(panel.Text == "My deals" || panel.Text == "Мои сделки")
						{
							bIsMyDealsOpen = true;
							break;
						}
					}
					if(bIsMyDealsOpen)
						break;
				}
				#endregion

				if(!bIsMyDealsOpen)
				{
					XtraMessageBox.Show(this, "Для формирования данного отчета необходимо открыть окно 'Торговля - Мои сделки' и дождаться загрузки данных.", ResourceStrings.Instance.MSG_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}

				TalnezaReportWorker sourgReport = new TalnezaReportWorker();
				sourgReport.GenerateReport();
			}
			catch (Exception exc)
			{
				ClientLogger.ShowError(this, exc);
			}
		}
	}
}
