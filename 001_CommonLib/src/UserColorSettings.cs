/*
 * Keeps per-user coloring settings as four levels of nested Hashtables: panel type, then panel
 * settings (a name and a table of objects), then one object (a name and color properties), then
 * the colors and gradient mode themselves. Each wrapper class holds a reference to one level's
 * table and reads and writes it in place, so changes made through any wrapper land in the shared
 * root exposed by UserSettings. Missing levels are created on first read: the panel getters,
 * SettingObjects, ColorProperties and GetObject each insert a new table and store it before
 * returning it. GetObject also fills in default colors for known objects. GetColorPropertyWrapper
 * walks this chain from a panel type and an object down to the color wrapper.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CommonLib
{
    /// <summary>
    /// Обертка для хеш таблицы, содержащей настройки окрашивания для всех предусмотренных системой панелей
    /// </summary>
    public class UserColorSettingsWrapper
    {
        /// <summary>
        /// Хеш таблица с настройками для разных панелей
        /// </summary>
        Hashtable _panels;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="panels">Хеш таблица с настройками</param>
        public UserColorSettingsWrapper(Hashtable panels)
        {
            // The given table is kept by reference, so later writes through this wrapper change
            // the caller's table.
            _panels = panels;

            // Only a null table gets defaults seeded. A non-null table, even an empty one, is left
            // as is and filled lazily on first access.
            if (_panels == null)
            {
                // A fresh table must exist before the property getters below run, because each of
                // them indexes _panels.
                _panels = new Hashtable();

                //Создаем обертки и ставим значения по умолчанию
                //Стакан заявок
                PanelSettingWrapper panelSettingOrders = new PanelSettingWrapper(OrdersPanelSettings);
                // These lines matter for what the getters store, not for the wrappers they return.
                // The OrdersPanelSettings getter stores a named panel table, and SettingObjects
                // stores an empty object table inside it. Each GetObject call below then stores
                // one default-colored object, so after this block the Orders panel holds four
                // entries.
                SettingObjectsWrapper settingObjOrders = new SettingObjectsWrapper(panelSettingOrders.SettingObjects);
                // Example: on an empty object table, GetObject(NewOrders) stores an entry whose
                // colors go from LightGreen to White with a horizontal gradient.
                SettingObjectWrapper settingObjNewOrders = new SettingObjectWrapper(settingObjOrders.GetObject(AllSettingObject.NewOrders));
                SettingObjectWrapper settingObjMyOrders = new SettingObjectWrapper(settingObjOrders.GetObject(AllSettingObject.MyOrders));
                // The buy and sell background entries are seeded here, in the Orders panel, as
                // LightSeaGreen and LightPink, each fading to White.
                SettingObjectWrapper settingObjBkBOrder = new SettingObjectWrapper(settingObjOrders.GetObject(AllSettingObject.BkBuyOrder));
                SettingObjectWrapper settingObjBkSOrder = new SettingObjectWrapper(settingObjOrders.GetObject(AllSettingObject.BkSellOrder));

                //Котировки
                PanelSettingWrapper panelSettingQuots = new PanelSettingWrapper(QuotationsPanelSettings);
                // The same pattern is used for the Quotations panel, which gets two default
                // objects: QuotInc in LightSeaGreen and QuotDec in Red.
                SettingObjectsWrapper settingObjQuots = new SettingObjectsWrapper(panelSettingQuots.SettingObjects);
                SettingObjectWrapper settingObjQuotInc = new SettingObjectWrapper(settingObjQuots.GetObject(AllSettingObject.QuotInc));
                SettingObjectWrapper settingObjQuotDec = new SettingObjectWrapper(settingObjQuots.GetObject(AllSettingObject.QuotDec));

                //Мои заявки
                PanelSettingWrapper panelSettingMyOrders = new PanelSettingWrapper(MyOrdersPanelSettings);
                // The MyOrders panel gets three objects. The MyOrder_noactive defaults store
                // Color.Empty for both colors.
                SettingObjectsWrapper settingObjMyOrder = new SettingObjectsWrapper(panelSettingMyOrders.SettingObjects);
                SettingObjectWrapper settingObjMyOrder_act = new SettingObjectWrapper(settingObjMyOrder.GetObject(AllSettingObject.MyOrder_active));
                SettingObjectWrapper settingObjMyOrder_noAct = new SettingObjectWrapper(settingObjMyOrder.GetObject(AllSettingObject.MyOrder_noactive));
                SettingObjectWrapper settingObjMyOrder_executed = new SettingObjectWrapper(settingObjMyOrder.GetObject(AllSettingObject.MyOrder_exec));

                //Условные заявки
                PanelSettingWrapper panelSettingCond = new PanelSettingWrapper(CondOrdersPanelSettings);
                // The CondOrders panel gets three objects. The active and executed entries use a
                // ForwardDiagonal gradient instead of Horizontal.
                SettingObjectsWrapper settingObjCond = new SettingObjectsWrapper(panelSettingCond.SettingObjects);
                SettingObjectWrapper settingObjCond_Active = new SettingObjectWrapper(settingObjCond.GetObject(AllSettingObject.CondOrder_active));
                SettingObjectWrapper settingObjCond_Executed = new SettingObjectWrapper(settingObjCond.GetObject(AllSettingObject.CondOrder_exec));
                SettingObjectWrapper settingObjCond_Error = new SettingObjectWrapper(settingObjCond.GetObject(AllSettingObject.CondOrder_error));
            }
        }

        /// <summary>
        /// Возвращает обертку для цветовых настроек определенного объекта определенной панели, указанного в переданных аргументах
        /// </summary>
        /// <param name="panelType">Тип панели</param>
        /// <param name="settingObject">Объект на панели, цвета которого надо вернуть</param>
        public ColorPropertyWrapper GetColorPropertyWrapper(PanelType panelType, AllSettingObject settingObject)
        {
            // This stays null when panelType matches no case below, so other panel types yield
            // null rather than an exception.
            ColorPropertyWrapper prop = null;
            PanelSettingWrapper panel = null;
            // Each case goes through a panel property getter, so a panel not yet in _panels is
            // created and stored with its default name as a side effect.
            switch (panelType)
            {
                case PanelType.CondOrders:
                    panel = new PanelSettingWrapper(CondOrdersPanelSettings);
                    break;
                case PanelType.MyOrders:
                    panel = new PanelSettingWrapper(MyOrdersPanelSettings);

                    break;

                case PanelType.Orders:
                    panel = new PanelSettingWrapper(OrdersPanelSettings);

                    break;
                case PanelType.Quotations:
                    panel = new PanelSettingWrapper(QuotationsPanelSettings);

                    break;
            }
            // panel is null only when the switch matched no case.
            if (panel != null)
            {
                SettingObjectsWrapper so = new SettingObjectsWrapper(panel.SettingObjects);
                // GetObject stores a default entry for a missing object even if that object is not
                // normally seeded for this panel. For example, asking for QuotInc under
                // PanelType.Orders adds a QuotInc entry to the Orders panel table.
                SettingObjectWrapper sow = new SettingObjectWrapper(so.GetObject(settingObject));
                // ColorProperties creates an empty color table when none exists, so the returned
                // wrapper has a table to write to. An empty table reads back as Color.Empty and
                // Horizontal.
                prop = new ColorPropertyWrapper(sow.ColorProperties);
            }
            return prop;
        }

        #region Свойства обертки
        /// <summary>
        /// Хеш табица с настройками для разных панелей
        /// </summary>
        public Hashtable UserSettings
        {
            get
            {
                // This returns the live root table, not a copy, so it holds every change made
                // through the wrappers.
                return _panels;
            }
            set
            {
                // Replacing the root does not seed defaults. Panels and objects in the new table
                // are created lazily on the next access through the getters below.
                _panels = value;
            }
        }
        /// <summary>
        /// Обертка для настроек панели 'Стакан заявок'
        /// </summary>
        public Hashtable OrdersPanelSettings
        {
            get
            {
                // A panel key mapped to null is treated the same as a missing key, and is replaced
                // by a new default panel.
                if (_panels[PanelType.Orders] == null)
                {
                    // The panel is named through a temporary wrapper that writes into settPanel
                    // directly. The name is therefore in place before the table is stored.
                    Hashtable settPanel = new Hashtable();
                    PanelSettingWrapper panelSettingOrders = new PanelSettingWrapper(settPanel);
                    panelSettingOrders.Name = "Панель 'Стакан заявок'";


                    // It is stored under the enum key, so later reads of this property and
                    // GetColorPropertyWrapper see the same instance.
                    _panels[PanelType.Orders] = settPanel;
                }
                // The cast throws InvalidCastException if something other than a Hashtable was
                // placed under this key through UserSettings.
                return (Hashtable)_panels[PanelType.Orders];
            }
            set
            {
                // The given table is stored as is. If it is null, the next read replaces it with a
                // fresh default panel.
                _panels[PanelType.Orders] = value;
            }
        }
        /// <summary>
        /// Обертка для настроек панели 'Котировки'
        /// </summary>
        public Hashtable QuotationsPanelSettings
        {
            get
            {
                // This uses the same lazy creation as OrdersPanelSettings, but under the
                // Quotations key.
                if (_panels[PanelType.Quotations] == null)
                {
                    Hashtable settPanel = new Hashtable();

                    PanelSettingWrapper panelSettingOrders = new PanelSettingWrapper(settPanel);
                    panelSettingOrders.Name = "Панель 'Котировки'";


                    // Once stored, the entry is returned unchanged by later reads until the setter
                    // replaces it.
                    _panels[PanelType.Quotations] = settPanel;
                }
                return (Hashtable)_panels[PanelType.Quotations];
            }
            set
            {
                // The table is stored without validation. A null value makes the next read rebuild
                // a default panel.
                _panels[PanelType.Quotations] = value;
            }
        }
        /// <summary>
        /// Обертка для настроек панели 'Мои заявки'
        /// </summary>
        public Hashtable MyOrdersPanelSettings
        {
            get
            {
                // This uses the same lazy creation as OrdersPanelSettings, but under the MyOrders
                // key.
                if (_panels[PanelType.MyOrders] == null)
                {
                    Hashtable settPanel = new Hashtable();

                    PanelSettingWrapper panelSettingOrders = new PanelSettingWrapper(settPanel);
                    panelSettingOrders.Name = "Панель 'Мои заявки'";


                    // Once stored, this table is shared by every later caller of this property.
                    _panels[PanelType.MyOrders] = settPanel;
                }
                return (Hashtable)_panels[PanelType.MyOrders];
            }
            set
            {
                _panels[PanelType.MyOrders] = value;
            }
        }
        /// <summary>
        /// Обертка для настроек панели 'Условные заявки'
        /// </summary>
        public Hashtable CondOrdersPanelSettings
        {
            get
            {
                // This uses the same lazy creation as OrdersPanelSettings, but under the
                // CondOrders key.
                if (_panels[PanelType.CondOrders] == null)
                {
                    Hashtable settPanel = new Hashtable();

                    PanelSettingWrapper panelSettingOrders = new PanelSettingWrapper(settPanel);
                    panelSettingOrders.Name = "Панель 'Условные заявки'";


                    // Once stored, GetColorPropertyWrapper reaches this table for
                    // PanelType.CondOrders.
                    _panels[PanelType.CondOrders] = settPanel;
                }
                return (Hashtable)_panels[PanelType.CondOrders];
            }
            set
            {
                _panels[PanelType.CondOrders] = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Обертка для хеш таблицы с настройками для определнной панели (например, Стакан заявок, мои заявки и т.д.)
    /// </summary>
    public class PanelSettingWrapper
    {
        /// <summary>
        /// Хэш таблица, содержащая настройки для определнной панели
        /// </summary>
        private Hashtable _panel;

        /// <summary>
        /// The panel table is wrapped by reference, and every property reads and writes that table.
        /// </summary>
        public PanelSettingWrapper(Hashtable panel)
        {
            _panel = panel;
        }

        #region Свойства обертки
        /// <summary>
        /// Имя панели
        /// </summary>
        public string Name
        {
            get
            {
                // When no name is stored, this returns an empty string rather than null, so
                // ToString does not yield null. A stored non-string value would make the cast
                // throw.
                if (_panel[PanelSetting.Name] != null)
                {
                    return (string)_panel[PanelSetting.Name];
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // This writes into the wrapped panel table, so the name is visible to every other
                // wrapper of the same table.
                _panel[PanelSetting.Name] = value;
            }
        }
        /// <summary>
        /// Настройки объекта на панели
        /// </summary>
        public Hashtable SettingObjects
        {
            get
            {
                // The object table is created and stored on first read. Callers can then pass the
                // result straight to SettingObjectsWrapper and have its additions persist in this
                // panel.
                if (_panel[PanelSetting.SettingObjects] == null)
                {
                    _panel[PanelSetting.SettingObjects] = new Hashtable();
                }
                return (Hashtable)_panel[PanelSetting.SettingObjects];
            }
            set
            {
                // The replacement table is stored as given. If it is null, the next read creates
                // an empty one again.
                _panel[PanelSetting.SettingObjects] = value;
            }
        }
        #endregion

        /// <summary>
        /// Возвращает свойство Name для того, чтобы формировались заголовки нод в дереве настроек окраски.
        /// </summary>
        /// <returns>Имя панели</returns>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Обертка для хеш таблицы с настройками объекта на панели
    /// </summary>
    public class SettingObjectsWrapper
    {
        /// <summary>
        /// Хэш таблица с настройками объектов на панели
        /// </summary>
        private Hashtable _settingObjects;

        /// <summary>
        /// The object table is wrapped by reference, and GetObject adds its entries directly to
        /// that table.
        /// </summary>
        public SettingObjectsWrapper(Hashtable settingObjects)
        {
            _settingObjects = settingObjects;
        }

        /// <summary>
        /// This returns the settings table for one object, creating it with defaults when absent.
        /// An existing entry is returned untouched, so user changes survive later calls. Only a
        /// missing or null-valued entry is rebuilt.
        /// </summary>
        public Hashtable GetObject(AllSettingObject settingObjectType)
        {
            if (_settingObjects[settingObjectType] == null)
            {

                // The new table is filled through wrappers that write into it by reference, before
                // it is stored below.
                Hashtable settingObject = new Hashtable();
                // Types with no case here get an empty table with no name. Its color getters then
                // return Color.Empty and Horizontal.
                switch (settingObjectType)
                {
                    case AllSettingObject.MyOrders:



                        // Each case follows the same steps: name the object, then set a first
                        // color, a second color and a gradient mode. For example, MyOrders goes
                        // from LightSkyBlue to White along a horizontal gradient.
                        SettingObjectWrapper so_My = new SettingObjectWrapper(settingObject);
                        so_My.Name = "мои заявки";
                        ColorPropertyWrapper prop_My = new ColorPropertyWrapper(so_My.ColorProperties);
                        prop_My.BackColor = Color.LightSkyBlue;
                        prop_My.BackColor1 = Color.White;
                        prop_My.GradientMode = LinearGradientMode.Horizontal;

                        break;
                    case AllSettingObject.NewOrders:
                        SettingObjectWrapper so_New = new SettingObjectWrapper(settingObject);
                        so_New.Name = "новые заявки";
                        ColorPropertyWrapper prop_New = new ColorPropertyWrapper(so_New.ColorProperties);
                        prop_New.BackColor = Color.LightGreen;
                        prop_New.BackColor1 = Color.White;
                        prop_New.GradientMode = LinearGradientMode.Horizontal;
                        break;
                    case AllSettingObject.QuotInc:
                        SettingObjectWrapper so_QuotInc = new SettingObjectWrapper(settingObject);
                        so_QuotInc.Name = "увеличение текущей котировки";
                        ColorPropertyWrapper prop_QiotInc = new ColorPropertyWrapper(so_QuotInc.ColorProperties);
                        // Rising and falling quotations differ only in the first color,
                        // LightSeaGreen versus Red. Both fade to White.
                        prop_QiotInc.BackColor = Color.LightSeaGreen;
                        prop_QiotInc.BackColor1 = Color.White;
                        prop_QiotInc.GradientMode = LinearGradientMode.Horizontal;
                        break;
                    case AllSettingObject.QuotDec:
                        SettingObjectWrapper so_QuotDec = new SettingObjectWrapper(settingObject);
                        so_QuotDec.Name = "уменьшение текущей котировки";
                        ColorPropertyWrapper prop_QiotDec = new ColorPropertyWrapper(so_QuotDec.ColorProperties);
                        prop_QiotDec.BackColor = Color.Red;
                        prop_QiotDec.BackColor1 = Color.White;
                        prop_QiotDec.GradientMode = LinearGradientMode.Horizontal;
                        break;
                    case AllSettingObject.MyOrder_active:
                        SettingObjectWrapper so_Myord_A = new SettingObjectWrapper(settingObject);
                        so_Myord_A.Name = "активные заявки";
                        ColorPropertyWrapper prop_myord_A = new ColorPropertyWrapper(so_Myord_A.ColorProperties);
                        // Active orders here and active conditional orders further down share
                        // LightCoral as their first color.
                        prop_myord_A.BackColor = Color.LightCoral;
                        prop_myord_A.BackColor1 = Color.White;
                        prop_myord_A.GradientMode = LinearGradientMode.Horizontal;
                        break;
                    case AllSettingObject.MyOrder_noactive:
                        SettingObjectWrapper so_My_NA = new SettingObjectWrapper(settingObject);
                        so_My_NA.Name = "неактивные заявки";
                        ColorPropertyWrapper prop_myord_NA = new ColorPropertyWrapper(so_My_NA.ColorProperties);
                        // Both colors are stored explicitly as Color.Empty, which reads back the
                        // same as if they were absent.
                        prop_myord_NA.BackColor = Color.Empty;
                        prop_myord_NA.BackColor1 = Color.Empty;
                        prop_myord_NA.GradientMode = LinearGradientMode.Horizontal;

                        break;
                    case AllSettingObject.MyOrder_exec:
                        SettingObjectWrapper so_MyOrd_E = new SettingObjectWrapper(settingObject);
                        so_MyOrd_E.Name = "исполненные заявки";
                        ColorPropertyWrapper prop_myord_NE = new ColorPropertyWrapper(so_MyOrd_E.ColorProperties);
                        prop_myord_NE.BackColor = Color.LightSteelBlue;
                        prop_myord_NE.BackColor1 = Color.White;
                        prop_myord_NE.GradientMode = LinearGradientMode.Horizontal;
                        break;


                    case AllSettingObject.CondOrder_active:
                        SettingObjectWrapper so_CondOrd_A = new SettingObjectWrapper(settingObject);
                        // This display name repeats the one used for MyOrder_active. Entries are
                        // keyed by the enum value, so equal names do not collide.
                        so_CondOrd_A.Name = "активные заявки";
                        ColorPropertyWrapper prop_CondAct = new ColorPropertyWrapper(so_CondOrd_A.ColorProperties);
                        prop_CondAct.BackColor = Color.LightCoral;
                        prop_CondAct.BackColor1 = Color.White;
                        // ForwardDiagonal is used only by the conditional active and executed
                        // defaults. Every other case uses Horizontal.
                        prop_CondAct.GradientMode = LinearGradientMode.ForwardDiagonal;

                        break;
                    case AllSettingObject.CondOrder_exec:
                        SettingObjectWrapper so_CondOrd_Ex = new SettingObjectWrapper(settingObject);
                        so_CondOrd_Ex.Name = "исполненные заявки";
                        ColorPropertyWrapper prop_condord_Ex = new ColorPropertyWrapper(so_CondOrd_Ex.ColorProperties);
                        prop_condord_Ex.BackColor = Color.LightSteelBlue;
                        prop_condord_Ex.BackColor1 = Color.White;
                        prop_condord_Ex.GradientMode = LinearGradientMode.ForwardDiagonal;

                        break;
                    case AllSettingObject.CondOrder_error:
                        SettingObjectWrapper so_CondOrd_Er = new SettingObjectWrapper(settingObject);
                        so_CondOrd_Er.Name = "заявки, исполненные с ошибкой";
                        ColorPropertyWrapper prop_condord_Er = new ColorPropertyWrapper(so_CondOrd_Er.ColorProperties);
                        // Unlike most defaults, which fade to White, the error entry pairs Red
                        // with Color.Empty as its second color.
                        prop_condord_Er.BackColor = Color.Red;
                        prop_condord_Er.BackColor1 = Color.Empty;
                        prop_condord_Er.GradientMode = LinearGradientMode.Horizontal;
                        break;

                    case AllSettingObject.BkSellOrder:
                        SettingObjectWrapper so_BkSell = new SettingObjectWrapper(settingObject);
                        so_BkSell.Name = "цвет фона продажи";
                        ColorPropertyWrapper prop_BkSell = new ColorPropertyWrapper(so_BkSell.ColorProperties);
                        // Sell and buy backgrounds mirror each other: LightPink and LightSeaGreen,
                        // each fading horizontally to White.
                        prop_BkSell.BackColor = Color.LightPink;
                        prop_BkSell.BackColor1 = Color.White;
                        prop_BkSell.GradientMode = LinearGradientMode.Horizontal;
                        break;
                    case AllSettingObject.BkBuyOrder:
                        SettingObjectWrapper so_BkBuy = new SettingObjectWrapper(settingObject);
                        so_BkBuy.Name = "цвет фона покупки";
                        ColorPropertyWrapper prop_BkBuy = new ColorPropertyWrapper(so_BkBuy.ColorProperties);
                        prop_BkBuy.BackColor = Color.LightSeaGreen;
                        prop_BkBuy.BackColor1 = Color.White;
                        prop_BkBuy.GradientMode = LinearGradientMode.Horizontal;
                        break;
                }
                // This runs after the switch, so every case, including unknown types, leaves an
                // entry. The next call then returns it without rebuilding.
                _settingObjects[settingObjectType] = settingObject;
            }
            // This re-reads from the table in both branches, so newly created and existing entries
            // come back the same way.
            return (Hashtable)_settingObjects[settingObjectType];
        }
    }

    /// <summary>
    /// Обертка для хеш таблицы с настройками окраски объекта
    /// </summary>
    public class SettingObjectWrapper
    {
        /// <summary>
        /// Хэш таблица, содержащая настройки окраски объекта
        /// </summary>
        private Hashtable _settingObject;
        /// <summary>
        /// Конструктор
        /// </summary>
        public SettingObjectWrapper(Hashtable settingObject)
        {
            // The object table is kept by reference, so Name and ColorProperties edit it in place.
            _settingObject = settingObject;
        }
        #region Свойства обертки
        /// <summary>
        /// Имя объекта
        /// </summary>
        public string Name
        {
            get
            {
                // When no name is stored, this returns an empty string rather than null, which
                // keeps tree node titles non-null. A stored non-string value would make the cast
                // throw.
                if (_settingObject[SettingObject.Name] != null)
                {
                    return (string)_settingObject[SettingObject.Name];
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The name goes straight into the wrapped table, which is what GetObject relies on
                // when naming a fresh default object.
                _settingObject[SettingObject.Name] = value;
            }
        }
        /// <summary>
        /// Хеш таблица с настройками окрашивания объекта
        /// </summary>
        public Hashtable ColorProperties
        {
            get
            {
                // The color table is created on first read, so a ColorPropertyWrapper built from
                // it can write colors that persist in this object.
                if (_settingObject[SettingObject.ColorProperties] == null)
                {
                    _settingObject[SettingObject.ColorProperties] = new Hashtable();
                }
                return (Hashtable)_settingObject[SettingObject.ColorProperties];
            }
            set
            {
                // The replacement is stored as given. If it is null, the next read creates an
                // empty color table.
                _settingObject[SettingObject.ColorProperties] = value;
            }
        }
        #endregion
        /// <summary>
        /// Возвращает свойство Name для того, чтобы формировались заголовки нод в дереве настроек окраски.
        /// </summary>
        /// <returns>Имя объекта</returns>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    ///  Обертка для хеш таблицы с настройками окраски объекта 
    /// </summary>
    [Serializable]
    public class ColorPropertyWrapper
    {
        /// <summary>
        /// Хеш таблица с настройками окраски объекта
        /// </summary>
        private Hashtable _colorSettings;
        /// <summary>
        /// Конструктор
        /// </summary>
        public ColorPropertyWrapper(Hashtable colorProperty)
        {
            // The table is held by reference, so colors set here go straight into the shared
            // settings tree.
            _colorSettings = colorProperty;
        }
        #region Свойства обертки
        /// <summary>
        /// Цвет (первый)
        /// </summary>
        public Color BackColor
        {
            get
            {
                // A missing entry reads as Color.Empty. A stored value must be a boxed Color, or
                // the unboxing cast throws InvalidCastException.
                if (_colorSettings[ColorType.BackColor] != null)
                {
                    return (Color)_colorSettings[ColorType.BackColor];
                }
                else
                {
                    return Color.Empty;
                }
            }
            set
            {
                // The Color is boxed into the table. Storing Color.Empty makes the entry present,
                // but it reads back the same as an absent one.
                _colorSettings[ColorType.BackColor] = value;
            }
        }
        /// <summary>
        /// Цвет (второй)
        /// </summary>
        public Color BackColor1
        {
            get
            {
                // This follows the same rule as BackColor: a missing entry gives Color.Empty, and
                // a stored value must be a boxed Color.
                if (_colorSettings[ColorType.BackColor1] != null)
                {
                    return (Color)_colorSettings[ColorType.BackColor1];
                }
                else
                {
                    return Color.Empty;
                }
            }
            set
            {
                // The value is stored under its own key, independent of BackColor, so either color
                // can be changed alone.
                _colorSettings[ColorType.BackColor1] = value;
            }
        }
        /// <summary>
        /// Режим раскраски
        /// </summary>
        public LinearGradientMode GradientMode
        {
            get
            {
                // A missing mode falls back to Horizontal, which most seeded defaults also use. A
                // stored value must unbox to LinearGradientMode.
                if (_colorSettings[ColorType.GradientMode] != null)
                {
                    return (LinearGradientMode)_colorSettings[ColorType.GradientMode];
                }
                else
                {
                    return LinearGradientMode.Horizontal;
                }
            }
            set
            {
                // The mode is boxed into the table and read back by the getter above.
                _colorSettings[ColorType.GradientMode] = value;
            }
        }
        #endregion
    }

}
