// Stand-in for DevExpress (DevExpress.Data): the enums the grid uses and the data controller
// that maps a view's row handles to the rows of its list source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Data
{
	public enum ColumnSortOrder
	{
		None,
		Ascending,
		Descending
	}

	public enum UnboundColumnType
	{
		Bound,
		Integer,
		Decimal,
		DateTime,
		String,
		Boolean,
		Object
	}

	public enum SummaryItemType
	{
		Sum,
		Min,
		Max,
		Count,
		Average,
		Custom,
		None
	}

	/// <summary>
	/// Holds the list source (an IList, or what an IListSource such as a DataTable gives), its
	/// item properties, and the row handles: handle N is the Nth row of the filtered, sorted view,
	/// and maps to an index of the list source.
	/// </summary>
	public class DataController
	{
		private IList _list;
		private IBindingList _bindingList;
		private PropertyDescriptorCollection _props = PropertyDescriptorCollection.Empty;
		private int[] _rows = new int[0];
		private readonly DataColumnInfoCollection _columns = new DataColumnInfoCollection();

		/// <summary>Raised when the list source reports a change (from any thread).</summary>
		internal event EventHandler ListChanged;

		public DataColumnInfoCollection Columns
		{
			get { return _columns; }
		}

		internal IList List
		{
			get { return _list; }
		}

		internal PropertyDescriptorCollection Properties
		{
			get { return _props; }
		}

		internal int RowCount
		{
			get { return _rows.Length; }
		}

		internal void SetDataSource(object dataSource)
		{
			if (_bindingList != null)
			{
				_bindingList.ListChanged -= OnListChanged;
			}
			_list = ResolveList(dataSource);
			_bindingList = _list as IBindingList;
			if (_bindingList != null)
			{
				_bindingList.ListChanged += OnListChanged;
			}
			_props = GetItemProperties(_list);
			_columns.Properties = _props;
			_rows = new int[0];
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded ||
				e.ListChangedType == ListChangedType.PropertyDescriptorDeleted ||
				e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
			{
				_props = GetItemProperties(_list);
				_columns.Properties = _props;
			}
			EventHandler h = ListChanged;
			if (h != null)
			{
				h(this, EventArgs.Empty);
			}
		}

		internal static IList ResolveList(object dataSource)
		{
			IListSource source = dataSource as IListSource;
			if (source != null)
			{
				return source.GetList();
			}
			return dataSource as IList;
		}

		internal static PropertyDescriptorCollection GetItemProperties(IList list)
		{
			if (list == null)
			{
				return PropertyDescriptorCollection.Empty;
			}
			ITypedList typed = list as ITypedList;
			if (typed != null)
			{
				return typed.GetItemProperties(null);
			}
			// A generic list names its item type through its indexer.
			System.Reflection.PropertyInfo indexer = list.GetType().GetProperty("Item", new Type[] { typeof(int) });
			if (indexer != null && indexer.PropertyType != typeof(object))
			{
				return TypeDescriptor.GetProperties(indexer.PropertyType);
			}
			return list.Count > 0 && list[0] != null ? TypeDescriptor.GetProperties(list[0]) : PropertyDescriptorCollection.Empty;
		}

		internal PropertyDescriptor FindProperty(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			return _props.Find(name, false) ?? _props.Find(name, true);
		}

		/// <summary>Rebuilds the handle map from the list rows the filter keeps, in the comparer's order.</summary>
		internal void Rebuild(Predicate<int> filter, Comparison<int> compare)
		{
			int count = _list == null ? 0 : _list.Count;
			List<int> rows = new List<int>(count);
			for (int i = 0; i < count; i++)
			{
				if (filter == null || filter(i))
				{
					rows.Add(i);
				}
			}
			if (compare != null && rows.Count > 1)
			{
				int[] arr = rows.ToArray();
				// Ties keep the list order, so the sort is stable.
				Array.Sort(arr, delegate(int a, int b)
				{
					int r = compare(a, b);
					return r != 0 ? r : a.CompareTo(b);
				});
				_rows = arr;
			}
			else
			{
				_rows = rows.ToArray();
			}
		}

		internal int GetListSourceRowIndex(int rowHandle)
		{
			return rowHandle >= 0 && rowHandle < _rows.Length ? _rows[rowHandle] : -1;
		}

		internal object GetListItem(int listIndex)
		{
			return _list != null && listIndex >= 0 && listIndex < _list.Count ? _list[listIndex] : null;
		}

		/// <summary>A key that stays the same for one row while the list changes: the DataRow behind a DataRowView, else the item.</summary>
		internal static object RowKey(object item)
		{
			System.Data.DataRowView drv = item as System.Data.DataRowView;
			return drv != null ? drv.Row : item;
		}

		internal int FindRowHandle(object key)
		{
			if (key == null)
			{
				return int.MinValue;
			}
			for (int i = 0; i < _rows.Length; i++)
			{
				if (Equals(RowKey(GetListItem(_rows[i])), key))
				{
					return i;
				}
			}
			return int.MinValue;
		}

		/// <summary>The text of a list-source column's value in a row.</summary>
		public string GetRowDisplayText(int rowHandle, int column)
		{
			object item = GetListItem(GetListSourceRowIndex(rowHandle));
			if (item == null || column < 0 || column >= _props.Count)
			{
				return string.Empty;
			}
			object value = _props[column].GetValue(item);
			return value == null || value is DBNull ? string.Empty : value.ToString();
		}
	}

	/// <summary>The list source's columns (item properties) by position.</summary>
	public class DataColumnInfoCollection
	{
		internal PropertyDescriptorCollection Properties = PropertyDescriptorCollection.Empty;

		public int Count
		{
			get { return Properties.Count; }
		}

		public int GetColumnIndex(string name)
		{
			for (int i = 0; i < Properties.Count; i++)
			{
				if (Properties[i].Name == name)
				{
					return i;
				}
			}
			return -1;
		}
	}
}

namespace DevExpress.Data.Filtering
{
	/// <summary>Value comparison shared by sorting and by format conditions.</summary>
	internal static class ValueComparer
	{
		/// <summary>Orders null and DBNull first, then compares like types, else their texts.</summary>
		internal static int Compare(object a, object b)
		{
			bool na = a == null || a is DBNull, nb = b == null || b is DBNull;
			if (na || nb)
			{
				return na == nb ? 0 : (na ? -1 : 1);
			}
			if (a.GetType() == b.GetType() && a is IComparable)
			{
				return ((IComparable)a).CompareTo(b);
			}
			if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
			{
				try
				{
					return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
				}
				catch (Exception)
				{
				}
			}
			return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}
	}
}

namespace DevExpress.Data.Summary
{
	internal static class SummaryCalculator
	{
		/// <summary>Sum, Min, Max, Count or Average of the values; nulls count only for Count.</summary>
		internal static object Calculate(SummaryItemType type, System.Collections.Generic.List<object> values)
		{
			if (type == SummaryItemType.Count)
			{
				return values.Count;
			}
			object best = null;
			decimal sum = 0;
			int n = 0;
			foreach (object v in values)
			{
				if (v == null || v is DBNull)
				{
					continue;
				}
				if (type == SummaryItemType.Min || type == SummaryItemType.Max)
				{
					int c = best == null ? 0 : Filtering.ValueComparer.Compare(v, best);
					if (best == null || (type == SummaryItemType.Min ? c < 0 : c > 0))
					{
						best = v;
					}
				}
				else
				{
					try
					{
						sum += Convert.ToDecimal(v);
						n++;
					}
					catch (Exception)
					{
					}
				}
			}
			if (type == SummaryItemType.Min || type == SummaryItemType.Max)
			{
				return best;
			}
			return type == SummaryItemType.Average ? (n > 0 ? sum / n : 0m) : sum;
		}
	}
}
