// Stand-in for DevExpress.XtraEditors.Controls and .Mask of the DevExpress WinForms suite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Mask
{
	/// <summary>
	/// Imitates the DevExpress editor masks, localizer, buttons, look-up columns and combo box
	/// items. Every string id but LookUpNullText gives an empty string in this stub, whereas
	/// DevExpress returns an English text for each id.
	/// </summary>
	public enum MaskType { None, Simple, Regular, RegEx, Numeric, DateTime, DateTimeAdvancingCaret, Custom }
	public enum AutoCompleteType { None, Default, Strong, Optimistic }

	/// <summary>Input mask: Simple ("9" digit, "L" letter, "A"/"a" letter or digit, "0" digit) or Numeric (a .NET number format).</summary>
	public class MaskProperties
	{
		public AutoCompleteType AutoComplete { get; set; }
		public bool BeepOnError { get; set; }
		public string EditMask { get; set; }
		public bool IgnoreMaskBlank { get; set; }
		public MaskType MaskType { get; set; }
		public char PlaceHolder { get; set; }
		public bool SaveLiteral { get; set; }
		public bool ShowPlaceHolders { get; set; }
		public bool UseMaskAsDisplayFormat { get; set; }

		/// <summary>Whether ch may be typed at position pos.</summary>
		internal bool Accepts(char ch, int pos)
		{
			if (char.IsControl(ch) || string.IsNullOrEmpty(EditMask))
				return true;
			// A Numeric mask admits digits, minus, point and comma whatever its format string
			// says, unlike DevExpress, which checks the text against the number format.
			if (MaskType == MaskType.Numeric)
				return char.IsDigit(ch) || ch == '-' || ch == '.' || ch == ',';
			// RegEx, DateTime and the other mask types accept any character in this stub, whereas
			// DevExpress checks them against the mask.
			if (MaskType != MaskType.Simple)
				return true;
			if (pos >= EditMask.Length)
				return false;
			switch (EditMask[pos])
			{
				case '9':
				case '0': return char.IsDigit(ch);
				case 'L':
				case 'l': return char.IsLetter(ch);
				case 'A':
				case 'a': return char.IsLetterOrDigit(ch);
				default: return ch == EditMask[pos];
			}
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
	public enum ButtonPredefines { Glyph, Combo, DropDown, Ellipsis, SpinUp, SpinDown }
	public enum ShowDropDown { Never, SingleClick, DoubleClick }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

	public enum StringId
	{
		Null, CalcButtonBackSpace, CalcButtonC, CalcButtonCE, CalcButtonMC, CalcButtonMR, CalcButtonMS, CalcButtonPlusM,
		CalcButtonSqrt, CalcCommandErrorFormat, CascadeEditorClose, CascadeEditorScrollLeft, CascadeEditorScrollRight,
		CheckTextBoxControlCancel, CheckTextBoxControlCopy, CheckTextBoxControlCut, CheckTextBoxControlDelete,
		CheckTextBoxControlPaste, CheckTextBoxControlSelectAll, ColorEditorCustom, ColorEditorEmpty, ColorEditorPicture,
		ColorEditorSystem, ColorEditorWeb, DateCheckedEditChecked, DateCheckedEditIndeterminate, DateCheckedEditUnchecked,
		DateNavigatorCancel, DateNavigatorClear, DateNavigatorOK, DateNavigatorToday, DateRangeFormat,
		FilterControlRelationAnyOf, FilterControlRelationDoesNotContain, FilterControlRelationGreater,
		FilterControlRelationGreaterOrEqual, FilterControlRelationIsNotNull, FilterControlRelationIsNull,
		FilterControlRelationLess, FilterControlRelationLessOrEqual, FilterControlRelationNoneOf,
		FilterControlRelationStringContains, ImageListBoxNoImageText, InplaceTypeAbort, InplaceTypeCancel,
		InplaceTypeIgnore, InplaceTypeNo, InplaceTypeOK, InplaceTypeRetry, InplaceTypeYes, InvalidValueText,
		LookUpColumnName, LookUpInvalidEditValueType, LookUpNullText, MRUEditWrongArrayLength, MaskBoxValidateError,
		NavigatorAppendButtonHint, NavigatorCancelEditButtonHint, NavigatorEditButtonHint, NavigatorEndEditButtonHint,
		NavigatorFirstButtonHint, NavigatorLastButtonHint, NavigatorNextButtonHint, NavigatorNextPageButtonHint,
		NavigatorPreviousButtonHint, NavigatorPreviousPageButtonHint, NavigatorRemoveButtonHint, NavigatorTextStringFormat,
		PictureEditLoadError, PictureEditMenuCopy, PictureEditMenuCut, PictureEditMenuDelete, PictureEditMenuError,
		PictureEditMenuLoad, PictureEditMenuPaste, PictureEditMenuSave, PictureEditOpenFileDialogText,
		PictureEditOpenFileFilter, PictureEditSaveFileDialogTitle, PictureEditSaveFileFilter, PictureEditUnknownFormat,
		PictureEditWrongFormatText
	}

	/// <summary>Editor strings; the project installs its own through Active.</summary>
	public class Localizer
	{
		private static Localizer _active = new Localizer();

		public static Localizer Active
		{
			get { return _active; }
			set { _active = value ?? new Localizer(); }
		}

		public virtual string Language { get { return "English"; } }

		public virtual string GetLocalizedString(StringId id)
		{
			switch (id)
			{
				case StringId.LookUpNullText: return "[EditValue is null]";
			}
			return "";
		}
	}

	public class EditorButton
	{
		public EditorButton() : this(ButtonPredefines.Glyph) { }
		public EditorButton(ButtonPredefines kind) { Kind = kind; }
		public ButtonPredefines Kind { get; set; }
	}

	public class EditorButtonCollection : List<EditorButton>
	{
		public void AddRange(EditorButton[] buttons) { base.AddRange(buttons); }
	}

	public class LookUpColumnInfo
	{
		public LookUpColumnInfo(string fieldName, string caption)
		{
			FieldName = fieldName;
			Caption = caption;
			Width = 20;
			Visible = true;
		}
		/// <summary>
		/// This stub ignores formatType, alignment and sortOrder, while DevExpress keeps them on
		/// the column.
		/// </summary>
		public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder)
			: this(fieldName, caption)
		{
			Width = width;
			FormatString = formatString;
			Visible = visible;
		}
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public int Width { get; set; }
		public string FormatString { get; set; }
		public bool Visible { get; set; }
	}

	public class LookUpColumnInfoCollection : List<LookUpColumnInfo>
	{
		internal event EventHandler Changed;
		public void AddRange(LookUpColumnInfo[] columns)
		{
			base.AddRange(columns);
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	/// <summary>Item list of a combo box editor; owners refill themselves on Changed.</summary>
	public class ComboBoxItemCollection : CollectionBase
	{
		private int _updateCount;
		internal event EventHandler Changed;

		public object this[int index] { get { return InnerList[index]; } }
		public int Add(object item) { int i = InnerList.Add(item); Fire(); return i; }
		public void AddRange(object[] items) { InnerList.AddRange(items); Fire(); }
		public void BeginUpdate() { _updateCount++; }
		public void EndUpdate() { if (--_updateCount <= 0) { _updateCount = 0; Fire(); } }
		protected override void OnClearComplete() { Fire(); }

		private void Fire()
		{
			if (_updateCount == 0 && Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; private set; }
		public object NewValue { get; set; }
	}
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class SpinEventArgs : EventArgs
	{
		public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
		public bool IsSpinUp { get; private set; }
	}
	public delegate void SpinEventHandler(object sender, SpinEventArgs e);

	public class GetNotInListValueEventArgs : EventArgs
	{
	}
}
