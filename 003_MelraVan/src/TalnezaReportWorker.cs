/*
 * Builds a daily report in a new, visible Excel workbook from the cached order, deal and message
 * tables. GenerateReport collects today's rows into four DataItem lists. It looks up client and
 * ticker ids through the client cache and drops any row whose client or ticker is not found. It
 * then sorts three of the lists by ticker and copies a matching own order's price and amount onto
 * each addressed order. InnerGenerateReport writes three bordered sections to one worksheet:
 * addressed orders, deals with group subtotals and a grand total, and messages. GetGroup splits
 * consecutive rows into runs, and the lists are fields that nothing shown here ever empties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace MelraVan
{
    public class TalnezaReportWorker
    {
        /// <summary>
        /// One report row. CompareTo orders items by _ticker alone using string.CompareTo, which is
        /// culture-sensitive. List.Sort is unstable, so items that share a ticker may come out in
        /// any order relative to each other, and the cast throws if Sort ever compares against a
        /// non-DataItem.
        /// </summary>
        private class DataItem : IComparable
        {
            public string _ticker = "";
            public decimal _amount;
            public decimal _price;
            public decimal _turnover;
            /// <summary>
            /// Stays empty for items built from messages, since that pass never sets it.
            /// </summary>
            public string _client = "";

            /// <summary>
            /// Set only by the matching loop in GenerateReport from an item in _myOrders. They stay
            /// 0 when no match is found, and a zero amount leaves columns 6 and 7 blank in section
            /// 1.
            /// </summary>
            public decimal _fromTalnezaPrice; public decimal _fromTalnezaAmount;

            public int CompareTo(object obj)
            {
                DataItem a = (DataItem)obj;
                return _ticker.CompareTo(a._ticker);
            }

        }

        /// <summary>
        /// Today's orders from MyAddrOrdersTable, with _client resolved from clientId; feeds
        /// section 1.
        /// </summary>
        private List<DataItem> _ordersForMe = new List<DataItem>();
        /// <summary>
        /// Today's orders from MyOrdersTable, with _client resolved from targetClientId. Never
        /// written to the sheet; it is only searched to fill the _fromTalneza fields.
        /// </summary>
        private List<DataItem> _myOrders = new List<DataItem>();
        /// <summary>
        /// Today's deals with a resolved buyer; feeds section 2 and its totals.
        /// </summary>
        private List<DataItem> _myDeals = new List<DataItem>();
        /// <summary>
        /// Today's undeleted messages from matching senders; feeds section 3.
        /// </summary>
        private List<DataItem> _specialPart = new List<DataItem>();


        /// <summary>
        /// All four collection passes must finish before the sort and match, and
        /// InnerGenerateReport runs last because it reads the sorted lists. Exceptions from the
        /// Excel part propagate to the caller.
        /// </summary>
        public void GenerateReport()
        {
            //просмотр моих заявок
            foreach (SpbBSKnownLayer.MainDataset.OrderTableRow row in ClientLoader.OrderDataCache.Instance.MyAddrOrdersTable)
            {
                // Deleted rows and rows without a client id are skipped before any lookup.
                if (!row.deleted && !row.IsclientIdNull())
                {
                    SpbBSKnownLayer.MainDataset.ClientTableRow clr = ClientLoader.ClientDataCache.Instance.DataSet.ClientTable.FindByid(row.clientId);
                    if (clr == null)
                    {
                        continue;
                    }

                    SpbBSKnownLayer.MainDataset.TickerTableRow tr = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable.FindByid(row.tickerId);
                    if (tr == null)
                    {
                        continue;
                    }

                    // Only orders whose orderTime falls on the current local date are kept, and
                    // the time of day is ignored. An order at 00:05 and one at 23:55 today both
                    // qualify.
                    if (row.orderTime.Date == DateTime.Now.Date)
                    {
                        DataItem di = new DataItem();
                        di._ticker = tr.name;
                        di._amount = row.startAmountInUnits;
                        di._price = row.unitPrice;
                        di._client = clr.name;
                        _ordersForMe.Add(di);
                    }
                }
            }

            //просмотр чужих заявок
            foreach (SpbBSKnownLayer.MainDataset.OrderTableRow row in ClientLoader.OrderDataCache.Instance.MyOrdersTable)
            {
                // Same shape as the first pass, but the name stored in _client comes from
                // targetClientId. The matching loop later compares this name with the _client of
                // items in _ordersForMe.
                if (!row.deleted && !row.IstargetClientIdNull())
                {
                    SpbBSKnownLayer.MainDataset.ClientTableRow clr = ClientLoader.ClientDataCache.Instance.DataSet.ClientTable.FindByid(row.targetClientId);
                    if (clr == null)
                    {
                        continue;
                    }

                    SpbBSKnownLayer.MainDataset.TickerTableRow tr = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable.FindByid(row.tickerId);
                    if (tr == null)
                    {
                        continue;
                    }

                    if (row.orderTime.Date == DateTime.Now.Date)
                    {
                        DataItem di = new DataItem();
                        di._ticker = tr.name;
                        di._amount = row.startAmountInUnits;
                        di._price = row.unitPrice;
                        di._client = clr.name;
                        _myOrders.Add(di);
                    }
                }
            }

            //фильтр сделок
            foreach (SpbBSKnownLayer.MainDataset.DealTableRow dr in ClientLoader.ClientDataCache.Instance.DataSet.DealTable)
            {
                // Both seller and buyer ids must be present, although only the buyer is looked up
                // below.
                if (dr.IssellerClientIdNull() || dr.IsbuyerClientIdNull())
                    continue;

                // Deals are filtered by the date of their orderTime field.
                if (dr.orderTime.Date == DateTime.Now.Date)
                {
                    SpbBSKnownLayer.MainDataset.ClientTableRow buyerClr = ClientLoader.ClientDataCache.Instance.DataSet.ClientTable.FindByid(dr.buyerClientId);
                    // Deals whose buyer cannot be found, or whose buyer name contains "Pelbera",
                    // are skipped; section 3 below takes messages only from such senders.
                    if (buyerClr == null || buyerClr.name.IndexOf("Pelbera") >= 0)
                        continue;

                    SpbBSKnownLayer.MainDataset.TickerTableRow tr = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable.FindByid(dr.tickerId);
                    if (tr == null)
                    {
                        continue;
                    }

                    // Only deal items carry a turnover. It feeds the sum column and both levels of
                    // totals in section 2.
                    DataItem di = new DataItem();
                    di._ticker = tr.name;
                    di._amount = dr.amountInUnits;
                    di._price = dr.unitPrice;
                    di._turnover = dr.turnover;
                    di._client = buyerClr.name;
                    _myDeals.Add(di);

                }
            }

            //просмотр специальных адресных сообщений
            foreach (SpbBSKnownLayer.MainDataset.AdrDealsMessagesTableRow amr in ClientLoader.ClientDataCache.Instance.DataSet.AdrDealsMessagesTable)
            {
                SpbBSKnownLayer.MainDataset.ClientTableRow senderClr = ClientLoader.ClientDataCache.Instance.DataSet.ClientTable.FindByid(amr.senderClientId);
                // A message counts only if it is not deleted and its sender name contains
                // "Pelbera".
                if (!amr.deleted && senderClr != null && senderClr.name.IndexOf("Pelbera") >= 0)
                {
                    SpbBSKnownLayer.MainDataset.TickerTableRow tr = ClientLoader.ClientDataCache.Instance.DataSet.TickerTable.FindByid(amr.tickerId);
                    if (tr == null)
                    {
                        continue;
                    }

                    if (amr.msgTime.Date == DateTime.Now.Date)
                    {
                        // _client and _turnover keep their defaults here; section 3 shows only
                        // ticker, amount and price.
                        DataItem di = new DataItem();
                        di._ticker = tr.name;
                        di._amount = amr.amountInUnits;
                        di._price = amr.unitPrice;
                        _specialPart.Add(di);
                    }
                }
            }


            // Sorting puts equal tickers next to each other, which the group runs in
            // InnerGenerateReport depend on. _myOrders stays unsorted because it is only searched
            // linearly.
            _ordersForMe.Sort();
            _myDeals.Sort();
            _specialPart.Sort();

            // For each addressed order, the first item in _myOrders with the same ticker and the
            // same client name (ordinal ==) is copied in. The break stops at that first hit, so
            // later duplicates are ignored. The cost is the product of the two counts, e.g. 200 ×
            // 300 = 60,000 comparisons.
            for (int i = 0; i < _ordersForMe.Count; i++)
            {
                for (int k = 0; k < _myOrders.Count; k++)
                {
                    if (_ordersForMe[i]._ticker == _myOrders[k]._ticker &&
                        _ordersForMe[i]._client == _myOrders[k]._client)
                    {
                        _ordersForMe[i]._fromTalnezaPrice = _myOrders[k]._price;
                        _ordersForMe[i]._fromTalnezaAmount = _myOrders[k]._amount;
                        break;
                    }
                }
            }


            InnerGenerateReport();
        }

        /// <summary>
        /// Returns the part of the ticker from its first underscore up to, but not including, the
        /// second, with the leading underscore kept. For example, "AB_CD_EF" gives i = 2, m = 5 and
        /// Substring(2, 3) = "_CD". With no underscore, or only one, the whole ticker comes back,
        /// so "AB_CD" is its own group. A null ticker throws.
        /// </summary>
        private string GetGroup(string ticker)
        {
            string s = "";
            int i = ticker.IndexOf("_");
            if (i >= 0)
            {
                int m = ticker.IndexOf("_", i + 1);
                // m is either -1 or greater than i, because the search starts after i; the check
                // only tells those two cases apart.
                if (m > i)
                {
                    s = ticker.Substring(i, m - i);
                }
                else
                {
                    s = ticker;
                }
            }
            else
            {
                s = ticker;
            }

            return s;
        }

        /// <summary>
        /// Writes the sheet from top to bottom with index as the running row cursor. The timestamp
        /// is at row 2 and the section 1 header at row 5, and sections 2 and 3 start after whatever
        /// rows the previous section used. Cells are addressed 1-based as (row, column).
        /// </summary>
        private void InnerGenerateReport()
        {
            Excel.Application app = null;

            try
            {
                app = new Excel.Application();
                Excel.Workbook wb = app.Workbooks.Add("");
                wb.Title = "Report";
                // Adds one new sheet; with Before and After both missing, Excel places it before
                // the active sheet.
                Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets.Add(System.Type.Missing, System.Type.Missing, 1, System.Type.Missing);
                ws.Name = "Report";
                ws.Cells[1, 1].EntireColumn.ColumnWidth = 45;
                ws.Cells[1, 2].EntireColumn.ColumnWidth = 14;
                ws.Cells[1, 3].EntireColumn.ColumnWidth = 14;
                ws.Cells[1, 4].EntireColumn.ColumnWidth = 14;
                ws.Cells[1, 5].EntireColumn.ColumnWidth = 36;
                ws.Cells[1, 6].EntireColumn.ColumnWidth = 14;
                ws.Cells[1, 7].EntireColumn.ColumnWidth = 14;

                // The timestamp is local time shifted back by ServTimeSpan from the data cache.
                // With a span of ten minutes, a report made at 14:30 shows 14:20.
                DateTime dt = DateTime.Now - ClientLoader.ClientDataCache.Instance.DataCache.ServTimeSpan;
                ws.Cells[2, 1] = string.Format("По состоянию на {0}", dt.ToString("HH:mm dd.MM.yyyy"));

                ws.Cells[4, 1] = "1.Спрос на АО «Биржа «Санкт-Петербург»";
                ws.Cells[4, 1].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Blue);

                // Columns 4 and 5 are merged on every row of section 1, header included, so the
                // sender name spans both.
                ws.Range[ws.Cells[5, 4], ws.Cells[5, 5]].Merge();
                int header3Row = 5;

                ws.Cells[header3Row, 1] = "Инструмент";
                ws.Cells[header3Row, 2] = "Спрос";
                ws.Cells[header3Row, 3] = "Цена";
                ws.Cells[header3Row, 4] = "Отправитель";
                ws.Cells[header3Row, 6] = "Встр. объем";
                ws.Cells[header3Row, 7] = "Встр. цена";
                ws.Range[ws.Cells[header3Row, 1], ws.Cells[header3Row, 7]].Font.Bold = true;


                int index = header3Row + 1;
                string group = "";
                // When the group changes between consecutive items, one empty row, itself merged
                // over columns 4 and 5, goes in before the new group's first row. group starts
                // empty, so no gap appears above the first item. Tickers are sorted whole while
                // GetGroup takes the middle part, so items of one group that are not adjacent form
                // separate runs.
                for (int i = 0; i < _ordersForMe.Count; i++)
                {
                    string tmpGroup = GetGroup(_ordersForMe[i]._ticker);
                    if (group != "" && tmpGroup != group)
                    {
                        ws.Range[ws.Cells[index, 4], ws.Cells[index, 5]].Merge();
                        index++;
                    }
                    group = tmpGroup;

                    ws.Range[ws.Cells[index, 4], ws.Cells[index, 5]].Merge();

                    ws.Cells[index, 1] = _ordersForMe[i]._ticker;
                    // Numbers are written as invariant-culture strings, so the decimal separator
                    // is a period whatever the current culture. NumberFormat then sets thousands
                    // grouping with no decimals.
                    ws.Cells[index, 2] = _ordersForMe[i]._amount.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 2].NumberFormat = "#,##0";
                    ws.Cells[index, 3] = _ordersForMe[i]._price.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 3].NumberFormat = "#,##0";
                    ws.Cells[index, 4] = _ordersForMe[i]._client;

                    // The counter columns are filled only when a matching own order with a
                    // positive amount was found; otherwise they stay blank.
                    if (_ordersForMe[i]._fromTalnezaAmount > 0)
                    {
                        ws.Cells[index, 6] = _ordersForMe[i]._fromTalnezaAmount.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                        ws.Cells[index, 6].NumberFormat = "#,##0";
                        ws.Cells[index, 7] = _ordersForMe[i]._fromTalnezaPrice.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                        ws.Cells[index, 7].NumberFormat = "#,##0";
                    }
                    index++;
                }

                // Borders run from the header row to the last written row; with no items that is
                // row 5 alone.
                Excel.Range r = ws.Range[ws.Cells[5, 1], ws.Cells[index - 1, 7]];
                r.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;

                // With no items one extra row is skipped, so index goes 6 → 7 → 8. With three
                // items it goes 9 → 10.
                if (_ordersForMe.Count <= 0)
                    index++;

                index++;

                ws.Cells[index, 1] = "2.Продажи на АО «Биржа «Санкт - Петербург»";
                ws.Cells[index, 1].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Blue);
                index++;

                // The buyer name spans columns 5 to 7 on the header and on every data row.
                ws.Range[ws.Cells[index, 5], ws.Cells[index, 7]].Merge();

                int header5Row = index;

                ws.Cells[index, 1] = "Продукт";
                ws.Cells[index, 2] = "Объем по сделке, тн.";
                ws.Cells[index, 3] = "Цена, р./т.";
                ws.Cells[index, 4] = "Сумма, руб.";
                ws.Cells[index, 5] = "Покупатель";
                ws.Range[ws.Cells[header5Row, 1], ws.Cells[header5Row, 5]].Font.Bold = true;
                index++;

                group = "";
                // clientCounter counts deal rows in the current group run, not distinct clients.
                // The _client sums hold that run's totals, while the _all sums cover the whole
                // section.
                int clientCounter = 0;
                decimal sumAmount_client = 0;
                decimal sumTurnover_client = 0;
                decimal sumAmount_all = 0;
                decimal sumTurnover_all = 0;
                for (int i = 0; i < _myDeals.Count; i++)
                {
                    string tmpGroup = GetGroup(_myDeals[i]._ticker);
                    // On a group change the row at index becomes a separator. It gets the previous
                    // run's bold amount and turnover subtotals only when that run had more than
                    // one deal; otherwise it stays empty. Either way the run counters reset. For
                    // example, deals of 10 t and 15 t in one run give a bold subtotal of 25.
                    if (group != "" && tmpGroup != group)
                    {
                        ws.Range[ws.Cells[index, 5], ws.Cells[index, 7]].Merge();

                        if (clientCounter > 1)
                        {
                            ws.Cells[index, 2] = sumAmount_client.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                            ws.Cells[index, 2].NumberFormat = "#,##0";
                            ws.Cells[index, 4] = sumTurnover_client.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                            ws.Cells[index, 4].NumberFormat = "#,##0.00";
                            ws.Range[ws.Cells[index, 1], ws.Cells[index, 5]].Font.Bold = true;
                        }
                        index++;

                        clientCounter = 0;
                        sumAmount_client = 0;
                        sumTurnover_client = 0;
                    }
                    group = tmpGroup;

                    ws.Range[ws.Cells[index, 5], ws.Cells[index, 7]].Merge();

                    ws.Cells[index, 1] = _myDeals[i]._ticker;
                    ws.Cells[index, 2] = _myDeals[i]._amount.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 2].NumberFormat = "#,##0";
                    ws.Cells[index, 3] = _myDeals[i]._price.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 3].NumberFormat = "#,##0";
                    ws.Cells[index, 4] = _myDeals[i]._turnover.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 4].NumberFormat = "#,##0.00";
                    ws.Cells[index, 5] = _myDeals[i]._client;

                    sumAmount_client += _myDeals[i]._amount;
                    sumTurnover_client += _myDeals[i]._turnover;
                    sumAmount_all += _myDeals[i]._amount;
                    sumTurnover_all += _myDeals[i]._turnover;
                    clientCounter++;
                    index++;
                }

                // The last run never meets a group change inside the loop, so its subtotal or
                // empty separator row is handled here. The index++ after it runs even with no
                // deals, which leaves one blank row under the header.
                if (clientCounter > 1)
                {
                    ws.Cells[index, 2] = sumAmount_client.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 2].NumberFormat = "#,##0";
                    ws.Cells[index, 4] = sumTurnover_client.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 4].NumberFormat = "#,##0.00";
                    ws.Range[ws.Cells[index, 1], ws.Cells[index, 5]].Font.Bold = true;
                }
                index++;

                // The border includes the trailing subtotal or separator row and spans columns 1
                // to 7.
                r = ws.Range[ws.Cells[header5Row, 1], ws.Cells[index - 1, 7]];
                r.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;

                // With no deals the totals row moves one more row down.
                if (_myDeals.Count <= 0)
                    index++;

                // The grand totals add up every deal in the section, including runs of a single
                // deal, and show zeros when there are none.
                ws.Cells[index, 1] = "Итого:";
                ws.Cells[index, 1].HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

                ws.Cells[index, 2] = sumAmount_all.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                ws.Cells[index, 2].NumberFormat = "#,##0";
                ws.Cells[index, 4] = sumTurnover_all.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                ws.Cells[index, 4].NumberFormat = "#,##0.00";

                ws.Range[ws.Cells[index, 1], ws.Cells[index, 5]].Font.Bold = true;
                // Moving two rows leaves one blank row before section 3.
                index += 2;

                ws.Cells[index, 1] = "3. Предложение на АО «Биржа «Санкт-Петербург»";
                ws.Cells[index, 1].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Blue);
                index++;

                int header7Row = index;

                ws.Cells[index, 1] = "Продукт";
                ws.Cells[index, 2] = "Объем по сделке, тн.";
                ws.Cells[index, 3] = "Цена, р./т.";
                ws.Range[ws.Cells[header7Row, 1], ws.Cells[header7Row, 3]].Font.Bold = true;
                index++;

                // Section 3 has no grouping or totals; each message is one row, in ticker order.
                for (int i = 0; i < _specialPart.Count; i++)
                {
                    ws.Cells[index, 1] = _specialPart[i]._ticker;
                    ws.Cells[index, 2] = _specialPart[i]._amount.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 2].NumberFormat = "#,##0";

                    ws.Cells[index, 3] = _specialPart[i]._price.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                    ws.Cells[index, 3].NumberFormat = "#,##0";
                    index++;
                }

                // With no messages, index - 1 equals header7Row, so the border covers only the
                // header.
                r = ws.Range[ws.Cells[header7Row, 1], ws.Cells[index - 1, 3]];
                r.Borders[Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlInsideVertical].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
                r.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;

                // Making Excel visible hands the workbook to the user. Clearing app afterwards is
                // what stops the finally block from quitting it.
                app.Visible = true;
                app = null;
            }
            finally
            {
                // Runs whether or not building the sheet threw; if the report was not shown,
                // the Excel process is told to quit.
                if (app != null)
                {
                    // GC.Collect after dropping the reference forces a collection, so the COM
                    // wrappers for the application and the objects taken from it can be released.
                    // Any exception still propagates afterwards, since there is no catch.
                    app.Quit();
                    app = null;
                    GC.Collect();
                }
            }
        }
    }

}
