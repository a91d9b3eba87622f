// Stand-in for DevExpress (DevExpress.XtraGrid.Views.Base): the view classes that keep a grid's
// columns, sorting and row handles over the GridControl's DataSource.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
	/// <summary>A view of a GridControl; the control shows its MainView.</summary>
	public abstract class BaseView : Component, ISupportInitialize
	{
		private GridControl _gridControl;
		internal int _initCount;

		public string Name { get; set; }

		public GridControl GridControl
		{
			get { return _gridControl; }
			set
			{
				if (_gridControl == value)
				{
					return;
				}
				_gridControl = value;
				OnGridControlChanged();
			}
		}

		/// <summary>True while this view is what its GridControl shows.</summary>
		internal bool IsMain
		{
			get { return _gridControl != null && _gridControl.MainView == this; }
		}

		internal abstract void OnGridControlChanged();

		public void BeginInit()
		{
			_initCount++;
		}

		public void EndInit()
		{
			if (_initCount > 0 && --_initCount == 0)
			{
				OnColumnsChanged();
			}
		}

		internal abstract void OnColumnsChanged();
	}

	/// <summary>
	/// Rows and columns of a view. Row handle N is the Nth row of the view after the list
	/// source's own filter (a DataView's RowFilter), the CustomRowFilter handlers and the view's
	/// sorting; GridControl.InvalidRowHandle stands for no row. Grouped by a column, the rows are
	/// ordered by its value first and group row -N (N from 1) heads the Nth run of one value.
	/// </summary>
	public abstract class ColumnView : BaseView
	{
		private readonly GridColumnCollection _columns;
		private readonly GridColumnSortInfoCollection _sortInfo;
		private readonly DataController _dataController = new DataController();
		private readonly List<StyleFormatCondition> _formatConditions = new List<StyleFormatCondition>();
		private volatile bool _rowsDirty;
		private int _focused = GridControl.InvalidRowHandle;
		private object _focusedKey;
		private bool _rebuilding;
		private bool _sorted;
		private GridColumn _groupColumn;
		private readonly List<int> _visible = new List<int>();
		private readonly List<int> _groupStarts = new List<int>();

		public event CustomColumnDataEventHandler CustomUnboundColumnData;
		public event RowFilterEventHandler CustomRowFilter;
		public event FocusedRowChangedEventHandler FocusedRowChanged;

		protected ColumnView()
		{
			_columns = new GridColumnCollection(this);
			_sortInfo = new GridColumnSortInfoCollection(this);
			_dataController.ListChanged += delegate { _rowsDirty = true; RequestSync(); };
		}

		public GridColumnCollection Columns
		{
			get { return _columns; }
		}

		public GridColumnSortInfoCollection SortInfo
		{
			get { return _sortInfo; }
		}

		public DataController DataController
		{
			get { return _dataController; }
		}

		public List<StyleFormatCondition> FormatConditions
		{
			get { return _formatConditions; }
		}

		/// <summary>Whether a data change keeps the focus on the same data row (else on the same position).</summary>
		internal abstract bool KeepFocusedRow { get; }

		/// <summary>Brings the display up to date, now or soon.</summary>
		internal abstract void RequestSync();

		/// <summary>True while the focus moves because the rows were rebuilt (e.g. while cells are being painted).</summary>
		internal bool Rebuilding
		{
			get { return _rebuilding; }
		}

		/// <summary>Called after the focused row moved.</summary>
		internal abstract void OnFocusMoved();

		internal override void OnGridControlChanged()
		{
			OnDataSourceChanged();
		}

		internal void OnDataSourceChanged()
		{
			_dataController.SetDataSource(IsMain ? GridControl.DataSource : null);
			// A view without columns shows every field of its source.
			if (_columns.Count == 0 && _dataController.List != null)
			{
				foreach (PropertyDescriptor pd in _dataController.Properties)
				{
					if (pd.IsBrowsable)
					{
						GridColumn column = new GridColumn();
						column.FieldName = pd.Name;
						column.Caption = pd.DisplayName;
						column.Visible = true;
						_columns.Add(column);
					}
				}
			}
			_rowsDirty = true;
			OnColumnsChanged();
		}

		internal void OnSortChanged()
		{
			_rowsDirty = _sorted = true;
			RequestSync();
		}

		/// <summary>The column the rows are grouped by, or null.</summary>
		internal GridColumn GroupColumn
		{
			get { return _groupColumn; }
			set
			{
				_groupColumn = value;
				_rowsDirty = true;
				OnColumnsChanged();
			}
		}

		/// <summary>Re-reads the list source, for sources that do not report their changes.</summary>
		internal void RefreshData()
		{
			_rowsDirty = true;
			RequestSync();
		}

		/// <summary>Rebuilds the row handles if the source, filter or sorting changed, and keeps the focus.</summary>
		internal void EnsureRows()
		{
			if (!_rowsDirty)
			{
				return;
			}
			_rowsDirty = false;
			RowFilterEventHandler filter = CustomRowFilter;
			_dataController.Rebuild(filter == null ? (Predicate<int>)null : IsRowVisible,
				_sortInfo.Count == 0 && _groupColumn == null ? (Comparison<int>)null : CompareRows);
			int count = _dataController.RowCount;
			// The visible rows: a group row before each run of one value of the group column, then its data rows.
			_visible.Clear();
			_groupStarts.Clear();
			for (int i = 0; i < count && _groupColumn != null; i++)
			{
				if (i == 0 || DevExpress.Data.Filtering.ValueComparer.Compare(GetSortValue(_dataController.GetListSourceRowIndex(i), _groupColumn),
					GetSortValue(_dataController.GetListSourceRowIndex(i - 1), _groupColumn)) != 0)
				{
					_groupStarts.Add(i);
					_visible.Add(-_groupStarts.Count);
				}
				_visible.Add(i);
			}
			// A new sorting keeps the focused data row focused; other changes as KeepFocusedRow says.
			int handle = KeepFocusedRow || _sorted ? _dataController.FindRowHandle(_focusedKey) : GridControl.InvalidRowHandle;
			_sorted = false;
			if (handle == GridControl.InvalidRowHandle && count > 0)
			{
				handle = _focused == GridControl.InvalidRowHandle ? 0 : Math.Min(Math.Max(_focused, 0), count - 1);
			}
			if (handle != _focused)
			{
				_rebuilding = true;
				try
				{
					SetFocused(handle);
				}
				finally
				{
					_rebuilding = false;
				}
			}
			else
			{
				_focusedKey = DataController.RowKey(_dataController.GetListItem(_dataController.GetListSourceRowIndex(handle)));
			}
		}

		private bool IsRowVisible(int listIndex)
		{
			RowFilterEventArgs e = new RowFilterEventArgs(listIndex);
			CustomRowFilter(this, e);
			return !e.Handled || e.Visible;
		}

		private int CompareRows(int a, int b)
		{
			int g = _groupColumn != null ? DevExpress.Data.Filtering.ValueComparer.Compare(GetSortValue(a, _groupColumn), GetSortValue(b, _groupColumn)) : 0;
			if (g != 0)
			{
				return g;
			}
			foreach (GridColumnSortInfo info in _sortInfo)
			{
				int r = DevExpress.Data.Filtering.ValueComparer.Compare(GetSortValue(a, info.Column), GetSortValue(b, info.Column));
				if (r != 0)
				{
					return info.SortOrder == ColumnSortOrder.Descending ? -r : r;
				}
			}
			return 0;
		}

		/// <summary>What a column sorts and groups by: a lookup column's shown text, else its value.</summary>
		private object GetSortValue(int listIndex, GridColumn column)
		{
			object value = GetListValue(listIndex, column);
			return column.ColumnEdit is DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit ? GetDisplayText(column, value) : value;
		}

		/// <summary>A column's value in a list-source row: the field's value, or what the CustomUnboundColumnData handlers give.</summary>
		internal object GetListValue(int listIndex, GridColumn column)
		{
			object item = _dataController.GetListItem(listIndex);
			if (column == null || item == null)
			{
				return null;
			}
			if (column.UnboundType != UnboundColumnType.Bound)
			{
				CustomColumnDataEventArgs e = new CustomColumnDataEventArgs(column, listIndex, item, null, true);
				CustomColumnDataEventHandler h = CustomUnboundColumnData;
				if (h != null)
				{
					h(this, e);
				}
				return e.Value;
			}
			PropertyDescriptor pd = _dataController.FindProperty(column.FieldName);
			return pd != null ? pd.GetValue(item) : null;
		}

		/// <summary>Stores an edited value into the list source (or hands it to the CustomUnboundColumnData handlers).</summary>
		internal void SetRowCellValue(int rowHandle, GridColumn column, object value)
		{
			EnsureRows();
			int listIndex = _dataController.GetListSourceRowIndex(rowHandle);
			object item = _dataController.GetListItem(listIndex);
			if (item == null || column == null)
			{
				return;
			}
			if (column.UnboundType != UnboundColumnType.Bound)
			{
				CustomColumnDataEventHandler h = CustomUnboundColumnData;
				if (h != null)
				{
					h(this, new CustomColumnDataEventArgs(column, listIndex, item, value, false));
				}
				return;
			}
			PropertyDescriptor pd = _dataController.FindProperty(column.FieldName);
			if (pd == null || pd.IsReadOnly)
			{
				return;
			}
			if (value == null && !pd.PropertyType.IsValueType)
			{
				value = item is DataRowView ? (object)DBNull.Value : null;
			}
			IEditableObject editable = item as IEditableObject;
			if (editable != null)
			{
				editable.BeginEdit();
			}
			pd.SetValue(item, value);
			if (editable != null)
			{
				editable.EndEdit();
			}
			// Sources without change notifications still show the new value.
			if (!(_dataController.List is IBindingList))
			{
				RefreshData();
			}
		}

		public int RowCount
		{
			get { EnsureRows(); return _dataController.RowCount; }
		}

		public int DataRowCount
		{
			get { return RowCount; }
		}

		/// <summary>The focused row; a handle that names no row is ignored, as in DevExpress.</summary>
		public int FocusedRowHandle
		{
			get { EnsureRows(); return _focused; }
			set
			{
				EnsureRows();
				if (value >= 0 && value < _dataController.RowCount && value != _focused)
				{
					SetFocused(value);
				}
			}
		}

		internal void SetFocused(int handle)
		{
			int prev = _focused;
			_focused = handle;
			_focusedKey = DataController.RowKey(_dataController.GetListItem(_dataController.GetListSourceRowIndex(handle)));
			OnFocusMoved();
			FocusedRowChangedEventHandler h = FocusedRowChanged;
			if (h != null)
			{
				h(this, new FocusedRowChangedEventArgs(prev, handle));
			}
		}

		public DataRow GetDataRow(int rowHandle)
		{
			EnsureRows();
			DataRowView view = _dataController.GetListItem(_dataController.GetListSourceRowIndex(rowHandle)) as DataRowView;
			return view != null ? view.Row : null;
		}

		public int GetDataSourceRowIndex(int rowHandle)
		{
			EnsureRows();
			return _dataController.GetListSourceRowIndex(rowHandle);
		}

		/// <summary>The number of visible rows, group rows included.</summary>
		internal int VisibleRowCount
		{
			get { EnsureRows(); return _groupColumn != null ? _visible.Count : _dataController.RowCount; }
		}

		/// <summary>The data rows under a group row: their count (0 for no group row) and the first one's handle.</summary>
		internal int GetGroupRows(int rowHandle, out int first)
		{
			EnsureRows();
			int g = rowHandle < 0 && rowHandle != GridControl.InvalidRowHandle ? -rowHandle - 1 : int.MaxValue;
			first = g < _groupStarts.Count ? _groupStarts[g] : GridControl.InvalidRowHandle;
			return g >= _groupStarts.Count ? 0 : (g + 1 < _groupStarts.Count ? _groupStarts[g + 1] : _dataController.RowCount) - first;
		}

		public int GetVisibleRowHandle(int rowVisibleIndex)
		{
			EnsureRows();
			if (_groupColumn != null)
			{
				return rowVisibleIndex >= 0 && rowVisibleIndex < _visible.Count ? _visible[rowVisibleIndex] : GridControl.InvalidRowHandle;
			}
			return rowVisibleIndex >= 0 && rowVisibleIndex < _dataController.RowCount ? rowVisibleIndex : GridControl.InvalidRowHandle;
		}

		public int GetVisibleIndex(int rowHandle)
		{
			EnsureRows();
			if (_groupColumn != null)
			{
				return _visible.IndexOf(rowHandle);
			}
			return rowHandle >= 0 && rowHandle < _dataController.RowCount ? rowHandle : -1;
		}

		public object GetRowCellValue(int rowHandle, GridColumn column)
		{
			EnsureRows();
			return GetListValue(_dataController.GetListSourceRowIndex(rowHandle), column);
		}

		/// <summary>The cell's text as shown: the lookup editor's display value, or the value formatted by DisplayFormat.</summary>
		public string GetRowCellDisplayText(int rowHandle, GridColumn column)
		{
			return GetDisplayText(column, GetRowCellValue(rowHandle, column));
		}

		internal static string GetDisplayText(GridColumn column, object value)
		{
			if (value == null || value is DBNull || column == null)
			{
				return string.Empty;
			}
			DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit lookUp = column.ColumnEdit as DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit;
			if (lookUp != null)
			{
				return lookUp.GetDisplayTextByValue(value);
			}
			string format = column.DisplayFormat.FormatString;
			if (!string.IsNullOrEmpty(format))
			{
				if (format.IndexOf('{') >= 0)
				{
					return string.Format(format, value);
				}
				IFormattable formattable = value as IFormattable;
				if (formattable != null)
				{
					return formattable.ToString(format, null);
				}
			}
			return value.ToString();
		}
	}

	public class CustomColumnDataEventArgs : EventArgs
	{
		internal CustomColumnDataEventArgs(DevExpress.XtraGrid.Columns.GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
		{
			Column = column;
			ListSourceRowIndex = listSourceRowIndex;
			Row = row;
			Value = value;
			IsGetData = isGetData;
		}

		public DevExpress.XtraGrid.Columns.GridColumn Column { get; private set; }
		public int ListSourceRowIndex { get; private set; }
		public object Row { get; private set; }
		public object Value { get; set; }
		public bool IsGetData { get; private set; }

		public bool IsSetData
		{
			get { return !IsGetData; }
		}
	}

	public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
		{
			PrevFocusedRowHandle = prevFocusedRowHandle;
			FocusedRowHandle = focusedRowHandle;
		}

		public int PrevFocusedRowHandle { get; private set; }
		public int FocusedRowHandle { get; private set; }
	}

	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	/// <summary>Lets a handler decide whether a list-source row shows: set Visible and Handled.</summary>
	public class RowFilterEventArgs : EventArgs
	{
		public RowFilterEventArgs(int listSourceRow)
		{
			ListSourceRow = listSourceRow;
		}

		public int ListSourceRow { get; private set; }
		public bool Visible { get; set; }
		public bool Handled { get; set; }
	}

	public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

	[Flags]
	public enum ScrollStyleFlags
	{
		None = 0,
		LiveVertScroll = 1,
		LiveHorzScroll = 2
	}
}
