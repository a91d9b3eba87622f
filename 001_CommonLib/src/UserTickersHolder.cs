using System;

using System.IO;
using ClientLoader;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CommonLib
{
    /// <summary>
    /// Контейнер, содержащий индентификторы тикеров, которые должен видеть пользователь
    /// </summary>
    public class UserTickersHolder
    {
        //Имя файла в который сереализуется UserTickers
        private const string TICKERS_CONFIG_FILE = "tickers.dat";
        //Путь к файлу
        private string _strPath;

        public event EventHandler OrderTickersChanged;
        public event EventHandler DealTickersChanged;
        UserTickers _userQuotationTickers;
        UserTickers _userDealTickers;
        //Единственный экземпляр UserTickersHolder
        private static UserTickersHolder _instance;
        private UserTickersHolder()
        {
            // The constructor is private, and the single instance comes from Instance. Both lists
            // start empty, which is also what remains when LoadTickers finds no file.
            _userQuotationTickers = new UserTickers();
            _userDealTickers = new UserTickers();
        }
        /// <summary>
        /// Инициализация контейнера, установка пути к файлу, содержащему идентификаторы тикеров, которые видит пользователь
        /// </summary>
        /// <param name="iBSHost"></param>
        public void Init(IBSHost iBSHost)
        {
            // This must run before LoadTickers and SaveTickers. Until then _strPath is null and
            // FileStream rejects it: LoadTickers swallows that error, while SaveTickers lets it
            // propagate.
            _strPath = iBSHost.GetPathToUserSetting(TICKERS_CONFIG_FILE);
        }
        /// <summary>
        /// Возвращает единственный экземпляр UserTickersHolder
        /// </summary>
        public static UserTickersHolder Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UserTickersHolder();
                }
                return _instance;

            }
        }
        /// <summary>
        /// Идентификаторы тикеров, которые видит пользователь в Стакане заявок
        /// </summary>
        public UserTickers QuotationUserTickers
        {
            get { return _userQuotationTickers;}
            set {_userQuotationTickers = value;}
        }
        /// <summary>
        /// Идентификаторы тикеров, которые видит пользователь в лентах сделок
        /// </summary>
        public UserTickers DealUserTickers
        {
            get { return _userDealTickers; }
            set { _userDealTickers = value; }
        }
        /// <summary>
        /// Метод, добавляющий идентификатор нового тикера в контейнер идентификаторов тикера, который видит пользователь.
        /// Вызывается при создании грида на основе тикера, который еще не видит пользователь.
        /// Идентификаторы тикеров привязаны к котировальным сессиям и соотвественно полному фильтру разрешенных пользователю тикеров 
        /// </summary>
        /// <param name="tickerId">Идентификатор тикера, который необходимо добавить в контейнер</param>
        public void AddQuotationTickerToUserTickers(Guid tickerId)
        {
            bool isTickerAlreadyInContainer = false;
            // A linear scan keeps the list free of duplicates. The file is written only when an id
            // is actually added, so repeated calls for a known ticker do no file I/O.
            foreach (Guid id in _userQuotationTickers.Tickers)
            {
                if (id == tickerId)
                {
                    isTickerAlreadyInContainer = true;
                    break;
                }
            }

            if (!isTickerAlreadyInContainer)
            {
                _userQuotationTickers.Tickers.Add(tickerId);
                // This writes both lists and raises both change events, even though only the
                // quotation list changed.
                SaveTickers();
            }
        }

        /// <summary>
        /// Метод, добавляющий идентификатор нового тикера в контейнер идентификаторов тикера, который видит пользователь в лентах сделок.
        /// Вызывается при создании грида на основе тикера, который еще не видит пользователь.
        /// Идентификаторы тикеров привязаны к сессиям сделок и соотвественно полному фильтру разрешенных пользователю тикеров 
        /// </summary>
        /// <param name="tickerId">Идентификатор тикера, который необходимо добавить в контейнер</param>
        public void AddDealTickerToUserTickers(Guid tickerId)
        {
            bool isTickerAlreadyInContainer = false;
            foreach (Guid id in _userDealTickers.Tickers)
            {
                if (id == tickerId)
                {
                    isTickerAlreadyInContainer = true;
                    break;
                }
            }

            if (!isTickerAlreadyInContainer)
            {
                _userDealTickers.Tickers.Add(tickerId);
                SaveTickers();
            }
        }

        /// <summary>
        /// Загрузка идентификаторов тикеров, доступных пользователю из файла
        /// </summary>
        public void LoadTickers()
        {
            FileStream fs = null;
            BinaryFormatter bf = null;
            try
            {
                try
                {
                    bf = new BinaryFormatter();
                    bf.Binder = new TickersBinder();
                    // FileMode.Open throws when the file is missing. The inner catch then leaves
                    // fs null, so the current lists stay as they are.
                    fs = new FileStream(_strPath, FileMode.Open);
                }
                catch
                {
                    //Отсекаем исключения, возникающие в случае отсуствия файла
                }

                if (fs != null)
                {
                    // The read order must match SaveTickers: quotation list first, then deal list.
                    // The loaded objects replace the held ones, so UserTickers references taken
                    // earlier from the properties keep pointing at the old lists. No change events
                    // are raised here.
                    _userQuotationTickers = (UserTickers) bf.Deserialize(fs);
                    // A damaged file or a type rejected by TickersBinder ends in the outer catch.
                    // If only this second read fails, the quotation list has already been replaced
                    // and the deal list is kept.
                    _userDealTickers = (UserTickers)bf.Deserialize(fs);
                }
            }
            catch
            {
                //отсек
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Сохранение идентификаторов тикеров, доступных пользователю в файл
        /// </summary>
        public void SaveTickers()
        {
            FileStream fs = null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                // FileMode.Create truncates an existing file, so both lists are rewritten in full
                // on each save, in the order LoadTickers reads them.
                fs = new FileStream(_strPath, FileMode.Create);
                bf.Serialize(fs, _userQuotationTickers);
                bf.Serialize(fs, _userDealTickers);

                // Events fire only after both lists were written. If serialization throws, the
                // exception propagates once the stream is closed, and no event fires. Handlers
                // receive a null sender and null args.
                if(OrderTickersChanged != null)
                {
                    OrderTickersChanged(null, null);
                }
                if (DealTickersChanged != null)
                {
                    DealTickersChanged(null, null);
                }                

            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }

        /// <summary>
        /// Ограничивает набор типов, допустимых при чтении файла тикеров
        /// </summary>
        private sealed class TickersBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matching uses the full type name only and ignores the assembly name. Every type
                // the file may contain must be listed: UserTickers itself, its ArrayList fields,
                // the object[] in which ArrayList keeps its items, and the boxed Guid ids. Any
                // other type throws, and LoadTickers turns that into keeping the current lists.
                if (typeName == typeof(UserTickers).FullName)
                {
                    return typeof(UserTickers);
                }
                if (typeName == typeof(ArrayList).FullName)
                {
                    return typeof(ArrayList);
                }
                if (typeName == typeof(Guid).FullName)
                {
                    return typeof(Guid);
                }
                if (typeName == typeof(object[]).FullName)
                {
                    return typeof(object[]);
                }
                throw new SerializationException("Недопустимый тип в файле тикеров: " + typeName);
            }
        }

    }

    /// <summary>
    /// Содержит идентификаторы тикеров и шлюзов, которые видит пользователь.
    /// </summary>
    [Serializable]
    public class UserTickers 
    {
        //Идентификаторы тикеров
        ArrayList _tickerIds;
        //Идентификаторы шлюзов
        ArrayList _gateIds;
        
        public UserTickers()
        {
            // Field names are part of the binary file format, so renaming _tickerIds or _gateIds
            // stops existing ticker files from loading.
            _tickerIds = new ArrayList();
            _gateIds   = new ArrayList();
        }

        /// <summary>
        /// Идентификаторы тикеров в виде массива
        /// </summary>
        public Guid[] TickersGuidArray
        {
            get
            {
                // ToArray(typeof(Guid)) throws InvalidCastException if the list holds anything but
                // Guid values, so only Guid values may be added through Tickers.
                return (Guid[])_tickerIds.ToArray(typeof(Guid));
            }
        }
        /// <summary>
        /// Идентификаторы тикеров
        /// </summary>
        public ArrayList Tickers
        {
            // This returns the live list, so callers change the stored ids directly. Nothing is
            // written to the file until SaveTickers runs.
            get {return _tickerIds;}
        }
        /// <summary>
        /// Идентификаторы шлюзов
        /// </summary>
        public ArrayList Gates
        {
            get {return _gateIds; }
        }
        /// <summary>
        /// Удаление всех идентификаторов тикеров и шлюзов из контейнеров
        /// </summary>
        public void ClearAll()
        {
            _tickerIds.Clear();
            _gateIds.Clear();            
        }
    }
}
