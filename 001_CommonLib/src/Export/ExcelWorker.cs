/*
 * Exports a grid view's rows into an Excel worksheet through COM interop and keeps the sheet in
 * step with later refreshes of the grid's table. The constructor resolves the underlying DataTable
 * and the stored settings. PrepareToStart shows the settings dialog, opens Excel and subscribes to
 * the data cache's refresh events. StartExport writes the optional header row and the data, then
 * shows Excel. Each matching refresh rewrites the data block through PrintData, and EndExport
 * releases Excel and unsubscribes. The offsets, the header row count and the previous row count
 * are shared state that place every write.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data;
using DevExpress.Data;
using DevExpress.Data.Summary;
using DevExpress.XtraGrid.Columns;
using ClientLoader;
using System.Windows.Forms;
using System.Drawing;

namespace CommonLib.Export
{
    public class ExcelWorker:ExportBase
    {
        private Excel.Application _app;
        private Excel.Workbook _workbook;
        private Excel.Worksheet _worksheet;
        /// <summary>
        /// Table whose name is compared with the refresh event's sender; only refreshes of this
        /// table trigger a rewrite.
        /// </summary>
        private DataTable _dt;

        /// <summary>
        /// Rows written by the last PrintData, so a shorter refresh can delete the rows left over
        /// below the new data.
        /// </summary>
        private int _nPrevRowCount;
        /// <summary>
        /// 1 when a header row is printed, else 0; it shifts the data block down by that many rows.
        /// </summary>
        private int _nHeaderRowCount;

        private int _nColumnOffset;
        private int _nRowOffset;
        private ExcelExportParameters _exportParameters;
		/// <summary>
		/// Counts consecutive failed refreshes; a success resets it, and the export stops once it
		/// exceeds 5.
		/// </summary>
		private int _errCount;


        public ExcelWorker(GridViewEx gridView)
            : base(gridView)
        {
            // The grid may be bound to a DataTable, a DataView (its Table is used) or a
            // MergedDataSource; any other source is rejected below.
            _dt = gridView.GridControl.DataSource as DataTable;

            if (_dt == null)
            {
                var dv = gridView.GridControl.DataSource as DataView;
                if (dv == null)
                {
                    var mergedLocalDS = gridView.GridControl.DataSource as MergedDataSource;
                    if (mergedLocalDS != null)
                    {
                        _dt = mergedLocalDS.DataTable;
                    }
                }
                else
                {
                    _dt = dv.Table;
                }
            }

            if (_dt == null)
            {
                throw new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_UNKNOWN_DATA_SOURCE_TYPE);
            }

            // Reuses settings stored with the grid by an earlier export; when there are none, the
            // export starts from the defaults.
            _exportParameters = (ExcelExportParameters)gridView.GetExportParameters(ExportWorker.ExportMode.Excel);
            if (_exportParameters == null)
            {
                _exportParameters = new ExcelExportParameters();
                _exportParameters.ExportType = ExportWorker.ExportMode.Excel;
            }

        }

        /// <summary>
        /// Writes the captions of visible columns that are shown in the customization form into one
        /// row at StartRow, each placed by its VisibleIndex. For example, StartRow 3 and
        /// StartColumn 2 put VisibleIndex 0 in cell (3,2), with a light-gray solid fill.
        /// </summary>
        void PrintHeader()
        {
            GridColumn[] columns = new GridColumn[_gridView.Columns.Count];

            for (int i = 0; i < _gridView.Columns.Count; i++)
            {
                if (_gridView.Columns[i].Visible && _gridView.Columns[i].OptionsColumn.ShowInCustomizationForm)
                {
                    // The array is sized by the count of all columns, so any visible index fits; a
                    // slot stays null where the visible column is excluded from the customization
                    // form.
                    columns[_gridView.Columns[i].VisibleIndex] = _gridView.Columns[i];
                }
            }

            for (int i = 0; i < columns.Length; i++)
            {
                GridColumn col = columns[i];
                if (col != null)
                {
                    _worksheet.Cells[1 + _nRowOffset, i + 1 + _nColumnOffset] = col.Caption;
                    Excel.Range rng = (Excel.Range)_worksheet.Cells[1 + _nRowOffset, i + 1 + _nColumnOffset];
                    rng.Interior.Color = ColorTranslator.ToOle(Color.LightGray);
                    rng.Interior.Pattern = Excel.XlPattern.xlPatternSolid;
                }
            }
        }

        /// <summary>
        /// Returns the first column whose VisibleIndex equals ix, or null when none does.
        /// </summary>
        private GridColumn GetColumnByVisibleIx(int ix)
        {
            GridColumn retColumn = null;
            for (int i = 0; i < _gridView.Columns.Count; i++)
            {
                if (_gridView.Columns[i].VisibleIndex == ix)
                {
                    retColumn = _gridView.Columns[i];
                    break;

                }
            }

            return retColumn;
        }

        /// <summary>
        /// Writes all grid rows in one Value2 assignment of a 2-D array, then trims the rows left
        /// from a longer previous write. It runs at start and on every matching refresh.
        /// </summary>
        void PrintData()
        {
            if (_gridView.GridControl != null)
            {
                if (_gridView.RowCount > 0 && _gridView.Columns.Count > 0)
                {
                    GridColumn[] columns = new GridColumn[_gridView.Columns.Count];

                    for (int i = 0; i < _gridView.Columns.Count; i++)
                    {
                        if (_gridView.Columns[i].Visible && _gridView.Columns[i].OptionsColumn.ShowInCustomizationForm)
                        {
                            columns[_gridView.Columns[i].VisibleIndex] = _gridView.Columns[i];
                        }
                    }


                    // Width is the full column count, so trailing slots and excluded columns stay
                    // null and are written as empty cells.
                    object[,] arr = new object[_gridView.RowCount, _gridView.Columns.Count];
                    for (int rIx = 0; rIx < _gridView.RowCount; rIx++)
                    {
                        for (int colIx = 0; colIx < columns.Length; colIx++)
                        {
                            GridColumn col = columns[colIx];

                            object o;
                            if (col != null)
                            {
                                object val = _gridView.GetRowCellValue(rIx, col);
                                // Decimals are written as invariant strings with a dot separator
                                // instead of display text; other values are written as the grid
                                // shows them.
                                if (val is Decimal)
                                {
                                    o = ((Decimal)val).ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                                }
                                else
                                    o = _gridView.GetRowCellDisplayText(rIx, col);
                                if (o != null)
                                {
                                    arr[rIx, colIx] = o;
                                }
                            }
                        }
                    }

                    // Example: row offset 2, one header row, 10 rows, 5 columns and column offset
                    // 1 fill rows 4 to 13 and columns 2 to 6.
                    _worksheet.Range[_worksheet.Cells[1 + _nHeaderRowCount + _nRowOffset, 1 + _nColumnOffset], 
                            _worksheet.Cells[_gridView.RowCount + _nHeaderRowCount + _nRowOffset, _gridView.Columns.Count + _nColumnOffset]].Value2 = arr;
                }

                // Example: 12 rows before and 10 now, with the offsets above, delete rows 14 to 15
                // and shift the cells below up. With no rows now, the whole old block is removed.
                if (_nPrevRowCount > _gridView.RowCount)
                {


                    _worksheet.Range[_worksheet.Cells[1 + _gridView.RowCount + _nHeaderRowCount + _nRowOffset,1 + _nColumnOffset],
                        _worksheet.Cells[_nPrevRowCount + _nHeaderRowCount + _nRowOffset, _gridView.Columns.Count + _nColumnOffset]].Delete(Excel.XlDeleteShiftDirection.xlShiftUp);
                }
                _nPrevRowCount = _gridView.RowCount;
            }
        }

        /// <summary>
        /// Asks for the export settings, keeps them with the grid, then opens Excel: a new workbook (from the template
        /// when one is chosen, its first sheet named as asked unless the template has that sheet) or the chosen open
        /// workbook and sheet. Refreshes of the grid's table are followed from here on.
        /// </summary>
        public override bool PrepareToStart()
        {
            bool bResult = false;
            SelectExcelProp form = new SelectExcelProp(_exportParameters);

            if (form.ShowDialog() == DialogResult.OK)
            {
                _exportParameters = form.ExportParameters;
                _gridView.SetExportParameters(_exportParameters);

                _app = new Excel.Application();
                try
                {
                    if (_exportParameters.NewExcel)
                    {
                        _workbook = _app.Workbooks.Add(_exportParameters.UseTemplateFile ? (object)_exportParameters.TemplateFile : Type.Missing);
                        // A template may already contain the named sheet; otherwise the first
                        // sheet is renamed.
                        _worksheet = FindWorksheet(_exportParameters.WSName);
                        if (_worksheet == null)
                        {
                            _worksheet = (Excel.Worksheet)_workbook.Worksheets[1];
                            _worksheet.Name = _exportParameters.WSName;
                        }
                    }
                    else
                    {
                        // An existing workbook must contain the named sheet, or the export fails.
                        _workbook = _app.Workbooks.Open(_exportParameters.WBName);
                        _worksheet = FindWorksheet(_exportParameters.WSName);
                        if (_worksheet == null)
                            throw new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_UNKNOWN_EXCEL_WS);
                    }
                }
                catch
                {
                    // Any failure while opening the workbook or sheet quits the Excel instance
                    // just started before rethrowing, so it is not left running hidden.
                    _app.Quit();
                    _app = null;
                    throw;
                }

                // StartRow and StartColumn are 1-based, the offsets are added to Excel's 1-based cells.
                _nRowOffset = _exportParameters.StartRow - 1;
                _nColumnOffset = _exportParameters.StartColumn - 1;
                // A fresh export has nothing below the new data to delete.
                _nPrevRowCount = 0;
                _errCount = 0;

                // Subscribed last, once the sheet and the offsets are ready for PrintData.
                ConnectEvents();
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively; returns null when no sheet matches.
        /// </summary>
        private Excel.Worksheet FindWorksheet(string name)
        {
            foreach (Excel.Worksheet ws in _workbook.Worksheets)
            {
                if (ws.Name == name)
                    return ws;
            }
            return null;
        }

        public override bool StartExport()
        {
			if (_exportParameters.PrintHeader)
			{
				PrintHeader();
				// Set before PrintData, which starts the data on the row after the header.
				_nHeaderRowCount = 1;
			}
			else
			{
				_nHeaderRowCount = 0;
			}

			PrintData();

			// Excel is shown only after the first data block has been written.
			_app.Visible = true;

			return true;
        }

        private void ConnectEvents()
        {
            // The same handler serves all three caches and filters by table name itself.
            ClientDataCache.Instance.DataCache.TableRefreshed += new EventHandler(DataCache_TableRefreshed);
            ClientDataCache.Instance.DataCache.AutoRefreshOwnOrders.TableRefreshed += new EventHandler(DataCache_TableRefreshed);
            ClientDataCache.Instance.DataCache.AutoRefreshTables.TableRefreshed += new EventHandler(DataCache_TableRefreshed);
        }

        private void DisconnectEvents()
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            ClientDataCache.Instance.DataCache.TableRefreshed -= new EventHandler(DataCache_TableRefreshed);
            ClientDataCache.Instance.DataCache.AutoRefreshOwnOrders.TableRefreshed -= new EventHandler(DataCache_TableRefreshed);
            ClientDataCache.Instance.DataCache.AutoRefreshTables.TableRefreshed -= new EventHandler(DataCache_TableRefreshed);
        }


        public override void EndExport()
        {
            // The _app check makes a second call do nothing, for example after the refresh handler
            // has already ended the export.
            if (_app != null)
            {
                // Only an Excel instance whose workbook was created here is quit; when an existing
                // workbook was opened, Excel stays running for the user.
                if (_exportParameters.NewExcel)
                {
                    _workbook = null;
                    _app.Quit();
                }
                _app = null;


                // Forces a collection so the dropped COM wrappers can be finalized.
                GC.Collect(); 

                DisconnectEvents();
            }
        }

        void DataCache_TableRefreshed(object sender, EventArgs e)
        {
            try
            {
                // The sender carries the refreshed table's name; refreshes of other tables are
                // ignored.
                if (_dt != null && _dt.TableName == (string)sender)
                { 
                    PrintData();
                    _errCount = 0;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.ShowErrorInPanel(new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_ERROR_OUTPUT_DATA_TO_EXCEL, ex), false);


				// Example: five failures in a row keep the export running, and the sixth ends it
				// and unsubscribes, unless a success resets the count first. A failure in
				// EndExport is only logged.
				_errCount++;
				if (_errCount > 5)
				{
					try
					{
						EndExport();
					}
					catch (Exception ex2)
					{
						ClientLogger.ShowErrorInPanel(new Exception(SpbBSKnownLayer.Resources.ResourceStrings.Instance.MSG_ERROR_OUTPUT_DATA_TO_EXCEL, ex2), false);
					}
				}
				
			}
        }
    }
}
