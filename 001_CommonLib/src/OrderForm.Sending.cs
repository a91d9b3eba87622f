/*
 * Validates the order entry form, asks the user to confirm, and then sends the order on a
 * thread-pool thread so the form stays responsive. The path runs from the OK click through
 * CheckData to NewOrderCommit, which may show a confirmation dialog before it queues SetNewOrder.
 * SetNewOrder records which controls are enabled, disables all of them and performs the add or
 * delete call for the current _formMode. It then restores the controls and either resets the mode
 * or closes the form. Every helper that touches controls checks InvokeRequired and marshals itself
 * to the UI thread, because SetNewOrder runs off that thread.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using ClientLoader;
using DevExpress.Data.Filtering;
using SpbBSKnownLayer.Resources;
using MainTable = SpbBSKnownLayer.MainDataset;

namespace CommonLib
{
	public partial class OrderForm : DevExpress.XtraEditors.XtraForm
	{
        /// <summary>
        /// Handles the OK button: validation, then confirmation and queuing. Any exception from
        /// either step is shown to the user, and DialogResult is then left unchanged.
        /// </summary>
        private void _btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Price is checked on every press, and the address check is skipped only in delete
                // mode.
                CheckData(true, _formMode == FormMode.Del);

                // The request has only been queued when this call returns, so the actual send may
                // still be running or may fail after DialogResult is set.
                NewOrderCommit();

                DialogResult = DialogResult.OK;
            }
            catch (System.Exception exc)
            {
                ClientLogger.ShowError(this, exc);
            }
	    }

        /// <summary>
        /// Buy or sell direction of the order; the setter also restyles and relabels _btnBuySell to
        /// match.
        /// </summary>
        public bool ActionSell
        {
            get
            {
                return _bActionSell;
            }

            set
            {
                // The backing field is stored first so that readers such as CheckData see the new
                // direction even while the button is being restyled.
                _bActionSell = value;

                // Кнопка продажи должна быть красной, покупки - зеленой
                if (_bActionSell)
                {
                    _btnBuySell.Appearance.BackColor = Color.Red;
                    _btnBuySell.Appearance.BackColor2 = Color.White;

                    // Выбор языка из настроек

                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                        _btnBuySell.Text = "SELL";
                    else
                        _btnBuySell.Text = "Продать";
                }
                else
                {
                    _btnBuySell.Appearance.BackColor = Color.LightGreen;
                    _btnBuySell.Appearance.BackColor2 = Color.White;

                    // Выбор языка из настроек

                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                        _btnBuySell.Text = "BUY";
                    else
                        _btnBuySell.Text = "Купить";
                }
            }
        }

        /// <summary>
        /// Throws unless a non-rouble ticker goes out as an address order with a known counterparty
        /// where at least one side is a non-resident. Rouble tickers and tickers not found in the
        /// cache pass with no checks.
        /// </summary>
        public void CheckCurrency()
        {
            MainTable.TickerTableRow tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid((System.Guid)(_tickerLookUpEdit.EditValue));

            if (tickerRow != null)
            {
                // Example: if both the own client and the target are residents, the method throws;
                // if a resident sends to a non-resident, it passes.
                if (!tickerRow.isRUBCurrency)
                {
                    if (_cbAddr.Checked)
                    {
                        System.Guid targetClientId = System.Guid.Empty;

                        // When replying to an address order, the counterparty comes from
                        // _lastAddrClientId rather than from the lookup editor.
                        if (!_isReplyAddr)
                        {
                            if ((_addrClientLookUpEdit.EditValue == null) || ((System.Guid)(_addrClientLookUpEdit.EditValue) == System.Guid.Empty))
                            {
                                // Выбор языка из настроек
                                if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                    throw new System.Exception("Destination not found");
                                else
                                    throw new System.Exception("Не указан адресат");
                            }

                            targetClientId = (System.Guid)(_addrClientLookUpEdit.EditValue);
                        }
                        else
                            targetClientId = _lastAddrClientId;

                        //Для валютной заявки нужен нерезидент, либо адресная заявка нерезиденту
                        MainTable.ClientTableRow clientRow1 = ClientDataCache.Instance.DataSet.ClientTable.FindByid((System.Guid)(_clientLookUpEdit.EditValue));
                        // Both rows are looked up in the client cache, and a missing target row is
                        // reported the same way as an empty address field.
                        MainTable.ClientTableRow clientRow2 = ClientDataCache.Instance.DataSet.ClientTable.FindByid(targetClientId);

                        if (clientRow2 != null)
                        {
                            if (clientRow1 != null)
                            {
                                if (!clientRow1.nonResident && !clientRow2.nonResident)
                                {
                                    // Выбор языка из настроек
                                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                        throw new System.Exception("You can not send a currency order to the resident");
                                    else
                                        throw new System.Exception("Нельзя отправлять валютную заявку резиденту");
                                }
                            }
                            else
                                throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_CLIENT);
                        }
                        else
                        {
                            // Выбор языка из настроек
                            if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                throw new System.Exception("Destination not found");
                            else
                                throw new System.Exception("Не указан адресат");
                        }
                    }
                    else
                    {
                        // Выбор языка из настроек
                        if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                            throw new System.Exception("For a currency instrument, only address orders are possible");
                        else
                            throw new System.Exception("Для валютного инструмента возможны только адресные заявки");
                    }
                }
            }
        }

        /// <summary>
        /// Validates the form in a fixed order, from the address recipient through section, ticker,
        /// client, user, order type, lot count and price, and stops at the first failure. Each
        /// failure focuses the offending control and throws a message in the current language. When
        /// bCheckPrice is true and the order is by market, the method also overwrites the price
        /// field.
        /// </summary>
        public void CheckData(bool bCheckPrice, bool isDel)
        {
            // The recipient is required only for new address orders, so replies (_isReplyAddr) and
            // deletions skip this check.
            if (_cbAddr.Checked)
            {
                if (!_isReplyAddr)
                {
                    if (!isDel)
                    {
                        if ((_addrClientLookUpEdit.EditValue == null) || ((System.Guid)(_addrClientLookUpEdit.EditValue) == System.Guid.Empty))
                        {
                            // Выбор языка из настроек
                            if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                throw new System.Exception("Destination not found");
                            else
                                throw new System.Exception("Не указан адресат");
                        }
                    }
                }
            }

            if (_sectionLookUpEdit.EditValue != null)
            {
                if (_tickerLookUpEdit.EditValue != null)
                {
                    if (_clientLookUpEdit.EditValue != null)
                    {
                        if (_userLookUpEdit.EditValue != null)
                        {
                            if (_cbOrderType.SelectedItem != null)
                            {
                                int nColInLot;

                                // Any failure to convert the lot count to int, as well as a count
                                // of zero or less below, produces the same message.
                                try
                                {
                                    nColInLot = (int)_calcColInLot.Value;
                                }
                                catch
                                {
                                    _calcColInLot.Select();

                                    // Выбор языка из настроек
                                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                        throw new System.Exception("Amount (in units) not equal amount (in lots) or 0");
                                    else
                                        throw new System.Exception("Кол-во в ед.изм. не соответствует кол-ву в лотах или оно 0");
                                }

                                if (nColInLot <= 0)
                                {
                                    _calcColInLot.Select();

                                    // Выбор языка из настроек
                                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                        throw new System.Exception("Amount (in units) not equal amount (in lots) or 0");
                                    else
                                        throw new System.Exception("Кол-во в ед.изм. не соответствует кол-ву в лотах или оно 0");
                                }

                                // For a market order, the price is taken from the ticker's limit
                                // per lot: a sell uses lowLimit and a buy uses hiLimit. Example:
                                // hiLimit 1500 with lotSize 10 puts 150 into _txtPrice.
                                if (bCheckPrice)
                                {
                                    if (_ceByMarket.Checked)
                                    {
                                        MainTable.TickerTableRow tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid((System.Guid)(_tickerLookUpEdit.EditValue));

                                        if (tickerRow != null)
                                        {
                                            // This reads ActionSell, so the direction must already
                                            // be set when validation runs.
                                            if (this.ActionSell)
                                                _txtPrice.Value = tickerRow.lowLimit / tickerRow.lotSize;
                                            else
                                                _txtPrice.Value = tickerRow.hiLimit / tickerRow.lotSize;

                                        }
                                        else
                                        {
                                            // Выбор языка из настроек
                                            if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                                                throw new System.Exception("Instrument not found");
                                            else
                                                throw new System.Exception("Не найден инструмент");
                                        }
                                    }
                                    else
                                    {
                                        // A manually entered price must be strictly positive.
                                        if (_txtPrice.Value <= 0)
                                        {
                                            _txtPrice.Select();
                                            throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_PRICE);
                                        }
                                            
                                    }
                                }
                            }
                            else
                            {
                                _cbOrderType.Select();
                                throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_TYPE);
                            }
                        }
                        else
                        {
                            _userLookUpEdit.Select();
                            throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_USER);
                        }
                    }
                    else
                    {
                        _clientLookUpEdit.Select();
                        throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_CLIENT);
                    }
                }
                else
                {
                    _tickerLookUpEdit.Select();
                    throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_TICKER);
                }
            }
            else
            {
                _sectionLookUpEdit.Select();
                throw new System.Exception(ResourceStrings.Instance.MSG_ORDER_BAD_GATE);
            }
        }

        /// <summary>
        /// Sets up the price and quantity editors for the chosen ticker and adds the ticker to the
        /// user's quotation list.
        /// </summary>
        private void SetTickerPrecision(MainTable.TickerTableRow tickerRow)
        {
            string format = null;
            UserTickersHolder.Instance.AddQuotationTickerToUserTickers(tickerRow.id);

            _nPrecis = tickerRow.precis;
            // The mask follows the ticker precision, so precis 2 gives "f2", which is two decimal
            // places.
            _txtPrice.Properties.Mask.EditMask = string.Format("f{0}", tickerRow.precis);
            // The tooltip shows the per-lot limits, using the same division as the market-order
            // price in CheckData.
            _spinPrice.ToolTip = string.Format("Max:{0}, Min:{1}", (tickerRow.hiLimit / tickerRow.lotSize).ToString(format), (tickerRow.lowLimit / tickerRow.lotSize).ToString(format));
            _txtPrice.ToolTip = _spinPrice.ToolTip;

            if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
            {
                _spinCol.ToolTip = string.Format("Must be multiple: {0}", tickerRow.lotSize);
                _txtCol.ToolTip = string.Format("Must be multiple: {0}", tickerRow.lotSize);
            }
            else
            {
                _spinCol.ToolTip = string.Format("Должно быть кратно: {0}", tickerRow.lotSize);
                _txtCol.ToolTip = string.Format("Должно быть кратно: {0}", tickerRow.lotSize);
            }

            // Both radio buttons are hidden for every ticker, whatever its row contains.
            _rbMoneyGO.Visible = false;
            _rbTovarGO.Visible = false;

            _teUnitDescr.Text = tickerRow.unitDescription;
            _teCurrency.Text = tickerRow.currency;
        }

        /// <summary>
        /// Asks for confirmation when required and then queues SetNewOrder on the thread pool. If
        /// the user declines, the form is switched back to add mode and nothing is sent.
        /// </summary>
        private void NewOrderCommit()
        {
            OrderMessageForm orderConfirmationForm;

            string strMessage = "";

            // Once DisableWarning is set on _orderFormInstance, the dialog is skipped entirely and
            // the order is queued immediately.
            if (_orderFormInstance != null)
            {
                if (_orderFormInstance.DisableWarning)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(SetNewOrder));
                    return;
                }
            }

            // The dialog object is created even in delete mode, where it is never shown, because
            // its checkbox is read at the end of this method.
            orderConfirmationForm = new OrderMessageForm();

            switch (_formMode)
            {
                case FormMode.Add:
                    if (!ActionSell)
                        strMessage = string.Format(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_WARNING_SET_BUY_ORDER, _tickerLookUpEdit.Text, _txtCol.Text, _txtPrice.Text);
                    else
                        strMessage = string.Format(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_WARNING_SET_SELL_ORDER, _tickerLookUpEdit.Text, _txtCol.Text, _txtPrice.Text);
                    break;
                case FormMode.Edit:
                    if (!ActionSell)
                        strMessage = string.Format(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_WARNING_EDIT_BUY_ORDER, _tickerLookUpEdit.Text, _txtCol.Text);
                    else
                        strMessage = string.Format(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_WARNING_EDIT_SELL_ORDER, _tickerLookUpEdit.Text, _txtCol.Text);
                    break;
                case FormMode.Del:
                    strMessage = null;
                    break;
            }
            // Delete mode leaves the message null, so deletions are queued without asking.
            if (strMessage != null)
            {
                // The message is reworded for special-section orders by text replacement, so the
                // change only applies if the resource text contains the exact English or Russian
                // word being replaced.
                if (_ceAddrDeal.Checked)
                {
                    // Изменим сообщение перед отправкой запроса!
                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                        strMessage = strMessage.Replace("order", "order to special section");
                    else
                        strMessage = strMessage.Replace("заявку", "предложение в специальный раздел");
                }

                orderConfirmationForm._lbText.Text = strMessage;

                if (orderConfirmationForm.ShowDialog(this) == DialogResult.OK)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(SetNewOrder));
                }
                else
                {
                    // Declining the dialog resets the mode, title and OK caption the same way
                    // ConvertToAdd does, so an edit or delete turns into a fresh add form.
                    _formMode = FormMode.Add;
                    this.Text = GetFormName();

                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                        _btnOK.Text = "OK";
                    else
                        _btnOK.Text = "Подтвердить";
                }
            }
            else
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(SetNewOrder));

            // The checkbox state is stored after every path except the early DisableWarning
            // return. This includes delete mode, where the dialog was never shown.
            if (_orderFormInstance != null)
                _orderFormInstance.DisableWarning = orderConfirmationForm._cDisableWarning.Checked;
        }

        /// <summary>
        /// Builds the window title. The _isGAZ setting always gives the no-address title; otherwise
        /// the special-section checkbox takes priority over the address checkbox.
        /// </summary>
        private string GetFormName()
        {
            if (ClientLoader.ClientBaseSettings.Instance._isGAZ)
            {
                if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                    return "No address order";
                else
                    return "Безадресная заявка";
            }
            else
            {
                if (_ceAddrDeal.Checked)
                {
                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                        return "Order to special section";
                    else
                        return "Предложение в специальный раздел";

                }
                else
                {
                    if (!_cbAddr.Checked)
                    {
                        if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                            return "No address order";
                        else
                            return "Безадресная заявка";
                    }
                    else
                    {
                        if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                            return "Address order";
                        else
                            return "Адресная заявка";
                    }
                }
            }
        }

        /// <summary>
        /// Switches the form back to add mode. SetNewOrder calls it through Invoke because it
        /// changes the window text and the OK button from a worker thread.
        /// </summary>
        private void ConvertToAdd()
	    {
		    _formMode = FormMode.Add;

            this.Text = GetFormName();

			// Выбор языка из настроек
            if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
				_btnOK.Text = "OK";
			else
				_btnOK.Text = "Подтвердить";
	    }

		/// <summary>
		/// True while SetNewOrder is sending, so callers can tell that the controls are disabled
		/// only temporarily.
		/// </summary>
		public bool FormBusy
		{
			get
			{
				return _bIsOrderTransmit;
			}
		}

		/// <summary>
		/// Setting this to false, when loading ends, gives EnableMMIfNeeded a chance to update the
		/// controls.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return this._isLoading;
			}
			set
			{
				this._isLoading = value;
				if (!this._isLoading)
				{
					EnableMMIfNeeded();
				}
			}
		}

        /// <summary>
        /// Runs on a thread-pool thread. It marks the form busy, disables the controls, sends the
        /// add or delete request, reports the outcome in _richStatus and restores the controls.
        /// Because it runs off the UI thread, every control access goes through Invoke or the
        /// helpers below.
        /// </summary>
        private void SetNewOrder(object o)
        {
            string commentTxt = "";
            bool bOrderResult = false;

            _bIsOrderTransmit = true;
            // The state has to be saved before DisableAll, otherwise the restore in finally would
            // bring back an all-disabled form.
            FormState savedState = this.SaveFormState();
            this.DisableAll();

            SetCommentText(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_PROCESS_GATE_QUERY, Color.Black);

            try
            {
                switch (this._formMode)
                {
                    case FormMode.Add:
                        commentTxt = SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_SUCCESS_SET_ORDER;

                        // If AddNewOrder throws, the catch block handles it, ConvertToAdd is
                        // skipped and the form keeps its values.
                        AddNewOrder();

                        this.Invoke(new ConvertToAddDelegate(ConvertToAdd));
                        break;
                    case FormMode.Edit:
                        // Edit mode makes the same InnerDelOrder call with the same cached order
                        // fields as delete mode.
                        commentTxt = SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_SUCCESS_DEL_ORDER;

                        InnerDelOrder(this, _orderId, _tickerId, _clientId, this._isDelOrderSell, this._delOrderAmount, this._delOrderPrice, this._delAddrId);

                        break;
                    case FormMode.Del:
                        commentTxt = SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_SUCCESS_DEL_ORDER;

                        InnerDelOrder(this, _orderId, _tickerId, _clientId, this._isDelOrderSell, this._delOrderAmount, this._delOrderPrice, this._delAddrId);

                        // This changes the saved snapshot itself, so OK stays disabled after the
                        // restore in finally.
                        savedState.BtnOKEnabled = false;

                        break;
                }

                // For special-section orders, this success text replaces the mode-specific text
                // chosen above.
                if (_ceAddrDeal.Checked)
                {
                    // Текст сообщения, при постановки заявки в спец. раздел!
                    if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                        commentTxt = "Order to special section sent successfully";
                    else
                        commentTxt = "Предложение в специальный раздел поставлено успешно";
                }

                SetCommentText(commentTxt, Color.Green);

                bOrderResult = true;
            }
            catch (System.Exception exc)
            {
                // On failure, the error is shown both in the status box and in the error panel.
                // bOrderResult stays false, so the form neither closes nor changes mode.
                SetCommentText(exc.Message, Color.Red);

                ClientLogger.ShowErrorInPanel(exc, true);
            }
            finally
            {
                // The restore and the busy flag are reset in finally, so the controls come back
                // even when the send fails.
                this.LoadFormState(savedState);

                _bIsOrderTransmit = false;

                this.Invoke(new ActivateFormDelegate(this.Activate));

                // After a successful edit, only the mode is reset. After an add, ConvertToAdd has
                // already set the mode to Add, so adds and deletes both reach the else branch and
                // close the form if CloseOrderWnd is set.
                if (bOrderResult)
                {
                    // Если заявка редактируется, то очистим режим!
                    if (this._formMode == FormMode.Edit)
                        this._formMode = FormMode.Add;
                    else
                    {
                        if (MainSettings.Instance.CloseOrderWnd)
                            this.Invoke(new CloseFormDelegate(this.Close));
                    }

                }
            }
        }

		/// <summary>
		/// Disables the same 22 controls that SaveFormState records and LoadFormState restores, so
		/// a new control has to be added in all three places.
		/// </summary>
		public void DisableAll()
		{
			// When called from a worker thread, the method re-invokes itself on the UI thread and
			// waits for it to finish.
			if (this.InvokeRequired)
				this.Invoke(new DisableAllDelegate(this.DisableAll));
			else
			{
				_tickerLookUpEdit.Enabled = false;
				_sectionLookUpEdit.Enabled = false;
				_clientLookUpEdit.Enabled = false;
				_clientBrokerLookUp.Enabled = false;
				_userLookUpEdit.Enabled = false;
				_txtPrice.Enabled = false;
				_txtCol.Enabled = false;
				_btnBuySell.Enabled = false;
				_cbOrderType.Enabled = false;
				_btnCancel.Enabled = false;
				_btnOK.Enabled = false;
                _cbSetDefaultClient.Enabled = false;
                _spinCol.Enabled = false;
                _spinPrice.Enabled = false;
                _calcColInLot.Enabled = false;
                _spinColLot.Enabled = false;
                _calcPriceInLot.Enabled = false;
                _cbAddr.Enabled = false;
                _addrClientLookUpEdit.Enabled = false;
                _cbIsMM.Enabled = false;
                _ceAddrDeal.Enabled = false;
                _rbMarketOrder.Enabled = false;
			}
		}

        /// <summary>
        /// Writes the status text and its colour, marshalling to the UI thread if necessary so that
        /// SetNewOrder can call it directly.
        /// </summary>
        private void SetCommentText(string strTxt, Color textColor)
        {
            if (this.InvokeRequired)
                this.Invoke(new SetCommentTextDelegate(this.SetCommentText), strTxt, textColor);
            else
            {
                _richStatus.ForeColor = textColor;

                _richStatus.Text = strTxt;
            }
        }

        /// <summary>
        /// Captures the Enabled flag of each control into a FormState. When called off the UI
        /// thread, it runs through Invoke and returns the snapshot taken there.
        /// </summary>
        private FormState SaveFormState()
        {
            if (this.InvokeRequired)
                return (FormState)this.Invoke(new SaveFormStateDelegate(this.SaveFormState));
            else
            {
                FormState returnState = new FormState();

                returnState.TickerLookUpEditEnabled = _tickerLookUpEdit.Enabled;
                returnState.GateLookUpEditEnabled = _sectionLookUpEdit.Enabled;
                returnState.ClientLookUpEditEnabled = _clientLookUpEdit.Enabled;
                returnState.UserLookUpEditEnabled = _userLookUpEdit.Enabled;
                returnState.TxtPriceEnabled = _txtPrice.Enabled;
                returnState.TxtColEnabled = _txtCol.Enabled;
                returnState.BtnBuySellEnabled = _btnBuySell.Enabled;
                returnState.CbOrderTypeEnabled = _cbOrderType.Enabled;
                returnState.BtnCancelEnabled = _btnCancel.Enabled;
                returnState.BtnOKEnabled = _btnOK.Enabled;
                returnState.CbSetDefaultClient = _cbSetDefaultClient.Enabled;
                returnState.SpinCol = _spinCol.Enabled;
                returnState.SpinPrice = _spinPrice.Enabled;
                returnState.SpinColLot = _spinColLot.Enabled;
                returnState.TxtColLot = _calcColInLot.Enabled;
                returnState.TxtPriceLot = _calcPriceInLot.Enabled;
                returnState.AddrLookUpEditEnabled = _addrClientLookUpEdit.Enabled;
                returnState.Addr = _cbAddr.Enabled;
                returnState.IsMM = _cbIsMM.Enabled;
                returnState.AddrDeal = _ceAddrDeal.Enabled;
                returnState.MarketOrder = _rbMarketOrder.Enabled;
                returnState.ClientBrokerLookUpEnabled = _clientBrokerLookUp.Enabled;

                return returnState;
            }
        }

        /// <summary>
        /// Applies a snapshot from SaveFormState, with each flag going back to the control it was
        /// read from, such as TxtColLot to _calcColInLot.
        /// </summary>
        private void LoadFormState(FormState fState)
        {
            if (this.InvokeRequired)
                this.Invoke(new LoadFormStateDelegate(this.LoadFormState), fState);
            else
            {
                _tickerLookUpEdit.Enabled = fState.TickerLookUpEditEnabled;
                _sectionLookUpEdit.Enabled = fState.GateLookUpEditEnabled;
                _clientLookUpEdit.Enabled = fState.ClientLookUpEditEnabled;
                _userLookUpEdit.Enabled = fState.UserLookUpEditEnabled;
                _txtPrice.Enabled = fState.TxtPriceEnabled;
                _txtCol.Enabled = fState.TxtColEnabled;
                _btnBuySell.Enabled = fState.BtnBuySellEnabled;
                _cbOrderType.Enabled = fState.CbOrderTypeEnabled;
                _btnCancel.Enabled = fState.BtnCancelEnabled;
                _btnOK.Enabled = fState.BtnOKEnabled;
                _cbSetDefaultClient.Enabled = fState.CbSetDefaultClient;
                _spinCol.Enabled = fState.SpinCol;
                _spinPrice.Enabled = fState.SpinPrice;
                _cbAddr.Enabled = fState.Addr;
                _addrClientLookUpEdit.Enabled = fState.AddrLookUpEditEnabled;
                _spinColLot.Enabled = fState.SpinColLot;
                _calcColInLot.Enabled = fState.TxtColLot;
                _calcPriceInLot.Enabled = fState.TxtPriceLot;
                _cbIsMM.Enabled = fState.IsMM;
                _ceAddrDeal.Enabled = fState.AddrDeal;
                _rbMarketOrder.Enabled = fState.MarketOrder;
                _clientBrokerLookUp.Enabled = fState.ClientBrokerLookUpEnabled;
            }
        }
	}
}
