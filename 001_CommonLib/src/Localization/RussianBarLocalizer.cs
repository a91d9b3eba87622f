/*
 * Supplies Russian text for DevExpress bar menus and dialogs. Listed ids get fixed Russian
 * strings, and every other id falls back to the base localizer. It also replaces the customization
 * control with a RussianCustomizationControl bound to the BarManager given to the constructor.
 */
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraBars.Service;

namespace CommonLib.Localization
{
    /// <summary>
    /// Summary description for RussianBarLocalizer.
    /// </summary>
    public class RussianBarLocalizer : BarLocalizer
    {
        /// <summary>
        /// Kept only to hand to each customization control created below.
        /// </summary>
        private DevExpress.XtraBars.BarManager _barManager;

        public RussianBarLocalizer(DevExpress.XtraBars.BarManager barManager)
        {
            _barManager = barManager;
        }

        protected override CustomizationControl CreateCustomizationControl()
        {
            // Builds a new control on each call, each one pointing at the same BarManager.
            return new RussianCustomizationControl() { BarManager = _barManager };
        }

        /// <summary>
        /// Gets a localized language.
        /// </summary>
        public override string Language
        {
            get { return "Русский"; }
        }

        /// <summary>
        /// Gets the localized string corresponding to the specified identifier.
        /// </summary>
        /// <param name="id">A string identifier.</param>
        /// <returns>A localized string.</returns>
        public override string GetLocalizedString(BarString id)
        {
            switch (id)
            {
                // Default maps to an empty string rather than to the base text.
                case BarString.Default: return "";
                case BarString.BrowseForCommand: return "&Добавить или удалить кнопки";
                // {0} is a composite-format placeholder filled by the caller.
                case BarString.DeleteUserBarQuestion: return "Вы уверены что хотите сбросить все изменения сделанные  на '{0}' панели?";
                case BarString.PropertiesForm: return "Настройка";
                case BarString.DeleteUserBarMenuItem: return "&Сбросить изменения на панели";
                case BarString.CustomizeMenuItem: return "&Настройка ...";
                // The whole context menu in one string: entries are separated by $, and & marks
                // each entry's access key.
                case BarString.ItemContextMenu: return "&Сбросить$&Удалить$!&Имя$!Стиль по у&молчанию$&Только текст (Всегда)$Только текст (в меню)$Картинка &и текст$!Начать &группировку$&Видимый$&Наиболее часто используемый";
                case BarString.BarNameControlLabel: return "&Название панели:";
                case BarString.UserBarNamePrefix: return "Новая панель";
                case BarString.XPropertiesForm: return "Настройка {0}";
                case BarString.NewUserBarCaption: return "Переименовать панель";
                case BarString.PropertiesMenuItemCaption: return "Настройка";
                case BarString.NoneVisualEffectsName: return "(По умолчанию)";
                case BarString.BarVisualEffectNone: return "Нет";
                case BarString.BarVisualEffectSmooth: return "Сглаживание";
                case BarString.BarVisualEffectFade: return "Растворение";
                case BarString.BarVisualEffectSlide: return "Развертывание";
                case BarString.BarVisualEffectRandom: return "Случайно";

            }
            // Reached for every id not listed above, so those ids keep the base class text.
            return base.GetLocalizedString(id);
        }
    }
}
