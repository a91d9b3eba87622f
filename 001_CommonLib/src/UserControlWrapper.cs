using ClientLoader;
using DevExpress.XtraBars;

namespace CommonLib
{
    /// <summary>
    /// Обертка для  RsUserControl
    /// </summary>
    public class UserControlWrapper
    {
        private string         _strTableName;       
        public  MainActionSupported _actionSupported;
        public  RSUserControl  _owner;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="strTableName">Имя таблицы, кэшируемой в клиентском объекте доступа к данным, данные которой необходимо обновлять</param>
        /// <param name="owner">Представляемый контрол</param>
        public UserControlWrapper(string strTableName, RSUserControl owner)
        {
            _strTableName = strTableName;
            _actionSupported = new MainActionSupported();
            _owner = owner;
        }

        /// <summary>
        /// Обновить данные на клиенте методом перезагрузки данных из таблицы клиентского объекта доступа к данным
        /// </summary>
        public void Refresh()
        {
            // A non-empty table name means the data lives in the client cache, so that cached
            // table is reloaded. With a null or empty name, the wrapped control reloads its own
            // data, which requires _owner to be set.
            if (_strTableName != null && _strTableName.Length > 0 )
            {
                ClientDataCache.Instance.DataCache.RefreshTable(_strTableName);
            }
            else
            {
                _owner.RefreshData();
            }
        }

        /// <summary>
        /// Обновить данные на клиенте методом перезагрузки данных из таблицы клиентского объекта доступа к данным
        /// </summary>
        public void Refresh(object sender, ItemClickEventArgs e)
        {
            // This behaves the same as Refresh(). Its signature fits the DevExpress
            // ItemClickEventHandler, so it can be attached directly to a bar item's ItemClick.
            if (_strTableName != null && _strTableName.Length > 0)
            {
                ClientDataCache.Instance.DataCache.RefreshTable(_strTableName);
            }
            else
            {
                _owner.RefreshData();
            }
        }
    }

    public class MainActionSupported
    {
        public bool _bIsRefreshSupported;
        public bool _bIsFontChangeSupported;

        public MainActionSupported()
        {
            // Both capabilities stay off until the owner sets these flags.
            _bIsRefreshSupported = false;
            _bIsFontChangeSupported = false;
        }

    }
}
