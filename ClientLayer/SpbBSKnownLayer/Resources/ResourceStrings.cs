/*
 * A single shared object answers every client text in Russian or English: each property getter
 * calls T with both versions, and T picks one by comparing the current localizer's language with
 * RUS. The properties are evaluated on every read, so after Localizer is replaced, later reads
 * give the new language. Text already copied into a control keeps the language it was read in.
 * Placeholders such as {0} are left for string.Format at the call site.
 */
using System;
using SpbBSKnownLayer.Framework;

namespace SpbBSKnownLayer.Resources
{
	/// <summary>
	/// The client's messages, captions and log texts, each in Russian and English; a string answers in
	/// the language of Localizer (Russian until MainForm sets it from the client settings).
	/// Texts used with string.Format keep their {n} places; the order warnings keep the words
	/// "заявку"/"order", which OrderForm replaces for special-section offers.
	/// </summary>
	public class ResourceStrings
	{
		/// <summary>
		/// Created when the type is first used, so Instance is never null; an object built with new
		/// instead keeps its own Russian localizer.
		/// </summary>
		private static readonly ResourceStrings _instance = new ResourceStrings();
		/// <summary>
		/// Not readonly because the Localizer setter swaps it; the setter never stores null, so T
		/// can read Language without a check.
		/// </summary>
		private SpbBSLocalizer _localizer = new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.RUS);

		public static ResourceStrings Instance
		{
			get { return _instance; }
		}

		public SpbBSLocalizer Localizer
		{
			get { return _localizer; }
			// A null value falls back to a fresh Russian localizer rather than failing later
			// inside T; Russian is the same default the field starts with.
			set { _localizer = value ?? new SpbBSLocalizer(SpbBSLocalizer.LANGUAGE.RUS); }
		}

		/// <summary>
		/// Any language other than RUS gets the English text, so a value added to LANGUAGE later
		/// would read English until T handles it. Example: with LANGUAGE_ENGLISH set, STRING_YES
		/// returns "Yes".
		/// </summary>
		private string T(string russian, string english)
		{
			return _localizer.Language == SpbBSLocalizer.LANGUAGE.RUS ? russian : english;
		}

		/// <summary>
		/// Like every property below, this is computed per read, so it costs one comparison each
		/// time and never holds a stale language.
		/// </summary>
		public string APP_NAME => T("Торговый терминал MelraVan", "MelraVan trading terminal");
		public string STRING_YES => T("Да", "Yes");

		// Context menus
		public string CTXT_MENU_ADD => T("Добавить", "Add");
		public string CTXT_MENU_EDIT => T("Изменить", "Edit");
		public string CTXT_MENU_DELETE => T("Удалить", "Delete");
		public string CTXT_MENU_VIEW => T("Просмотр", "View");
		public string CTXT_MENU_REFRESH => T("Обновить", "Refresh");
		public string CTXT_MENU_ADD_H_LINE => T("Добавить горизонтальную линию", "Add horizontal line");
		public string CTXT_MENU_ADD_V_LINE => T("Добавить вертикальную линию", "Add vertical line");
		public string CTXT_MENU_DEL_LINE => T("Удалить линию", "Delete line");
		public string CTXT_MENU_DEL_ALL_LINES => T("Удалить все линии", "Delete all lines");
		public string CTXT_MENU_DEL_IND_WND => T("Удалить окно индикатора", "Delete indicator window");
		public string CTXT_MENU_SHOW_CHART_PROP => T("Свойства графика...", "Chart properties...");
		public string CTXT_MENU_CHECK_NEW_CLIENTS => T("Проверить новые счета", "Check for new accounts");
		public string CTXT_MENU_REFRESH_CLIENTS => T("Обновить счета", "Refresh accounts");
		public string CTXT_MENU_START => T("Запустить шлюз", "Start gateway");
		public string CTXT_MENU_STOP => T("Остановить шлюз", "Stop gateway");
		public string CTXT_MENU_ADD_BROKER => T("Добавить брокера...", "Add broker...");
		public string MSG_CTXT_COLUMNS => T("Столбцы", "Columns");
		public string MSG_CTXT_RUNTIME_COLUMNS_CUST => T("Выбор столбцов...", "Column chooser...");
		public string MSG_CTXT_COLUMN_FIXWIDTH => T("Столбцы по ширине окна", "Fit columns to window");
		public string MSG_CTXT_SHOW_SUMM => T("Показать итоги", "Show totals");

		// Log records (Documents\Tradex\Logs)
		public string LOG_LOGOUT => T("Выход из системы", "Logout");
		/// <summary>
		/// Begins with a dash, as LOG_ERROR does, so either reads as an outcome following a
		/// description.
		/// </summary>
		public string LOG_SUCCESS => T("- выполнено", "- done");
		/// <summary>
		/// {0} takes the error text; string.Format with no argument for it throws FormatException.
		/// </summary>
		public string LOG_ERROR => T("- ошибка: {0}", "- error: {0}");
		public string LOG_ORDER_FOR_BUY => T("на покупку", "to buy");
		public string LOG_ORDER_FOR_SELL => T("на продажу", "to sell");
		/// <summary>
		/// Needs five arguments in this order: order, account, instrument, amount, price; fewer
		/// throw FormatException when formatted.
		/// </summary>
		public string LOG_DEL_ORDER => T("Снятие заявки {0}: счет {1}, инструмент {2}, количество {3}, цена {4}",
			"Withdrawal of order {0}: account {1}, instrument {2}, amount {3}, price {4}");
		/// <summary>
		/// Arguments go id first, then the object's kind, though both texts print {1} first.
		/// Example: Format(text, id, "ticker") in English gives "ticker with id &lt;id&gt; not
		/// found".
		/// </summary>
		public string MSG_ERROR_ID_NOT_FOUND => T("Не найден объект {1} с идентификатором {0}", "{1} with id {0} not found");
		public string MSG_ERROR_ROW_NOT_FOUND => T("Не найдена строка {1} с идентификатором {0}", "{1} row with id {0} not found");

		// MetaStock export
		public string METASTOCK_INT_TICKS => T("Сделки", "Ticks");
		public string METASTOCK_INT_MINUTE => T("Минута", "Minute");
		public string METASTOCK_INT_HOUR => T("Час", "Hour");
		public string METASTOCK_INT_DAY => T("День", "Day");
		public string MSG_NEED_SELECT_MS_FOLDER => T("Укажите существующую папку MetaStock", "Select an existing MetaStock folder");
		public string MSG_MS_FOLDER_NOTFOUND => T("В папке нет данных MetaStock", "The folder holds no MetaStock data");
		public string MSG_NEED_SELECT_MS_DAT_FILE => T("Укажите бумагу MetaStock", "Select a MetaStock security");
		public string MSG_MS_SECNAME_EXIST => T("Бумага MetaStock с таким именем уже выбрана", "A MetaStock security with this name is already selected");
		public string MSG_MS_TICKER_EXIST => T("Инструмент уже выбран для экспорта", "The instrument is already selected for export");
		public string MSG_NEED_CLOSE_METASTOCK => T("Закройте MetaStock и повторите попытку", "Close MetaStock and try again");
		public string MSG_SEC_NAME_TOO_BIG => T("Имя бумаги не должно быть длиннее 16 символов", "The security name must not exceed 16 characters");
		public string MSG_NEED_SELECT_TICKER => T("Выберите инструмент", "Select an instrument");
		public string MSG_TICKER_NOTFOUND => T("Инструмент не найден", "Instrument not found");

		// Export to databases and Excel
		public string MSG_UNKNOWN_DATA_SOURCE_TYPE => T("Неизвестный тип источника данных", "Unknown data source type");
		public string MSG_ERROR_UNKNOWN_BD => T("Не задана база данных", "No database is set");
		public string MSG_ERROR_UNKNOWN_TABLE_NAME => T("Не задано имя таблицы", "No table name is set");
		public string MSG_ERROR_KEY => T("Ключевое поле задано неверно", "The key field is set incorrectly");
		public string MSG_ERROR_EMPTY_EXPORT_FIELD => T("Не выбрано ни одного поля для экспорта", "No field is selected for export");
		public string MSG_ERROR_UNKNOWN_TYPE => T("Неизвестный тип данных: {0}", "Unknown data type: {0}");
		public string MSG_ERROR_OUTPUT_DATA_TO_EXCEL => T("Ошибка при выводе данных в Excel", "Error writing data to Excel");
		public string MSG_UNKNOWN_TEMPLATE_FILE => T("Не задан файл шаблона", "No template file is set");
		public string MSG_UNKNOWN_EXCEL_WB => T("Не задана книга Excel", "No Excel workbook is set");
		public string MSG_UNKNOWN_EXCEL_WS => T("Не задан лист Excel", "No Excel worksheet is set");
		public string MSG_UNKNOWN_EXCEL_ROW => T("Не задана начальная строка Excel", "No Excel start row is set");
		public string MSG_UNKNOWN_EXCEL_COLUMN => T("Не задан начальный столбец Excel", "No Excel start column is set");

		// Orders
		public string MSG_ORDER_TYPE_COTIR => T("Котировочная", "Quotation");
		public string MSG_ORDER_TYPE_CONTR => T("Контрагентская", "Counterparty");
		/// <summary>
		/// {0} is the instrument, {1} the amount, {2} the price; the sell variant takes the same
		/// three in the same order.
		/// </summary>
		public string MSG_WARNING_SET_BUY_ORDER => T("Подать заявку на покупку {0}: количество {1}, цена {2}?", "Place a buy order for {0}: amount {1}, price {2}?");
		public string MSG_WARNING_SET_SELL_ORDER => T("Подать заявку на продажу {0}: количество {1}, цена {2}?", "Place a sell order for {0}: amount {1}, price {2}?");
		/// <summary>
		/// The withdrawal questions take only two places, instrument and amount, so passing a price
		/// adds nothing to the text.
		/// </summary>
		public string MSG_WARNING_EDIT_BUY_ORDER => T("Снять заявку на покупку {0}, количество {1}?", "Withdraw the buy order for {0}, amount {1}?");
		public string MSG_WARNING_EDIT_SELL_ORDER => T("Снять заявку на продажу {0}, количество {1}?", "Withdraw the sell order for {0}, amount {1}?");
		public string MSG_PROCESS_GATE_QUERY => T("Запрос обрабатывается шлюзом...", "The gateway is processing the request...");
		public string MSG_SUCCESS_SET_ORDER => T("Заявка подана", "The order is placed");
		public string MSG_SUCCESS_DEL_ORDER => T("Заявка снята", "The order is withdrawn");
		public string MSG_ORDER_BAD_CLIENT => T("Не выбран счет", "No account is selected");
		public string MSG_ORDER_BAD_USER => T("Не выбран пользователь", "No user is selected");
		public string MSG_ORDER_BAD_TICKER => T("Не выбран инструмент", "No instrument is selected");
		public string MSG_ORDER_BAD_GATE => T("Не найден шлюз инструмента", "The instrument's gateway is not found");
		public string MSG_ORDER_BAD_PRICE => T("Неверная цена", "Invalid price");
		public string MSG_ORDER_BAD_TYPE => T("Не выбран тип заявки", "No order type is selected");
		public string MSG_FAILED_KAMI_ORDER => T("Заявка шлюза KAMI не содержит данных шлюза", "The KAMI gateway order holds no gateway data");
		public string MSG_SELECT_CLIENT => T("Выберите счет", "Select an account");
		public string MSG_CLIENTS_EMPTY => T("Нет доступных счетов", "No accounts available");
		public string MSG_SELECT_TICKER => T("Выберите инструмент", "Select an instrument");
		public string MSG_MYTICKERS_EMPTY => T("Список моих инструментов пуст", "My instruments list is empty");
		public string MSG_TICKER_NOT_FOUND => T("Инструмент не найден", "Instrument not found");

		// Main window, workspaces and settings
		public string MSG_WARNING => T("Внимание", "Warning");
		public string MSG_CONNECTED => T("Соединение установлено", "Connected");
		public string MSG_DISCONNECTED => T("Нет соединения", "Disconnected");
		public string MSG_DISCONNECTED_FULL_MESSAGE => T("Соединение с сервером потеряно, идет восстановление связи", "The connection to the server is lost, reconnecting");
		/// <summary>
		/// {0} is filled with whatever server time the caller formats; no date format is imposed
		/// here.
		/// </summary>
		public string MSG_SERVER_TIME => T("Время сервера: {0}", "Server time: {0}");
		public string MSG_ERROR_OCCURED => T("Произошла ошибка: {0}", "An error occurred: {0}");
		public string MSG_DEFAULT_WORKSPACE => T("Рабочая область", "Workspace");
		public string MSG_ENTER_WS_NAME => T("Введите имя рабочей области", "Enter the workspace name");
		/// <summary>
		/// The quotes are escaped so the workspace name in {0} shows inside quotation marks.
		/// </summary>
		public string MSG_CLOSE_WS => T("Закрыть рабочую область \"{0}\"?", "Close workspace \"{0}\"?");
		public string MSG_NEED_NEW_WS => T("Окно можно открыть только в рабочей области", "A window can be opened only in a workspace");
		public string MSG_FILENAME_FOR_SAVE_NOTFOUND => T("Не указан файл для сохранения рабочих областей", "No file is given to save the workspaces to");
		public string MSG_FILENAME_FOR_LOAD_NOTFOUND => T("Не указан файл для загрузки рабочих областей", "No file is given to load the workspaces from");
		public string MSG_RESET_WS_SETTINGS => T("Вернуть рабочие области к начальному виду? Текущее расположение окон будет потеряно.",
			"Reset the workspaces to the initial layout? The current window layout will be lost.");
		/// <summary>
		/// Worded as "exit without saving", so a Yes answer to this question means the settings are
		/// not saved.
		/// </summary>
		public string MSG_QUERY_SAVE_SETTINGS => T("Выйти без сохранения настроек рабочего места?", "Exit without saving the workplace settings?");
		public string MSG_NEED_REBOOT => T("Изменение вступит в силу после перезапуска программы", "The change takes effect after the program restarts");
		/// <summary>
		/// A yes/no question; only the wording is supplied here, not the import decision.
		/// </summary>
		public string MSG_IMPORT_ON_QUERY => T("Внешняя программа запрашивает импорт транзакций. Разрешить?", "An external program asks to import transactions. Allow it?");
		public string MSG_UPGRADE_CLIENT_NEW => T("На сервере есть новая версия программы. Обновить?", "A new version of the program is on the server. Update?");
		public string MSG_UPGRADE_CLIENT_REPLACE => T("Версия программы на сервере отличается от вашей. Установить версию с сервера?",
			"The program version on the server differs from yours. Install the server version?");
		public string MSG_UPGRADE_CLIENT_REPAIR => T("Переустановить программу с сервера?", "Reinstall the program from the server?");
		/// <summary>
		/// Reports a count mismatch among three parallel lists: menu items, handlers and icons.
		/// </summary>
		public string MSG_ERROR_COL_MENU_ITEMS => T("Число пунктов меню не совпадает с числом обработчиков или значков", "The number of menu items does not match the handlers or icons");
		public string MSG_INVALID_COLUMN_COUNT => T("Число столбцов таблицы не совпадает с числом столбцов представления", "The table and view column counts differ");
		public string MSG_DELETE_ROW => T("Удалить выбранную запись?", "Delete the selected record?");

		// Login, servers and passwords
		public string MSG_SELECT_SERVER => T("Выберите сервер", "Select a server");
		public string MSG_SERVER_EXIST => T("Сервер с таким адресом и портом уже есть в списке", "A server with this address and port is already listed");
		public string MSG_EMPTY_PWD => T("Введите пароль", "Enter the password");
		public string MSG_PWD_NOT_CONFIRMED => T("Пароль и подтверждение не совпадают", "The password and its confirmation differ");
		public string MSG_PWD_EQUALS => T("Новый пароль совпадает со старым", "The new password is the same as the old one");
		public string MSG_PWD_CHANGED_OK => T("Пароль изменен", "The password is changed");
		public string MSG_CHANGE_PWD_CANCEL => T("Без смены пароля работа невозможна. Продолжить смену пароля?",
			"You cannot work without changing the password. Continue changing it?");

		// Administration
		public string MSG_ERR_UNK_PERMISSIONS => T("Не найдены права пользователя", "The user's permissions are not found");
		public string MSG_TEXT_REFRESH_NODE => T("Обновление...", "Refreshing...");
		public string MSG_ENTER_AUTH_METHOD => T("Задайте способ аутентификации: отметьте смену пароля при первом входе", "Set the authentication method: check the password change at first login");
		/// <summary>
		/// Supplies only the message; nothing in this class checks the broker code.
		/// </summary>
		public string MSG_ERROR_BROKER_CODE => T("Код брокера должен состоять из двух цифр", "The broker code must be two digits");
		public string MSG_BROKER_CODE_EXISTS => T("Брокер с таким кодом уже есть", "A broker with this code exists");

		// Chart interval suffixes of panel captions
		public string MSG_INTERVAL_1M => T(" (1 минута)", " (1 minute)");
		public string MSG_INTERVAL_5M => T(" (5 минут)", " (5 minutes)");
		public string MSG_INTERVAL_15M => T(" (15 минут)", " (15 minutes)");
		public string MSG_INTERVAL_30M => T(" (30 минут)", " (30 minutes)");
		public string MSG_INTERVAL_1H => T(" (1 час)", " (1 hour)");
		public string MSG_INTERVAL_4H => T(" (4 часа)", " (4 hours)");
		/// <summary>
		/// The suffixes cover the minute, hour and day intervals; there is no suffix here for
		/// ticks.
		/// </summary>
		public string MSG_INTERVAL_1D => T(" (1 день)", " (1 day)");
	}
}
