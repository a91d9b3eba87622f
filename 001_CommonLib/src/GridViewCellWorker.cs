/*
 * Colors grid cells whose underlying values went up or down. The constructor maps each watched
 * table column to a grid field name and subscribes to the grid's cell-style event, the table's
 * row-changed event and the user color change event. When a modified row is changed, each watched
 * column's current value is compared with its original value. A rise or fall stores a ValueUp or
 * ValueDown style under the row and field; an equal value leaves any earlier style in place. While
 * painting, each cell looks up its style. After a color change, stored Up and Down styles are
 * rebuilt and ColorReloaded is raised. Clear detaches all three handlers.
 */
using System;
using System.Collections;

using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using SpbBSKnownLayer.Resources;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace CommonLib
{
	public class GridViewCellWorker
	{
		private GridView _gridView;
		/// <summary>
		/// Keys are CellViewCoordinate (row reference plus grid field name) and values are
		/// CellViewStyle; entries are only added or overwritten here, never removed, and Clear
		/// leaves them in place.
		/// </summary>
		private Hashtable _coordinateToStyle;
		private DataTable _dt;
		private Hashtable _tblColumnToViewFieldNames;

        public event EventHandler ColorReloaded;

        public GridViewCellWorker(GridView gridView, DataTable dt, string[] strTableColumns,string[] strViewColumns)
        {
			_gridView = gridView;
			_coordinateToStyle = new Hashtable();
			_dt = dt;
			_tblColumnToViewFieldNames = new Hashtable();

			// Names pair up by index, so with table columns {A, B} and view columns {X} this
			// throws before any handler is attached; a repeated table column name keeps the last
			// view name given for it.
			if(strTableColumns.Length != strViewColumns.Length)
			{
				throw new Exception(ResourceStrings.Instance.MSG_INVALID_COLUMN_COUNT);
			}

			for(int i = 0; i < strTableColumns.Length; i++)
			{
				_tblColumnToViewFieldNames[strTableColumns[i]] = strViewColumns[i];
			}

			this._gridView.RowCellStyle += new RowCellStyleEventHandler(_gridView_RowCellStyle);
            _dt.RowChanged += new DataRowChangeEventHandler(_dt_RowChanged);
            // This subscription is removed by Clear, so the settings singleton no longer keeps
            // this worker alive once the grid closes.
            MainSettings.Instance.UserColorChanged += new EventHandler(Instance_UserColorChanged);

        }

        /// <summary>
        /// Each removal matches because a new delegate to the same method on the same instance
        /// compares equal to the one added.
        /// </summary>
        public void Clear()
        {
			this._gridView.RowCellStyle -= new RowCellStyleEventHandler(_gridView_RowCellStyle);
			_dt.RowChanged -= new DataRowChangeEventHandler(_dt_RowChanged);
			MainSettings.Instance.UserColorChanged -= new EventHandler(Instance_UserColorChanged);
		}

		public void AddCellStyle(CellViewCoordinate coordinate,CellViewStyle style)
		{
			if(coordinate.IsValid)
			{
				// An equal coordinate replaces the previous style, so a cell shows only its latest
				// change direction.
				_coordinateToStyle[coordinate] = style;
			}
		}

		public CellViewStyle GetCellStyle(CellViewCoordinate coordinate)
		{
			if(coordinate.IsValid)
			{
				return (CellViewStyle)_coordinateToStyle[coordinate];
			}
			else
			{
				return null;
			}
		}

		private void _gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			CellViewStyle cellStyle = null;
			CellViewCoordinate cordinate = null;
			
			// A row handle with no DataRow yields an invalid coordinate, so GetCellStyle returns
			// null and the cell keeps its default appearance.
			cordinate = new CellViewCoordinate(_gridView.GetDataRow(e.RowHandle),e.Column.FieldName);
			
			cellStyle = GetCellStyle(cordinate);

			if(cellStyle != null)
			{
				e.Appearance.BackColor = cellStyle.BackColor;
				// Gradient settings are applied only for two-color styles; otherwise the grid's
				// own BackColor2 and GradientMode stay as they are.
				if(cellStyle.BackColor2 != Color.Empty)
				{
					e.Appearance.BackColor2 = cellStyle.BackColor2;
					e.Appearance.GradientMode = cellStyle.GradientMode;
				}
			}
		}

		private void _dt_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			CellViewStyle valueStyle = null;

			try
			{
				DataRowAction action = e.Action;

				// Only Modified rows have both Original and Current versions; for example,
				// original 10 and current 12 compare above zero and store ValueUp, while 12 and 12
				// store nothing.
				if(action == DataRowAction.Change && e.Row.RowState == DataRowState.Modified)
				{
					foreach(string columnName in _tblColumnToViewFieldNames.Keys)
					{
						object originalValue = e.Row[columnName,DataRowVersion.Original];
						object currentValue = e.Row[columnName,DataRowVersion.Current];

						// A comparison that throws, such as between values of incompatible types,
						// is swallowed by the empty catch below and ends the loop, so the
						// remaining columns of that row get no style.
						if(Comparer.Default.Compare(currentValue,originalValue) > 0)
						{
							valueStyle = CellViewStyle.ValueUp;
							AddCellStyle(new CellViewCoordinate(e.Row,(string)_tblColumnToViewFieldNames[columnName]),valueStyle);
						}
						else
						{
							if(Comparer.Default.Compare(currentValue,originalValue) < 0)
							{
								valueStyle = CellViewStyle.ValueDown;
								AddCellStyle(new CellViewCoordinate(e.Row,(string)_tblColumnToViewFieldNames[columnName]),valueStyle);
							}
						}
					}
				}
			}
			catch
			{
			}
		}

        private void Instance_UserColorChanged(object sender, EventArgs e)
        {
            try
            {
                CellViewStyle.ReloadColor();

                CellViewStyle cellStyle = null;
                // Keys are copied first because assigning through the Hashtable indexer while
                // enumerating its own Keys would invalidate the enumerator.
                foreach (CellViewCoordinate coordinate in new ArrayList(_coordinateToStyle.Keys))
                {
                    cellStyle = (CellViewStyle)_coordinateToStyle[coordinate];
                    if (cellStyle != null)
                    {
                        if (cellStyle.ValState == ValueState.Up)
                        {
                            // ValueUp now builds a new style from the freshly reloaded colors;
                            // styles with ValueState.Nothing are left unchanged.
                            _coordinateToStyle[coordinate] = CellViewStyle.ValueUp;
                        }
                        else if (cellStyle.ValState == ValueState.Down)
                        {
                            _coordinateToStyle[coordinate] = CellViewStyle.ValueDown;
                        }
                    }
                }

                if (ColorReloaded != null)
                {
                    // Raised with a null sender and null arguments, only after every stored style
                    // has been replaced.
                    ColorReloaded(null, null);
                }
            }
            catch
            {
            }
        }


	}
}
