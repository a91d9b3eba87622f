/*
 * Serves as the single front for the order form: it owns one OrderFormInstance and routes every
 * call to the form that instance currently holds. Init must receive a non-null host before any
 * other call, because both building the form and Show use that host. Each LoadData overload sets
 * the form's IsLoading flag and returns false without loading while the form reports FormBusy. It
 * clears the flag in finally, even when loading throws.
 */
using System;
using SpbBSKnownLayer;

namespace CommonLib
{
  /// <summary>
  /// OrderFormWorker отвечает за отображение формы ввода/удаления заявок и сделок
  ///   
  /// </summary>
  public class OrderFormWorker
  {
    private OrderFormInstance _formInstance = null;
    private IBSHost           _iBSHost = null;
    
    /// <summary>
    /// Created on first access to Instance. The constructor is protected, so code outside the class
    /// and its subclasses must go through Instance.
    /// </summary>
    private static OrderFormWorker _instance = null;

    protected OrderFormWorker()
    {
      _formInstance = new OrderFormInstance();
    }

    public static OrderFormWorker Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new OrderFormWorker();
        }
        return _instance;
      }
    }

    public void Init(IBSHost iBSHost)
    {
      _iBSHost = iBSHost;
      // A null host is stored but not passed on, so the form instance stays uninitialized and a
      // later access to the form fails.
      if (_iBSHost!=null)
      {
        _formInstance.Init(_iBSHost);
      }
    }

    // ------------------
    #region Новые методы

    /// <summary>
    /// Удаление адресной заявки
    /// </summary>
    /// <param name="adrRow"></param>
    public void DelAddrOrder(MainDataset.AdrDealsMessagesTableRow adrRow)
    {
      // Each access to Form may build a fresh form if the previous one was disposed.
      _formInstance.Form.DelAddrOrder(adrRow);
    }

    /// <summary>
    /// Загрузка данных в форму
    /// </summary>
    /// <param name="adrDeal"></param>
    /// <param name="formMode"></param>
    /// <param name="bReadOnly"></param>
    /// <param name="targetAdrDealMessageId"> messageid ответного адоп.поручения</param>
    /// <returns></returns>
    public bool LoadData(SpbBSKnownLayer.MainDataset.AdrDealsMessagesTableRow adrDeal, OrderForm.FormMode formMode, bool bReadOnly, bool isAddrDeal, Guid targetAdrDealMessageId, bool onlyView)
    {
      try
      {
        // IsLoading stays true while the form loads, and the finally block resets it whether the
        // load returns, throws or is skipped because the form is busy.
        _formInstance.Form.IsLoading = true;
        {
          // A busy form is left untouched and the caller gets false.
          if (_formInstance.Form.FormBusy)
            return false;
          else
            return _formInstance.Form.LoadData(adrDeal, formMode, bReadOnly, isAddrDeal,targetAdrDealMessageId, onlyView);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }

    /// <summary>
    /// Загрузка данных в форму
    /// </summary>
    /// <param name="adrDeal"></param>
    /// <returns></returns>
    public bool LoadData(SpbBSKnownLayer.MainDataset.AdrDealsMessagesTableRow adrDeal)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        {
          if (_formInstance.Form.FormBusy)
            return false;
          else
            return _formInstance.Form.LoadData(adrDeal);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }

    /// <summary>
    /// Загрузка данных в форму
    /// </summary>
    /// <returns></returns>
    public bool LoadData(Guid tickerId, OrderForm.FormMode formMode, bool bReadOnly, bool isAddrDeal)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        {
          if (_formInstance.Form.FormBusy)
            return false;
          else
            return _formInstance.Form.LoadData(tickerId, formMode, bReadOnly, isAddrDeal);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }

    /// <summary>
    /// Загрузка данных заявки в форму
    /// </summary>
    /// <param name="orderRow"></param>
    /// <param name="formMode"></param>
    /// <param name="bReadOnly"></param>
    /// <returns></returns>
    public bool LoadData(SpbBSKnownLayer.MainDataset.OrderTableRow orderRow, OrderForm.FormMode formMode, bool bReadOnly, bool isAddr)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        {
          if (_formInstance.Form.FormBusy)
            return false;
          else
            return _formInstance.Form.LoadData(orderRow, formMode, bReadOnly, isAddr);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }
    #endregion
    // ------------------

    #region Старые методы
    /// <summary>
    /// Запрет редактирования формы
    /// </summary>
    public void DisableFields()
    {
      {
        // Passes straight to the form's DisableFields, with no busy check.
        _formInstance.Form.DisableFields();
      };
    }

    /// <summary>
    /// Загрузка данных заявки в форму
    /// </summary>
    /// <param name="orderRow"></param>
    /// <param name="formMode"></param>
    /// <param name="bReadOnly"></param>
    /// <returns></returns>
    public bool LoadData(SpbBSKnownLayer.MainDataset.OrderTableRow orderRow, OrderForm.FormMode formMode, bool bReadOnly)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        // Forwards to the four-argument overload with isAddr set to false. That overload sets and
        // clears IsLoading itself, and this finally block clears it again.
        return LoadData(orderRow, formMode, bReadOnly, false);
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }



    /// <summary>
    /// Загрузка данных в форму
    /// </summary>
    /// <returns></returns>
    public bool LoadData(Guid tickerId, Decimal price, int amount, bool isSell)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        {
          if (_formInstance.Form.FormBusy)
            return false;
          else
            return _formInstance.Form.LoadData(tickerId, price, amount, isSell);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }



    public bool LoadData(Guid tickerId, Guid clientId, Decimal price, int amount, bool isSell)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        {
          if (_formInstance.Form.FormBusy)
            return false;
          else
            return _formInstance.Form.LoadData(tickerId, clientId, price, amount, isSell);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }

    public void LoadData(Guid tickerId, bool bReadOnly)
    {
      try
      {
        _formInstance.Form.IsLoading = true;
        {
          // When the form is busy, this void overload skips the load and gives the caller no sign
          // of it.
          if (!_formInstance.Form.FormBusy)
            _formInstance.Form.LoadData(tickerId, bReadOnly);
        };
      }
      finally
      {
        _formInstance.Form.IsLoading = false;
      }
    }
    #endregion

    public void Show()
    {
      // The host's current control navigation is deleted before the form is shown and activated;
      // OnShow runs last, once the form is visible and active.
      _iBSHost.DeleteCurrentControlNavigation();
      _formInstance.Form.Show();
      _formInstance.Form.Activate();
      _formInstance.Form.OnShow();
    }
  }
}
