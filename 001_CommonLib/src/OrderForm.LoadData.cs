/*
 * Fills an order-entry form from several sources: a bare ticker, an address-deal message, an
 * existing order row, or a ticker with a price and an amount. Each LoadData overload clears the
 * reply-address order ids and sets the shared state fields (_tickerId, _sectionId, _formMode,
 * ActionSell, _clientId, _userId). It then calls ConfigControls and pushes price and amount into
 * the editors, calling their change handlers directly so dependent fields update.
 * ConfigBrokerClient maps one client id onto the main-client and broker sub-client lookups using
 * the _clients and _brokerClients lists, which SetClientFilter rebuilds for the selected section.
 * Most overloads catch any exception, show it through ClientLogger and return the success flag as
 * it stood.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Data;
using System.Collections;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.Utils;
using SpbBSKnownLayer.Resources;

using ClientLoader;
using static SpbBSKnownLayer.MainDataset;
using SpbBSKnownLayer.Services;
using SpbBSKnownLayer.Framework;

namespace CommonLib
{
    public partial class OrderForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Places a client id into the two client lookups in one of three ways. If the id is a main
        /// client in _clients, it goes into the main lookup. If it is a sub-client found in
        /// _brokerClients or in the cache with a brokerClientId, the parent goes into the main
        /// lookup and the id into the broker lookup. Otherwise both lookups are cleared. Example:
        /// sub-client B with brokerClientId A gives _clientLookUpEdit = A and _clientBrokerLookUp =
        /// B.
        /// </summary>
        public void ConfigBrokerClient(Guid clientId)
        {
            bool bBrokerCanBuy = false;

            // Only the first matching wrapper matters; a hit means the id is a top-level client,
            // and the sub-client search below is skipped.
            foreach (ClientWrapper clientW in _clients)
            {
                if (clientW._clientRow.id == clientId)
                {
                    bBrokerCanBuy = true;
                    break;
                }
            }

            if (!bBrokerCanBuy)
            {
                bool clientInBrokerList = false;
                Guid parentClientId = Guid.Empty;

                // Wrappers with a null _clientRow are skipped. A matching row whose brokerClientId
                // is null does not count as a hit, and the search goes on.
                foreach (ClientWrapper clientW in _brokerClients)
                {
                    if (clientW._clientRow != null)
                    {
                        if (clientW._clientRow.id == clientId)
                        {
                            if (!clientW._clientRow.IsbrokerClientIdNull())
                            {
                                parentClientId = clientW._clientRow.brokerClientId;
                                clientInBrokerList = true;
                                break;
                            }
                        }
                    }
                }

                if (clientInBrokerList)
                {
                    _clientLookUpEdit.EditValue = parentClientId;
                    _clientBrokerLookUp.EditValue = clientId;
                }
                else if (clientId != Guid.Empty)
                {
                    // Reached only for a non-empty id found in neither list, so the client cache
                    // is searched directly. A Guid.Empty id leaves both lookups exactly as they
                    // were.
                    ClientTableRow clientRow = ClientDataCache.Instance.DataSet.ClientTable.FindByid(clientId);
                    if (clientRow != null && !clientRow.IsbrokerClientIdNull())
                    {
                        _clientLookUpEdit.EditValue = clientRow.brokerClientId;
                        // SetBrokerClientFilter runs after the parent is set and before the
                        // sub-client is assigned. The list-hit branch above does not call it.
                        SetBrokerClientFilter();
                        _clientBrokerLookUp.EditValue = clientId;
                    }
                    else
                    {
                        // The client is unknown or has no parent, so neither lookup keeps a stale
                        // value.
                        _clientLookUpEdit.EditValue = null;
                        _clientBrokerLookUp.EditValue = null;
                    }
                }
            }
            else
            {
                _clientLookUpEdit.EditValue = clientId;

                // When broker sub-clients exist, the broker lookup gets Guid.Empty rather than
                // null. With an empty _brokerClients list it is set to null.
                if (_brokerClients.Count > 0)
                {
                    _clientBrokerLookUp.EditValue = Guid.Empty;
                }
                else
                {
                    _clientBrokerLookUp.EditValue = null;
                }
            }
        }

        /// <summary>
        /// Opens the form from an address-deal message. The message's ticker, price and amount are
        /// loaded on the opposite side, then the user is asked whether to delete the earlier order.
        /// The delayed-order option is switched on when the message time is still ahead of server
        /// time. The sender becomes the selected client, and the method returns true only if no
        /// step threw.
        /// </summary>
        public bool LoadData(AdrDealsMessagesTableRow adrDeal)
        {

            bool bRes = false;

            // Reply ids are reset before anything else, so a failed load does not keep ids from a
            // previous order.
            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                // A bid message opens a sell order and an offer opens a buy. The client id is
                // passed as Guid.Empty; the sender is applied at the end. The nine-argument
                // overload sets Add mode whatever mode it receives, and it divides the price by
                // the ticker's lot size.
                LoadData(adrDeal.tickerId, Guid.Empty, Guid.Empty, Guid.Empty, adrDeal.price, adrDeal.amount, !adrDeal.isBid, OrderForm.FormMode.Edit, false);



                // The handler is called by hand with null arguments, as are all the handlers in
                // this file, so each must tolerate a null sender and null event args.
                _ceAddrDeal.Checked = true;
                _cbAddr_CheckedChanged(null, null);

                OrderMessageForm messageForm = new OrderMessageForm();
                string strText = "";

                // The prompt language follows the localizer: Russian text when it is RUS, English
                // for any other language. The text shows the ticker and quantity just filled in by
                // the inner LoadData, so that call must come first.
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                {
                    if (adrDeal.isBid)
                    {
                        strText = string.Format("Удалить предыдущую заявку на куплю {0} {1} контрактов ?",
                        _tickerLookUpEdit.Text,
                        _txtCol.Text);
                    }
                    else
                    {
                        strText = string.Format("Удалить предыдущую заявку на продажу {0} {1} контрактов ?",
                        _tickerLookUpEdit.Text,
                        _txtCol.Text);
                    }
                }
                else
                {
                    if (adrDeal.isBid)
                    {
                        strText = string.Format("Delete the previous order to buy {0} {1} lots ?", _tickerLookUpEdit.Text, _txtCol.Text);

                    }
                    else
                    {
                        strText = string.Format("Delete the previous order to sell {0} {1} lots ?", _tickerLookUpEdit.Text, _txtCol.Text);
                    }
                }

                messageForm._lbText.Text = strText;


                // The message time is written into the delay picker before the dialog is shown.
                // The comparison with server time below reads it back from that picker.
                _dtDelayAddrOrder.Value = adrDeal.msgTime;
                Guid senderClientId = adrDeal.senderClientId;



                // Only OK marks the message deleted and sends the change through the data cache.
                // Any other dialog result leaves the message as it is.
                if (messageForm.ShowDialog(this) == DialogResult.OK)
                {
                    adrDeal.deleted = true;
                    ClientDataCache.Instance.DataCache.SendChanges();
                }

                // Server time is estimated as local time minus the cache's offset. Example: local
                // 12:00:10 with a 10 s offset gives 12:00:00. A message timed 12:00:30 then checks
                // the delay option, and one timed 11:59:50 leaves it unchecked.
                DateTime servTime = DateTime.Now - ClientDataCache.Instance.DataCache.ServTimeSpan;
                _ceDelayAddrOrder.Visible = true;
                _dtDelayAddrOrder.Visible = true;
                _dtDelayAddrOrder.Enabled = true;
                _ceDelayAddrOrder.Enabled = true;


                if (servTime < _dtDelayAddrOrder.Value)
                {
                    _ceDelayAddrOrder.Checked = true;
                }
                else
                {
                    _ceDelayAddrOrder.Checked = false;
                }

                // The sender client is applied last, after the inner load has already run
                // ConfigBrokerClient with Guid.Empty.
                ConfigBrokerClient(senderClientId);

                bRes = true;
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by the dialog or SendChanges, is shown to the
                // user, and false is returned.
                ClientLogger.ShowError(this, ex);
            }

            return bRes;

        }

        /// <summary>
        /// With an empty ticker id this gives a blank Add form with zero price and quantity.
        /// Otherwise it loads the ticker with zero price and amount on the sell side. Both paths
        /// end with the same checkbox defaults, and the result is true unless something throws.
        /// </summary>
        public bool LoadData(Guid tickerId, FormMode formMode, bool bReadOnly, bool isAddrDeal)
        {

            bool bRes = false;

            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                if (tickerId == Guid.Empty)
                {
                    _formMode = FormMode.Add;
                    ConfigControls(true);

                    // The address-deal checkbox defaults to unchecked when the _isGAZ setting is
                    // on and to checked otherwise, on both paths.
                    if (ClientBaseSettings.Instance._isGAZ)
                    {
                        _ceAddrDeal.Checked = false;
                    }
                    else
                    {
                        _ceAddrDeal.Checked = true;
                    }

                    // After each programmatic change to a checkbox, its handler runs explicitly so
                    // the dependent controls follow the new state.
                    _ceAddrDeal_CheckedChanged(null, null);

                    _cbAddr.Checked = false;
                    _cbAddr_CheckedChanged(null, null);

                    _tickerLookUpEdit.EditValue = null;
                    
                    // The ticker lookup is enabled only when the ticker view has rows; otherwise
                    // it keeps whatever state ConfigControls left.
                    if (_dvTickers.Count > 0)
                    {
                        _tickerLookUpEdit.Enabled = true;
                    }

                    // Both Value and Text of the quantity editor are zeroed, so the displayed text
                    // matches the value at once.
                    _txtCol.Value = 0;
                    _txtCol.Text = "0";
                    _txtPrice.Value = 0;
                }
                else
                {
                    // Zero price and amount, sell side, Add mode, editable.
                    LoadData(tickerId, Guid.Empty, Guid.Empty, Guid.Empty, 0, 0, true, FormMode.Add, false);

                    ConfigControls(true);

                    if (ClientBaseSettings.Instance._isGAZ)
                    {
                        _ceAddrDeal.Checked = false;
                    }
                    else
                    {
                        _ceAddrDeal.Checked = true;
                    }

                    _ceAddrDeal_CheckedChanged(null, null);

                    _cbAddr.Checked = false;
                    _cbAddr_CheckedChanged(null, null);
                }


                // The blank-form branch also counts as success.
                bRes = true;
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }

            return bRes;

        }

        /// <summary>
        /// загрузка формы заявки
        /// </summary>
        /// <param name="tickerId">инструмент</param>
        /// <param name="clientId">клиент</param>
        /// <param name="orderId">id заявки в случае редактирования и удаления</param>
        /// <param name="userId">id текущего пользователя</param>
        /// <param name="price">цена</param>
        /// <param name="amount">количество</param>
        /// <param name="isSell">тип заявки</param>
        /// <param name="formMode">режим формы</param>
        /// <param name="bReadOnly">формат для просмотра свойств</param>
        /// <returns>успешность загрузки заявки</returns>

        public bool LoadData(Guid tickerId, Guid clientId, Guid orderId, Guid userId, decimal price, int amount, bool isSell,
            FormMode formMode, bool bReadOnly)
        {

            // Returns true only when the ticker is in the cache. When it is not, the state fields
            // keep their previous values. ConfigControls, the address handler and
            // ConfigBrokerClient still run, but price and amount are not touched. The mode is
            // always Add here, whatever formMode says.
            TickerTableRow tickerRow = null;
            bool bRes = false;

            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                _bReadOnly = bReadOnly;
                // Every state field below depends on this row; the ticker's section, when present,
                // fixes _sectionId for later client filtering.
                tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);



                if (tickerRow != null)
                {
                    _tickerId = tickerId;
                    _userId = userId;

                    if (!tickerRow.IssectionIdNull())
                    {
                        _sectionId = tickerRow.sectionId;
                    }

                    _formMode = FormMode.Add;

                    ActionSell = isSell;
                    _clientId = clientId;

                    bRes = true;
                }

                // Controls are configured after the state fields are set, because ConfigControls
                // reads them.
                ConfigControls(true);

                if (tickerRow != null)
                {
                    SetTickerPrecision(tickerRow);

                    // The price editor holds a per-lot value. Example: price 1500 with lotSize 100
                    // shows 15. A negative price is shown as 0. A lotSize of zero makes the
                    // decimal division throw, which the catch below reports.
                    if (price >= 0)
                    {

                        _txtPrice.EditValue = price / tickerRow.lotSize;
                        _txtPrice_EditValueChanged(null, null);
                    }
                    else
                    {
                        _txtPrice.EditValue = 0;
                        _txtPrice_EditValueChanged(null, null);
                    }

                    // The amount goes to the lot-count calculator, and its handler is expected to
                    // derive the rest of the quantity fields.
                    _calcColInLot.EditValue = amount;
                    _calcColInLot_EditValueChanged(null, null);
                }

                _cbAddr_CheckedChanged(null, null);

                // In read-only mode everything is disabled, then Cancel alone is re-enabled so the
                // form can still be closed.
                if (bReadOnly)
                {
                    DisableAll();
                    _btnCancel.Enabled = true;
                }

                // Uses _clientId, which keeps its previous value when the ticker was not found.
                ConfigBrokerClient(_clientId);
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }

            return bRes;

        }

        /// <summary>
        /// Locks the section, ticker, side, market-order and both address checkboxes, while leaving
        /// price and quantity fields untouched.
        /// </summary>
        public void DisableFields()
        {
            _sectionLookUpEdit.Enabled = false;
            _tickerLookUpEdit.Enabled = false;
            _btnBuySell.Enabled = false;
            _rbMarketOrder.Enabled = false;
            _ceAddrDeal.Enabled = false;
            _cbAddr.Enabled = false;
        }

        public bool LoadData(OrderTableRow orderRow, FormMode formMode, bool bReadOnly, bool isAddr)
        {
            // A null or detached row returns false at once, before any form state is changed.
            if (orderRow == null || orderRow.RowState == DataRowState.Detached)
                return false;

            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;
            Guid targetClientId = Guid.Empty;
            Guid mainClientId = Guid.Empty;
            TickerTableRow tickerRow = null;
            bool bRes = false;

            try
            {
                // Only a row whose ticker is in the cache sets state and makes the result true.
                // The ConfigControls block further down runs regardless.
                _bReadOnly = bReadOnly;

                if (orderRow != null)
                {
                    tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(orderRow.tickerId);
                    if (tickerRow != null)
                    {
                        _tickerId = orderRow.tickerId;
                        // The user starts as the row's last updater or Guid.Empty. Add mode
                        // replaces it with the host user. Edit mode falls back to the host user
                        // only when it is empty. Del mode keeps it as is.
                        if (!orderRow.IsupdUserIdNull())
                        {
                            _userId = orderRow.updUserId;
                        }
                        else
                        {
                            _userId = Guid.Empty;
                        }
                        if (!tickerRow.IssectionIdNull())
                        {
                            _sectionId = tickerRow.sectionId;
                        }

                        _formMode = formMode;

                        // Add mode builds a counter-order: opposite side, no client, current user.
                        // Edit and Del keep the order's own side and client. They also copy id,
                        // side, amount, price and target client into the _del* fields so the
                        // original order is on record. Modes other than these three set only the
                        // common fields.
                        if (FormMode.Add == _formMode)
                        {
                            ActionSell = !orderRow.isSell;
                            _clientId = Guid.Empty;
                            _userId = _iBSHost.UserId;
                        }
                        else if (FormMode.Edit == _formMode)
                        {
                            ActionSell = orderRow.isSell;
                            _clientId = orderRow.clientId;
                            mainClientId = orderRow.clientId;

                            if (_userId == Guid.Empty)
                            {
                                _userId = _iBSHost.UserId;
                            }

                            _orderId = orderRow.id;
                            _isDelOrderSell = orderRow.isSell;
                            _delOrderAmount = orderRow.amount;
                            _delOrderPrice = orderRow.price;
                            _delAddrId = Guid.Empty;

                            if (!orderRow.IstargetClientIdNull())
                            {
                                _delAddrId = orderRow.targetClientId;
                            }
                        }
                        else if (FormMode.Del == _formMode)
                        {
                            ActionSell = orderRow.isSell;
                            _clientId = orderRow.clientId;
                            _orderId = orderRow.id;
                            _tickerId = orderRow.tickerId;
                            _isDelOrderSell = orderRow.isSell;
                            _delOrderAmount = orderRow.amount;
                            _delOrderPrice = orderRow.price;
                            _delAddrId = Guid.Empty;
                            if (!orderRow.IstargetClientIdNull())
                            {
                                _delAddrId = orderRow.targetClientId;
                            }
                            mainClientId = orderRow.clientId;
                        }

                        SetTickerPrecision(tickerRow);


                        // Both collateral radios are cleared first. commSecurity true selects
                        // _rbTovarGO; false or null selects _rbMoneyGO, so exactly one ends up
                        // checked.
                        _rbMoneyGO.Checked = false;
                        _rbTovarGO.Checked = false;

                        if (!orderRow.IscommSecurityNull())
                        {
                            if (true == orderRow.commSecurity)
                            {
                                _rbTovarGO.Checked = true;
                            }
                            else
                            {
                                _rbMoneyGO.Checked = true;
                            }
                        }
                        else
                        {
                            _rbMoneyGO.Checked = true;
                        }

                        // Stored price is per contract; the editor shows price divided by lot
                        // size, as in the other overloads.
                        _txtPrice.EditValue = orderRow.price / tickerRow.lotSize;
                        _txtPrice_EditValueChanged(null, null);

                        // An order with a target client is an address order. With isAddr the form
                        // replies to it: the target becomes the form's client and the order's
                        // sender is remembered in _lastAddrClientId. Without isAddr it is the
                        // caller's own order: its client is configured, and the target is shown
                        // only when showAddressData is set.
                        if (!orderRow.IstargetClientIdNull())
                        {
                            if (isAddr)
                            {
                                ConfigBrokerClient(orderRow.targetClientId);
                                _lastAddrClientId = orderRow.clientId;

                                // The sender is shown and editable only when the order allows its
                                // address data to be shown; otherwise the lookup is emptied and
                                // disabled.
                                if (!orderRow.IsshowAddressDataNull() && orderRow.showAddressData)
                                {
                                    _addrClientLookUpEdit.EditValue = orderRow.clientId;
                                    _addrClientLookUpEdit.Enabled = true;
                                }
                                else
                                {
                                    _addrClientLookUpEdit.EditValue = null;
                                    _addrClientLookUpEdit.Enabled = false;
                                }

                                // Marks the form as a reply and records which order is being
                                // answered.
                                _isReplyAddr = true;
                                _isReplyAddrOrderId = orderRow.id;
                            }
                            else
                            {
                                ConfigBrokerClient(orderRow.clientId);

                                if (!orderRow.IsshowAddressDataNull() && orderRow.showAddressData)
                                {
                                    if (!orderRow.IstargetClientIdNull())
                                    {
                                        _addrClientLookUpEdit.EditValue = orderRow.targetClientId;
                                        targetClientId = orderRow.targetClientId;
                                    }
                                    else
                                    {
                                        _addrClientLookUpEdit.EditValue = Guid.Empty;
                                    }
                                }
                                else
                                {
                                    // When address data is hidden, the lookup shows Guid.Empty,
                                    // but the reply flag and hidden target are still kept in
                                    // fields.
                                    _addrClientLookUpEdit.EditValue = Guid.Empty;

                                    if (!orderRow.IstargetClientIdNull())
                                    {
                                        _isReplyAddr = true;
                                        _lastAddrClientId = orderRow.targetClientId;
                                    }
                                }
                            }

                            _cbAddr.Checked = true;

                            // The address lookup stays disabled for replies, so the recipient
                            // cannot be changed there.
                            if (!_isReplyAddr)
                            {
                                _addrClientLookUpEdit.Enabled = true;
                            }
                            _cbAddr.Enabled = true;
                        }
                        else
                        {
                            // An order without a target clears both address checkboxes and selects
                            // the market-order radio; its client is applied only when clientId is
                            // not null.
                            if (!orderRow.IsclientIdNull())
                            {
                                ConfigBrokerClient(orderRow.clientId);
                            }

                            _cbAddr.Checked = false;
                            _ceAddrDeal.Checked = false;
                            _rbMarketOrder.Checked = true;
                        }

                        bRes = true;
                    }
                }

                {
                    // The reply flag and last address client are captured before
                    // ConfigControls(false) and written back after it when the flag was set, so a
                    // reply keeps them whatever ConfigControls does.
                    bool bIsReplyAddr = _isReplyAddr;
                    Guid bLastAddrClientId = _lastAddrClientId;
                    ConfigControls(false);
                    // Client lookups are set again after ConfigControls, in this order: reply
                    // target, then address target, then main client. Example: an Edit-mode reply
                    // with target X and client Y ends with the lookups set from Y, since
                    // mainClientId is applied last.
                    if (isAddr && bIsReplyAddr)
                    {
                        if (!orderRow.IstargetClientIdNull())
                        {
                            ConfigBrokerClient(orderRow.targetClientId);
                        }
                    }

                    if (Guid.Empty != targetClientId)
                    {
                        _addrClientLookUpEdit.EditValue = targetClientId;
                    }
                    if (Guid.Empty != mainClientId)
                    {
                        ConfigBrokerClient(mainClientId);
                    }
                    // Registration numbers are filled only when a lookup holds a boxed Guid; null
                    // or any other value type leaves the text box unchanged.
                    if (null != _clientLookUpEdit.EditValue && typeof(Guid) == _clientLookUpEdit.EditValue.GetType())
                    {
                        ClientTableRow crow = null;
                        crow = ClientDataCache.Instance.DataSet.ClientTable.FindByid((Guid)_clientLookUpEdit.EditValue);
                        if (null != crow)
                        {
                            _tbClientRegNumber.Text = crow.fullRegNumber;
                        }
                    }

                    if (null != _clientBrokerLookUp.EditValue && typeof(Guid) == _clientBrokerLookUp.EditValue.GetType())
                    {
                        ClientTableRow crow = null;
                        crow = ClientDataCache.Instance.DataSet.ClientTable.FindByid((Guid)_clientBrokerLookUp.EditValue);
                        if (null != crow)
                        {
                            _tbClientBrokerRegCode.Text = crow.fullRegNumber;
                        }
                    }

                    if (bIsReplyAddr)
                    {
                        _isReplyAddr = bIsReplyAddr;
                        _lastAddrClientId = bLastAddrClientId;
                    }
                }

                // A live order shows its current amount. A deleted order shows its starting amount
                // and, unless read-only, switches to Add mode.
                if (bRes)
                {
                    if (!orderRow.deleted)
                    {
                        _calcColInLot.EditValue = orderRow.amount;
                        _calcColInLot_EditValueChanged(null, null);
                    }
                    else
                    {
                        if (!_bReadOnly)
                        {
                            _formMode = FormMode.Add;
                        }
                        _calcColInLot.EditValue = orderRow.startAmount;
                        _calcColInLot_EditValueChanged(null, null);
                    }
                }

                // For gateways of type "KAMI", an order with null externalData throws
                // MSG_FAILED_KAMI_ORDER. The catch shows it, the address, MM and read-only steps
                // below are skipped, and bRes keeps the value it had.
                SectionsTableRow sectRow = ClientDataCache.Instance.DataSet.SectionsTable.FindByid(_sectionId);
                if (null != sectRow)
                {
                    GatewayTableRow gateRow = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(sectRow.gateId);
                    if (null != gateRow)
                    {
                        // KAMI
                        if (gateRow.typeName == "KAMI")
                        {
                            GateModulesHolder holder = new GateModulesHolder();
                            if (null != orderRow.externalData)
                            {
                                IGateWorker gateWorker = (IGateWorker)holder.GetClientMainModuleObject(gateRow.typeName);
                            }
                            else
                            {
                                throw new Exception(ResourceStrings.Instance.MSG_FAILED_KAMI_ORDER);
                            }
                        }
                    }
                }

                // The address checkbox is set again for targeted orders after all the
                // reconfiguration above, then its handler runs.
                if (!orderRow.IstargetClientIdNull())
                {
                    _cbAddr.Checked = true;
                }

                _cbAddr_CheckedChanged(null, null);
                // The market-maker checkbox mirrors the row's isMM flag.
                _cbIsMM.Checked = orderRow.isMM;

                // For a reply whose address data may be shown, the sender is put back in the
                // address lookup after the handler has run.
                if (!orderRow.IstargetClientIdNull())
                {
                    if (isAddr)
                    {
                        if (!orderRow.IsshowAddressDataNull() && orderRow.showAddressData)
                        {
                            _addrClientLookUpEdit.EditValue = orderRow.clientId;
                        }
                    }
                }

                // Read-only loading disables every control and then leaves only Cancel usable.
                if (bReadOnly)
                {
                    DisableAll();
                    _btnCancel.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }

            return bRes;

        }
        /// <summary>
        /// заполнение полей заявки при загрузке из класскода
        /// </summary>
        /// <param name="tickerId">инструмент</param>
        /// <param name="price">цена</param>
        /// <param name="amount">количество</param>
        /// <param name="isSell">тип заявки</param>
        /// <returns></returns>
        public bool LoadData(Guid tickerId, decimal price, int amount, bool isSell)
        {
            // Loads a ticker with a given price, amount and side in Add mode for the current user
            // with no client. The address handler runs before the try block, so an exception it
            // throws is not caught here. Price is set before amount here; the next overload uses
            // the opposite order.
            TickerTableRow tickerRow = null;
            bool bRes = false;
            _cbAddr_CheckedChanged(null, null);
            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                _bReadOnly = false;
                tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
                if (tickerRow != null)
                {
                    _tickerId = tickerId;
                    if (!tickerRow.IssectionIdNull())
                    {
                        _sectionId = tickerRow.sectionId;
                    }

                    SetTickerPrecision(tickerRow);

                    // Form mode, side, client and user are set only when the ticker exists.
                    _formMode = FormMode.Add;
                    ActionSell = isSell;
                    _clientId = Guid.Empty;
                    _userId = _iBSHost.UserId;

                    bRes = true;
                }

                ConfigControls(true);

                // Price is converted to per-lot by dividing by the ticker's lotSize, then amount
                // is pushed, each followed by its change handler.
                _txtPrice.EditValue = price / tickerRow.lotSize; _txtPrice_EditValueChanged(null, null);
                _calcColInLot.EditValue = amount; _calcColInLot_EditValueChanged(null, null);
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }

            return bRes;

        }
        /// <summary>
        /// заполнение полей заявки при загрузке из класскода
        /// </summary>
        /// <param name="tickerId">бумага</param>
        /// <param name="clientId">клиент</param>
        /// <param name="price">цена</param>
        /// <param name="amount">количество</param>
        /// <param name="isSell">тип заявки</param>
        /// <returns></returns>
        public bool LoadData(Guid tickerId, Guid clientId, decimal price, int amount, bool isSell)
        {
            // Same as the previous overload but keeps the given client id in _clientId. This
            // overload does not call ConfigBrokerClient, so the client lookups are left as they
            // were.
            TickerTableRow tickerRow = null;
            bool bRes = false;
            _cbAddr_CheckedChanged(null, null);
            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                _bReadOnly = false;
                tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
                if (tickerRow != null)
                {
                    _tickerId = tickerId;
                    if (!tickerRow.IssectionIdNull())
                    {
                        _sectionId = tickerRow.sectionId;
                    }

                    SetTickerPrecision(tickerRow);

                    _formMode = FormMode.Add;
                    ActionSell = isSell;
                    _clientId = clientId;
                    _userId = _iBSHost.UserId;

                    bRes = true;
                }

                ConfigControls(true);
                // Amount is pushed before price here, and each is followed by its own change
                // handler.
                _calcColInLot.EditValue = amount;
                _calcColInLot_EditValueChanged(null, null);

                _txtPrice.EditValue = price / tickerRow.lotSize; _txtPrice_EditValueChanged(null, null);
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }

            return bRes;

        }


        /// <summary>
        /// When an editable Edit-mode load is shown, the OK button handler runs immediately, with
        /// no user click.
        /// </summary>
        public void OnShow()
        {
            if (_formMode == FormMode.Edit && !_bReadOnly)
            {
                _btnOK_Click(null, null);
            }
        }

        /// <summary>
        /// заполнение полей формы при загрузке из главного окна
        /// </summary>
        /// <param name="tickerId">инструмент</param>
        /// <param name="bReadOnly"></param>
        public void LoadData(Guid tickerId, bool bReadOnly)
        {
            // Resets the form to an empty Add-mode order for a ticker: market order, zero price
            // and quantity, current user, no client. An unknown ticker keeps the previous
            // _tickerId and _sectionId. The method returns nothing, so failures are only shown to
            // the user.
            TickerTableRow tickerRow = null;



            // These handlers run before the try block, so an exception from them reaches the
            // caller.
            _rbMarketOrder.Checked = true;
            _ceAddrDeal_CheckedChanged(null, null);
            _cbAddr_CheckedChanged(null, null);



            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                _bReadOnly = bReadOnly;

                // Decimal zero is assigned to both editors, and each change handler runs so
                // derived fields reset too.
                _txtPrice.EditValue = 0m;
                _txtPrice_EditValueChanged(null, null);

                _txtCol.EditValue = 0m;
                _txtCol_EditValueChanged(null, null);

                _userId = _iBSHost.UserId;
                _clientId = Guid.Empty;

                tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
                if (tickerRow != null)
                {
                    _tickerId = tickerId;
                    if (!tickerRow.IssectionIdNull())
                    {
                        _sectionId = tickerRow.sectionId;
                    }

                    SetTickerPrecision(tickerRow);
                }

                // Mode is Add whether or not the ticker was found.
                _formMode = FormMode.Add;

                ConfigControls(true);
                if (bReadOnly)
                {
                    DisableAll();
                    _btnCancel.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }

        }

        /// <summary>
        /// Rebuilds, for the section in the section lookup, the address-recipient list and the
        /// main-client list. It then applies the broker filter and, on request, the default user
        /// and client. When the section lookup is null nothing changes.
        /// </summary>
        private void SetClientFilter(bool bSetDefaultClient)
        {
            string gatewayIdColumn = ClientDataCache.Instance.DataSet.ClientTable.gatewayIdColumn.ColumnName;
            Guid sectionId = Guid.Empty;

            if (null != _sectionLookUpEdit.EditValue)
            {
                // EditValue is cast straight to Guid, so the lookup is expected to hold a boxed
                // Guid.
                sectionId = (Guid)_sectionLookUpEdit.EditValue;

                // The address list is cleared in place and refilled, while _clients below is
                // replaced with a new list.
                _addrClients.Clear();

                foreach (ClientTableRow cRow in ClientDataCache.Instance.DataSet.ClientTable)
                {
                    GatewayTableRow gRow = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(cRow.gatewayId);

                    // An address recipient needs a known gateway, must not be disabled, must have
                    // a live link to the section and must have useDogovorValidDate set. Its
                    // contract must also be valid today or later. Clients with a null flag or date
                    // are excluded. Example: valid-to yesterday is excluded, while today is
                    // included because only dates are compared.
                    if (gRow != null && !cRow.disabled)
                    {
                        ClientToSectionsTableRow cpsRowTmp = ClientDataCache.Instance.DataSet.ClientToSectionsTable.FindByclientIdsectionId(cRow.id, sectionId);
                        if (cpsRowTmp != null && !cpsRowTmp.deleted)
                        {
                            if (!cRow.IsuseDogovorValidDateNull() && !cRow.IsnewContractValidToNull() && cRow.useDogovorValidDate)
                            {
                                if (cRow.newContractValidTo.Date >= DateTime.Now.Date)
                                {
                                    _addrClients.Add(new ClientWrapper(cRow));
                                }
                            }
                        }
                    }
                }

                // The same ArrayList is reused, so the data source is set to null before being
                // assigned again.
                _addrClientLookUpEdit.Properties.DataSource = null;
                _addrClientLookUpEdit.Properties.DataSource = _addrClients;
                
                // Either way the selection is cleared; only the prompt text differs, and an empty
                // list also disables the lookup.
                if (_addrClients.Count > 0)
                {
                    _addrClientLookUpEdit.EditValue = null;
                    _addrClientLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_SELECT_CLIENT;
                }
                else
                {
                    _addrClientLookUpEdit.EditValue = null;
                    _addrClientLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_CLIENTS_EMPTY;
                    _addrClientLookUpEdit.Enabled = false;
                }

                _clients = new ArrayList();

                // The user chosen in the form decides which clients are visible; the host user is
                // the fallback when that id is not in the cache.
                UserTableRow urRow = ClientDataCache.Instance.DataSet.UserTable.FindByid((Guid)_userLookUpEdit.EditValue);
                if (urRow == null)
                {
                    urRow = ClientDataCache.Instance.DataSet.UserTable.FindByid(_iBSHost.UserId);
                }

                if (urRow != null)
                {
                    UserGroupTableRow ugrRow = ClientDataCache.Instance.DataSet.UserGroupTable.FindByid(urRow.groupId);

                    if (ugrRow != null)
                    {
                        foreach (ClientTableRow cRow in ClientDataCache.Instance.DataSet.ClientTable)
                        {
                            
                            ClientToSectionsTableRow cpsRow = ClientDataCache.Instance.DataSet.ClientToSectionsTable.FindByclientIdsectionId(cRow.id, sectionId);
                            if (cpsRow == null)
                                continue;
                            
                            if (cpsRow.deleted)
                                continue;

                            // A user group with no parent sees every non-disabled client of the
                            // section that has no brokerClientId, with no contract-date check. A
                            // child group sees only clients linked to it in GroupToClientsTable
                            // that also pass the contract-date rule. Sub-clients never enter
                            // _clients.
                            if (ugrRow.IsparentGroupIdNull())
                            {
                                if (!cRow.disabled)
                                {
                                    if (cRow.IsbrokerClientIdNull())
                                    {
                                        _clients.Add(new ClientWrapper(cRow));
                                    }
                                }
                            }
                            else
                            {
                                GroupToClientsTableRow gtcRow = ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId(cRow.id, ugrRow.id);
                                if (gtcRow != null)
                                {
                                    if (!cRow.disabled)
                                    {
                                        if (!cRow.IsuseDogovorValidDateNull() && !cRow.IsnewContractValidToNull() && cRow.useDogovorValidDate)
                                        {
                                            if (cRow.newContractValidTo.Date >= DateTime.Now.Date)
                                            {
                                                if (cRow.IsbrokerClientIdNull())
                                                {
                                                    _clients.Add(new ClientWrapper(cRow));
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                _clientLookUpEdit.Properties.DataSource = _clients;

                // With no clients both lookups are disabled and show the empty text. With one
                // client it is selected and locked. With several, the user must pick. The address
                // lookup is enabled only when the address checkbox is on and recipients exist.
                if (_clients.Count <= 0)
                {
                    _clientLookUpEdit.EditValue = null;
                    _clientLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_CLIENTS_EMPTY;
                    _clientLookUpEdit.Enabled = false;
                    _addrClientLookUpEdit.EditValue = null;
                    _addrClientLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_CLIENTS_EMPTY;
                    _addrClientLookUpEdit.Enabled = false;
                }
                else if (_clients.Count == 1)
                {
                    _clientLookUpEdit.EditValue = (_clients[0] as ClientWrapper).id;
                    _clientLookUpEdit.Enabled = false;

                    if (_cbAddr.Checked)
                    {
                        if (_addrClients.Count > 0)
                        {
                            _addrClientLookUpEdit.Enabled = true;
                        }
                    }
                }
                else
                {
                    _clientLookUpEdit.EditValue = null;
                    _clientLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_SELECT_CLIENT;
                    _clientLookUpEdit.Enabled = true;

                    if (_cbAddr.Checked)
                    {
                        if (_addrClients.Count > 0)
                        {
                            _addrClientLookUpEdit.Enabled = true;
                        }
                    }
                }

                // The broker filter runs after _clients and the main lookup are set.
                SetBrokerClientFilter();
                if (bSetDefaultClient)
                {
                    SectionsTableRow sr = ClientDataCache.Instance.DataSet.SectionsTable.FindByid(sectionId);
                    if( sr != null )
                    {
                        if (_orderFormInstance != null )
                        {
                            // The default user and client are applied only in Add mode, and only
                            // when the default client for this gateway and the default user both
                            // exist in the cache; the client, if the section lists it, goes after
                            // the user, whose change rebuilds the client list.
                            if (_orderFormInstance.GetDefaultClient(sr.gateId) != Guid.Empty)
                            {
                                if (_orderFormInstance.DefaultUser != Guid.Empty    && FormMode.Add == _formMode)
                                {
                                    if (ClientDataCache.Instance.DataSet.ClientTable.FindByid(_orderFormInstance.GetDefaultClient(sr.gateId)) != null )
                                    {
                                        if (ClientDataCache.Instance.DataSet.UserTable.FindByid(_orderFormInstance.DefaultUser) != null)
                                        {
                                            this._userLookUpEdit.EditValue = _orderFormInstance.DefaultUser;
                                            // The default client is applied only if it appears in
                                            // the freshly built _clients list; a match goes
                                            // through ConfigBrokerClient like any other load.
                                            foreach (ClientWrapper clientW in _clients)
                                                if (clientW.id == _orderFormInstance.GetDefaultClient(sr.gateId))
                                                    ConfigBrokerClient(clientW.id);
                                            // The default checkbox is checked once the default
                                            // user is set, even when the default client is not in
                                            // _clients.
                                            _cbSetDefaultClient.Checked = true;
                                        }
                                    
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
