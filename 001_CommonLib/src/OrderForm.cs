/*
 * Sets up an order entry dialog whose lookup editors are bound to views and lists drawn from the
 * shared client data cache. The constructor builds the designer controls, hides the address-deal
 * controls when the GAZ setting is on, and filters sections to enabled ones. It also collects the
 * clients eligible for address deals and preselects the current user and the first enabled
 * section. The ticker view starts with a filter on the empty Guid, and a ticker-change event from
 * the user ticker holder is subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ClientLoader;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using static SpbBSKnownLayer.MainDataset;
using SpbBSKnownLayer.Services;
using SpbBSKnownLayer.Resources;

namespace CommonLib
{
	public partial class OrderForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
        private DevExpress.XtraEditors.SimpleButton _btnOK;
        private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.LookUpEdit _tickerLookUpEdit;
        /// <summary>
        /// Views over the cached tables, kept as fields so their RowFilter can be replaced later
        /// without rebinding the lookups.
        /// </summary>
        private DataView _dvTickers;
        private DataView _dvSections;
        
        private System.Guid _tickerId;
		private System.Guid _userId;
		private System.Guid _sectionId;
		private System.Guid _clientId;
        private System.Guid _orderId;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
        private ComboBoxEdit _cbOrderType;
        public LookUpEdit _clientLookUpEdit;
		private CalcEdit _txtPrice;
		private CalcEdit _txtCol;
        private FormMode _formMode;
        private bool _bIsOrderTransmit = false;
        private SimpleButton _btnBuySell;
        private OrderFormInstance _orderFormInstance;
        public CheckEdit _cbSetDefaultClient;
        private MemoEdit _richStatus;
        private SpinEdit _spinCol;
        private SpinEdit _spinPrice;
        private bool _bActionSell = false;
        public PanelControl _panel;
        private PanelControl panelControl1;
        private bool _bReadOnly;
		private System.Windows.Forms.Label label7;
		private LookUpEdit _userLookUpEdit;
		private ArrayList _clients;
        private ArrayList _brokerClients;
        private ArrayList _addrClients;
        private SpbBSKnownLayer.Services.GateModulesHolder _cfgModule = null;
        public CheckEdit _ceByMarket;
        public LookUpEdit _addrClientLookUpEdit;
        public RadioButton _cbAddr;
        public RadioButton _ceAddrDeal;
        public RadioButton _rbMarketOrder;
        public System.Windows.Forms.Label _lvlP;
        private SpinEdit _spinColPrice;
        private CalcEdit _calcPriceInLot;
        private Label label1;
        private Label label8;
        private SpinEdit _spinColLot;
        private CalcEdit _calcColInLot;
        public RadioButton _rbTovarGO;
        public RadioButton _rbMoneyGO;
        private GroupControl groupControl1;
        private CheckBox _cbIsMM;
        private IBSHost _iBSHost;
        private LookUpEdit _sectionLookUpEdit;
        private TextEdit _teUnitDescr;
        private Label label9;
        private DateTimePicker _dtDelayAddrOrder;
        private CheckEdit _ceDelayAddrOrder;
        private bool _isDelOrderSell = false;
        private int _delOrderAmount = 0;
        private decimal _delOrderPrice = 0;
        private Label label10;
        private TextEdit _teCurrency;
        private TextBox _tbClientRegNumber;
        public Label label11;
        private TextBox _tbAddrClientRegNumber;
        public Label label12;
        public Label label14;
        public Label label13;
        public LookUpEdit _clientBrokerLookUp;
        private TextBox _tbClientBrokerRegCode;
        private bool _isLoading = false;
        private bool _isReplyAddr = false;
        private int _nPrecis = -1;
        private Dictionary<Guid, bool> _mmTickerIdToSet = new Dictionary<Guid, bool>();
        private Guid _delAddrId = Guid.Empty;
        private Guid _isReplyAddrDealOrderId = Guid.Empty;
        private Guid _isReplyAddrOrderId = Guid.Empty;
        private Guid _lastAddrClientId = Guid.Empty;

		public OrderForm(OrderFormInstance orderFormInstance, IBSHost iBSHost)
            : base()
		{
			//
			// Required for Windows Form Designer support
			//
            this.InitializeComponent();

            // With the GAZ setting on, the address-deal radio is unchecked as well as hidden, and
            // the market-order radio is checked, so the form starts in a mode whose controls stay
            // visible.
            if (ClientBaseSettings.Instance._isGAZ)
            {
                _ceAddrDeal.Visible = false;
                _ceAddrDeal.Checked = false;
                _addrClientLookUpEdit.Visible = false;
                _cbAddr.Visible = false;
                _rbMarketOrder.Checked = true;
            }

            _cbOrderType.Enabled = false;

            _iBSHost = iBSHost;
            
            //init sections
            _dvSections = new DataView( ClientDataCache.Instance.DataSet.SectionsTable );
            // Formatting false gives the text False, so the filter reads as disabled = 'False' and
            // keeps only enabled sections.
            _dvSections.RowFilter = string.Format("{0} = '{1}'", ClientDataCache.Instance.DataSet.SectionsTable.disabledColumn.ColumnName, false);            

            this._sectionLookUpEdit.Properties.DataSource = _dvSections;

// init tickers for section
            _dvTickers = new DataView(ClientDataCache.Instance.DataSet.TickerTable);
            // Filtering on the empty Guid leaves the ticker lookup showing only tickers whose
            // section id is empty until this filter is replaced.
            _dvTickers.RowFilter = string.Format("{0} = '{1}'", ClientDataCache.Instance.DataSet.TickerTable.sectionIdColumn.ColumnName, Guid.Empty);
			this._tickerLookUpEdit.Properties.DataSource = _dvTickers;
			this._userLookUpEdit.Properties.DataSource = ClientDataCache.Instance.DataSet.UserTable;
			// The lookup and the _userId field both take the host's user id, so the displayed user
			// and the stored one match at start.
			this._userLookUpEdit.EditValue = _iBSHost.UserId;
			this._userId = _iBSHost.UserId;
			// The client and broker-client lists start empty here; only the address-client list is
			// filled below.
			this._clients = new ArrayList();
            this._brokerClients = new ArrayList();
            this._addrClients = new ArrayList();

            // A client is offered for address deals only if its gateway exists in the gateway
            // table and it is not disabled. It also needs both nullable contract fields set, the
            // valid-date flag true, and a contract end date of today or later.
            foreach (ClientTableRow r in ClientDataCache.Instance.DataSet.ClientTable)
            {
                if (ClientDataCache.Instance.DataSet.GatewayTable.FindByid(r.gatewayId) != null)
                {
                    if (!r.disabled)
                    {
                        // The IsNull checks come first because reading a null column of a typed
                        // row throws; the && chain stops before useDogovorValidDate or
                        // newContractValidTo is read.
                        if (!r.IsuseDogovorValidDateNull() && !r.IsnewContractValidToNull() && r.useDogovorValidDate)
                        {
                            // Only dates are compared, so a contract valid to today is still
                            // included; one that ended yesterday is not.
                            if (r.newContractValidTo.Date >= DateTime.Now.Date)
                            {
                                this._addrClients.Add(new ClientWrapper(r));
                            }
                        }
                    }
                }
            }

            this._addrClientLookUpEdit.Properties.DataSource = this._addrClients;

			// This is the only item added, so setting SelectedIndex to 0 further down depends on
			// this line running first.
			this._cbOrderType.Properties.Items.Add(ResourceStrings.Instance.MSG_ORDER_TYPE_COTIR);

			this._orderFormInstance = orderFormInstance;

            UserTickersHolder.Instance.OrderTickersChanged += new EventHandler(Instance_OrderTickersChanged);

            // ActionSell is set before ConfigControls(true) so the controls are configured against
            // a known buy/sell state.
            this.ActionSell = false;            
			this.ConfigControls(true);
            this._cbOrderType.SelectedIndex = 0;
            this._bReadOnly = false;
            this._cfgModule = new GateModulesHolder();
            // The handler is called directly with null sender and arguments to bring the address
            // controls in line with the initial radio state; it must therefore not rely on its
            // parameters.
            _cbAddr_CheckedChanged(null, null);
            if (ClientDataCache.Instance.DataSet.SectionsTable.Rows.Count > 0)
            {
                // The first enabled section in table order becomes the default; if every section
                // is disabled or the table is empty, no section is selected.
                foreach (SectionsTableRow r in ClientDataCache.Instance.DataSet.SectionsTable)
                {
                    if ( !r.disabled)
                    {
                        _sectionLookUpEdit.EditValue = r.id;
                        break;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the base disposal runs; no resources of this class are released here.
            base.Dispose(disposing);
        }
    }
}
