/*
 * Holds a small helper that pairs a gradient mode with display text, and the Russian localizer for
 * the DevExpress grid. Each listed GridStringId gets a fixed Russian string, some with
 * composite-format placeholders, and every other id gets the base class text.
 */
using DevExpress.XtraGrid.Localization;

namespace CommonLib.Localization
{
    /// <summary>
    /// Pairs a LinearGradientMode with a caption. ToString returns the caption, so a list control
    /// that shows items through ToString displays Desc, while Mode stays available on the selected
    /// item.
    /// </summary>
    class GradientModeDescription
    {
        public System.Drawing.Drawing2D.LinearGradientMode Mode;
        public string Desc;

        public GradientModeDescription(System.Drawing.Drawing2D.LinearGradientMode mode, string desc)
        {
            Mode = mode;
            Desc = desc;
        }

        public override string ToString()
        {
            return Desc;
        }
    }
       /// <summary>
       /// Summary description for RussianGridLocalizer.
       /// </summary>
       public class RussianGridLocalizer : GridLocalizer {
            /// <summary>
            /// Same language name as the other Russian localizers.
            /// </summary>
            public override string Language {
                get { return "Русский"; }
            }
        
            /// <summary>
            /// Ids without a case get the stock DevExpress text, so a newly added id shows the
            /// base text until a case is written for it.
            /// </summary>
            public override string GetLocalizedString(GridStringId id) {
                string ret = "";
            switch(id) {
			// {0} is a composite-format placeholder filled by the caller.
			case GridStringId.FileIsNotFoundError : return "Файл {0} не найден";
			case GridStringId.ColumnViewExceptionMessage : return "Хотите исправить значение ?";
			case GridStringId.CustomizationCaption : return "Настройка";
			case GridStringId.CustomizationColumns : return "Столбцы";
			// Bands are captioned Связки here and in the band header menu item below.
			case GridStringId.CustomizationBands : return "Связки";
			case GridStringId.FilterIsEmpty : return "(Все)";
			case GridStringId.DialogCustomizeFilter : return "(Настроить...)";
			case GridStringId.FilterIsNull : return "(Пустые)";
			case GridStringId.FilterIsNotNull : return "(Не пустые)";
			case GridStringId.FilterEditorCaption : return "Настроить фильтр";
			case GridStringId.FilterEditorCreateFilterCaption : return "Показать строки где:";
			// & before a letter marks its access key.
			case GridStringId.FilterEditorAnd : return "&И";
			case GridStringId.FilterEditorOr : return "&ИЛИ";
			case GridStringId.FilterEditorOkButton : return "&Ok";
			case GridStringId.FilterEditorClearFilterButton : return "О&чистить фильтр";
			case GridStringId.FilterEditorCancelButton : return "&Отменить";
			case GridStringId.ColumnsListBoxCaption : return "Поле";
			case GridStringId.MenuFooterSum: return "Сумма";
			case GridStringId.MenuFooterMin: return "Минимум";
			case GridStringId.MenuFooterMax: return "Максимум";
			case GridStringId.MenuFooterCount: return "Количество";
			case GridStringId.MenuFooterAverage: return "Среднее";
			case GridStringId.MenuFooterNone: return "Нет";
			// #.## prints at most two decimals and drops trailing zeros, e.g. 3.14159 gives
			// Сумма=3.14 and 2.5 gives Сумма=2.5.
			case GridStringId.MenuColumnSum: return "Сумма={0:#.##}";
			case GridStringId.MenuColumnMin: return "Минимум={0}";
			case GridStringId.MenuColumnMax: return "Максимум={0}";
			// The footer sum shows only the value itself, with no label.
			case GridStringId.MenuFooterSumFormat: return "{0}";
			case GridStringId.MenuColumnCount: return "Количество={0}";
			// Average uses the same #.## pattern as the sum above.
			case GridStringId.MenuColumnAverage:return "Среднее={0:#.##}";
			case GridStringId.MenuFooterCountDistinct: return "Выборка={0}";
			case GridStringId.MenuColumnSortAscending : return "Сортировать по возрастанию";
			case GridStringId.MenuColumnSortDescending: return "Сортировать по убыванию";
			case GridStringId.MenuColumnGroup : return "Группировать по этому слобцу";
			case GridStringId.MenuColumnUnGroup : return "Разгруппировать";
			case GridStringId.MenuColumnColumnCustomization : return "Выбор столбцов";
			case GridStringId.MenuColumnBestFit: return "Выровнять";
			case GridStringId.MenuColumnFilter : return "Можно фильтровать";
			case GridStringId.MenuColumnClearFilter : return "Очистить фильтр";
			case GridStringId.MenuColumnBestFitAllColumns : return "Выровнять (все столбцы)";
			case GridStringId.MenuGroupPanelFullExpand : return "Полностью развернуть";
			case GridStringId.MenuGroupPanelFullCollapse : return "Полностью свернуть";
			case GridStringId.MenuGroupPanelClearGrouping : return "Очистить группировку";
			case GridStringId.MenuBandedPreviewSetupCaption: return "Печать настроек (Banded View)";
			case GridStringId.BandedGridPreviewSetupCaption: return "Печать настроек (Grid View)";
			case GridStringId.CardViewPreviewSetupCaption: return "Печать настроек (Card View)";
			case GridStringId.MenuTabFormatPageCaption: return "Настроить печать для текущего окна.";
			case GridStringId.MenuBandHeader : return "Заголовок связки";
			case GridStringId.MenuGroupPanelHeader : return "Группировать по ...";
			case GridStringId.CardViewNewCard : return "Новая карточка";
			case GridStringId.CardViewQuickCustomizationButton : return "Настройка";
			case GridStringId.CustomFilterDialogFormCaption : return "Фильтр";
			case GridStringId.HtmlSortByLabel : return "Сортировка:";
			// Shown in the empty group panel, inviting the user to drag a column header there.
			case GridStringId.GroupPanelText: return "Перенесите сюда заголовок столбца для группировки по нему";
			case GridStringId.NewItemCaption: return "Нажмите здесь для добавления строки";
			// Semicolon-separated list in which empty entries are kept as slots of their own. It
			// holds 28 entries, counting the one after the final semicolon, with labels at
			// positions 1-5, 13-15 and 23-27. Removing an empty entry would move every later label
			// to an earlier position.
			case GridStringId.GridGroupIntervals: return @"Старше;Прошлый месяц;Три недели тому назад;Две недели тому назад;Прошлая неделя;;;;;;;;Вчера;Сегодня;Завтра;;;;;;;;Следующая неделя;Две недели спустя;Три недели спустя;Следующий месяц;После следующего месяца;";
            }
            return base.GetLocalizedString(id);
        }
    }
}
