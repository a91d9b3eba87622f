using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Text;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;
using ArcCandelsTemplRow = SpbBSKnownLayer.MainDataset.ArcCandelsTemplRow;
using ArcCandelsTemplDataTable = SpbBSKnownLayer.MainDataset.ArcCandelsTemplDataTable;
using IntervalType = SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType;

namespace CommonLib.Export
{
	/// <summary>
	///	Работа с файлами системы MetaStock
	/// </summary>
	public class MetaStockHelper
	{
		private string	_secDirectory;

        /// <summary>
        /// Создает класс и проверяет существует ли файл master. Если нет - создает
        /// </summary>
        /// <param name="secDirectory">Директория файлов системы MetaStock</param>
		public MetaStockHelper(string secDirectory)
		{
			_secDirectory = secDirectory;
			if(!Directory.Exists(_secDirectory))
			{
				// The folder must already exist; the class never creates it.
				throw new Exception(ResourceStrings.Instance.MSG_NEED_SELECT_MS_FOLDER);
			}

            if (!File.Exists(Path.Combine(_secDirectory, MetaStockFilesConstants.MASTER_FILE)))
            {
                // создаем master-файл
                using (FileStream fsMaster = new FileStream(Path.Combine(_secDirectory, MetaStockFilesConstants.MASTER_FILE), FileMode.Create, FileAccess.Write))
                {
                    // A new master file holds only an all-zero first record, which GetAllDatFiles
                    // skips, so it lists no data files.
                    byte[] mfbuff = new byte[MetaStockFilesConstants.MASTER_FILE_RECORD_LENGTH];
                    fsMaster.Write(mfbuff, 0, mfbuff.Length);
                }
            }
		}

		public string MetaStockFolder
		{
			get{ return _secDirectory; }
		}

        public MetaStockDatFile[] GetAllDatFiles()
        {
            ArrayList dfarr = new ArrayList(); 
            byte[] buff = new byte[MetaStockFilesConstants.MASTER_FILE_RECORD_LENGTH];
            string secName = null;
            Encoding wincp = System.Text.Encoding.Default;
            FileStream fs = null;
            try
            {
                if (_secDirectory != null)
                {
                    // не используется using (так как функция ArrayList.ToArray возвращает Object) - для этого нужно явно кастовать, но потом нужно  сделать массив
                    fs = new FileStream(Path.Combine(_secDirectory, "master"), FileMode.Open, FileAccess.Read);
                    // The first 53-byte record is skipped; only the records after it describe data
                    // files.
                    fs.Seek(53, SeekOrigin.Begin);
                    // Each pass reads one master record of 53 bytes; a short last read is still
                    // processed with the rest of the buffer left over from the previous record.
                    while (fs.Read(buff, 0, 53) > 0)
                    {
                        // Byte 33 holds the interval kind: 'I' for intraday, 'D' for daily; other
                        // records are ignored.
                        char c = (char)buff[33];
                        if (c == 'I' || c == 'D')
                        {
                            IntervalType it;

                            if (c == 'I')
                            {
                                // For intraday files byte 34 holds the interval in minutes, with 0
                                // meaning ticks; only 0, 1 and 60 are recognised.
                                switch ((int)buff[34])
                                {
                                    case 0:
                                        it = IntervalType.TICKS;
                                        break;
									case 1:
										it = IntervalType.MINUTE1;
										break;
                                    case 60:
                                        it = IntervalType.HOUR1;
                                        break;
                                    default:
                                        // пропускаем если не знаем что за интервал
                                        continue;
                                }
                            }
							else // DAY
							{
								it = IntervalType.DAY1;
							}

							// The instrument name is a 16-byte space-padded field starting at byte
							// 7, decoded with the system ANSI code page.
							secName = wincp.GetString(buff, 7, 16);
                            secName = secName.TrimEnd(' ');
                            // Byte 0 is the data file number, which becomes the "f{n}.dat" name.
                            dfarr.Add(new MetaStockDatFile(buff[0], secName, it));
                        }
                    }
                }
                else
                {
                    throw new Exception(ResourceStrings.Instance.MSG_MS_FOLDER_NOTFOUND);
                }
            }
            finally
            {
                if (fs != null) fs.Close();
            }
            // Files appear in the order of their master records.
            return (MetaStockDatFile[])dfarr.ToArray(typeof(MetaStockDatFile));
        }

        // <summary>
        // Добавление записей в конец dat-файла
        // </summary>
        // <param name="fileName">Имя файла</param>
        // <param name="simpleRecords">Массив записей SimpleMetaStockRecord</param>
        // <returns>
        //	true - если запись успешно выполняется(даже если ни одной записи не добавлено)
        //  false - запись файла невозможна(нет прав на запись, открыт другим процессом и пр.)
        // </returns>
        public bool WriteRecords(string fileName, SimpleMetaStockRecord[] simpleRecords)
        {
            byte[] b = new byte[16];
            FileStream fso = null;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = null;
            bool res = false;

            try
            {
                int attempt = 0; // количество попыток

                // The file may be held by another process, so opening is tried up to five times
                // with a 100 ms pause before giving up and returning false.
                do
                {
                    try
                    {
                        fso = new FileStream(Path.Combine(_secDirectory, fileName), FileMode.Open, FileAccess.ReadWrite);
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    attempt++;
                } while (fso == null && attempt < 5);

                if (fso != null)
                {
                    // определение заголовка файла
                    fso.Read(b, 0, 16);
                    // количество содержащихся в файле записей + количество новых
                    ushort rowsCount = (ushort)(BitConverter.ToUInt16(b, 2) + simpleRecords.Length);
                    // переходим к счетчику записей в заголовке
                    fso.Seek(2, SeekOrigin.Begin);
                    byte[] a = BitConverter.GetBytes(rowsCount);
                    // делаем запись нового количества записей
                    fso.Write(a, 0, a.Length);
                    // переходим в конец файла, где и добавяем записи
                    fso.Seek(0, SeekOrigin.End);
                    bw = new BinaryWriter(ms);
                    // цикл по всем записям
                    foreach (SimpleMetaStockRecord msr in simpleRecords)
                    {
                        // конвертируем и выводим в файл
                        bw.Write(MetaStockConverter.fieee2msbin(MetaStockConverter.GetDate(msr.DT)));
                        bw.Write(MetaStockConverter.fieee2msbin(MetaStockConverter.GetTime(msr.DT)));
                        bw.Write(MetaStockConverter.fieee2msbin(msr.Val1));
                        bw.Write(MetaStockConverter.fieee2msbin(msr.Val2));
                    }
                    // все изменения пишем оптом - так быстрее
                    fso.Write(ms.GetBuffer(), 0, (int)ms.Length);
                    res = true;
                }
            }
            finally
            {
                if (bw != null) bw.Close();
                if (fso != null) fso.Close();
            }
            return res;

        }

        // <summary>
        // Добавление интервалов в dat-файл
        // </summary>
        // <param name="fileName">Имя файла</param>
        // <param name="arcRows">Интервалы для добавления</param>
		// <param name="intervalType">Тип интервала</param>
        // <returns>
        // 	true - если запись успешно завершается(даже если ни одна запись не добавлена)
        //  false - запись файла невозможна(нет прав на запись, открыт другим процессом и пр.)
        // </returns>
		public bool WriteRecords(string fileName, ArcCandelsTemplRow[] arcRows, IntervalType intervalType)
		{
			int headerLength = this.GetHeaderLength(intervalType);
			byte[] b = new byte[headerLength];
			FileStream fso = null;
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = null;
			bool res = false;

			try
			{
                int attempt = 0; // количество попыток

                do
                {
                    try
                    {
                        fso = new FileStream(Path.Combine(_secDirectory, fileName), FileMode.Open, FileAccess.ReadWrite);
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    attempt++;
                } while (fso == null && attempt < 5);

                if (fso != null)
                {
                    // определение заголовка файла
                    fso.Read(b, 0, headerLength);
                    // количество содержащихся в файле записей + количество новых
                    ushort rowsCount = (ushort)(BitConverter.ToUInt16(b, 2) + arcRows.Length);
                    // переходим к счетчику записей в заголовке
                    fso.Seek(2, SeekOrigin.Begin);
                    byte[] a = BitConverter.GetBytes(rowsCount);
                    // делаем запись нового количества записей
                    fso.Write(a, 0, a.Length);
                    // переходим в конец файла, где и добавяем записи
                    fso.Seek(0, SeekOrigin.End);
                    bw = new BinaryWriter(ms);
                    // цикл по всем записям
                    foreach (ArcCandelsTemplRow acr in arcRows)
                    {
                        // конвертируем и выводим в файл
                        bw.Write(MetaStockConverter.fieee2msbin(MetaStockConverter.GetDate(AcrQuotationFactory.IntervalToDate(acr.intervalNumber, intervalType))));
                        // если не день - добавляем время 
                        if (intervalType != IntervalType.DAY1)
                            bw.Write(MetaStockConverter.fieee2msbin(MetaStockConverter.GetTime(AcrQuotationFactory.IntervalToDate(acr.intervalNumber, intervalType))));
                        bw.Write(MetaStockConverter.fieee2msbin((float)acr.openPrice));
                        bw.Write(MetaStockConverter.fieee2msbin((float)acr.highPrice));
                        bw.Write(MetaStockConverter.fieee2msbin((float)acr.lowPrice));
                        bw.Write(MetaStockConverter.fieee2msbin((float)acr.closePrice));
                        bw.Write(MetaStockConverter.fieee2msbin(acr.volume));
                    }
                    // все изменения пишем оптом - так быстрее
                    fso.Write(ms.GetBuffer(), 0, (int)ms.Length);
                    res = true;
                }
            }
            finally
            {
                if (bw != null) bw.Close();
                if (fso != null) fso.Close();
            }
            return res;
        }

        // <summary>
        // Обновление последнего интервала в dat-файле
        // </summary>
        // <param name="fileName">Имя файла</param>
        // <param name="arcRow">Интервал для записи</param>
        // <returns></returns>
		public bool UpdateLastRecord(string fileName, ArcCandelsTemplRow arcRow, IntervalType intervalType)
		{
			int headerLength = this.GetHeaderLength(intervalType);
			FileStream fso = null;
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = null;
			bool res = false;

			try
			{
                int attempt = 0; // количество попыток

                do
                {
                    try
                    {
                        fso = new FileStream(Path.Combine(_secDirectory, fileName), FileMode.Open, FileAccess.ReadWrite);
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    attempt++;
                } while (fso == null && attempt < 5);

                if (fso != null)
				{
					// переходим к последней записи
					fso.Seek(-headerLength, SeekOrigin.End);

					bw = new BinaryWriter(ms);
					// конвертируем и выводим в файл
					bw.Write(MetaStockConverter.fieee2msbin(MetaStockConverter.GetDate(AcrQuotationFactory.IntervalToDate(arcRow.intervalNumber, intervalType))));
					// если не день - добавляем время 
					if(intervalType != IntervalType.DAY1)
						bw.Write(MetaStockConverter.fieee2msbin(MetaStockConverter.GetTime(AcrQuotationFactory.IntervalToDate(arcRow.intervalNumber, intervalType))));
					bw.Write(MetaStockConverter.fieee2msbin((float)arcRow.openPrice));
					bw.Write(MetaStockConverter.fieee2msbin((float)arcRow.highPrice));
					bw.Write(MetaStockConverter.fieee2msbin((float)arcRow.lowPrice));
					bw.Write(MetaStockConverter.fieee2msbin((float)arcRow.closePrice));
					bw.Write(MetaStockConverter.fieee2msbin(arcRow.volume));
					fso.Write(ms.GetBuffer(), 0, (int)ms.Length);
					res = true;
				}
			}
			finally
			{
				if (bw != null) bw.Close();
				if (fso != null) fso.Close();
			}

			return res;
		}

        // <summary>
        // Чтение данных по котировкам из файла
        // </summary>
        // <param name="datFile">Имя файла</param>
		// <param name="intervalType">Тип интервала</param>
        // <param name="arcTable">Таблица для записи котировок</param>
		public void ReadQuotDataFromFile(string datFile, IntervalType intervalType, ArcCandelsTemplDataTable arcTable)
		{
			// The table is emptied and accepted first so that loaded rows end up unchanged rather
			// than added.
			arcTable.Clear();
			arcTable.AcceptChanges();

			int headerLength = this.GetHeaderLength(intervalType);
			byte[] b = new byte[headerLength];
			FileStream fsi = null;
			int offset = 0;

            try
            {
                // открываем файл оригинал
                fsi = File.Open(Path.Combine(_secDirectory, datFile), FileMode.Open, FileAccess.Read);
                // переходим сразу после заголовка
                fsi.Seek(b.Length, SeekOrigin.Begin);
                // читаем из него записи
                while (fsi.Read(b, 0, b.Length) == b.Length)
                {
					offset = 0;

                    //дата
                    float f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
                    DateTime date = MetaStockConverter.GetDate(f);
                    DateTime intervalNumber;
                    if (intervalType != IntervalType.DAY1)
                    {
                        //время
                        offset += 4;
                        f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
						intervalNumber = MetaStockConverter.GetTime(f, date);
					}
					else
					{
						intervalNumber = date;
					}
					ArcCandelsTemplRow row = arcTable.NewArcCandelsTemplRow();
					row.intervalNumber = AcrQuotationFactory.DateToInterval(intervalNumber, intervalType);
                    //открытие
                    offset += 4;
                    f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
                    row.openPrice = (decimal)f;
                    //максимум
                    offset += 4;
                    f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
                    row.highPrice = (decimal)f;
                    //минимум
                    offset += 4;
                    f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
                    row.lowPrice = (decimal)f;
                    //закрытие
                    offset += 4;
                    f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
                    row.closePrice = (decimal)f;
                    //объем
                    offset += 4;
                    f = MetaStockConverter.fmsbin2ieee(BitConverter.ToSingle(b, offset));
                    // Volume is truncated to an integer.
                    row.volume = (int)f;

                    arcTable.AddArcCandelsTemplRow(row);
                    // Each row is accepted so the loaded data shows no pending changes.
                    row.AcceptChanges();
                }
            }
            finally
            {
                if (fsi != null) fsi.Close();
            }
        }

        // <summary>
        // Очистка файла сделок
        // </summary>
        // <param name="fileName">Имя файла</param>
        public void ClearDealDatFile(string fileName)
        {
            byte[] b = new byte[16];
			FileStream fs = null;

			try
			{
				// пересоздаем файл, так как файл сделок содержит 16-ти байтовые записи
				// записываем 1 ту как количество записей и таким образом потом его будем определять по длине

                fs = File.Open(Path.Combine(_secDirectory, fileName), FileMode.Truncate, FileAccess.Write);
                // The record count in bytes 2-3 is set to 1, which counts the header record
                // itself, so an empty file reports one record.
                b[2] = 1;
                fs.Write(b, 0, b.Length);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

		/// <summary>
		/// Определение длины заголовка
		/// </summary>
		/// <param name="intervalType">Тип интрвала</param>
		/// <returns></returns>
		public int GetHeaderLength(IntervalType intervalType)
		{
			// The header is a full record-sized block, so these lengths match the record lengths
			// per interval: 16 for ticks, 28 for minute and hourly, 24 for daily.
			int length = 0;

			switch(intervalType)
			{
				case IntervalType.TICKS:
					length = 16;
					break;
                case IntervalType.MINUTE1:
				case IntervalType.HOUR1:
					length = 28;
					break;
				case IntervalType.DAY1:
					length = 24;
					break;
				default:
					// Any other interval type has no record layout here.
					throw new ArgumentException();
			}

			return length;
		}

		/// <summary>
		/// Очистка файла котировок
		/// </summary>
		/// <param name="fileName">Имя файла</param>
		/// <param name="intervalType">Тип инервала</param>
		public void ClearQuotDatFile(string fileName, IntervalType intervalType)
		{
			byte[] b = new byte[this.GetHeaderLength(intervalType)];
			FileStream fso = null;
			try
			{
				fso = File.Open(Path.Combine(_secDirectory, fileName), FileMode.Truncate, FileAccess.Write);
				// Truncation removes all records; the count of 1 again stands for the header
				// alone.
				b[2] = 1;
				fso.Write(b, 0, b.Length);
			}
			finally
			{
				if (fso != null) fso.Close();
			}
		}

		/// <summary>
		/// Создание нового dat-файла
		/// </summary>
		/// <param name="number">Номер файла</param>
		/// <param name="intervalType">Тип интервала</param>
        public void CreateDatFile(byte number, IntervalType intervalType)
        {
            byte[] b = new byte[this.GetHeaderLength(intervalType)];
			FileStream fsc = null;
			try
			{
				// FileMode.Create overwrites an existing file with the same number.
				fsc = File.Open(Path.Combine(_secDirectory, String.Format(MetaStockFilesConstants.DAT_FILE_MASK, number)), FileMode.Create, FileAccess.Write);
				// байты 2-3 заголовка - количество записей
				b[2] = 1;
				// записываем заголовок
				fsc.Write(b, 0, b.Length);
			}
			finally
			{
				if(fsc != null) fsc.Close();
			}
        }
	}

	/// <summary>
	/// Класс, описывающий информацию в файле котировок
	/// </summary>
	public class MetaStockDatFile
	{
		private string	_fileName;
		private string _secName;
		private IntervalType _intervalType;

		public MetaStockDatFile(byte fNumber, string secName, IntervalType intervalType)
		{
			_fileName = String.Format(MetaStockFilesConstants.DAT_FILE_MASK, fNumber);
			_secName = secName;
			_intervalType = intervalType;
		}

		public string FileName
		{
			get{return _fileName;}
		}

		public string SecName
		{
			get{return _secName;}
		}

		public IntervalType IntervalType
		{
			get{return _intervalType;}
		}

		public override string ToString()
		{
			return _secName;
		}
	}

	/// <summary>
	/// Константы, связанные с файлами котировок
	/// </summary>
	public class MetaStockFilesConstants
	{
		// имя мастер-файла
		public const string MASTER_FILE = "master";
		// маска dat-файла
		public const string DAT_FILE_MASK = "f{0}.dat";
		/// Общая длина записей в master-файле
		public const int MASTER_FILE_RECORD_LENGTH = 53;
		// Длина записи в dat-файлах
		public const int DAT_FILE_RECORD_LENGTH_TICKS = 16;
		public const int DAT_FILE_RECORD_LENGTH_MIN = 28;
		public const int DAT_FILE_RECORD_LENGTH_DAY = 24;
        // Смещение для записей в master-файле
        public const int NUMBER_FILE_OFFSET = 0;
        public const int SEC_NAME_OFFSET = 7;
        public const int SEC_NAME_LENGTH = 16;
        public const int INTERVAL_TYPE_OFFSET = 33;
        public const int INTERVAL_OFFSET = 34;
		// Смещение для записей в dat-файлах
		public const int DAT_FILE_COUNT_OFFSET = 2;
		// Смещение для записей в master-файле
		public const int MASTER_FILE_ROWCOUNT1_OFFSET = 0;
		public const int MASTER_FILE_ROWCOUNT2_OFFSET = 2;
		public const int MASTER_FILEDAT_NUMBER_OFFSET = 0;
        public const int MASTER_STANDARTRECORD_OFFSET = 1;
        public const int MASTER_SEC_NAME_OFFSET = 7;
        public const int MASTER_SEC_GRAPHIC_OFFSET = 36;
        public const int MASTER_SEC_NAME_LENGTH = 16;
		public const int MASTER_STANDARTRECORD2_OFFSET = 23;
		public const int MASTER_LASTDATE_OFFSET = 25;
		public const int MASTER_FIRSTDATE_OFFSET = 29;
        public const int MASTER_INTERVAL_TYPE_OFFSET = 33;
        public const int MASTER_INTERVAL_OFFSET = 34;

		// 60000 записей в файле котировок считается максимальным количеством
		public const int MAX_RECORD_COUNT = 60000;
		// 40000 записей - нормальное количество в файле котировок
        public const int NORMAL_RECORD_COUNT = 40000;
    }

	/// <summary>
	/// Конвертер форматов MS
	/// </summary>
	public class MetaStockConverter
	{
		/// <summary>
		/// Конвертер Micro Soft Binary Format в IEEE Floating Point Format
		/// </summary>
		/// <param name="src">Значение для конвертирования</param>
		/// <returns>Значение value сконвертировано в IEEE Floating Point Format</returns>
		public static float fmsbin2ieee(float src)
		{
			// Zero is passed through unchanged because an all-zero word means zero in both layouts
			// and has no exponent to rebias.
			uint val =  BitConverter.ToUInt32(BitConverter.GetBytes((float)src),0);
			if (val!=0)
			{
				ushort temp=(ushort)(val>>16);
				// The exponent sits in the top byte here; subtracting 0x200 lowers it by 2, and
				// the shift below moves it one bit lower into the IEEE position, after the sign.
				ushort exp=(ushort)((temp & 0xff00) - 0x200);
				// Keeps the top seven mantissa bits and moves the sign bit from the third byte
				// into the highest bit of the word.
				temp=(ushort)((ushort)(temp & 0x7F)|(ushort)((ushort)(temp << 8) & 0x8000));
				temp|= (ushort)((ushort) (exp >> 1));
				val = (val & 0xFFFF) | ((uint)temp << 16);
			}

			// The conversion only moves bits between layouts and never changes their meaning, so
			// the value passed in and returned as a float is a bit carrier and its numeric value
			// as an IEEE float is not meaningful.
			return BitConverter.ToSingle(BitConverter.GetBytes(val), 0);
		}

		/// <summary>
		/// Конвертер IEEE Floating Point Format в Micro Soft Binary Format
		/// </summary>
		/// <param name="src">Значение для конвертирования</param>
		/// <returns>Значение value сконвертировано в Micro Soft Binary Format</returns>
		public static float fieee2msbin(float src)
		{
			uint val = BitConverter.ToUInt32(BitConverter.GetBytes((float)src), 0);
			if (val!=0)
			{
				ushort temp=(ushort)(val>>16);
				// The reverse of the read conversion: the IEEE exponent is shifted up one bit into
				// the top byte and raised by 2.
				ushort expon=(ushort)((ushort)((ushort)(temp << 1) & 0xFF00) + (ushort)0x200);
				// The sign comes from the highest bit of the word and goes into the bit just above
				// the seven mantissa bits.
				temp = (ushort)((ushort)(temp & 0x7F) | (ushort)((ushort) (temp >> 8)& 0x80));
				temp|= expon;
				val = ((ushort)(val & 0xFFFF)) | ((uint)temp << 16);
			}

			return BitConverter.ToSingle(BitConverter.GetBytes(val), 0);
		}

		/// <summary>
		/// Конвертация DateTime в формат MetaStock
		/// </summary>
		/// <param name="dt">Дата для конвертирования</param>
		/// <returns>Дата value сконвертирована в формат MS</returns>
		public static float GetDate(DateTime dt)
		{
			// Years 2000 and later get a leading 1 in the millions place; for example 2015-03-07
			// gives 1*1000000 + 15*10000 + 3*100 + 7 = 1150307, and 1999-12-31 gives 991231.
			int y = dt.Year / 2000;
			// Only years from 1900 to 3999 map back correctly; other years give a year part
			// outside two digits.
			int ya = y > 0 ? dt.Year - 2000 : dt.Year - 1900;
			return (y * 1000000 + ya * 10000 + dt.Month * 100 + dt.Day);

		}

		/// <summary>
		/// Конвертация Date из формата MetaStock в формат DateTime
		/// </summary>
		/// <param name="fdt">Дата в MS - формате</param>
		/// <returns>Дата в формате DateTime</returns>
		public static DateTime GetDate(float fdt)
		{
			// The float is truncated first, so a value like 1150307 splits into day 7, month 3,
			// year part 15 and century 1.
			int day = (int)fdt % 100;
			int month = (int)fdt % 10000 / 100;
			int year = (int)fdt % 1000000 / 10000;
			int century = (int)fdt / 1000000;
			// Any nonzero millions part is read as the 2000s, matching the way the date is
			// written.
			if (century > 0)
				year += 2000;
			else
				year += 1900;
			return new DateTime(year, month, day);
		}

		/// <summary>
		/// Конвертация времени из формата DateTime в формат MetaStock
		/// </summary>
		/// <param name="dt"></param>
		/// <returns>Время в формате MetaStock</returns>
		public static float GetTime(DateTime dt)
		{
			// For example 14:05:09 gives 140509; seconds are kept, fractions of a second are
			// dropped.
			return dt.Hour * 10000 + dt.Minute * 100 + dt.Second;	
		}

		/// <summary>
		/// Конвертация времени из формата MetaStock в формат DateTime
		/// </summary>
		/// <param name="fdt">Время в MS - формате</param>
		/// <param name="date">Откуда брать число</param>
		/// <returns>Время в формате DateTime</returns>
		public static DateTime GetTime(float fdt, DateTime date)
		{
			int sec = (int)fdt % 100;
			int min = (int)fdt % 10000 / 100;
			int hour = (int)fdt % 1000000 / 10000;
			// Only the day is taken from date, so the result combines the separately stored date
			// and time fields.
			return new DateTime(date.Year, date.Month, date.Day, hour, min, sec);
		}
	}
}
