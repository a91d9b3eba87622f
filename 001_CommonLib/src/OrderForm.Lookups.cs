/*
 * Wires the lookups of the order entry form. ClientWrapper adapts client rows for display, and the
 * change handlers cascade: a section change refilters the tickers and then the clients, and a
 * client change fills its registration number and refilters the broker accounts. FormState carries
 * the enabled flags of the form's editors. OrderFormInstance owns a lazily rebuilt OrderForm and
 * forwards the default-client, default-user and warning settings to MainSettings.
 */
using System;
using System.Drawing;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Resources;

namespace CommonLib
{
  /// <summary>
  /// Использование формы возможно в нескольких режимах
  ///   Add - добавление сделки или заявки
  ///   Edit - редактирование
  ///   Del - удаление
  /// </summary>
  public partial class OrderForm: DevExpress.XtraEditors.XtraForm
  {


    // Обертка над строкой счета для отображения в списках
    public class ClientWrapper
    {
      /// <summary>
      /// May be null; every property then returns a placeholder instead of throwing.
      /// </summary>
      public MainDataset.ClientTableRow _clientRow;
      public bool _isBrokerClient = false;

      public ClientWrapper(MainDataset.ClientTableRow clientRow)
      {
        _clientRow = clientRow;
        _isBrokerClient = false;
      }
      public string name
      {
        get
        {
          // A null row shows as a single space here, while the other text properties give an empty
          // string.
          if (_clientRow != null)
            return _clientRow.name;
          else
            return " ";
        }
      }
      public string nameWithFullRegNumber
      {
        get
        {
          // For name "Alpha" and fullRegNumber "R-7", this yields "Alpha - R-7".
          if (_clientRow != null)
            return _clientRow.name + " - " + _clientRow.fullRegNumber;
          else
            return "";
        }
      }
      public string fullRegNumber
      {
        get
        {
          if (_clientRow != null)
            return _clientRow.fullRegNumber;
          else
            return "";
        }
      }
      public Guid id
      {
        get
        {
          if (_clientRow != null)
            return _clientRow.id;
          else
            return Guid.Empty;
        }
      }
    }

    // Режим работы формы
    public enum FormMode
    {
      Add,
      Edit,
      Del
    }

    private delegate void ActivateFormDelegate();
    private delegate void CloseFormDelegate();
    private delegate void ConvertToAddDelegate();
    private delegate void DisableAllDelegate();
    /// <summary>
    /// FormState is the type these two state delegates take and return.
    /// </summary>
    private delegate void LoadFormStateDelegate(FormState fState);
    private delegate FormState SaveFormStateDelegate();
    private delegate void SetAddrOrderDelegate(Guid clientId, decimal ordPrice, int ordAmount, bool isMsp, decimal lotSize);
    private delegate void SetCommentTextDelegate(string strTxt, Color textColor);


    #region Инициализация полей списка (счет/тикер/шлюз/пользователь)

    private void _sectionLookUpEdit_EditValueChanged(object sender, EventArgs e)
    {
      Guid sectionId;
      string filter;
      string tickerIdFilter = null;
      string sectionIdColName = ClientDataCache.Instance.DataSet.TickerTable.sectionIdColumn.ColumnName;
      string tickerIdColName = ClientDataCache.Instance.DataSet.TickerTable.idColumn.ColumnName;

      try
      {
        // Nothing is refiltered while no section is selected. An EditValue that is not a Guid
        // makes the cast throw, and the catch shows that error through ClientLogger.
        if (_sectionLookUpEdit.EditValue != null)
        {
          sectionId = (Guid)_sectionLookUpEdit.EditValue;

          // With no quotation tickers, the filter admits only a ticker whose id equals Guid.Empty,
          // rather than leaving the id unfiltered.
          if (UserTickersHolder.Instance.QuotationUserTickers.Tickers == null || UserTickersHolder.Instance.QuotationUserTickers.Tickers.Count == 0)
          {
            filter = " (" + tickerIdColName + " = '" + Guid.Empty.ToString() + "')";
          }
          else
          {
            // The ids are joined with commas into a DataView IN list, each wrapped in Convert to
            // System.Guid. Two ids a and b give "idCol IN
            // (Convert('a','System.Guid'),Convert('b','System.Guid'))", where idCol is the real
            // column name.
            foreach (Guid id in UserTickersHolder.Instance.QuotationUserTickers.Tickers)
            {
              if (tickerIdFilter != null)
              {
                tickerIdFilter = tickerIdFilter + ",";
              }
              string tickerI = "Convert('" + id.ToString() + "','System.Guid')";

              tickerIdFilter = tickerIdFilter + tickerI;
            }
            tickerIdFilter = tickerIdColName + " IN ("+ tickerIdFilter + ")";
            filter = tickerIdFilter;
          }


          // The ticker condition is put in parentheses before the section test is ANDed on, for
          // example "(idCol IN (...)) AND sectionIdCol = '<section guid>'".
          filter = "(" + filter + ") AND " + sectionIdColName + " = '" + sectionId + "'";


          _dvTickers.RowFilter = filter;

          // With no visible ticker, the lookup is cleared, shows the empty-list text and is
          // disabled. With exactly one, that ticker is selected by index and the lookup is locked.
          // With more, the lookup is cleared and enabled with a selection prompt.
          if (_dvTickers.Count <= 0)
          {
            _tickerLookUpEdit.EditValue = null;
            _tickerLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_MYTICKERS_EMPTY;
            _tickerLookUpEdit.Enabled = false;
          }
          else if (_dvTickers.Count == 1)
          {
            _tickerLookUpEdit.ItemIndex = 0;
            _tickerLookUpEdit.Enabled = false;
          }
          else
          {
            _tickerLookUpEdit.EditValue = null;
            _tickerLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_SELECT_TICKER;
            _tickerLookUpEdit.Enabled = true;
          }

          // The client choices are refiltered after every section change, once the ticker lookup's
          // state has been set.
          SetClientFilter(false);
        }
      }
      catch (Exception ex)
      {
        ClientLogger.ShowError(this, ex);
      }
    }

    private void _clientLookUpEdit_Properties_EditValueChanged(object sender, EventArgs e)
    {
      EnableMMIfNeeded();
    }

    #endregion

    // Управление формой.
    #region Доступность полей

    public class FormState
    {
      public bool TickerLookUpEditEnabled;
      public bool GateLookUpEditEnabled;
      public bool ClientLookUpEditEnabled;
      public bool UserLookUpEditEnabled;
      public bool TxtPriceEnabled;
      public bool TxtColEnabled;
      public bool BtnBuySellEnabled;
      public bool CbOrderTypeEnabled;
      public bool BtnCancelEnabled;
      public bool BtnOKEnabled;
      public bool CbSetDefaultClient;
      public bool SpinCol;
      public bool SpinPrice;
      public bool AddrLookUpEditEnabled;
      public bool Addr;
      public bool SpinColLot;
      public bool TxtColLot;
      public bool TxtPriceLot;
      public bool TerrCode;
      public bool IsMM;
      public bool AddrDeal;
      public bool MarketOrder;
      public bool ClientBrokerLookUpEnabled;
      public FormState()
      {
      }
    }

    #endregion

   
    #region Обработчики событий таблиц со списками

    private void _ceDelayAddrOrder_CheckedChanged(object sender, EventArgs e)
    {
      // The delay time picker can be used only while the delay checkbox is checked.
      _dtDelayAddrOrder.Enabled = _ceDelayAddrOrder.Checked;
    }
    #endregion

    #region Обработчики событий счетов брокера
    private void _clientLookUpEdit_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        // Both registration boxes are cleared first, so neither keeps a value from the previous
        // client.
        _tbClientRegNumber.Text = "";
        _tbClientBrokerRegCode.Text = "";
        if (_clientLookUpEdit.EditValue != null)
        {
          ClientWrapper selRow = _clientLookUpEdit.GetSelectedDataRow() as ClientWrapper;
          if (selRow !=null)
          {
            _tbClientRegNumber.Text = selRow.fullRegNumber;
            // SetBrokerClientFilter runs only when the selection is a ClientWrapper.
            SetBrokerClientFilter();
          }
        }

      }
      catch
      {

      }
    }

    private void _clientBrokerLookUp_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        _tbClientBrokerRegCode.Text = "";
        object row = _clientBrokerLookUp.GetSelectedDataRow();
        if (row != null)
        {
          ClientWrapper brokerClientRow = (ClientWrapper)row;
          // A wrapper without a row leaves the broker registration box empty, just as a null
          // selection does.
          if (brokerClientRow._clientRow != null)
          {
            _tbClientBrokerRegCode.Text = brokerClientRow.fullRegNumber;
          }
          else
          {
            _tbClientBrokerRegCode.Text = "";
          }
        }
        else
        {
          _tbClientBrokerRegCode.Text = "";
        }

      }
      catch
      {

      }
    }

    #endregion
  }


  public class OrderFormInstance
  {
    OrderForm _form;
    IBSHost _iBSHost = null;

    public OrderFormInstance()
    {
    }

#region Свойства

    // Форма, не использовать напрямую
    public OrderForm Form
    {
      get
      {
        // A new OrderForm is built when none exists or the last one was disposed, so closing the
        // form does not break later calls. Init must be called first, because the owner comes from
        // the host's main window.
        if (_form == null || _form.IsDisposed)
        {
          _form = new OrderForm(this,_iBSHost);
          _form.Owner = _iBSHost.GetMainWnd();
        }
        return _form;
      }
    }


    public void Init(IBSHost iBSHost)
    {
      _iBSHost = iBSHost;
      
    }

    // Отключить предупреждения о превышении лимита
    public bool DisableWarning
    {
      // Inverse of MainSettings.WarningOrder: true here means the limit warnings are off.
      get  { return !MainSettings.Instance.WarningOrder;               }
      set  { MainSettings.Instance.WarningOrder = !value; }
    }


    // Установка/получение счета по-умолчанию
    public void SetDefaultClient(Guid clientId, Guid gateId)
    {
      // A default under the Guid.Empty gate is never stored; such calls are ignored.
      if (gateId != Guid.Empty)
          MainSettings.Instance.DefaultClientWithGate[gateId] = clientId;
    }

    public Guid GetDefaultClient(Guid gateId)
    {
      // A gate without a stored default yields Guid.Empty.
      if (MainSettings.Instance.DefaultClientWithGate[gateId] == null)
      {
        return Guid.Empty;
      }
      return (Guid)MainSettings.Instance.DefaultClientWithGate[gateId];
    }

    public Guid DefaultUser
    {
      get  { return MainSettings.Instance.DefaultUser;            }
      set  { MainSettings.Instance.DefaultUser = value; }
    }

#endregion

  }
}
