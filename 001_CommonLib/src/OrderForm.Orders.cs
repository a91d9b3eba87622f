/*
 * Builds, validates and submits orders from the form's editors. AddNewOrder reads the ticker,
 * client, amount and price editors and checks lot consistency and price limits. It then takes one
 * of three routes: a plain order through InnerAddOrder, an addressed order through InnerAddOrder,
 * or an addressed-deal message row written by SetAddrOrder. InnerAddOrder and InnerDelOrder both
 * build a telegram string from cached ticker and client names and a server-adjusted clock, pass it
 * to GenerateSignIfNeeded, and hand the request to the shared data cache only when that returns
 * true. Rejections are raised as exceptions whose text follows the localizer language. LoadData
 * resets reply state and sets up the controls for add, reply or view-only use, and the remaining
 * properties expose current editor values.
 */
using System;
using System.Collections;
using System.Data;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Data.SqlClient;
using ClientLoader;
using SpbBSKnownLayer.Resources;
using SpbBSKnownLayer.Framework;
using DigitalSignService;
using TickerTableRow = SpbBSKnownLayer.MainDataset.TickerTableRow;
using ClientTableRow = SpbBSKnownLayer.MainDataset.ClientTableRow;
using AdrDealsMessagesTableRow = SpbBSKnownLayer.MainDataset.AdrDealsMessagesTableRow;
using GatewayTableRow = SpbBSKnownLayer.MainDataset.GatewayTableRow;
using SectionsTableRow = SpbBSKnownLayer.MainDataset.SectionsTableRow;

namespace CommonLib
{
    /// <summary>
    /// Summary description for OrderForm.
    /// </summary>
    public partial class OrderForm : DevExpress.XtraEditors.XtraForm
    { 
        /// <summary>
        /// Every rejection is signalled by throwing an exception with a localized message, and
        /// nothing is sent to the cache when one is thrown; the caller must catch these.
        /// </summary>
        private void AddNewOrder()
        {
            // Order type code is 11 when the selected item equals MSG_ORDER_TYPE_COTIR, otherwise
            // 12; the OrderType property and SetOrderType use the same mapping.
            byte iOrderType = (this._cbOrderType.SelectedItem.ToString() == ResourceStrings.Instance.MSG_ORDER_TYPE_COTIR) ? (byte)11 : (byte)12;
            // The decimal lot count is truncated toward zero by the int cast, so a lots value of
            // 2.7 would be sent as 2.
            int nAmount = (int)this._calcColInLot.Value;

            TickerTableRow tickerRow = null;
            if (null != this._tickerLookUpEdit.EditValue)
            {
                tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid((System.Guid)this._tickerLookUpEdit.EditValue);
                // A non-positive lotSize is rejected here because the consistency check below, the
                // limit checks and SetAddrOrder all divide by it or multiply with it.
                if (tickerRow.lotSize <= 0)
                {
                    if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                        throw new Exception("Неправильно задан множитель ед. изм. на сервере");
                    throw new Exception("Wrong units mult on server");
                }
                // The lots editor must equal units divided by lotSize exactly; with lotSize 10 and
                // 30 units the lots value must be 3, and 25 units (2.5 lots) fails against any
                // whole lot count.
                if (this._calcColInLot.Value != (this._txtCol.Value / tickerRow.lotSize))
                {
                    if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                        throw new Exception("Кол-во в ед. изм. не соответствует кол-ву в лотах");
                    throw new Exception("Amount (in units) not equal amount (in lots) or 0");
                }
            }
            else
            {
                // Focus moves to the ticker editor before throwing, so the user lands on the
                // missing field.
                this._tickerLookUpEdit.Select();
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Не выбран инструмент");
                throw new Exception("Select instrument");
            }

            decimal dPriceInLot = this._calcPriceInLot.Value;

            Guid clientId = Guid.Empty;
            // A non-empty broker-client selection takes precedence; otherwise the plain client
            // editor supplies the account.
            if ((this._clientBrokerLookUp.EditValue == null) || (((System.Guid)this._clientBrokerLookUp.EditValue) == Guid.Empty))
            {
                clientId = (System.Guid)this._clientLookUpEdit.EditValue;
            }
            else
            {
                clientId = (System.Guid)this._clientBrokerLookUp.EditValue;
            }

            Guid addrClientId = Guid.Empty;

            // Passed as the territorialCode argument of InnerAddOrder on every route.
            string telegramAddr = "";
            
            // tovarWithGO comes from the ticker's sectionType: 0 keeps true, 1 gives false only
            // when _rbTovarGO is visible and checked, 2 gives false for sells, and any other value
            // throws. Its negation is sent as commSecurity.
            bool tovarWithGO = true;
            if (tickerRow.sectionType == 0)
            {
                tovarWithGO = true;
            }
            else if (tickerRow.sectionType == 1)
            {
                if ((this._rbTovarGO.Visible == true) && (this._rbTovarGO.Checked == true))
                    tovarWithGO = false;
                else
                    tovarWithGO = true;
            }
            else if (tickerRow.sectionType == 2)
            {
                if (ActionSell == true)
                    tovarWithGO = false;
                else
                    tovarWithGO = true;
            }
            else
            {
                // Any sectionType other than 0, 1 or 2 stops the order here with the section value
                // in the message.
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Неизвестная секция у инструмента: " + tickerRow.sectionType);
                throw new Exception("Instrument from unknown section: " + tickerRow.sectionType);
            }

            // After the section rules, a visible and checked _rbTovarGO forces false regardless of
            // section; for example sectionType 0 with the radio checked still ends with
            // commSecurity true.
            if ((this._rbTovarGO.Visible == true) && 
                (this._rbTovarGO.Checked == true))
                tovarWithGO = false;

            // Routing: with _ceAddrDeal and _cbAddr both unchecked a plain order is sent. With
            // only _cbAddr checked an addressed order goes to a counterparty. With _ceAddrDeal
            // checked only an addressed-deal message row is written.
            if (this._ceAddrDeal.Checked == false)
            {
                if (this._cbAddr.Checked == false)
                {
                    // The _cbIsMM state is stored per ticker id before the checks run, so it is
                    // remembered even if the price check then throws.
                    if (this._cbIsMM.Visible)
                        _mmTickerIdToSet[(System.Guid)this._tickerLookUpEdit.EditValue] = _cbIsMM.Checked;

                    // Runs the price-limit and lot-multiple checks plus the market-deviation
                    // confirmation; declining the confirmation throws, so nothing below runs.
                    CheckPriceAndAmountForNonAddrOrder(this._txtCol.Value, this._txtPrice.Value, dPriceInLot, (System.Guid)this._tickerLookUpEdit.EditValue);

                    // A gate byte of 0 marks a non-addressed order; the addressed route below uses
                    // 1 or 3.
                    byte[] bAddrOrder = { 0 };
                    // An empty addrId makes InnerAddOrder build a Base_Order telegram. The MM flag
                    // is true only when _cbIsMM is both visible and checked, and both reply ids
                    // are empty.
                    InnerAddOrder(this,
                                    (System.Guid)_tickerLookUpEdit.EditValue,
                                    clientId,
                                    (Guid)_userLookUpEdit.EditValue,
                                    iOrderType,
                                    this.ActionSell,
                                    nAmount,
                                    dPriceInLot,
                                    bAddrOrder,
                                    System.Guid.Empty,
                                    telegramAddr,
                                    !tovarWithGO,
                                    (this._cbIsMM.Visible && this._cbIsMM.Checked),
                                    Guid.Empty,
                                    Guid.Empty
                                    );
                    // The return is required because the addressed block below is a bare block,
                    // not an else branch.
                    return;
                }
                {
                    // The gate byte starts at 1, addressing _lastAddrClientId (the replied-to
                    // sender set by LoadData). It becomes 3 when an explicit addressee is picked.
                    byte[] bAddrOrder;
                    bAddrOrder = new byte[1];
                    bAddrOrder[0] = 1;

                    // Rejects sending to oneself when the account equals the reply sender.
                    if (clientId == _lastAddrClientId)
                    {
                        if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Нельзя ставить заявки самому себе");
                        throw new Exception("You can not put an order yourself");
                    }

                    // The explicit addressee editor overrides _lastAddrClientId only when it holds
                    // a non-empty Guid.
                    Guid newAddrClientId = _lastAddrClientId;
                    if ((this._addrClientLookUpEdit.EditValue != null) &&
                        ((Guid)(this._addrClientLookUpEdit.EditValue) != Guid.Empty))
                    {
                        newAddrClientId = (System.Guid)this._addrClientLookUpEdit.EditValue;
                        bAddrOrder[0] = 3;
                    }

                    // Repeats the self-addressing check after a possible override, since the
                    // picked addressee may be the sending account.
                    if (clientId == newAddrClientId)
                    {
                        if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Нельзя ставить заявки самому себе");
                        throw new Exception("You can not put an order yourself");
                    }
                    // If neither the reply sender nor the editor gives an addressee, for example
                    // both empty in a fresh add, the order is refused.
                    if (newAddrClientId == Guid.Empty)
                    {
                        if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception("Не выбран адресат");
                        throw new Exception("Select destination");
                    }


                    Guid addrId = Guid.Empty; // by default - for all
                    if (addrId == Guid.Empty)
                    {
                        if ((clientId == newAddrClientId) && (addrClientId == Guid.Empty))
                        {
                            if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                                throw new Exception("Нельзя ставить заявки самому себе");
                            throw new Exception("You can not put an order yourself");
                        }
                    }
                    else
                    {
                        if ((addrId != Guid.Empty) &&
                            (addrId == addrClientId))
                        {
                            if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                                throw new Exception("Нельзя ставить заявки самому себе");
                            throw new Exception("You can not put an order yourself");
                        }
                    }

                    // Addressed orders carry the reply ids _isReplyAddrDealOrderId and
                    // _isReplyAddrOrderId prepared by LoadData and a false MM flag. The non-empty
                    // newAddrClientId makes InnerAddOrder build an AdrDealMessage telegram and
                    // look up the addressee's name.
                    if (addrClientId == Guid.Empty)
                    {
                        InnerAddOrder(this,
                                (System.Guid)_tickerLookUpEdit.EditValue,
                                clientId,
                                (Guid)_userLookUpEdit.EditValue,
                                iOrderType,
                                this.ActionSell,
                                nAmount,
                                dPriceInLot,
                                bAddrOrder,
                                newAddrClientId,
                                telegramAddr,
                                !tovarWithGO, false, _isReplyAddrDealOrderId, _isReplyAddrOrderId);
                    }
                    else
                    {
                        InnerAddOrder(this,
                            (System.Guid)_tickerLookUpEdit.EditValue,
                            clientId,
                            (Guid)_userLookUpEdit.EditValue,
                            iOrderType,
                            this.ActionSell,
                            nAmount,
                            dPriceInLot,
                            bAddrOrder,
                            newAddrClientId,
                            telegramAddr,
                            !tovarWithGO,  false, _isReplyAddrDealOrderId, _isReplyAddrOrderId);
                    }
                }
            }
            else
            {
                // Addressed-deal messages get only the price-limit and lot-multiple checks, not
                // the market-deviation confirmation used for plain orders.
                CheckPriceAndAmountForAddrMsg(this._txtCol.Value, this._txtPrice.Value, (System.Guid)this._tickerLookUpEdit.EditValue);

                tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid((System.Guid)this._tickerLookUpEdit.EditValue);
                if (tickerRow != null)
                {
                    // isShown records whether the dialog was created, so the form's _isMsp field
                    // is read only when mspQueryForm is not null.
                    MSPQueryForm mspQueryForm = null;
                    bool isShown = false;
                    if (ActionSell == true)
                    {
                        // Only sells of a ticker whose mspType is 1 or 2 open the modal
                        // MSPQueryForm for the client; every other case sends msp as false.
                        if ((tickerRow.mspType == 1) || (tickerRow.mspType == 2))
                        {
                            //query for client's msp type
                            mspQueryForm = new MSPQueryForm(clientId);
                            mspQueryForm.ShowDialog(this);

                            isShown = true;
                        }
                    }

                    // SetAddrOrder is run through Invoke on the form's thread. The object array
                    // must follow its parameter order: client, per-lot price, lot count, msp flag,
                    // lotSize.
                    this.Invoke(new SetAddrOrderDelegate(SetAddrOrder), new object[] { clientId, dPriceInLot, nAmount, (isShown == true) ? mspQueryForm._isMsp : false, tickerRow.lotSize});
                }
                else
                {
                    if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                        throw new Exception("Не найден инструмент по ID");
                    throw new Exception("Instrument not found");
                }
            }
        }

        /// <summary>
        /// Creates one AdrDealsMessagesTable row, pushes pending cache changes and asks grids bound
        /// to that table to refresh. isBid is the inverse of ActionSell. Unit fields are derived
        /// from lot values: a per-lot price of 500 with lotSize 10 gives unitPrice 50, and 3 lots
        /// give amountInUnits 30.
        /// </summary>
        private void SetAddrOrder(Guid clientId, decimal ordPrice, int ordAmount, bool isMsp, decimal lotSize)
        {
            AdrDealsMessagesTableRow newRow = ClientDataCache.Instance.DataSet.AdrDealsMessagesTable.NewAdrDealsMessagesTableRow();
            newRow.id = System.Guid.NewGuid();
            newRow.senderClientId = clientId;
            newRow.tickerId = (System.Guid)this._tickerLookUpEdit.EditValue;
            newRow.isBid = !this.ActionSell;
            newRow.price = ordPrice;
            newRow.amount = ordAmount;
            newRow.unitPrice = ordPrice / lotSize;
            newRow.amountInUnits = ordAmount * lotSize;

            // msgTime starts at a fixed early default. The delay picker value replaces it only
            // when the delay box is checked and the picked time is later than that default.
            newRow.msgTime = new DateTime(2000, 1, 1);
            if ((this._ceDelayAddrOrder.Checked == true) &&
                (this._dtDelayAddrOrder.Value > newRow.msgTime))
                newRow.msgTime = this._dtDelayAddrOrder.Value;


            newRow.deleted = false;
            newRow.msp = isMsp;
            // The row must be in the table before SendChanges so it is part of the changes sent.
            ClientDataCache.Instance.DataSet.AdrDealsMessagesTable.Rows.Add(newRow);
            ClientDataCache.Instance.DataCache.SendChanges();
            // Grids are refreshed by table name after sending, so the new message appears in views
            // of this table.
            ClientDataCache.Instance.DataCache.FireUpdateGrids(ClientDataCache.Instance.DataSet.AdrDealsMessagesTable.TableName);
        }

        /// <summary>
        /// Returns true with a null sign and empty certId unless both the ticker and the client
        /// require an e-signature. When both do, it opens SelectCertificateForm with the telegram
        /// and returns true only on OK, copying the dialog's _sign and _certId. It throws when
        /// either row is missing from the cache.
        /// </summary>
        private bool GenerateSignIfNeeded(Form f, Guid tickerId, Guid clientId, string telegram, Guid userId, out byte[] sign, out Guid certId)
        {
            bool retVal = false;
            sign = null;
            certId = Guid.Empty;

            TickerTableRow tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
            if (tickerRow == null)
            {
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Не найден инструмент");
                throw new Exception("Instrument not found");
            }
            ClientTableRow clientRow = ClientDataCache.Instance.DataSet.ClientTable.FindByid(clientId);
            if (clientRow == null)
            {
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Не найден счет");
                throw new Exception("Account not found");
            }
            // An empty userId falls back to the host's current user before the certificate dialog
            // is opened.
            if (userId == Guid.Empty)
                userId = _iBSHost.UserId;

            // Both flags must be true; a ticker needing a signature with a client that does not
            // skips the dialog and returns true.
            if ((tickerRow.needESign == true) && (clientRow.needESign == true))
            {
                SelectCertificateForm selForm = new SelectCertificateForm(_iBSHost, telegram, clientRow, userId);
                if (selForm.ShowDialog(f) == DialogResult.OK)
                {
                    sign = selForm._sign;
                    certId = selForm._certId;
                    retVal = true;
                }
                else
                    retVal = false;
            }
            else
                retVal = true;

            return retVal;
        }

        /// <summary>
        /// Public entry point that signs and submits a new order. A fresh order id is created first
        /// so the same id appears in the telegram and in AddOrder10. The ticker and client must
        /// exist in the cache, and so must the addressee when addrId is non-empty, because their
        /// names are read for the telegram.
        /// </summary>
        public void InnerAddOrder(Form f,
                            System.Guid tickerId,
                            System.Guid clientId,
                            System.Guid userId,
                            byte orderType,
                            bool isSell,
                            int amount,
                            decimal price,
                            byte[] gateData,
                            System.Guid addrId,
                            string territorialCode,
                            bool commSecurity,
                            bool isMM, Guid targetAdrDealMessageId, Guid targetAdrOrderId)
        {
            Guid orderId = Guid.NewGuid();

            // Telegram type is AdrDealMessage whenever an addressee is given, otherwise
            // Base_Order.
            DigitalSignUtil.OrderType ot = DigitalSignUtil.OrderType.Base_Order;
            if (addrId != Guid.Empty)
                ot = DigitalSignUtil.OrderType.AdrDealMessage;
            // Estimates server time by subtracting the cached offset from the local clock; with
            // local 10:00:05 and ServTimeSpan of 5 seconds, tserv is 10:00:00.
            DateTime tserv = DateTime.Now - ClientDataCache.Instance.DataCache.ServTimeSpan;
            // Ask for sells, Bid for buys; the addressee name is an empty string for non-addressed
            // orders.
            string telegram = DigitalSignUtil.GetTelegramm(DigitalSignUtil.Action.New_Order,
                                                ot,
                                                orderId,
                                                (isSell == true) ? DigitalSignUtil.Side.Ask : DigitalSignUtil.Side.Bid,
                                                tickerId,
                                                ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId).name,
                                                clientId,
                                                ClientDataCache.Instance.DataSet.ClientTable.FindByid(clientId).name,
                                                addrId,
                                                (addrId != Guid.Empty) ? ClientDataCache.Instance.DataSet.ClientTable.FindByid(addrId).name : "",
                                                amount,
                                                price,
                                                tserv
                                                );

            Guid certId = Guid.Empty;
            byte[] sign = null;
            // The same telegram text goes to the certificate dialog and is passed with the order,
            // together with the resulting sign and certId.
            if (GenerateSignIfNeeded(f, tickerId, clientId, telegram, userId, out sign, out certId) == true)
            {
                ClientDataCache.Instance.DataCache.AddOrder10(f,
                                                    tickerId,
                                                    clientId,
                                                    userId,
                                                    orderType,
                                                    isSell,
                                                    amount,
                                                    price,
                                                    gateData, // bAddrOrderData
                                                    addrId,
                                                    territorialCode,
                                                    commSecurity,
                                                    isMM,
                                                    targetAdrDealMessageId,
                                                    targetAdrOrderId,
                                                    orderId,
                                                    telegram,
                                                    sign,
                                                    certId);
            }
            else
            {
                // A declined or cancelled certificate dialog ends here, so the cache never
                // receives the order.
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Заявка не поставлена");
                throw new Exception("Error ADD order");
            }
        }

        /// <summary>
        /// Builds a Delete_Order telegram the same way InnerAddOrder does and signs it as the
        /// host's current user rather than a chosen user. It calls DelOrder only if signing
        /// succeeds and throws otherwise. The amount and price only feed the telegram, except that
        /// the amount is also passed to DelOrder.
        /// </summary>
        public void InnerDelOrder(Form f,
                                    System.Guid orderId,
                                    System.Guid tickerId,
                                    System.Guid clientId,
                                    bool isSell,
                                    int orderAmount,
                                    decimal orderPrice,
                                    System.Guid addrId)
        {
            DigitalSignUtil.OrderType ot = DigitalSignUtil.OrderType.Base_Order;
            // Addressed orders are cancelled with the AdrDealMessage telegram type, matching how
            // InnerAddOrder created them.
            if (addrId != Guid.Empty)
                ot = DigitalSignUtil.OrderType.AdrDealMessage;
            DateTime tserv = DateTime.Now - ClientDataCache.Instance.DataCache.ServTimeSpan;
            string telegram = DigitalSignUtil.GetTelegramm(DigitalSignUtil.Action.Delete_Order,
                                                ot,
                                                orderId,
                                                (isSell == true) ? DigitalSignUtil.Side.Ask : DigitalSignUtil.Side.Bid,
                                                tickerId,
                                                ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId).name,
                                                clientId,
                                                ClientDataCache.Instance.DataSet.ClientTable.FindByid(clientId).name,
                                                addrId,
                                                (addrId != Guid.Empty) ? ClientDataCache.Instance.DataSet.ClientTable.FindByid(addrId).name : "",
                                                orderAmount,
                                                orderPrice,
                                                tserv
                                                );

            Guid certId = Guid.Empty;
            byte[] sign = null;
            if (GenerateSignIfNeeded(f, tickerId, clientId, telegram, _iBSHost.UserId, out sign, out certId) == true)
            {
                ClientDataCache.Instance.DataCache.DelOrder(orderId, telegram, sign, certId, orderAmount);
            }
            else
            {
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Заявка не поставлена");
                throw new Exception("Error DELETE order");
            }
        }

        /// <summary>
        /// Marks the message row as deleted rather than removing it, then pushes the change through
        /// the cache.
        /// </summary>
        public void DelAddrOrder(AdrDealsMessagesTableRow adrRow)
        {
            adrRow.deleted = true;
            ClientDataCache.Instance.DataCache.SendChanges();
        }

        /// <summary>
        /// Unboxing a null EditValue throws, so a section must be selected before this is read.
        /// </summary>
        public Guid SectionId
        {
            get
            {
                return (Guid)this._sectionLookUpEdit.EditValue;
            }
        }

        /// <summary>
        /// Maps the selected section to its gateway id through the cached SectionsTable.
        /// </summary>
        public Guid GateId
        {
            get
            {
                Guid retVal = Guid.Empty;
                
                Guid sectionId = (System.Guid)this._sectionLookUpEdit.EditValue;
                // A missing section yields Guid.Empty.
                SectionsTableRow row = ClientDataCache.Instance.DataSet.SectionsTable.FindByid(sectionId);
                if (row != null)
                    retVal = (Guid)row.gateId;

                return retVal;
            }
        }

        /// <summary>
        /// Unboxing a null EditValue throws, so a ticker must be selected before this is read.
        /// </summary>
        public Guid TickerId
        {
            get
            {
                return (System.Guid)this._tickerLookUpEdit.EditValue;
            }
        }

        public String TickerName
        {
            get
            {
                return this._tickerLookUpEdit.Text;
            }
        }
        
        /// <summary>
        /// Unlike TickerId and UserId, this returns Guid.Empty when no client is selected instead
        /// of throwing.
        /// </summary>
        public Guid ClientId
        {
            get
            {
                if (this._clientLookUpEdit.EditValue != null)
                    return (System.Guid)this._clientLookUpEdit.EditValue;
                return Guid.Empty;
            }
        }
        
        public Guid UserId
        {
            get
            {
                return (Guid)this._userLookUpEdit.EditValue;
            }
        }

        /// <summary>
        /// The price here is per unit, so per-lot limits are divided by lotSize; lowLimit 1000,
        /// hiLimit 2000 and lotSize 10 allow a unit price of 100 to 200. The multiple check runs
        /// only when minAmount has a value; minAmount itself is not compared.
        /// </summary>
        private void CheckPriceAndAmountForAddrMsg(decimal dAmount, decimal price,
            Guid tickerId)
        {
            TickerTableRow tickerRow = null;
            tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
            if (tickerRow != null)
            {
                // Bounds are inclusive: a price equal to either limit passes.
                if (price < (tickerRow.lowLimit / tickerRow.lotSize) ||
                    price > (tickerRow.hiLimit / tickerRow.lotSize))
                {
                    if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                        throw new Exception(string.Format("Цена вне лимита, минимальная: {0}, максимальная: {1} Введено: {2}", 
                            (tickerRow.lowLimit / tickerRow.lotSize), (tickerRow.hiLimit / tickerRow.lotSize), price));
                    throw new Exception(string.Format("Price out of limit, min: {0}, max: {1} input: {2}", 
                        (tickerRow.lowLimit / tickerRow.lotSize), (tickerRow.hiLimit / tickerRow.lotSize), price));
                }
                if (!tickerRow.IsminAmountNull())
                {
                    // The int cast drops any fraction, so the two values differ exactly when units
                    // are not a whole number of lots; 25 units with lotSize 10 gives 2 against 2.5
                    // and throws.
                    int nAmount = (int)(dAmount / tickerRow.lotSize);
                    decimal dRealAmount = dAmount / tickerRow.lotSize;
                    if (nAmount != dRealAmount)
                    {
                        if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception(string.Format("Oбъем должен быть кратен: {0}", tickerRow.lotSize));
                        throw new Exception(string.Format("Amount must be multiple: {0}", tickerRow.lotSize));
                    }
                }
            }
            else
            {
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Инструмент не найден");
                throw new Exception("Instrument not found");
            }
        }

        /// <summary>
        /// Applies the same limit and lot-multiple rules as CheckPriceAndAmountForAddrMsg and adds
        /// a market-deviation confirmation that compares the per-lot price priceForLot.
        /// </summary>
        private void CheckPriceAndAmountForNonAddrOrder(decimal dAmount, decimal price, decimal priceForLot,
            Guid tickerId)
        {
            TickerTableRow tickerRow = null;
            tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(tickerId);
            if (tickerRow != null)
            {
                if (price < (tickerRow.lowLimit / tickerRow.lotSize) ||
                    price > (tickerRow.hiLimit / tickerRow.lotSize))
                {
                    if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                        throw new Exception(string.Format("Цена вне лимита, минимальная: {0}, максимальная: {1} Введено: {2}", 
                        (tickerRow.lowLimit / tickerRow.lotSize), (tickerRow.hiLimit / tickerRow.lotSize), price));
                    throw new Exception(string.Format("Price out of limit, min: {0}, max: {1} input: {2}",
                        (tickerRow.lowLimit / tickerRow.lotSize), (tickerRow.hiLimit / tickerRow.lotSize), price));
                }
                if (!tickerRow.IsminAmountNull())
                {
                    int nAmount = (int)(dAmount / tickerRow.lotSize);
                    decimal dRealAmount = dAmount / tickerRow.lotSize;
                    if (nAmount != dRealAmount)
                    {
                        if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                            throw new Exception(string.Format("Oбъем должен быть кратен: {0}", tickerRow.lotSize));
                        throw new Exception(string.Format("Amount must be multiple: {0}", tickerRow.lotSize));
                    }
                }

                // ServTimeSpan equal to TimeSpan.MinValue means the server offset is not known, so
                // the deviation check is skipped entirely.
                if (ClientDataCache.Instance.DataCache.ServTimeSpan != TimeSpan.MinValue)
                {
                    DateTime tserv = DateTime.Now - ClientDataCache.Instance.DataCache.ServTimeSpan;

                    // DateTime.MinValue comes back when no session time could be obtained, which
                    // the condition below treats as permitting the check.
                    DateTime dtMainSessionEndTime = GetMainSessionEndTime(tickerRow);

                    // The prompt appears only when currentMarketPrice is set and positive,
                    // waPriceDiff is set, and server time is past the session end or that end is
                    // unknown. The per-lot price must also fall outside currentMarketPrice plus or
                    // minus waPriceDiff percent. For example, market 200 with diff 10 allows 180
                    // to 220, and 230 triggers the prompt.
                    if ((tickerRow.IscurrentMarketPriceNull() == false) && (tickerRow.currentMarketPrice > 0)
                        && (tickerRow.IswaPriceDiffNull() == false)
                        && ((dtMainSessionEndTime == DateTime.MinValue) || (tserv > dtMainSessionEndTime)) 
                        &&
                        ((priceForLot < (tickerRow.currentMarketPrice - (tickerRow.currentMarketPrice * tickerRow.waPriceDiff / 100))) ||
                        (priceForLot > (tickerRow.currentMarketPrice + (tickerRow.currentMarketPrice * tickerRow.waPriceDiff / 100))))
                        )
                    {
                        if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                        {
                            // Yes lets the order through, and No throws so AddNewOrder stops
                            // before sending.
                            if (MessageBox.Show(this, "Обращаем внимание, что Ваша заявка подпадает под критерии\nпредварительного контроля подаваемых заявок. Вы\nдействительно хотите поставить данное предложение?",
                                "Укажите важную информацию",
                                MessageBoxButtons.YesNo) == DialogResult.No)
                                throw new Exception("Заявка не поставлена");
                        }
                        else
                        {
                            if (MessageBox.Show(this, "Please note that your order falls under the criteria \n of the preliminary control of submitted orders." +
                                                            "Do you \n really want to deliver this order ?",
                                                        "Enter important information",
                                                        MessageBoxButtons.YesNo) == DialogResult.No)
                                throw new Exception("Error ADD order");
                        }
                    }
                    
                }
            }
            else
            {
                if (ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS)
                    throw new Exception("Инструмент не найден");
                throw new Exception("Instrument not found");
            }
        }

        /// <summary>
        /// Finds the ticker's gateway, asks _cfgModule for the module object by the gateway's
        /// typeName and casts it to IGateWorker. It returns the fix-session end time the worker
        /// reports, or DateTime.MinValue when the gateway row or module is missing.
        /// </summary>
        public DateTime GetMainSessionEndTime(TickerTableRow tickerRow)
        {
            DateTime retVal = DateTime.MinValue;

            GatewayTableRow gateRow = null;
            object mainGateModule = null;
            gateRow = ClientDataCache.Instance.DataSet.GatewayTable.FindByid(tickerRow.gatewayId);
            if (gateRow != null)
            {
                mainGateModule = this._cfgModule.GetClientMainModuleObject(gateRow.typeName);

                if (mainGateModule != null)
                {
                    DateTime dtMainSessionStartTime;
                    DateTime dtMainSessionEndTime;
                    DateTime dtFixSessionEndTime;
                    ((IGateWorker)mainGateModule).GetSessionTime(tickerRow.id, out dtMainSessionStartTime, out dtMainSessionEndTime, out dtFixSessionEndTime);
                    // Of the three times reported, only dtFixSessionEndTime is returned to the
                    // caller.
                    retVal = dtFixSessionEndTime;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same mapping as in AddNewOrder: 11 for the COTIR item, 12 for anything else.
        /// </summary>
        public byte OrderType
        {
            get
            {
                return (this._cbOrderType.SelectedItem.ToString() == ResourceStrings.Instance.MSG_ORDER_TYPE_COTIR) ? (byte)11 : (byte)12;
            }
        }
        
        public bool IsSell
        {
            get
            {
                return this.ActionSell;
            }
        }

        /// <summary>
        /// The lot count is truncated by the int cast, matching the amount AddNewOrder sends.
        /// </summary>
        public int Amount
        {
            get
            {
                return (int)this._calcColInLot.Value;
            }
        }

        /// <summary>
        /// Returns the per-unit price editor, whereas AddNewOrder submits the per-lot value from
        /// _calcPriceInLot.
        /// </summary>
        public Decimal Price
        {
            get
            {
                return this._txtPrice.Value;
            }
        }

        public int Precision
        {
            get
            {
                return _nPrecis;
            }
        }

        /// <summary>
        /// Returns the order-entry controls in this fixed order as a typed Control array built
        /// through ArrayList.ToArray.
        /// </summary>
        public Control[] GetOrderControls()
        {
            return (System.Windows.Forms.Control[])(new ArrayList(new Object[]
                                                                    {
                                                                        this._tickerLookUpEdit,
                                                                        this._sectionLookUpEdit,
                                                                        this._clientLookUpEdit,
                                                                        this._userLookUpEdit,
                                                                        this._txtPrice,
                                                                        this._txtCol,
                                                                        this._btnBuySell,
                                                                        this._cbOrderType,
                                                                        this._spinCol,
                                                                        this._spinPrice,
                                                                        this._spinColLot,
                                                                        this._calcColInLot,
                                                                        this._calcPriceInLot,
                                                                        this._cbAddr,
                                                                        this._addrClientLookUpEdit
                                                                    }
                                                                )).ToArray(typeof(System.Windows.Forms.Control));
        }

        /// <summary>
        /// The three price editors are enabled or disabled together so per-unit and per-lot entry
        /// stay in step.
        /// </summary>
        public void EnablePriceCtrl(bool bEnabled)
        {
            this._txtPrice.Enabled = bEnabled;
            this._spinPrice.Enabled = bEnabled;
            this._calcPriceInLot.Enabled = bEnabled;
            if (this._txtPrice.Value == 0)
                this._txtPrice.Value = 0;
        }

        /// <summary>
        /// Any code other than 11 selects the CONTR item, so 12 and unexpected values such as 0
        /// behave alike.
        /// </summary>
        public void SetOrderType(byte orderType)
        {
            if (orderType == 11)
                this._cbOrderType.SelectedItem = ResourceStrings.Instance.MSG_ORDER_TYPE_COTIR;
            else
                this._cbOrderType.SelectedItem = ResourceStrings.Instance.MSG_ORDER_TYPE_CONTR;
        }

        public void EnableOrderType(bool bEnable)
        {
        }

        /// <summary>
        /// Returns true when setup completes. Any exception is shown through ClientLogger.ShowError
        /// and turns the result false instead of propagating. A null adrDeal sets up add mode with
        /// message entry on. A row first loads its ticker, price, amount and side, then enters
        /// reply mode when bReadOnly is set, or message mode otherwise.
        /// </summary>
        public bool LoadData(AdrDealsMessagesTableRow adrDeal, FormMode formMode, bool bReadOnly, 
            bool isAddrDeal, Guid targetAdrDealMessageId, bool onlyView)
        {
            bool retVal = false;

            // Reply ids are cleared first so values from a previous load cannot reach the next
            // addressed order sent from AddNewOrder.
            _isReplyAddrDealOrderId = Guid.Empty;
            _isReplyAddrOrderId = Guid.Empty;

            try
            {
                if (adrDeal == null)
                {
                    _formMode = FormMode.Add;
                    ConfigControls(true);

                    _ceAddrDeal.Checked = true;
                    // The handlers are called directly, so their dependent layout runs whether or
                    // not setting Checked raised the event.
                    _ceAddrDeal_CheckedChanged(null, null);
                    _cbAddr_CheckedChanged(null, null);
                    
                    // Clearing the ticker forces a fresh choice; AddNewOrder throws while it is
                    // null.
                    this._tickerLookUpEdit.EditValue = null;
                }
                else
                {
                    {
                        LoadData(adrDeal.tickerId,
                            Guid.Empty,
                            Guid.Empty, 
                            Guid.Empty,
                            adrDeal.price,
                            adrDeal.amount,
                            adrDeal.isBid, 
                            formMode,
                            false);
                    }

                    // Reply mode addresses the order back to the message sender. _cbAddr is
                    // checked, the addressee editor is cleared and locked, and _lastAddrClientId
                    // holds the sender, so AddNewOrder takes the addressed route with gate byte 1.
                    // Only the deal-message reply id is set, and _isReplyAddrOrderId stays empty.
                    if (bReadOnly == true)
                    {
                        ConfigControls(true);

                        _ceAddrDeal.Checked = false;
                        _ceAddrDeal_CheckedChanged(null, null);

                        _cbAddr.Checked = true;
                        _cbAddr.Enabled = true;
                        _cbAddr_CheckedChanged(null, null);
                        this._addrClientLookUpEdit.EditValue = null;
                        _lastAddrClientId = adrDeal.senderClientId;
                        _addrClientLookUpEdit.Enabled = false;

                        _isReplyAddr = true;

                        _isReplyAddrDealOrderId = targetAdrDealMessageId;

                        // View-only switches back to message mode and disables every control
                        // except Cancel.
                        if (onlyView == true)
                        {
                            _ceAddrDeal.Checked = true;
                            _ceAddrDeal_CheckedChanged(null, null);

                            DisableAll();
                            _btnCancel.Enabled = true;

                            this._dtDelayAddrOrder.Value = adrDeal.msgTime;
                            // The delay controls are shown read-only and checked only while the
                            // message time is still ahead of the estimated server time; otherwise
                            // they are hidden.
                            if ((DateTime.Now - ClientDataCache.Instance.DataCache.ServTimeSpan) < _dtDelayAddrOrder.Value)
                            {
                                this._ceDelayAddrOrder.Enabled = false;
                                this._dtDelayAddrOrder.Enabled = false;

                                this._ceDelayAddrOrder.Visible = true;
                                this._dtDelayAddrOrder.Visible = true;
                                this._ceDelayAddrOrder.Checked = true;
                            }
                            else
                            {
                                this._ceDelayAddrOrder.Visible = false;
                                this._dtDelayAddrOrder.Visible = false;
                            }

                            ConfigBrokerClient(adrDeal.senderClientId);
                        }
                    }
                    else
                    {
                        // Without bReadOnly the row is opened in message mode, with the same
                        // handler calls used in add mode applying the layout.
                        _ceAddrDeal.Checked = true;
                        _ceAddrDeal_CheckedChanged(null, null);
                        
                        _cbAddr_CheckedChanged(null, null);
                    }
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user here and not rethrown, so callers learn of failure
                // only from the false return.
                ClientLogger.ShowError(this, ex);
            }

            return retVal;
        }
    }
}
