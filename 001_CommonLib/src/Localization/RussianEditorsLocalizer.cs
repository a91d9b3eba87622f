/*
 * Replaces DevExpress editor strings with fixed text for menus, filters, pickers and dialogs.
 * Picture and text box menus, errors and filter relations are Russian. Navigator hints, date
 * picker and calculator buttons, in-place dialog buttons and several messages return fixed English
 * strings. Whatever a case returns is shown in place of the base text, including the English ones.
 */
using System;
using DevExpress.XtraEditors.Controls;

namespace CommonLib.Localization
{
    /// <summary>
    /// Localizer for Russian Language.
    /// </summary>
    public class RussianEditorsLocalizer : DevExpress.XtraEditors.Controls.Localizer
    {
        /// <summary>
        /// Gets localized language.
        /// </summary>
        public override string Language
        {
            // Same language name as the other Russian localizers.
            get { return "Русский"; }
        }

        /// <summary>
        /// Gets the localized string corresponding to the specified identifier.
        /// </summary>
        /// <param name="id">String identifier.</param>
        /// <returns>Localized string.</returns>
        public override string GetLocalizedString(DevExpress.XtraEditors.Controls.StringId id)
        {
            // Every id without a case falls through to the base class text.
            switch (id)
            {
                // An empty string for the null id.
                case StringId.Null: return "";
                // Validation and picture errors start the Russian entries; the date picker and
                // navigator captions that follow are English.
                case StringId.PictureEditMenuError: return "Ошибка";
                case StringId.InvalidValueText: return "Неправильное значение";
				
                case StringId.DateCheckedEditChecked: return "Checked";
                case StringId.DateCheckedEditUnchecked: return "Unchecked";
                case StringId.DateCheckedEditIndeterminate: return "Indeterminate";
                case StringId.DateNavigatorToday: return "Today";
                case StringId.DateNavigatorClear: return "Clear";
                // & before a letter marks it as the access key, as in WinForms captions.
                case StringId.DateNavigatorOK: return "&OK";
                case StringId.DateNavigatorCancel: return "&Cancel";
                       
                case StringId.NavigatorFirstButtonHint: return "First";
                case StringId.NavigatorPreviousButtonHint: return "Previous";
                case StringId.NavigatorPreviousPageButtonHint: return "Previous Page";
                case StringId.NavigatorNextButtonHint: return "Next";
                case StringId.NavigatorNextPageButtonHint: return "Next Page";
                case StringId.NavigatorLastButtonHint: return "Last";
                case StringId.NavigatorAppendButtonHint: return "Append";
                case StringId.NavigatorRemoveButtonHint: return "Delete";
                case StringId.NavigatorEditButtonHint: return "Edit";
                case StringId.NavigatorEndEditButtonHint: return "End Edit";
                case StringId.NavigatorCancelEditButtonHint: return "Cancel Edit";

                // {0} and {1} are composite-format placeholders, e.g. 3 and 10 give Record 3 of
                // 10.
                case StringId.NavigatorTextStringFormat: return "Record {0} of {1}";

				// Picture editor context menu items; the texts that follow are in Russian again.
				case StringId.PictureEditMenuCut: return "Вырезать";
				case StringId.PictureEditMenuCopy: return "Копировать";
				case StringId.PictureEditMenuPaste: return "Вставить";
				case StringId.PictureEditMenuDelete: return "Удалить";
				case StringId.PictureEditMenuLoad: return "Загрузить";
				case StringId.PictureEditMenuSave: return "Сохранить";
				// Standard file dialog filter: descriptions and patterns alternate, separated by
				// |, and one pattern may list several masks joined by ;.
				case StringId.PictureEditOpenFileFilter: return "Bitmap Files (*.bmp)|*.bmp|Graphics Interchange Format (*.gif)|*.gif|JPEG File Interchange Format (*.jpg;*.jpeg)|*.jpg;*.jpeg|Icon Files (*.ico)|*.ico|All Picture Files |*.bmp;*.gif;*.jpg;*.jpeg;*.ico;*.png;*.tif|All Files |*.*";
				// The save filter offers three formats, fewer than the open filter above.
				case StringId.PictureEditSaveFileFilter: return "Bitmap Files (*.bmp)|*.bmp|Graphics Interchange Format (*.gif)|*.gif|JPEG File Interchange Format (*.jpg)|*.jpg";
				case StringId.PictureEditOpenFileDialogText: return "Открыть";
				case StringId.PictureEditSaveFileDialogTitle : return "Сохранить как";
				// Picture format and load errors stay in English, unlike the menu items above.
				case StringId.PictureEditWrongFormatText  : return "Wrong picture format";
				case StringId.PictureEditLoadError: return "Open error";
				case StringId.LookUpNullText: return "[EditValue is null]";
				case StringId.LookUpInvalidEditValueType: return "Invalid LookUpEdit EditValue type.";
                case StringId.LookUpColumnName: return "Name";

				// A single message spanning several lines through \r\n, ending with a line break.
				case StringId.MaskBoxValidateError: return "The entered value is incomplete.  Do you want to correct it?\r\n\r\nYes - return to the editor and correct the value.\r\nNo - leave the value as is.\r\nCancel - reset to the previous value.\r\n";

				case StringId.PictureEditUnknownFormat : return "Unknown picture format";
				case StringId.ImageListBoxNoImageText: return "No image data";

				//MRUEdit
				case StringId.MRUEditWrongArrayLength : return "Not valid array length.";

                //ColorEditor
				case StringId.ColorEditorEmpty : return "(Empty)";
				// Colour editor captions; the parenthesised ones are shown with their brackets.
				case StringId.ColorEditorPicture : return "(Picture)";
                case StringId.ColorEditorCustom: return "Custom";
                case StringId.ColorEditorWeb: return "Web";
                case StringId.ColorEditorSystem: return "System";

				// Calculator button captions are returned as written, in English.
				case StringId.CalcButtonMC: return "MC";
				case StringId.CalcButtonMR: return "MR";
				case StringId.CalcButtonMS: return "MS";
				case StringId.CalcButtonPlusM: return "M+";
				case StringId.CalcButtonSqrt: return "sqrt";
				case StringId.CalcButtonBackSpace : return "Back";
				case StringId.CalcButtonCE : return "CE";
				case StringId.CalcButtonC : return "C";
				case StringId.CalcCommandErrorFormat : return "Calculation Error";

				//Cascade
				case StringId.CascadeEditorScrollLeft : return "Scroll Left";
				case StringId.CascadeEditorScrollRight : return "Scroll Right";
				case StringId.CascadeEditorClose : return "Close";

				// In-place dialog buttons keep English captions with access keys.
				case StringId.InplaceTypeOK : return "&OK";
				case StringId.InplaceTypeCancel : return "&Cancel";
				case StringId.InplaceTypeYes : return "&Yes";
				case StringId.InplaceTypeNo : return "&No";
				case StringId.InplaceTypeAbort : return "&Abort";
				case StringId.InplaceTypeRetry : return "&Retry";
				case StringId.InplaceTypeIgnore : return "&Ignore";
				// Text box context menu items are Russian, unlike the in-place button captions
				// above.
				case StringId.CheckTextBoxControlCancel : return "&Отменить";
				case StringId.CheckTextBoxControlCut : return "Вырезать";
				case StringId.CheckTextBoxControlCopy : return "Копировать";
				case StringId.CheckTextBoxControlPaste : return "Вставить";
				case StringId.CheckTextBoxControlDelete : return "Удалить";
				case StringId.CheckTextBoxControlSelectAll : return "Выделить все";

				//Filter
                case StringId.FilterControlRelationAnyOf: return "равно";
                case StringId.FilterControlRelationNoneOf: return "не равно";
				case StringId.FilterControlRelationGreater:	return "больше";
				case StringId.FilterControlRelationGreaterOrEqual:	return "больше или равно";
				case StringId.FilterControlRelationLess:return "меньше";
				case StringId.FilterControlRelationLessOrEqual:	return "меньше или равно";
				case StringId.FilterControlRelationIsNull:return "пустые";
				case StringId.FilterControlRelationIsNotNull:return	"не пустые";
                case StringId.FilterControlRelationStringContains: return "содержащие";
                case StringId.FilterControlRelationDoesNotContain: return "не содержащие";

                // DateEdit ranges
                case StringId.DateRangeFormat:
                    // Sixteen English labels in a single string, separated by |.
                    return "Show all|Show Empty|Filter by a specific date:|Beyond this year|Later this year|Later this month|Next week|Later this week|Tomorrow|Today|Yesterday|Earlier this week|Last week|Earlier this month|Earlier this year|Prior to this year";
            }
            return base.GetLocalizedString(id);
        }
    }
}
