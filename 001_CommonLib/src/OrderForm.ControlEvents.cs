/*
 * Wires the order entry form's controls. It sets which inputs are enabled and what the captions
 * say each time the form is configured, and it builds the broker-client list. It keeps the
 * quantity, lot-count and price-per-lot fields in step as the user edits them. Quantity (_txtCol)
 * and lot count (_calcColInLot) update each other through their EditValueChanged handlers, and
 * _bLotZeroFromCol stops the quantity being wiped when it is not a whole number of lots. The
 * address and special-section checkbox handlers share the caption and delayed-order controls.
 * Several handlers end in EnableMMIfNeeded. Closing only hides the form, optionally saving default
 * user and client on _orderFormInstance first.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using DevExpress.XtraEditors;

using BSChartControl;
using ClientLoader;

using SpbBSKnownLayer.Framework;
using static SpbBSKnownLayer.MainDataset;
using SpbBSKnownLayer.Resources;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars.Docking2010.Views;

namespace CommonLib
{
    public partial class OrderForm : DevExpress.XtraEditors.XtraForm
    {
        // Set while the lot count is zeroed for a quantity that is not a whole number of lots.
        private bool _bLotZeroFromCol;
        /// <summary>
        /// Rebuilds _brokerClients, the data source of the broker-client lookup. It keeps clients
        /// whose brokerClientId equals the client chosen in _clientLookUpEdit and who have a
        /// non-deleted link to the chosen section. The group of the acting user decides the extra
        /// rules. With a group that has no parent, any enabled matching client qualifies. Otherwise
        /// the client must also belong to that group, have useDogovorValidDate set, and have
        /// newContractValidTo not earlier than today.
        /// </summary>
        public void SetBrokerClientFilter()
        {
            // A fresh list on every call, so clients found for an earlier client or section never
            // carry over.
            _brokerClients = new System.Collections.ArrayList();

            Guid clientId = Guid.Empty;
            // An empty client lookup leaves clientId as Guid.Empty, which skips the whole search
            // and ends in the empty-list branch that disables the broker lookup.
            if (_clientLookUpEdit.EditValue != null)
                clientId = (Guid)_clientLookUpEdit.EditValue;

            if (clientId != Guid.Empty)
            {
                Guid sectionId = (Guid)_sectionLookUpEdit.EditValue;

                // The user picked in the form takes priority; if that id is not in UserTable, the
                // logged-in host user (_iBSHost.UserId) is used instead.
                UserTableRow designeUSer = ClientDataCache.Instance.DataSet.UserTable.FindByid((Guid)_userLookUpEdit.EditValue);
                if (designeUSer == null)
                    designeUSer = ClientDataCache.Instance.DataSet.UserTable.FindByid(_iBSHost.UserId);

                if (designeUSer != null)
                {
                    // If neither the user row nor its group row is found, nothing is added and the
                    // broker lookup ends up disabled.
                    UserGroupTableRow userGroupRow = ClientDataCache.Instance.DataSet.UserGroupTable.FindByid(designeUSer.groupId);

                    if (userGroupRow != null)
                    {
                        foreach (ClientTableRow clientRow in ClientDataCache.Instance.DataSet.ClientTable)
                        {
                            // Lookup by the compound client/section key. Clients with no link to
                            // this section, or with a link flagged deleted, are skipped whatever
                            // the group rules.
                            ClientToSectionsTableRow ClientToSectionRow = ClientDataCache.Instance.DataSet.ClientToSectionsTable.FindByclientIdsectionId(clientRow.id, sectionId);
                            if (ClientToSectionRow == null || ClientToSectionRow.deleted)
                                continue;

                            // Top-level group (no parent): only the disabled flag and the broker
                            // match are checked. There is no group membership or contract date
                            // test.
                            if (userGroupRow.IsparentGroupIdNull())
                            {
                                if (!clientRow.disabled && !clientRow.IsbrokerClientIdNull() && clientRow.brokerClientId == clientId)
                                {
                                    _brokerClients.Add(new ClientWrapper(clientRow));
                                }
                            }
                            else
                            {
                                // Child group: the client must appear in GroupToClientsTable for
                                // the acting user's group, or it is skipped.
                                GroupToClientsTableRow GroupToClientRow = ClientDataCache.Instance.DataSet.GroupToClientsTable.FindByclientIdgroupId(clientRow.id, userGroupRow.id);
                                if (GroupToClientRow != null)
                                {
                                    // Each nullable column is tested with its Is...Null method
                                    // before being read, since typed DataSet rows throw when a
                                    // DBNull column is read.
                                    if (!clientRow.disabled && !clientRow.IsuseDogovorValidDateNull() && !clientRow.IsnewContractValidToNull() && clientRow.useDogovorValidDate)
                                    {
                                        // Compared by date only, so a contract valid through today
                                        // still qualifies even late in the day; yesterday's date
                                        // fails.
                                        if (clientRow.newContractValidTo.Date >= DateTime.Now.Date)
                                        {
                                            if (!clientRow.IsbrokerClientIdNull() && clientRow.brokerClientId == clientId)
                                            {
                                                _brokerClients.Add(new ClientWrapper(clientRow));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No matches: the lookup is bound to the empty list and disabled.
            if (_brokerClients.Count <= 0)
            {
                _clientBrokerLookUp.Properties.DataSource = _brokerClients;
                _clientBrokerLookUp.Enabled = false;
            }
            else if (_brokerClients.Count == 1)
            {
                // At least one match: a ClientWrapper built from null is appended after the
                // matches and index 0 is selected. For example, one match gives [match, null
                // wrapper] with the match selected. The many-match branch below does the same
                // steps.
                ClientWrapper clientRow = new ClientWrapper(null);
                _brokerClients.Add(clientRow);
                _clientBrokerLookUp.Properties.DataSource = _brokerClients;
                _clientBrokerLookUp.ItemIndex = 0;
				_clientBrokerLookUp.Enabled = true;
            }
            else
            {
                ClientWrapper clientRow = new ClientWrapper(null);
                _brokerClients.Add(clientRow);
                _clientBrokerLookUp.Properties.DataSource = _brokerClients;
                _clientBrokerLookUp.ItemIndex = 0;
				_clientBrokerLookUp.Enabled = true;
            }
        }
        /// <summary>
        /// Prepares the form for a fresh showing. It enables the editing controls and resets the
        /// address state and status text. It selects and locks the ticker, user and section where
        /// there is only one choice or a preset. It reapplies the client filter and, if asked, the
        /// default broker client. In Del mode it locks the inputs, then it sets the caption and OK
        /// text by form mode and UI language. An exception stops the sequence where it occurred and
        /// is shown through ClientLogger.ShowError.
        /// </summary>
        public void ConfigControls(bool setDefaultClient)
        {
            // Cleared before _cbAddr_CheckedChanged runs below. When the address box is checked,
            // that handler then enables the address-client lookup whenever _clients is not empty.
            _isReplyAddr = false;

            try
            {
                _tickerLookUpEdit.Enabled = true;
                _sectionLookUpEdit.Enabled = true;
                _clientLookUpEdit.Enabled = true;
                _userLookUpEdit.Enabled = true;
                _txtPrice.Enabled = true;
                _txtCol.Enabled = true;
                _btnBuySell.Enabled = true;
                _btnOK.Enabled = true;
                _btnCancel.Enabled = true;
                _cbSetDefaultClient.Enabled = true;
                _spinCol.Enabled = true;
                _spinPrice.Enabled = true;
                _calcPriceInLot.Enabled = true;
                _calcColInLot.Enabled = true;
                _spinColLot.Enabled = true;
                _cbAddr.Enabled = true;
                _cbIsMM.Enabled = true;
                _ceAddrDeal.Enabled = true;
                _rbMarketOrder.Enabled = true;

                // Handlers are called directly with null arguments to push the current checkbox
                // states into the dependent controls. _ceAddrDeal is unchecked in between, so its
                // handler hides the delayed-order controls and picks the plain or address caption.
                _cbAddr_CheckedChanged(null, null);
                _ceAddrDeal.Checked = false;
                _ceAddrDeal_CheckedChanged(null, null);

                _lastAddrClientId = Guid.Empty;

                _richStatus.Text = "";

                // With a single user in UserTable there is nothing to choose, so the user lookup
                // is locked after being enabled above.
                if (ClientDataCache.Instance.DataSet.UserTable.Rows.Count == 1)
                {
                    _userLookUpEdit.Enabled = false;
                }
                else
                {
                    _userLookUpEdit.Enabled = true;
                }

                // A preset ticker and section, both non-empty, take priority: the section is set
                // first, then the ticker. The lookup is locked only if the ticker view holds
                // exactly one row.
                if (_tickerId != Guid.Empty && _sectionId != Guid.Empty)
                {
                    _sectionLookUpEdit.EditValue = _sectionId;
                    _tickerLookUpEdit.EditValue = _tickerId;
                    if (_dvTickers.Count == 1)
                    {
                        _tickerLookUpEdit.ItemIndex = 0;
                        _tickerLookUpEdit.Enabled = false;
                    }
                    else
                    {
                        _tickerLookUpEdit.Enabled = true;
                    }
                }
                else if (_dvTickers.Count <= 0)
                {
                    // No tickers at all: the selection is cleared and NullText shows the
                    // empty-list message. The lookup stays enabled.
                    _tickerLookUpEdit.EditValue = null;
                    _tickerLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_MYTICKERS_EMPTY;
                    _tickerLookUpEdit.Enabled = true;
                }
                else if (_dvTickers.Count == 1)
                {
                    // Exactly one ticker and no preset: it is selected automatically and locked.
                    _tickerLookUpEdit.ItemIndex = 0;
                    _tickerLookUpEdit.Enabled = false;
                }
                else
                {
                    // Several tickers and no preset: a blank selection with a prompt in NullText.
                    _tickerLookUpEdit.EditValue = null;
                    _tickerLookUpEdit.Properties.NullText = ResourceStrings.Instance.MSG_SELECT_TICKER;
                    _tickerLookUpEdit.Enabled = true;
                }


                _userLookUpEdit.EditValue = _userId;

                // A single section is selected from the table's id column and locked. With several
                // sections the lookup keeps whatever value it already has and stays enabled.
                if (ClientDataCache.Instance.DataSet.SectionsTable != null && ClientDataCache.Instance.DataSet.SectionsTable.Rows.Count == 1)
                {
                    _sectionLookUpEdit.EditValue = (Guid)ClientDataCache.Instance.DataSet.SectionsTable.Rows[0][ClientDataCache.Instance.DataSet.SectionsTable.idColumn.ColumnName];
                    _sectionLookUpEdit.Enabled = false;
                }

                // Refreshes the client list for the current user and section; the user-change
                // handler calls the same method with false.
                SetClientFilter(true);

                // The broker client is restored only when the caller asks for it and a _clientId
                // is set.
                if (setDefaultClient)
                    if (_clientId != Guid.Empty)
                        ConfigBrokerClient(_clientId);


                // Delete mode shows the order read-only: the inputs are locked, but OK and Cancel
                // stay enabled so the user can confirm or back out.
                if (_formMode == FormMode.Del)
                {
                    _tickerLookUpEdit.Enabled = false;
                    _sectionLookUpEdit.Enabled = false;
                    _clientLookUpEdit.Enabled = false;
                    _userLookUpEdit.Enabled = false;
                    _txtPrice.Enabled = false;
                    _txtCol.Enabled = false;
                    _btnBuySell.Enabled = false;
                    _cbOrderType.Enabled = false;
                    _cbSetDefaultClient.Enabled = false;
                    _spinCol.Enabled = false;
                    _spinPrice.Enabled = false;
                    _calcPriceInLot.Enabled = false;
                    _calcColInLot.Enabled = false;
                    _spinColLot.Enabled = false;
                    _cbIsMM.Enabled = false;
                }

                // Any language other than RUS gets the English captions. The Russian branch below
                // sets the same captions in Russian. In both, Add mode uses GetFormName for the
                // title, and a mode outside these three leaves the caption unchanged.
                if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                {
                    switch (_formMode)
                    {
                        case FormMode.Add:
                            this.Text = GetFormName();
                            _btnOK.Text = "OK";
                            break;
                        case FormMode.Edit:
                            this.Text = "Change order";
                            _btnOK.Text = "OK";
                            break;
                        case FormMode.Del:
                            this.Text = "Delete order ?";
                            _btnOK.Text = "Delete";
                            break;
                    }
                }
                else // default on Russian
                {
                    switch (_formMode)
                    {
                        case FormMode.Add:
                            this.Text = GetFormName();
                            _btnOK.Text = "Подтвердить";
                            break;
                        case FormMode.Edit:
                            this.Text = "Изменение заявки";
                            _btnOK.Text = "Подтвердить";
                            break;
                        case FormMode.Del:
                            this.Text = "Удалить заявку ?";
                            _btnOK.Text = "Удалить";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        #region controls events

        /// <summary>
        /// On a new ticker selection it applies the ticker's precision and stores its id in
        /// _tickerId. It then reruns the lot-to-quantity and price handlers, so the derived fields
        /// use the new lotSize. EnableMMIfNeeded runs even when the selection was cleared.
        /// </summary>
        private void _tickerLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            TickerTableRow tickerRow = null;
            try
            {
                if(_tickerLookUpEdit.EditValue != null)
                {
                    tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid((Guid)_tickerLookUpEdit.EditValue);

                    SetTickerPrecision(tickerRow);

                    // Must be set before the two handler calls below, because they read the ticker
                    // through _tickerId, not through the lookup.
                    _tickerId = tickerRow.id;

                    // Recomputes the quantity from the current lot count. For example, 3 lots with
                    // a new lotSize of 10 set the quantity to 30.
                    _calcColInLot_EditValueChanged(null, null);
                    _txtPrice_EditValueChanged(null, null);
                }
                EnableMMIfNeeded();
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }    
        }
                
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing is blocked while _bIsOrderTransmit is set. Otherwise, if the default-client box
        /// is checked and the form is not read-only, the current user and client are stored as
        /// defaults. The close is then turned into a Hide, so the form object stays alive for
        /// reuse.
        /// </summary>
        private void OrderForm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                e.Cancel = _bIsOrderTransmit;
                // запомнить позьзователя по умолчанию
                if (_cbSetDefaultClient.Checked && _clientLookUpEdit.EditValue != null && _orderFormInstance != null && !_bReadOnly)
                {
                    // Cast assumes the user lookup has a value whenever the client lookup does.
                    _orderFormInstance.DefaultUser = (Guid)_userLookUpEdit.EditValue;

                    if (_clientLookUpEdit.EditValue != null && _sectionLookUpEdit.EditValue != null)
                    {
                        SectionsTableRow sectionRow = ClientDataCache.Instance.DataSet.SectionsTable.FindByid((Guid)_sectionLookUpEdit.EditValue);

                        if (sectionRow != null)
                        {
                            // The default client is stored per gate, taken from the gateId of the
                            // selected section.
                            _orderFormInstance.SetDefaultClient((Guid)_clientLookUpEdit.EditValue, sectionRow.gateId);
                        }
                    }
                }

                // A close that is allowed returns focus to the owner form and is then cancelled,
                // so the window is hidden, not disposed.
                if (!e.Cancel)
                {
                    if (Owner != null)
                    {
                        Owner.Select();
                        Owner.Focus();
                    }
                    e.Cancel = true;
                    Hide();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Flips between buy and sell. The market-maker checkbox depends on the sell side, so its
        /// visibility is re-evaluated.
        /// </summary>
        private void _btnBuySell_Click(object sender, EventArgs e)
        {
            ActionSell = !ActionSell;
            EnableMMIfNeeded();
        }

        /// <summary>
        /// Acts only in Add mode. Checking the box saves the current user and client as defaults at
        /// once. A missing client or user throws a localized message that the catch below displays.
        /// Unchecking clears the stored defaults, but only when they still equal the current user
        /// and the current client for this section's gate.
        /// </summary>
        private void _cbSetDefaultClient_CheckedChanged(object sender, EventArgs e)
        {
            object clientId = null, userId = null;

            try
            {
                if (_formMode == FormMode.Add)
                {
                    if (_cbSetDefaultClient.Checked && _orderFormInstance != null)
                    {
                        clientId = _clientLookUpEdit.EditValue;
                        userId = _userLookUpEdit.EditValue;

                        if (_orderFormInstance != null)
                        {
                            if (clientId != null)
                            {
                                if (userId != null)
                                {
                                    _orderFormInstance.DefaultUser = (Guid)_userLookUpEdit.EditValue;
                                    SectionsTableRow sectionRow = ClientDataCache.Instance.DataSet.SectionsTable.FindByid((Guid)_sectionLookUpEdit.EditValue);

                                    if (sectionRow != null)
                                    {
                                        _orderFormInstance.SetDefaultClient((Guid)_clientLookUpEdit.EditValue, sectionRow.gateId);
                                    }

                                }
                                else
                                {
                                    _userLookUpEdit.Select();
                                    // Caught below, which shows the message and then selects the
                                    // client lookup. So even for a missing user, focus ends on the
                                    // client lookup.
                                    throw new Exception(ResourceStrings.Instance.MSG_ORDER_BAD_USER);
                                }
                            }
                            else
                            {
                                _clientLookUpEdit.Select();
                                throw new Exception(ResourceStrings.Instance.MSG_ORDER_BAD_CLIENT);
                            }
                        }

                    }
                    else if (_userLookUpEdit.EditValue != null && _clientLookUpEdit.EditValue != null)
                    {
                        // Uncheck path: the section's gate is needed to read the default client
                        // stored for it.
                        SectionsTableRow sectionRow = ClientDataCache.Instance.DataSet.SectionsTable.FindByid((Guid)_sectionLookUpEdit.EditValue);

                        if (sectionRow != null)
                        {
                            // Both the default user and the gate's default client must match the
                            // form's values, so defaults saved for a different user or client are
                            // left intact.
                            if (_orderFormInstance.DefaultUser == (Guid)_userLookUpEdit.EditValue)
                            {
                                if (_orderFormInstance.GetDefaultClient(sectionRow.gateId) == (Guid)_clientLookUpEdit.EditValue)
                                {
                                    _orderFormInstance.DefaultUser = Guid.Empty;
                                    _orderFormInstance.SetDefaultClient(Guid.Empty, sectionRow.gateId);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in this handler, including the two validation throws above, ends
                // here, focusing the client lookup.
                ClientLogger.ShowError(this, ex);
                _clientLookUpEdit.Select();
                return;
            }
        }

        #endregion

        #region changing vaue of edit controls
        /// <summary>
        /// Runs when the ticker list changes. It reruns the section-change handler, then locks the
        /// ticker lookup if exactly one ticker remains. Any exception just leaves the lookup
        /// enabled.
        /// </summary>
        void Instance_OrderTickersChanged(object sender, EventArgs e)
        {
            try
            {
                _sectionLookUpEdit_EditValueChanged(null, null);
                if (_dvTickers.Count == 1)
                {
                    _tickerLookUpEdit.ItemIndex = 0;
                    _tickerLookUpEdit.Enabled = false;
                }
                else
                {
                    _tickerLookUpEdit.Enabled = true;
                }
            }
            catch
            {
                _tickerLookUpEdit.Enabled = true;
            }
        }

        /// <summary>
        /// Only delegates to the base form; no extra key handling happens here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Vetoes a quantity edit whose text contains a minus sign or parses as negative. Empty
        /// text is allowed. Parsing first turns dots into commas, then commas into dots, each under
        /// the current culture. If both attempts fail the edit is not cancelled; it is left to the
        /// control.
        /// </summary>
        private void _txtCol_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            decimal val;
            string value = Convert.ToString(e.NewValue);
            if (value == "") return;

            if (value.IndexOf('-') >= 0)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                val = decimal.Parse(value.Replace(".", ","));
            }
            catch
            {
                try
                {
                    val = decimal.Parse(value.Replace(",", "."));
                }
                catch
                {
                    return;
                }
            }

            if (val < 0)
                e.Cancel = true;
        }

        /// <summary>
        /// Steps the quantity in whole lots of the selected ticker. A quantity that is not a whole
        /// number of lots snaps to the next lot boundary in the spin direction. A whole-lot
        /// quantity moves by one lotSize. For example, with lotSize 10: 25 goes up to 30 or down to
        /// 20, and 30 goes up to 40. With no ticker selected and the form not loading, the ticker
        /// lookup is focused and a localized message shown.
        /// </summary>
        private void _spinCol_Properties_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            try
            {
                if (_tickerLookUpEdit.EditValue != null)
                {
                    TickerTableRow ticker = ClientDataCache.Instance.DataSet.TickerTable.FindByid((Guid)_tickerLookUpEdit.EditValue);

                    decimal oldVol = _txtCol.Value;
                    // The int cast truncates, so it differs from the exact quotient only when the
                    // quantity is not a whole number of lots; for example 25/10 is 2.5 versus 2.
                    if (oldVol / ticker.lotSize != (int)(oldVol / ticker.lotSize))
                    {
                        if (e.IsSpinUp)
                        {
                            oldVol = ((int)((oldVol / ticker.lotSize)) + 1) * ticker.lotSize;
                        }
                        else
                        {
                            oldVol = (int)(oldVol / ticker.lotSize) * ticker.lotSize;
                        }
                    }
                    else
                    {
                        if (e.IsSpinUp)
                        {
                            oldVol = oldVol + ticker.lotSize;
                        }
                        else
                        {
                            oldVol = oldVol - ticker.lotSize;
                        }
                    }
                    _txtCol.Value = oldVol;
                }
                else if (!_isLoading)
                {
                    _tickerLookUpEdit.Select();
                    if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                        throw new Exception("Instrument not found");
                    else
                        throw new Exception("Не выбран инструмент");
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }        
        }
        /// <summary>
        /// Steps the price by one unit in its last decimal place, delta being 10 to the power of
        /// minus _nPrecis. For example, _nPrecis 2 gives 0.01 and _nPrecis 0 gives 1. With a
        /// negative _nPrecis this handler changes nothing.
        /// </summary>
        private void _spinPrice_Properties_Spin(object sender, DevExpress.XtraEditors.Controls.SpinEventArgs e)
        {
            decimal delta = 1;
            if (_nPrecis >= 0)
            {
                for (int i = 0; i < _nPrecis; i++)
                {
                    delta *= 10;
                }

                // The loop builds 10^_nPrecis; inverting it in decimal is exact, for example 1/100
                // is 0.01.
                delta = 1 / delta;

                if (e.IsSpinUp)
                {
                    _txtPrice.Value += delta;
                }
                else
                {
                    _txtPrice.Value -= delta;
                }
            }
        }
        
        #endregion

        /// <summary>
        /// On first load, a single ticker or a single client is selected and its lookup locked.
        /// Exceptions are swallowed so loading is not interrupted.
        /// </summary>
        private void OrderForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (_dvTickers != null)
                {
                    if (_dvTickers.Count == 1)
                    {
                        _tickerLookUpEdit.ItemIndex = 0;
                        _tickerLookUpEdit.Enabled = false;
                    }
                }

                if (_clients != null)
                    if (_clients.Count == 1)
                    {
                        _clientLookUpEdit.ItemIndex = 0;
                        _clientLookUpEdit.Enabled = false;
                    }
            }
            catch
            {
                //Eat Exception
            }
        }

        /// <summary>
        /// A different user can see a different set of clients, so the client list is rebuilt; the
        /// argument is false here, unlike the true passed from ConfigControls.
        /// </summary>
        private void _userLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                SetClientFilter(false);
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        private void _clientLookUpEdit_GetNotInListValue(object sender, DevExpress.XtraEditors.Controls.GetNotInListValueEventArgs e)
        {
        }

        /// <summary>
        /// Shows the fullRegNumber of the chosen address client. The box is cleared first, so an
        /// empty selection or a row that is not a ClientWrapper leaves it blank. Exceptions are
        /// ignored.
        /// </summary>
        private void _addrClientLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                _tbAddrClientRegNumber.Text = "";

                if(_addrClientLookUpEdit.EditValue != null)
                {
                    ClientWrapper clientRow = _addrClientLookUpEdit.GetSelectedDataRow() as ClientWrapper;
                    if(clientRow != null)
                    {
                        _tbAddrClientRegNumber.Text = clientRow.fullRegNumber;
                    }
                }
            }
            catch
            {
            }
        }
        private void _addrClientLookUpEdit_GetNotInListValue(object sender, DevExpress.XtraEditors.Controls.GetNotInListValueEventArgs e)
        {
        }
        /// <summary>
        /// Applies the address-order state. When checked, the address-client lookup is enabled only
        /// if the form is not replying and _clients is not empty. _ceAddrDeal is unchecked, so
        /// address and special-section modes exclude each other. When unchecked, the reply flag is
        /// cleared and the caption and delayed-order controls follow _ceAddrDeal. In every case
        /// _ceByMarket is disabled and the market-maker checkbox is re-evaluated.
        /// </summary>
        private void _cbAddr_CheckedChanged(object sender, EventArgs e)
        {
            if(_cbAddr.Checked)
            {
                if (!_isReplyAddr)
                {
                    if (_clients.Count > 0)
                    {
                        _addrClientLookUpEdit.Enabled = true;
                    }
                    else
                    {
                        _addrClientLookUpEdit.Enabled = false;
                    }
                }
                else
                {
                    _addrClientLookUpEdit.Enabled = false;
                }
                // Checking the address box turns off special-section mode, so both options are
                // never on together.
                _ceAddrDeal.Checked = false;
                _ceByMarket.Enabled = false;
                if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                {
                    this.Text = "Address order";
                }
                else
                {
                    this.Text = "Адресная заявка";
                }

                _ceDelayAddrOrder.Visible = false;
                _dtDelayAddrOrder.Visible = false;
            }
            else
            {
                // Leaving address mode ends any reply, so the next check of the box can enable the
                // address-client lookup again.
                _isReplyAddr = false;

                _addrClientLookUpEdit.Enabled = false;
                if (!_ceAddrDeal.Checked)
                {
                    _ceByMarket.Enabled = false;
                    if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                    {
                        this.Text = "No address order";
                    }
                    else
                    {
                        this.Text = "Безадресная заявка";
                    }

                    _ceDelayAddrOrder.Visible = false;
                    _dtDelayAddrOrder.Visible = false;
                }
                else
                {
                    if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                    {
                        this.Text = "In special section";
                    }
                    else
                    {
                        this.Text = "Предложение в специальный раздел";
                    }

                    _ceDelayAddrOrder.Visible = true;
                    _dtDelayAddrOrder.Visible = true;
                    // The delay date picker can be edited only while its delay checkbox is
                    // checked.
                    _dtDelayAddrOrder.Enabled = _ceDelayAddrOrder.Checked;
                }
            }

            // The money and goods radio buttons are hidden whenever market order is not selected;
            // this handler never makes them visible.
            if (!_rbMarketOrder.Checked)
            {
                _rbMoneyGO.Visible = false;
                _rbTovarGO.Visible = false;
            }

            EnableMMIfNeeded();
        }
        /// <summary>
        /// Applies special-section mode. When checked, it unchecks and disables _ceByMarket,
        /// disables the order type and shows the delayed-order controls. When unchecked, it hides
        /// those controls and picks the caption from the address checkbox. It never changes _cbAddr
        /// itself.
        /// </summary>
        private void _ceAddrDeal_CheckedChanged(object sender, EventArgs e)
        {
            if (_ceAddrDeal.Checked)
            {
                _ceByMarket.Checked = false;
                _ceByMarket.Enabled = false;
                _cbOrderType.Enabled = false;

                _ceDelayAddrOrder.Visible = true;
                _dtDelayAddrOrder.Visible = true;
                // Same rule as in the address handler: the date is editable only with the delay
                // box checked.
                _dtDelayAddrOrder.Enabled = _ceDelayAddrOrder.Checked;

                if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                {
                    this.Text = "In special section";
                }
                else
                {
                    this.Text = "Предложение в специальный раздел";
                }
            }
            else
            {
                _ceDelayAddrOrder.Visible = false;
                _dtDelayAddrOrder.Visible = false;

                if (!_cbAddr.Checked)
                {
                    _ceByMarket.Enabled = false;
                    if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                    {
                        this.Text = "No address order";
                    }
                    else
                    {
                        this.Text = "Безадресная заявка";
                    }
                }
                else
                {
                    if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                    {
                        this.Text = "Address order";
                    }
                    else
                    {
                        this.Text = "Адресная заявка";
                    }
                }
            }
        }
        /// <summary>
        /// Steps the lot count by one; stepping down stops at zero.
        /// </summary>
        private void spinEdit2_Properties_Spin(object sender, SpinEventArgs e)
        {
            if (e.IsSpinUp)
            {
                _calcColInLot.Value++;
            }
            else
            {
                if (_calcColInLot.Value > 0)
                    _calcColInLot.Value--;
            }
        }

        /// <summary>
        /// Derives the lot count from the quantity. Zero quantity zeroes the lots. With a ticker,
        /// lotSize must be positive or a localized error is shown. A whole number of lots is
        /// copied; otherwise the lot count becomes 0 while the quantity is kept. For example, with
        /// lotSize 10, 30 gives 3 lots and 25 gives 0 lots with 25 still in the quantity.
        /// </summary>
        private void _txtCol_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_txtCol.Value == 0)
                {
                    // Writing only when the value differs ends the round trip between this handler
                    // and the lot-count handler.
                    if (_calcColInLot.Value != 0)
                        _calcColInLot.Value = 0;
                    return;
                }

                if (_tickerId != Guid.Empty)
                {
                    TickerTableRow ticker = ClientDataCache.Instance.DataSet.TickerTable.FindByid(_tickerId);

                    if (ticker.lotSize <= 0)
                    {
                        if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Wrong units mult on server");
                        else
                            throw new Exception("Неправильно задан множитель ед. изм. на сервере");
                    }

                    int nValue = (int)(_txtCol.Value / ticker.lotSize);
                    if (_txtCol.Value / ticker.lotSize != nValue)
                    {
                        // The flag tells the lot-count handler not to zero the quantity in reply.
                        // The finally clears it even if the assignment throws, so later zero-lot
                        // edits still clear the quantity.
                        _bLotZeroFromCol = true;
                        try { _calcColInLot.Value = 0; }
                        finally { _bLotZeroFromCol = false; }
                    }
                    else
                    {
                        if (_calcColInLot.Value != nValue)
                            _calcColInLot.Value = nValue;
                    }
                }
                else
                    if (!_isLoading)
                    {
                        _tickerLookUpEdit.Select();
                        if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Select instrument");
                        else
                            throw new Exception("Не выбран инструмент");
                    }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }
        /// <summary>
        /// Derives the quantity from the lot count as lots times lotSize. For example, 4 lots at
        /// lotSize 10 give 40; the quantity handler then finds 40/10 equal to the current 4 and
        /// stops. Zero lots clear the quantity unless the zero came from the quantity handler, as
        /// marked by _bLotZeroFromCol.
        /// </summary>
        private void _calcColInLot_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_calcColInLot.Value == 0)
                {
                    if (_txtCol.Value != 0 && !_bLotZeroFromCol)
                        _txtCol.Value = 0;
                    return;
                }

                if (_tickerId != Guid.Empty)
                {
                    TickerTableRow ticker = ClientDataCache.Instance.DataSet.TickerTable.FindByid(_tickerId);

                    if (ticker.lotSize <= 0)
                    {
                        if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Wrong units mult on server");
                        else
                            throw new Exception("Неправильно задан множитель ед. изм. на сервере");
                    }

                    // Multiplication in decimal, so no rounding enters for fractional lot sizes
                    // such as 0.5.
                    decimal dValue = _calcColInLot.Value * ticker.lotSize;
                    if (_txtCol.Value != dValue)
                        _txtCol.Value = dValue;
                }
                else
                    if (!_isLoading)
                    {
                        _tickerLookUpEdit.Select();
                        if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Select instrument");
                        else
                            throw new Exception("Не выбран инструмент");
                    }


            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Fills the per-lot price as price times lotSize. For example, price 1.25 with lotSize 100
        /// gives 125. With no ticker selected and the form not loading, the ticker lookup is
        /// focused and an error shown.
        /// </summary>
        private void _txtPrice_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_tickerId != Guid.Empty)
                {
                    TickerTableRow ticker = ClientDataCache.Instance.DataSet.TickerTable.FindByid(_tickerId);

                    if (ticker.lotSize <= 0)
                    {
                        if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Wrong units mult on server");
                        else
                            throw new Exception("Неправильно задан множитель ед. изм. на сервере");
                    }

                    _calcPriceInLot.Value = _txtPrice.Value * ticker.lotSize;
                }
                else
                    if (!_isLoading)
                    {
                        _tickerLookUpEdit.Select();
                        if (ResourceStrings.Instance.Localizer.Language != SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Select instrument");
                        else
                            throw new Exception("Не выбран инструмент");
                    }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowError(this, ex);
            }
        }

        /// <summary>
        /// Shows the market-maker checkbox only for a sell market order whose client has isMM set.
        /// Outside Del and Edit modes, and when not read-only, its checked state comes from
        /// _mmTickerIdToSet for the current ticker, defaulting to true. The box is hidden first, so
        /// any failed condition or swallowed exception leaves it hidden.
        /// </summary>
        private void EnableMMIfNeeded()
        {
            try
            {
                _cbIsMM.Visible = false;
                if (ClientId != Guid.Empty && IsSell && _rbMarketOrder.Checked)
                {
                    ClientTableRow client = ClientDataCache.Instance.DataSet.ClientTable.FindByid(ClientId);
                    if (client != null && client.isMM)
                    {
                        _cbIsMM.Visible = true;
                        if(!_bReadOnly && _formMode != FormMode.Del && _formMode != FormMode.Edit)
                        {
                            // A choice remembered for this ticker wins; a ticker seen for the
                            // first time starts checked.
                            if (_mmTickerIdToSet.ContainsKey(TickerId))
                            {
                                _cbIsMM.Checked = _mmTickerIdToSet[TickerId];
                            }
                            else
                            {
                            _cbIsMM.Checked = true;
                        }
                    }
                }
            }
            }
            catch
            {
            }
        }
    }

}
