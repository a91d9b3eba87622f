/*
 * Exports deals and archived quote candles for selected tickers into MetaStock data files, then
 * keeps deal files growing from live table updates. The constructor restores saved parameters, and
 * PrepareToStart shows the settings dialog, saves the choice and creates the file helper, so it
 * must run before StartExport. ExportAll clears the target files, optionally preloads existing
 * quote files into the candle cache, and downloads newer candles on a pool thread behind a modal
 * progress form. DownloadComplete returns to the UI thread, writes everything and subscribes to
 * row events; EndExport unsubscribes. Failed deal writes are queued per ticker and retried.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;
using ClientLoader;
using SpbBSKnownLayer.Framework;
using static SpbBSKnownLayer.MainDataset;

namespace CommonLib.Export
{
	/// <summary>
	/// Класс преобразования данных из таблиц котировок сделок в формат MetaStock
	/// </summary>
	public class MetaStockWorker : ExportBase
	{		
		/// <summary>
		/// Таблица сделок
		/// </summary>
		private DataTable	_dtDealTable;

		/// <summary>
		/// Таблица котировок
		/// </summary>
		private DataTable	_dtQuotTable;
		
		/// <summary>
		/// Параметры экспорта
		/// </summary>
		MetaStockExportParameters _exportParameters;

		/// <summary>
		/// Created in PrepareToStart from the chosen directory; every file read and write goes
		/// through it, so it stays null until the dialog is confirmed with at least one ticker.
		/// </summary>
		MetaStockHelper _metaStockHelper;

		/// <summary>
		/// Имя файла, где храняться параметры экспорта
		/// </summary>
		string _paramFileName;

		/// <summary>
		/// Record, которых не получилось записать. 
		/// </summary>
		Hashtable _failedWrittenRecords;

		/// <summary>
		/// Form Downloading. 
		/// </summary>
		DownloadDataForm _downloadDataForm;

		IBSHost _iBSHost;

		/// <summary>
		/// Candle cache keyed by ticker and interval; filled from existing files and by the
		/// download thread, then written out by ExportAllQuotRecords.
		/// </summary>
		private ArcQuotTablesWorker _arcQuotTablesWorker;

		public MetaStockWorker(GridViewEx gridView, string paramFileName, IBSHost iBSHost) : base(gridView)
		{
			_iBSHost = iBSHost;
			_paramFileName = paramFileName;			

			_dtDealTable = ClientDataCache.Instance.DataSet.DealTable;			
			_dtQuotTable = ClientDataCache.Instance.DataSet.QuotationTable;

			// Returns defaults when the file is missing or cannot be deserialized, so a first run
			// starts with empty ticker lists.
			_exportParameters = LoadExportParameters();
			if (_exportParameters == null) 
			{
				_exportParameters = new MetaStockExportParameters();
			}
			_failedWrittenRecords = new Hashtable();
			_arcQuotTablesWorker = new ArcQuotTablesWorker();
		}

		/// <summary>
		/// Подготовка к экспорту - загрузка параметров
		/// </summary>
		/// <returns>true if OK и false в противном случае</returns>
		public override bool PrepareToStart()
		{
			bool flg = false;
			SelectMetaStockProp selectForm = new SelectMetaStockProp(_exportParameters);
			// Candles cached by an earlier run are dropped so this run rebuilds them from files or
			// the server.
			_arcQuotTablesWorker.Clear();

			if (selectForm.ShowDialog() == DialogResult.OK) 
			{
				_exportParameters = selectForm.ExportParameters;

				// Parameters are persisted even when no ticker was chosen; a write failure throws
				// out of this method.
				SaveExportParameters(_exportParameters);

				// The helper is created and true returned only when at least one deal or quote
				// ticker is configured; otherwise StartExport would have no helper to write with.
				if (_exportParameters._dtTickerForDeals.Rows.Count > 0 || _exportParameters._dtTickerForQuot.Rows.Count > 0) 
				{
					_metaStockHelper = new MetaStockHelper(_exportParameters.MetaStockDirectory);
					flg = true;
				}
			}
			return flg;
		}

		/// <summary>
		/// Выполнение после экспорта
		/// </summary>
		public override void EndExport()
		{
			DisconnectEvents();
		}

		public override bool StartExport()
		{
			// When quote tickers exist, ExportAll blocks in a modal progress dialog until the
			// download finishes or is cancelled.
			ExportAll();
			return true;
		}

		/// <summary>
		/// Экспорт котировок из ARQUOTATION_ARH
		/// </summary>
		private void ExportAllQuotRecords()
		{
			Guid tickerId;
			AcrQuotationFactory.IntervalType intervalType;
			ArcCandelsTemplDataTable dtArcQuot = null;
			ArrayList records = new ArrayList();

			foreach (DataRow r in _exportParameters._dtTickerForQuot.Rows) 
			{
				tickerId = (Guid)r["tickerId"];
				intervalType = (AcrQuotationFactory.IntervalType)r["interval"];

				// Each quote file is rewritten from scratch; candles preloaded from it are already
				// in the cache, trimmed as in ReadQuotDataFromFiles.
				_metaStockHelper.ClearQuotDatFile((string)r["datFile"], intervalType);

				dtArcQuot = _arcQuotTablesWorker.GetTable(tickerId, intervalType);
				if (dtArcQuot != null) 
				{
					records.Clear();

					foreach (ArcCandelsTemplRow aRow in dtArcQuot) 
					{
						records.Add(aRow);
					}

					_metaStockHelper.WriteRecords((string)r["datFile"], (ArcCandelsTemplRow[])records.ToArray(typeof(ArcCandelsTemplRow)), intervalType);
				}
			}			
		}

		/// <summary>
		/// Ecport All Deals
		/// </summary>
		private void ExportAllDealRecords()
		{
			// Groups deal rows by ticker in table order, keeping only tickers listed for deal
			// export; each record carries order time, price as Val1 and amount as Val2.
			Hashtable sortedRows = new Hashtable();

			foreach (DealTableRow row in _dtDealTable.Rows) 
			{
				if (_exportParameters.FindDealsExpParamRowByTickerId(row.tickerId) != null) 
				{
					if (sortedRows[row.tickerId] == null) 
					{
						sortedRows[row.tickerId] = new ArrayList();
					}
					((ArrayList)sortedRows[row.tickerId]).Add(new SimpleMetaStockRecord(row.orderTime, (float)row.price, row.amount));
				}
			}

			// Сохраняем
			foreach (Guid tickerId in sortedRows.Keys) 
			{
				ExportRecords(tickerId, (SimpleMetaStockRecord[])((ArrayList)sortedRows[tickerId]).ToArray(typeof(SimpleMetaStockRecord)));
			}			
		}

		/// <summary>
		/// Поток по закачке данных. 
		/// </summary>
		/// <param name="state"></param>
		private void DownloadQuotDataThread(object state)
		{
			// Stays false on cancel or exception, so the finally block reports failure and nothing
			// is exported.
			bool bComplete = false;
			try 
			{
				ArcCandelsTemplDataTable dt = null;
				int intervalNumber = 0;
				Guid tickerId;
				AcrQuotationFactory.IntervalType intervalType;
				ArcCandelsTemplDataTable dtArch = null;
				// Первоначальная закачка данных. 
				// Просто download.
				Hashtable intervalNumbers = new Hashtable(); 
				foreach (DataRow row in _exportParameters._dtTickerForQuot.Rows) 
				{
					_downloadDataForm.SetDescriptionText(string.Format("Загрузка: {0}", (string)row["secName"]));

					tickerId = (Guid)row["tickerId"];
					intervalType = (AcrQuotationFactory.IntervalType)row["interval"];

					dtArch = _arcQuotTablesWorker.GetTable(tickerId, intervalType); 
					// Download resumes after the newest cached candle: with a last intervalNumber
					// of 120 the first request asks for 121, and an empty cache starts at 0.
					if (dtArch.Count > 0) 
					{
						intervalNumber = dtArch[dtArch.Count - 1].intervalNumber;
						intervalNumber++;
					} 
					else 
					{
						intervalNumber = 0;
					}
				
					// Pages are fetched until the result is null or empty; each page is copied
					// into the cache on the next iteration and the start moves past its last
					// candle, e.g. a page ending at 180 makes the next request start at 181.
					do 
					{
						if (dt != null && dt.Count > 0) 
						{
							foreach (ArcCandelsTemplRow rowQuot in dt) 
							{
								// A row whose copy or add throws is skipped and the rest of the
								// page is still added.
								try 
								{
									ArcCandelsTemplRow arcRow = dtArch.NewArcCandelsTemplRow();
									arcRow.intervalNumber = rowQuot.intervalNumber;
									arcRow.openPrice = rowQuot.openPrice;
									arcRow.closePrice = rowQuot.closePrice;
									arcRow.highPrice = rowQuot.highPrice;
									arcRow.lowPrice = rowQuot.lowPrice;
									arcRow.volume = rowQuot.volume;
									
									dtArch.AddArcCandelsTemplRow(arcRow);
									arcRow.AcceptChanges();
								}
								catch 
								{}
							}
							intervalNumber = dt[dt.Count - 1].intervalNumber;
							intervalNumber++;
						}

						dt = ClientDataCache.Instance.DataCache.GetArcQuotationData(tickerId, intervalNumber, intervalType);
						
						// Cancel is checked after every request; returning still runs the finally
						// block, which closes the form with a false result.
						if (_downloadDataForm.CancelDownload) 
						{
							return;
						}						
					} while (dt != null && dt.Count > 0);
					
					intervalNumbers[row] = intervalNumber;
                }
              
				// Second pass over the same rows, resuming from each recorded start number, so
				// candles that became available while later tickers were downloading are fetched
				// too. It repeats the first loop's copy-and-fetch steps.
				foreach (DataRow row in intervalNumbers.Keys) 
				{
					intervalNumber = (int)intervalNumbers[row];
					tickerId = (Guid)row["tickerId"];
					intervalType = (AcrQuotationFactory.IntervalType)row["interval"];

					dtArch = _arcQuotTablesWorker.GetTable(tickerId, intervalType); 

					do 
					{
						if (dt != null && dt.Count > 0) 
						{
							foreach (ArcCandelsTemplRow rowQuot in dt) 
							{
								try 
								{
									ArcCandelsTemplRow arcRow = dtArch.NewArcCandelsTemplRow();
									arcRow.intervalNumber = rowQuot.intervalNumber;
									arcRow.openPrice = rowQuot.openPrice;
									arcRow.closePrice = rowQuot.closePrice;
									arcRow.highPrice = rowQuot.highPrice;
									arcRow.lowPrice = rowQuot.lowPrice;
									arcRow.volume = rowQuot.volume;
									
									dtArch.AddArcCandelsTemplRow(arcRow);
									arcRow.AcceptChanges();
								}
								catch 
								{}
							}
							intervalNumber = dt[dt.Count - 1].intervalNumber;
							intervalNumber++;
						}

						dt = ClientDataCache.Instance.DataCache.GetArcQuotationData(tickerId, intervalNumber, intervalType);
						
						if (_downloadDataForm.CancelDownload) 
						{
							return;
						}						
					} while (dt != null && dt.Count > 0);
					
				}
				
				bComplete = true;
            }
			catch(Exception ex) 
			{
				ClientLogger.ShowErrorInPanel(ex, false);
			}
			finally 
			{
				DownloadComplete(bComplete);
			}			
		}

		/// <summary>
		/// Load stock quots from file
		/// </summary>
		private void ReadQuotDataFromFiles()
		{
			Guid tickerId;
			AcrQuotationFactory.IntervalType intervalType;
			ArcCandelsTemplDataTable dtArcQuot = null;
			string datFileName;

			foreach (DataRow r in _exportParameters._dtTickerForQuot.Rows) 
			{
				tickerId = (Guid)r["tickerId"];
				intervalType = (AcrQuotationFactory.IntervalType)r["interval"];

				datFileName = (string)r["datFile"];

				dtArcQuot = _arcQuotTablesWorker.GetTable(tickerId, intervalType);
				_metaStockHelper.ReadQuotDataFromFile(datFileName, intervalType, dtArcQuot);
				// Large caches are trimmed from the oldest end: at 65000 rows the 25000 leading
				// rows are removed and 40000 remain; at 60000 or fewer nothing is removed.
				if (dtArcQuot.Count > 60000)
				{
					for (int i=0, count = dtArcQuot.Count-40000; i<count; i++)
					{
						// Delete followed by AcceptChanges removes the row from the collection, so
						// index 0 moves to the next oldest row on each pass.
						DataRow dr = dtArcQuot.Rows[0];
						dr.Delete();
						dr.AcceptChanges();
					}
				}
			}
		}

		/// <summary>
		/// Экспорт всех типов данных
		/// </summary>
		private void ExportAll()
		{
			foreach (DataRow r in _exportParameters._dtTickerForDeals.Rows) 
			{
				_metaStockHelper.ClearDealDatFile((string)r["datFile"]);
			}
			
			if (_exportParameters._dtTickerForQuot.Rows.Count > 0) 
			{
				// A full refresh empties the quote files and the download starts at interval 0;
				// otherwise the files are read back so only newer candles are requested.
				if (_exportParameters.FullQuotRefresh) 
				{
					foreach (DataRow r in _exportParameters._dtTickerForQuot.Rows) 
					{
						_metaStockHelper.ClearQuotDatFile((string)r["datFile"], (AcrQuotationFactory.IntervalType)r["interval"]);
					}
				}
				else 
				{
					ReadQuotDataFromFiles();
				}
				
				_downloadDataForm = new DownloadDataForm();
				// The form must exist before the thread starts because the thread writes status
				// text to it; ShowDialog then blocks until DownloadComplete closes it.
				ThreadPool.QueueUserWorkItem(new WaitCallback(DownloadQuotDataThread));
				_downloadDataForm.ShowDialog();				
			}
			else 
			{
				// Without quote tickers nothing is downloaded, so deals are written at once and
				// live updates begin.
				ExportAllDealRecords();
				ConnectEvents();				
			}					
		}
		
		/// <summary>
		/// Method delegate
		/// </summary>
		/// <param name="bComplete"></param>
		private delegate void DownloadCompleteDelegate(bool bComplete);
		/// <summary>
		/// Invoke re-enters this method on the main window's thread and waits, since the form and
		/// the table event subscriptions are touched here.
		/// </summary>
		private void DownloadComplete(bool bComplete)
		{
			if (_iBSHost.GetMainWnd().InvokeRequired) 
			{
				_iBSHost.GetMainWnd().Invoke(new DownloadCompleteDelegate(DownloadComplete), new object[]{bComplete});
				return;
			}
			try 
			{
				// Setting DialogResult ends the ShowDialog call in ExportAll; the form closes on
				// cancel too, but only a complete download writes files and starts live updates.
				_downloadDataForm.DialogResult = DialogResult.OK;
				_downloadDataForm.Close();
				if (bComplete) 
				{
					ExportAllDealRecords();
					ExportAllQuotRecords();
					ConnectEvents();
				}
			}
			catch (Exception ex) 
			{
				ClientLogger.ShowErrorInPanel(ex, false);
			}
		}

		/// <summary>
		/// Подключиться к событиям для получения данных
		/// </summary>
		private void ConnectEvents()
		{
			// Handlers are attached only for data kinds with configured tickers; DisconnectEvents
			// applies the same tests, and removal by a new delegate works because delegates
			// compare by target and method.
			if (_exportParameters._dtTickerForDeals.Rows.Count > 0) 
			{
				_dtDealTable.RowChanged += new DataRowChangeEventHandler(_dtDealTable_RowChanged);
			}
			
			if (_exportParameters._dtTickerForQuot.Rows.Count > 0) 
			{
				_dtQuotTable.RowChanged += new DataRowChangeEventHandler(_dtQuotTable_RowChanged);
			}
		}

		/// <summary>
		/// Отключиться от событий, если экспорт окончен
		/// </summary>
		private void DisconnectEvents()
		{
			if (_exportParameters._dtTickerForDeals.Rows.Count > 0) 
			{
				_dtDealTable.RowChanged -= new DataRowChangeEventHandler(_dtDealTable_RowChanged);
			}
			
			if (_exportParameters._dtTickerForQuot.Rows.Count > 0) 
			{
				_dtQuotTable.RowChanged -= new DataRowChangeEventHandler(_dtQuotTable_RowChanged);
			}
		}

		/// <summary>
		/// Event, если строка изменилась
		/// </summary>
		private void _dtDealTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			try 
			{
				DataRowAction action = e.Action;

				// Only added deal rows are exported, one record per row, using the same time,
				// price and amount mapping as the bulk export.
				if (action == DataRowAction.Add) 
				{
					DealTableRow row = (DealTableRow)e.Row;
					if (_exportParameters.FindDealsExpParamRowByTickerId(row.tickerId) != null) 
					{ // - because we saved only amount & closeprice
						ExportRecords(row.tickerId, new SimpleMetaStockRecord[] {new SimpleMetaStockRecord(row.orderTime, (float)row.price, row.amount)});
					}
				}				
			}
			catch(Exception ex) 
			{
				ClientLogger.ShowErrorInPanel(ex, false);
			}
		}

		/// <summary>
		/// Event, если строка изменилась
		/// </summary>
		private void _dtQuotTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			try 
			{
				DataRowAction action = e.Action;
			}
			catch(Exception ex) 
			{
				ClientLogger.ShowErrorInPanel(ex, false);
			}
		}

		/// <summary>
		/// Экспорт записей сделок тикера
		/// </summary>
		/// <param name="tickerId">Идентификатор тикера</param>
		/// <param name="simpleRecords">Массив записей</param>
		private void ExportRecords(Guid tickerId, SimpleMetaStockRecord[] simpleRecords)
		{
			// Если какие то записи остались неэкспортированные перед этим
			if (_failedWrittenRecords[tickerId] != null) 
			{
				// Pending records for this ticker are retried first; the queue is dropped only if
				// the whole retry succeeds, and an empty queue is simply removed.
				if (((ArrayList)_failedWrittenRecords[tickerId]).Count > 0) 
				{
					SimpleMetaStockRecord[] failedList = (SimpleMetaStockRecord[])((ArrayList)_failedWrittenRecords[tickerId]).ToArray(typeof(SimpleMetaStockRecord));
					
					DataRow findRow = _exportParameters.FindDealsExpParamRowByTickerId(tickerId);
					if (_metaStockHelper.WriteRecords((string)findRow["datFile"], failedList)) 
					{
						_failedWrittenRecords.Remove(tickerId);							
					}					
				} 
				else 
				{
					_failedWrittenRecords.Remove(tickerId);
				}						
			}

			// Если записи успешно экспортированны
			if (_failedWrittenRecords[tickerId] == null) 
			{
				// With no pending queue the new records are written directly and, on failure,
				// start the queue; if the retry failed, they are queued behind the pending ones,
				// keeping arrival order.
				DataRow findRow = _exportParameters.FindDealsExpParamRowByTickerId(tickerId);
				if (!_metaStockHelper.WriteRecords((string)findRow["datFile"], simpleRecords)) 
				{
					// добавить в массив записей, которые не получилось добавить
					if (_failedWrittenRecords[tickerId] == null) 
					{
						_failedWrittenRecords[tickerId] = new ArrayList();
					}
					((ArrayList)_failedWrittenRecords[tickerId]).AddRange(simpleRecords);				
				}					
			}
			else 
			{ // Если записи экспортированны с ошибкой				
				((ArrayList)_failedWrittenRecords[tickerId]).AddRange(simpleRecords);								
			}				
		}

		/// <summary>
		/// Подгрузка данных диалога из файла сериализации
		/// </summary>
		/// <returns></returns>
		public MetaStockExportParameters LoadExportParameters()
		{
			FileStream fs = null;
	
			try 
			{
				BinaryFormatter binFormatter =				
					new BinaryFormatter();
				
				// Any failure, including a missing or unreadable file, is swallowed and replaced
				// by fresh defaults; the result is also stored in the field.
				fs = File.Open(_paramFileName, FileMode.Open, FileAccess.Read);				
				_exportParameters = (MetaStockExportParameters)binFormatter.Deserialize(fs);								
			} 
			catch 
			{
				_exportParameters = new MetaStockExportParameters();
			}
			finally
			{
				if (fs != null) 
				{
					fs.Close();
				}
			}
			return _exportParameters;
		}
	
        /// <summary>
		/// Сохранение данных диалога в файл сериализации
		/// </summary>
		public void SaveExportParameters(MetaStockExportParameters param)
		{
			BinaryFormatter binFormatter = null;
			FileStream fs = null;
								
			try 
			{
				binFormatter = new BinaryFormatter();

				// FileMode.Create truncates an existing file; exceptions are not caught and reach
				// the caller, while the finally block still closes the stream.
				fs = File.Open(_paramFileName, FileMode.Create, FileAccess.Write);				
				binFormatter.Serialize(fs, param);												
			} 
			finally 
			{
				if (fs != null) 
				{
					fs.Close();
				}
			}
		}
	}	

	//-------------------------------------------------------------------	
	/// <summary>
	/// Простая Record для сериализации
	/// </summary>
	public class SimpleMetaStockRecord
	{
		/// <summary>
		/// Дата и время записи
		/// </summary>
		public DateTime DT;

		/// <summary>
		/// Первый параметр Record
		/// </summary>
		public float Val1;

		/// <summary>
		/// Второй параметр Record
		/// </summary>
		public float Val2;

		/// <summary>
		/// Конструктор для инициализации
		/// </summary>
		/// <param name="dt">Дата и время</param>
		/// <param name="val1">Значение 1</param>
		/// <param name="val2">Занчение 2</param>
		public SimpleMetaStockRecord(DateTime dt, float val1, float val2)
		{
			DT = dt;
			Val1 = val1;
			Val2 = val2;
		}
	}
}
