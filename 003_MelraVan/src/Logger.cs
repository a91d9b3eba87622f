/*
 * Writes timestamped, encrypted log records to per-day files in a Logs folder under the user's
 * Personal directory. It also builds readable descriptions of clients, tickers and deleted orders
 * from the shared client data cache. Callers format a description, then pass it with an optional
 * exception to WriteDescriptionString, which serializes writes through one lock.
 */
using System;
using System.IO;
using SpbBSKnownLayer.Logger;
using SpbBSKnownLayer.Resources;
using System.Text;
using ClientLoader;
using static SpbBSKnownLayer.MainDataset;

namespace MelraVan
{
	public class Logger : ILogProvider
	{
		#region static ...
		const string LOG_DIR_NAME = "Logs";

		/// <summary>
		/// Created on first access to Instance and then reused.
		/// </summary>
		static Logger _instance = null;
		public static Logger Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Logger();
				}
				return _instance;
			}
		}

		#endregion

		#region private vars ...
		/// <summary>
		/// Suffix counter for the day's file name, where 0 means no suffix. It only grows and is
		/// not reset when the date changes.
		/// </summary>
		private int part = 0;
		private string _path;
		private object _sync = new object();
		#endregion
		#region cstr ....
		public Logger()
		{
			// The folder is created once here, so later writes assume it exists.
			_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Tradex");
			_path = Path.Combine(_path, LOG_DIR_NAME);
			if (!Directory.Exists(_path))
			{
				Directory.CreateDirectory(_path);
			}
		}
		#endregion
		#region public ...
		public string GetIdDescription(Guid id, IDType type)
		{
			string description = null;
			// ORDER has no lookup, so that type, like an id missing from the cache, ends in the
			// exception below.
			switch (type)
			{
				case IDType.CLIENT:
					ClientTableRow clientRow = ClientDataCache.Instance.DataSet.ClientTable.FindByid(id);
					if (clientRow != null)
					{
						description = clientRow.name;
					}
					break;
				case IDType.TICKER:
					TickerTableRow tickerRow = ClientDataCache.Instance.DataSet.TickerTable.FindByid(id);
					if (tickerRow != null)
					{
						description = tickerRow.name;
					}
					break;
				case IDType.ORDER:
					break;
			}
			if (description == null) throw new Exception(string.Format(ResourceStrings.Instance.MSG_ERROR_ID_NOT_FOUND, 
				id, type.ToString()));
			return description;
		}

		public string GetDelRowDescription(Guid id, RowType type)
		{
			string description = null;
			if (type == RowType.ORDER)
			{
				SpbBSKnownLayer.MainDataset.OrderTableRow row =
					ClientDataCache.Instance.DataSet.OrderTable.FindByid(id);
				if (row != null)
				{
					string strOP = null;
					if (row.isSell)
					{
						strOP = ResourceStrings.Instance.LOG_ORDER_FOR_SELL;
					}
					else
					{
						strOP = ResourceStrings.Instance.LOG_ORDER_FOR_BUY;
					}
					// The nested client and ticker lookups throw if either id is missing from the
					// cache, so a partial message is never built.
					description = string.Format(ResourceStrings.Instance.LOG_DEL_ORDER, strOP, GetIdDescription(row.clientId,
						IDType.CLIENT), GetIdDescription(row.tickerId, IDType.TICKER),
						row.amount, row.price);
				}
			}
			if (description == null) throw new Exception(string.Format(ResourceStrings.Instance.MSG_ERROR_ROW_NOT_FOUND, 
				id, type.ToString()));
			return description;
		}

		public void WriteDescriptionString(string description, Exception ex)
		{
			lock (_sync)
			{
				FileStream file = null;
				byte[] txt = null;
				string path = null;
				string str = null;
				BinaryWriter writer = null;
				try
				{
					if (ex == null)
					{
						// Success and failure lines share the HH:mm:ss prefix and differ only in
						// the suffix.
						str = System.DateTime.Now.ToString("HH:mm:ss") + " " + description + " " + ResourceStrings.Instance.LOG_SUCCESS;
					}
					else
					{
						str = System.DateTime.Now.ToString("HH:mm:ss") + " " + description + " " + string.Format(ResourceStrings.Instance.LOG_ERROR, ex.Message);
					}
					txt = LogCryptHelper.Encrypt(Encoding.UTF8.GetBytes(str));
					if (txt != null && txt.Length > 0)
					{
						// The numbers are not zero-padded, so day 5 of month 3 gives a name
						// starting with 5_3_.
						string datestr = DateTime.Today.Day + "_" + DateTime.Today.Month + "_" + DateTime.Today.Year;
						if (part == 0)
						{
							path = System.IO.Path.Combine(_path, datestr + ".log");
						}
						else
						{
							path = System.IO.Path.Combine(_path, datestr + "_" + part + ".log");
						}
						// 
						//	Обработка записи в том случае, если файл был перемещён средствами ОС 
						//
						try
						{
							file = System.IO.File.Open(path, System.IO.FileMode.Append, System.IO.FileAccess.Write);
						}
						catch
						{
							//
							// создание нового файла 
							//
							part++;
							// If the open fails, the next part number is tried once. A second
							// failure propagates to the caller, and later writes keep using the
							// new part.
							path = System.IO.Path.Combine(_path, datestr + "_" + part + ".log");
							file = System.IO.File.Open(path, System.IO.FileMode.Append, System.IO.FileAccess.Write);
						}
						writer = new System.IO.BinaryWriter(file);
						// Each record is a four-byte length prefix followed by the encrypted
						// bytes, so a reader can split the records in the binary file.
						writer.Write((int)txt.Length);
						file.Write(txt, 0, txt.Length);
					}
				}
				finally
				{
					if (writer != null)
					{
						writer.Close();
					}
					if (file != null)
					{
						file.Close();
					}
				}
			}

		}
		#endregion
	}
}
