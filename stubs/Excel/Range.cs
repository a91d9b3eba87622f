// Stand-in for Microsoft.Office.Interop.Excel: a range of cells, its value, formats, borders and merges. Indexed
// with a row and a column it is the cell at that place inside it; indexed with two ranges, the area they span. A
// string assigned to an indexed cell becomes its value.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
	public class Range
	{
		private readonly Worksheet _sheet;
		private readonly int _r1, _c1, _r2, _c2;
		/// <summary>The value of a range made from a string, before it is put into a cell.</summary>
		private readonly object _value;

		internal Range(Worksheet sheet, int r1, int c1, int r2, int c2)
		{
			_sheet = sheet;
			_r1 = r1;
			_c1 = c1;
			_r2 = r2;
			_c2 = c2;
		}

		private Range(object value)
		{
			_value = value;
		}

		public static implicit operator Range(string value)
		{
			return new Range(value);
		}

		public Range this[object RowIndex, object ColumnIndex]
		{
			get
			{
				Range a = RowIndex as Range;
				Range b = ColumnIndex as Range;
				if (a != null && b != null)
					return new Range(_sheet, Math.Min(a._r1, b._r1), Math.Min(a._c1, b._c1), Math.Max(a._r2, b._r2), Math.Max(a._c2, b._c2));
				int row = _r1 + Convert.ToInt32(RowIndex) - 1;
				int column = _c1 + Convert.ToInt32(ColumnIndex) - 1;
				return new Range(_sheet, row, column, row, column);
			}
			set
			{
				this[RowIndex, ColumnIndex].Value2 = value == null ? null : value.Value2;
			}
		}

		/// <summary>The first cell's value; set, every cell gets the value, or from a two-dimensional array the value at its place.</summary>
		public object Value2
		{
			get
			{
				if (_sheet == null)
					return _value;
				Cell cell = _sheet.GetCell(_r1, _c1, false);
				return cell == null ? null : cell.Value;
			}
			set
			{
				Array array = value as Array;
				if (array != null && array.Rank == 2)
				{
					int rows = Math.Min(_r2 - _r1 + 1, array.GetLength(0));
					int columns = Math.Min(_c2 - _c1 + 1, array.GetLength(1));
					for (int i = 0; i < rows; i++)
					{
						for (int j = 0; j < columns; j++)
							SetValue(_r1 + i, _c1 + j, array.GetValue(i + array.GetLowerBound(0), j + array.GetLowerBound(1)));
					}
				}
				else
				{
					foreach (Cell cell in GetCells())
						cell.Value = value;
				}
				_sheet.Workbook.Changed();
			}
		}

		private void SetValue(int row, int column, object value)
		{
			Cell cell = _sheet.GetCell(row, column, value != null);
			if (cell != null)
				cell.Value = value;
		}

		public Interior Interior
		{
			get { return new Interior(this); }
		}

		public Font Font
		{
			get { return new Font(this); }
		}

		public Borders Borders
		{
			get { return new Borders(this); }
		}

		public object NumberFormat
		{
			get { return First(c => c.NumberFormat, "General"); }
			set { SetEach(c => c.NumberFormat = Convert.ToString(value)); }
		}

		public object HorizontalAlignment
		{
			get { return First(c => c.HAlign, null); }
			set { SetEach(c => c.HAlign = value); }
		}

		/// <summary>The whole columns of the range.</summary>
		public Range EntireColumn
		{
			get { return new Range(_sheet, 1, _c1, Worksheet.MaxRows, _c2); }
		}

		/// <summary>The width of the range's columns, in characters.</summary>
		public object ColumnWidth
		{
			get
			{
				double width;
				return _sheet.Widths.TryGetValue(_c1, out width) ? width : 8.43;
			}
			set
			{
				for (int c = _c1; c <= _c2; c++)
					_sheet.Widths[c] = Convert.ToDouble(value);
				_sheet.Workbook.Changed();
			}
		}

		/// <summary>Makes the range one merged cell; merged areas it overlaps are undone.</summary>
		public void Merge()
		{
			_sheet.Merges.RemoveAll(m => m[0] <= _r2 && m[2] >= _r1 && m[1] <= _c2 && m[3] >= _c1);
			if (_r1 != _r2 || _c1 != _c2)
				_sheet.Merges.Add(new int[] { _r1, _c1, _r2, _c2 });
			_sheet.Workbook.Changed();
		}

		/// <summary>Removes the range's cells; the cells below it in its columns move up.</summary>
		public object Delete(object Shift)
		{
			int height = _r2 - _r1 + 1;
			List<Cell> moved = new List<Cell>();
			foreach (Cell cell in new List<Cell>(_sheet.CellMap.Values))
			{
				if (cell.Column < _c1 || cell.Column > _c2 || cell.Row < _r1)
					continue;
				_sheet.CellMap.Remove(Worksheet.Key(cell.Row, cell.Column));
				if (cell.Row > _r2)
				{
					cell.Row -= height;
					moved.Add(cell);
				}
			}
			foreach (Cell cell in moved)
				_sheet.CellMap[Worksheet.Key(cell.Row, cell.Column)] = cell;
			_sheet.Workbook.Changed();
			return true;
		}

		internal IEnumerable<Cell> GetCells()
		{
			for (int r = _r1; r <= _r2; r++)
			{
				for (int c = _c1; c <= _c2; c++)
					yield return _sheet.GetCell(r, c, true);
			}
		}

		internal object First<T>(Func<Cell, T> get, object none)
		{
			Cell cell = _sheet.GetCell(_r1, _c1, false);
			return cell == null ? none : (object)get(cell);
		}

		internal void SetEach(Action<Cell> set)
		{
			foreach (Cell cell in GetCells())
				set(cell);
			_sheet.Workbook.Changed();
		}

		/// <summary>Sets a border line of the cells on the range's edge or inside it.</summary>
		internal void SetBorder(XlBordersIndex index, bool on)
		{
			foreach (Cell cell in GetCells())
			{
				switch (index)
				{
					case XlBordersIndex.xlEdgeLeft:
						if (cell.Column == _c1)
							cell.Left = on;
						break;
					case XlBordersIndex.xlEdgeRight:
						if (cell.Column == _c2)
							cell.Right = on;
						break;
					case XlBordersIndex.xlEdgeTop:
						if (cell.Row == _r1)
							cell.Top = on;
						break;
					case XlBordersIndex.xlEdgeBottom:
						if (cell.Row == _r2)
							cell.Bottom = on;
						break;
					case XlBordersIndex.xlInsideVertical:
						if (cell.Column > _c1)
							cell.Left = on;
						if (cell.Column < _c2)
							cell.Right = on;
						break;
					case XlBordersIndex.xlInsideHorizontal:
						if (cell.Row > _r1)
							cell.Top = on;
						if (cell.Row < _r2)
							cell.Bottom = on;
						break;
				}
			}
			_sheet.Workbook.Changed();
		}
	}

	public class Interior
	{
		private readonly Range _range;

		internal Interior(Range range)
		{
			_range = range;
		}

		/// <summary>The fill colour as an OLE colour (0xBBGGRR).</summary>
		public object Color
		{
			get { return _range.First(c => c.FillColor, null); }
			set { _range.SetEach(c => c.FillColor = Convert.ToInt32(value)); }
		}

		public object Pattern
		{
			get { return _range.First(c => c.Pattern, null); }
			set { _range.SetEach(c => c.Pattern = value); }
		}
	}

	public class Font
	{
		private readonly Range _range;

		internal Font(Range range)
		{
			_range = range;
		}

		public object Bold
		{
			get { return _range.First(c => c.Bold, false); }
			set { _range.SetEach(c => c.Bold = Convert.ToBoolean(value)); }
		}

		/// <summary>The text colour as an OLE colour (0xBBGGRR).</summary>
		public object Color
		{
			get { return _range.First(c => c.FontColor, 0); }
			set { _range.SetEach(c => c.FontColor = Convert.ToInt32(value)); }
		}
	}

	public class Borders
	{
		private readonly Range _range;

		internal Borders(Range range)
		{
			_range = range;
		}

		public Border this[XlBordersIndex Index]
		{
			get { return new Border(_range, Index); }
		}
	}

	public class Border
	{
		private readonly Range _range;
		private readonly XlBordersIndex _index;
		private object _lineStyle;

		internal Border(Range range, XlBordersIndex index)
		{
			_range = range;
			_index = index;
		}

		/// <summary>A continuous line draws the border (thin), anything else removes it.</summary>
		public object LineStyle
		{
			get { return _lineStyle; }
			set
			{
				_lineStyle = value;
				_range.SetBorder(_index, value != null && Convert.ToInt32(value) == (int)XlLineStyle.xlContinuous);
			}
		}
	}

	public enum XlPattern
	{
		xlPatternSolid = 1
	}

	public enum XlDeleteShiftDirection
	{
		xlShiftUp = -4162
	}

	public enum XlBordersIndex
	{
		xlEdgeLeft = 7,
		xlEdgeTop = 8,
		xlEdgeBottom = 9,
		xlEdgeRight = 10,
		xlInsideVertical = 11,
		xlInsideHorizontal = 12
	}

	public enum XlLineStyle
	{
		xlContinuous = 1
	}

	public enum XlHAlign
	{
		xlHAlignRight = -4152
	}
}
