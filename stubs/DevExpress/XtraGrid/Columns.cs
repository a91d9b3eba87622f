// Stand-in for DevExpress (DevExpress.XtraGrid.Columns and the column-level types of
// DevExpress.XtraGrid): grid columns, their sorting, summaries and format conditions.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
	/// <summary>
	/// One column of a view: the list-source field it shows (or an unbound value the view asks its
	/// CustomUnboundColumnData handlers for), caption, position among the visible columns
	/// (VisibleIndex -1 = hidden, as a new column is), width, sort order and editor.
	/// </summary>
	public class GridColumn
	{
		internal ColumnView _view;
		internal int _visibleIndex = -1;
		private string _fieldName = string.Empty;
		private string _caption = string.Empty;
		private int _width = 75;
		private ColumnSortOrder _sortOrder;
		private RepositoryItem _columnEdit;
		private UnboundColumnType _unboundType;
		private readonly FormatInfo _displayFormat = new FormatInfo();
		private readonly OptionsColumn _optionsColumn = new OptionsColumn();
		private readonly OptionsColumnFilter _optionsFilter = new OptionsColumnFilter();
		private readonly List<GridSummaryItem> _summary = new List<GridSummaryItem>();

		public string Name { get; set; }

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value ?? string.Empty; Changed(); }
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value ?? string.Empty; Changed(); }
		}

		internal string HeaderText
		{
			get { return _caption.Length > 0 ? _caption : _fieldName; }
		}

		public bool Visible
		{
			get { return _visibleIndex >= 0; }
			set
			{
				if (value != Visible)
				{
					VisibleIndex = value ? int.MaxValue : -1;
				}
			}
		}

		/// <summary>Setting it moves the column to that place among the visible ones (or hides it with -1); the others shift.</summary>
		public int VisibleIndex
		{
			get { return _visibleIndex; }
			set
			{
				if (_view != null)
				{
					_view.Columns.SetVisibleIndex(this, value);
					Changed();
				}
				else
				{
					_visibleIndex = value < 0 ? -1 : value;
				}
			}
		}

		public int Width
		{
			get { return _width; }
			set { _width = Math.Max(1, value); Changed(); }
		}

		internal void SetWidthSilently(int width)
		{
			_width = width;
		}

		public ColumnSortOrder SortOrder
		{
			get { return _view != null ? _view.SortInfo.GetOrder(this) : _sortOrder; }
			set
			{
				_sortOrder = value;
				if (_view != null)
				{
					_view.SortInfo.SetOrder(this, value);
				}
			}
		}

		internal ColumnSortOrder PendingSortOrder
		{
			get { return _sortOrder; }
		}

		public FormatInfo DisplayFormat
		{
			get { return _displayFormat; }
		}

		public RepositoryItem ColumnEdit
		{
			get { return _columnEdit; }
			set { _columnEdit = value; Changed(); }
		}

		public OptionsColumn OptionsColumn
		{
			get { return _optionsColumn; }
		}

		public OptionsColumnFilter OptionsFilter
		{
			get { return _optionsFilter; }
		}

		public List<GridSummaryItem> Summary
		{
			get { return _summary; }
		}

		public UnboundColumnType UnboundType
		{
			get { return _unboundType; }
			set { _unboundType = value; Changed(); }
		}

		/// <summary>The type of the column's values: the list-source property's type, or the one the UnboundType names.</summary>
		public Type ColumnType
		{
			get
			{
				switch (_unboundType)
				{
					case UnboundColumnType.Integer: return typeof(int);
					case UnboundColumnType.Decimal: return typeof(decimal);
					case UnboundColumnType.DateTime: return typeof(DateTime);
					case UnboundColumnType.String: return typeof(string);
					case UnboundColumnType.Boolean: return typeof(bool);
					case UnboundColumnType.Object: return typeof(object);
				}
				System.ComponentModel.PropertyDescriptor pd = _view != null ? _view.DataController.FindProperty(_fieldName) : null;
				return pd != null ? pd.PropertyType : typeof(object);
			}
		}

		private void Changed()
		{
			if (_view != null)
			{
				_view.OnColumnsChanged();
			}
		}

		public override string ToString()
		{
			return HeaderText;
		}
	}

	public class OptionsColumn
	{
		public OptionsColumn()
		{
			AllowEdit = true;
			ShowInCustomizationForm = true;
		}

		public bool AllowEdit { get; set; }
		public bool FixedWidth { get; set; }
		public bool ReadOnly { get; set; }
		public bool ShowInCustomizationForm { get; set; }
	}

	public class OptionsColumnFilter
	{
		public OptionsColumnFilter()
		{
			AllowAutoFilter = true;
			AllowFilter = true;
		}

		public bool AllowAutoFilter { get; set; }
		public bool AllowFilter { get; set; }
	}

	/// <summary>A view's columns, indexed by position or by field name.</summary>
	public class GridColumnCollection : IEnumerable<GridColumn>
	{
		private readonly ColumnView _view;
		private readonly List<GridColumn> _list = new List<GridColumn>();

		internal GridColumnCollection(ColumnView view)
		{
			_view = view;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public GridColumn this[int index]
		{
			get { return _list[index]; }
		}

		public GridColumn this[string fieldName]
		{
			get { return _list.Find(delegate(GridColumn c) { return c.FieldName == fieldName; }); }
		}

		public void Add(GridColumn column)
		{
			AddRange(new GridColumn[] { column });
		}

		public void AddRange(GridColumn[] columns)
		{
			foreach (GridColumn column in columns)
			{
				if (column == null || _list.Contains(column))
				{
					continue;
				}
				_list.Add(column);
				column._view = _view;
				// A column set visible before it joined takes its place now.
				int vi = column._visibleIndex;
				column._visibleIndex = -1;
				SetVisibleIndex(column, vi);
				if (column.PendingSortOrder != ColumnSortOrder.None)
				{
					_view.SortInfo.SetOrder(column, column.PendingSortOrder);
				}
			}
			_view.OnColumnsChanged();
		}

		/// <summary>The visible columns in display order.</summary>
		internal List<GridColumn> GetVisible()
		{
			List<GridColumn> visible = _list.FindAll(delegate(GridColumn c) { return c._visibleIndex >= 0; });
			visible.Sort(delegate(GridColumn a, GridColumn b) { return a._visibleIndex.CompareTo(b._visibleIndex); });
			return visible;
		}

		internal void SetVisibleIndex(GridColumn column, int index)
		{
			List<GridColumn> visible = GetVisible();
			visible.Remove(column);
			column._visibleIndex = -1;
			if (index >= 0)
			{
				visible.Insert(Math.Min(index, visible.Count), column);
			}
			for (int i = 0; i < visible.Count; i++)
			{
				visible[i]._visibleIndex = i;
			}
		}

		public IEnumerator<GridColumn> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	public class GridColumnSortInfo
	{
		public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
		{
			Column = column;
			SortOrder = sortOrder;
		}

		public GridColumn Column { get; private set; }
		public ColumnSortOrder SortOrder { get; internal set; }
	}

	/// <summary>The columns a view sorts by, first the most significant.</summary>
	public class GridColumnSortInfoCollection : IEnumerable<GridColumnSortInfo>
	{
		private readonly ColumnView _view;
		private readonly List<GridColumnSortInfo> _list = new List<GridColumnSortInfo>();

		internal GridColumnSortInfoCollection(ColumnView view)
		{
			_view = view;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public GridColumnSortInfo this[int index]
		{
			get { return _list[index]; }
		}

		public void ClearSorting()
		{
			_list.Clear();
			_view.OnSortChanged();
		}

		/// <summary>Adds a sort column; a column already sorted keeps its place and takes the new order.</summary>
		public void Add(GridColumnSortInfo info)
		{
			SetOrder(info.Column, info.SortOrder);
		}

		internal ColumnSortOrder GetOrder(GridColumn column)
		{
			GridColumnSortInfo info = _list.Find(delegate(GridColumnSortInfo i) { return i.Column == column; });
			return info != null ? info.SortOrder : ColumnSortOrder.None;
		}

		internal void SetOrder(GridColumn column, ColumnSortOrder order)
		{
			GridColumnSortInfo info = _list.Find(delegate(GridColumnSortInfo i) { return i.Column == column; });
			if (order == ColumnSortOrder.None)
			{
				_list.Remove(info);
			}
			else if (info != null)
			{
				info.SortOrder = order;
			}
			else if (column != null)
			{
				_list.Add(new GridColumnSortInfo(column, order));
			}
			_view.OnSortChanged();
		}

		public IEnumerator<GridColumnSortInfo> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}

namespace DevExpress.XtraGrid
{
	/// <summary>A summary shown in the view's footer under its column.</summary>
	public class GridSummaryItem
	{
		public GridSummaryItem()
		{
			SummaryType = SummaryItemType.None;
			DisplayFormat = string.Empty;
		}

		public SummaryItemType SummaryType { get; set; }
		public string DisplayFormat { get; set; }
	}

	public class GridColumnSummaryItem : GridSummaryItem
	{
	}

	public enum FormatConditionEnum
	{
		None,
		Equal,
		NotEqual,
		Less,
		Greater
	}

	/// <summary>Gives the cells of Column (or the whole row, with ApplyToRow) Appearance when the column's value meets Condition.</summary>
	public class StyleFormatCondition
	{
		private readonly AppearanceObject _appearance = new AppearanceObject();

		public AppearanceObject Appearance
		{
			get { return _appearance; }
		}

		public bool ApplyToRow { get; set; }
		public GridColumn Column { get; set; }
		public FormatConditionEnum Condition { get; set; }
		public object Value1 { get; set; }

		/// <summary>
		/// Only the four comparisons of this stub's enum are checked, and any other Condition, None
		/// included, gives false. DevExpress also offers Between, NotBetween, GreaterOrEqual,
		/// LessOrEqual and Expression conditions.
		/// </summary>
		internal bool Matches(object value)
		{
			int c1 = DevExpress.Data.Filtering.ValueComparer.Compare(value, Value1);
			switch (Condition)
			{
				case FormatConditionEnum.Equal: return c1 == 0;
				case FormatConditionEnum.NotEqual: return c1 != 0;
				case FormatConditionEnum.Less: return c1 < 0;
				case FormatConditionEnum.Greater: return c1 > 0;
			}
			return false;
		}
	}
}
