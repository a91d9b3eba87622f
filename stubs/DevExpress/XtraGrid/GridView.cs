// Stand-in for DevExpress (DevExpress.XtraGrid.Views.Grid and .ViewInfo): the table view a
// GridControl shows through a hosted DataGridView in virtual mode.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
	public class GridView : ColumnView
	{
		private readonly GridOptionsView _optionsView;
		private readonly GridOptionsBehavior _optionsBehavior;
		private readonly GridOptionsCustomization _optionsCustomization;
		private readonly GridOptionsSelection _optionsSelection;
		private readonly GridOptionsDetail _optionsDetail = new GridOptionsDetail();
		private readonly GridOptionsFilter _optionsFilter = new GridOptionsFilter();
		private readonly GridViewAppearances _appearance = new GridViewAppearances();
		private bool _layoutDirty = true;
		private bool _syncPending;
		private bool _syncing;
		private Form _customizationForm;
		private ToolTip _scrollTip;

		public event GridMenuEventHandler ShowGridMenu;
		public event GridMenuItemClickEventHandler GridMenuItemClick;
		public event RowCellStyleEventHandler RowCellStyle;
		public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
		public event EventHandler ShowCustomizationForm;
		public event EventHandler DoubleClick;
		public event KeyEventHandler KeyUp;
		public event MouseEventHandler MouseDown;

		public GridView()
		{
			EventHandler changed = delegate { OnColumnsChanged(); };
			_optionsView = new GridOptionsView(changed);
			_optionsBehavior = new GridOptionsBehavior(changed);
			_optionsCustomization = new GridOptionsCustomization(changed);
			_optionsSelection = new GridOptionsSelection(changed);
			// A new row font changes the row height, which the hosted grid takes on its next sync.
			_appearance.Row.Changed += delegate { RequestSync(); };
			VertScrollTipFieldName = string.Empty;
		}

		public GridOptionsView OptionsView { get { return _optionsView; } }
		public GridOptionsBehavior OptionsBehavior { get { return _optionsBehavior; } }
		public GridOptionsCustomization OptionsCustomization { get { return _optionsCustomization; } }
		public GridOptionsSelection OptionsSelection { get { return _optionsSelection; } }
		public GridOptionsDetail OptionsDetail { get { return _optionsDetail; } }
		public GridOptionsFilter OptionsFilter { get { return _optionsFilter; } }
		public GridViewAppearances Appearance { get { return _appearance; } }
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public ScrollStyleFlags ScrollStyle { get; set; }

		/// <summary>The field whose text the vertical scroll tip shows.</summary>
		public string VertScrollTipFieldName { get; set; }

		/// <summary>The open column chooser, or null.</summary>
		public Form CustomizationForm
		{
			get { return _customizationForm; }
		}

		public List<GridColumn> VisibleColumns
		{
			// Each call builds a new list here, so adding to or removing from it changes nothing
			// in the view; DevExpress returns a read-only collection of the view's visible
			// columns.
			get { return Columns.GetVisible(); }
		}

		/// <summary>The view's area within the grid control.</summary>
		protected Rectangle ViewRect
		{
			get { return GridControl != null ? GridControl.ClientRectangle : Rectangle.Empty; }
		}

		internal override bool KeepFocusedRow
		{
			get { return _optionsBehavior.KeepFocusedRowOnUpdate; }
		}

		// The rows are grouped by the column dropped on the group panel.
		public bool IsGroupRow(int rowHandle)
		{
			int first;
			return GetGroupRows(rowHandle, out first) > 0;
		}

		/// <summary>A group row's text: the group column's caption, the value and the number of rows.</summary>
		public string GetGroupRowDisplayText(int rowHandle)
		{
			int first;
			int count = GetGroupRows(rowHandle, out first);
			return count > 0 ? string.Format("{0}: {1} ({2})", GroupColumn.HeaderText, GetRowCellDisplayText(first, GroupColumn), count) : string.Empty;
		}

		// Single-row selection (DevExpress's default, MultiSelect off): the focused row is the
		// selection, and SelectRow does nothing.
		public void SelectRow(int rowHandle)
		{
		}

		public int SelectedRowsCount
		{
			get { return FocusedRowHandle != GridControl.InvalidRowHandle ? 1 : 0; }
		}

		public int[] GetSelectedRows()
		{
			int focused = FocusedRowHandle;
			return focused != GridControl.InvalidRowHandle ? new int[] { focused } : new int[0];
		}

		/// <summary>The tip shown while the vertical scroll bar is dragged.</summary>
		protected virtual string GetVertScrollTip(int visibleIndex)
		{
			return DataController.GetRowDisplayText(GetVisibleRowHandle(visibleIndex), DataController.Columns.GetColumnIndex(VertScrollTipFieldName));
		}

		#region Hosted grid

		private GridHost Host
		{
			get { return IsMain ? GridControl.Host : null; }
		}

		internal override void OnColumnsChanged()
		{
			_layoutDirty = true;
			RequestSync();
		}

		internal override void RequestSync()
		{
			GridHost host = Host;
			if (host == null)
			{
				return;
			}
			if (host.IsHandleCreated)
			{
				if (!_syncPending)
				{
					_syncPending = true;
					try
					{
						host.BeginInvoke((MethodInvoker)SyncHost);
					}
					catch (InvalidOperationException)
					{
						// The handle went away meanwhile; a new one syncs on creation.
						_syncPending = false;
					}
				}
			}
			else
			{
				SyncHost();
			}
		}

		/// <summary>Brings the hosted grid's columns, row count, focus and footer up to date.</summary>
		internal void SyncHost()
		{
			_syncPending = false;
			GridHost host = Host;
			if (host == null || _initCount > 0 || GridControl._initCount > 0 || _syncing)
			{
				return;
			}
			EnsureRows();
			_syncing = true;
			try
			{
				if (_layoutDirty)
				{
					_layoutDirty = false;
					BuildColumns(host);
				}
				int height = Math.Max((_appearance.Row.Font ?? host.Font).Height + 6, 18);
				int count = host.Columns.Count == 0 ? 0 : VisibleRowCount;
				if (host.RowTemplate.Height != height)
				{
					host.RowCount = 0;
					host.RowTemplate.Height = height;
				}
				if (host.RowCount != count)
				{
					host.RowCount = count;
				}
				foreach (DataGridViewColumn dc in host.Columns)
				{
					ColumnSortOrder order = ((GridColumn)dc.Tag).SortOrder;
					dc.HeaderCell.SortGlyphDirection = order == ColumnSortOrder.Ascending ? SortOrder.Ascending :
						order == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
				}
				SyncCurrentCell(host);
			}
			finally
			{
				_syncing = false;
			}
			host.Invalidate();
			GridControl.UpdateFooter(_optionsView.ShowFooter, host.RowTemplate.Height);
			GridControl.UpdateGroupPanel(_optionsView.ShowGroupPanel);
		}

		private void BuildColumns(GridHost host)
		{
			host.Columns.Clear();
			foreach (GridColumn column in Columns.GetVisible())
			{
				DataGridViewColumn dc = column.ColumnType == typeof(bool) && column.ColumnEdit == null ?
					(DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
				dc.Name = column.Name ?? string.Empty;
				dc.HeaderText = column.HeaderText;
				dc.Tag = column;
				dc.SortMode = DataGridViewColumnSortMode.Programmatic;
				dc.ReadOnly = dc is DataGridViewCheckBoxColumn || !CanEdit(column);
				dc.Width = column.Width;
				dc.FillWeight = Math.Max(1, Math.Min(column.Width, 1000));
				dc.Resizable = column.OptionsColumn.FixedWidth ? DataGridViewTriState.False : DataGridViewTriState.True;
				dc.AutoSizeMode = _optionsView.ColumnAutoWidth && !column.OptionsColumn.FixedWidth ?
					DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
				host.Columns.Add(dc);
			}
			host.AllowUserToOrderColumns = _optionsCustomization.AllowColumnMoving;
		}

		internal bool CanEdit(GridColumn column)
		{
			return _optionsBehavior.Editable && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly &&
				!(column.ColumnEdit is RepositoryItemLookUpEdit);
		}

		private void SyncCurrentCell(GridHost host)
		{
			int focused = GetVisibleIndex(FocusedRowHandle);
			try
			{
				if (focused >= 0 && focused < host.RowCount && host.Columns.Count > 0)
				{
					if (host.CurrentCell == null || host.CurrentCell.RowIndex != focused)
					{
						int col = host.CurrentCell != null ? host.CurrentCell.ColumnIndex : host.Columns.Count > 0 ? host.Columns[0].Index : 0;
						host.CurrentCell = host[col, focused];
					}
				}
				else if (host.CurrentCell != null)
				{
					host.CurrentCell = null;
				}
			}
			catch (InvalidOperationException)
			{
				// The grid refuses while it commits an edit; the next sync retries.
			}
		}

		internal override void OnFocusMoved()
		{
			GridHost host = Host;
			if (host == null || _syncing)
			{
				return;
			}
			if (host.RowCount == VisibleRowCount && !Rebuilding)
			{
				_syncing = true;
				try
				{
					SyncCurrentCell(host);
				}
				finally
				{
					_syncing = false;
				}
			}
			else
			{
				RequestSync();
			}
		}

		/// <summary>The user moved the inner grid's current row; moves the grid makes on its own (when it gets a handle or rows) are undone.</summary>
		internal void OnHostCurrentCellChanged(GridHost host)
		{
			if (_syncing || (host.CurrentCell != null && GetVisibleRowHandle(host.CurrentCell.RowIndex) == FocusedRowHandle))
			{
				return;
			}
			if (!host.ContainsFocus || host.CurrentCell == null)
			{
				if (host.IsHandleCreated)
				{
					RequestSync();
				}
			}
			else
			{
				int row = host.CurrentCell.RowIndex;
				int handle = GetVisibleRowHandle(row);
				if (handle < 0)
				{
					// A group row takes no focus: it goes on to the data row next to it in the direction of the move.
					handle = GetVisibleRowHandle(row > 0 && row < GetVisibleIndex(FocusedRowHandle) ? row - 1 : row + 1);
					RequestSync();
				}
				_syncing = true;
				try
				{
					SetFocused(handle);
				}
				finally
				{
					_syncing = false;
				}
			}
		}

		internal object GetHostCellValue(int row, GridColumn column, bool check)
		{
			object value = GetRowCellValue(GetVisibleRowHandle(row), column);
			return check ? (object)(value is bool && (bool)value) : GetDisplayText(column, value);
		}

		/// <summary>Converts what the user typed to the column's type and stores it; input that does not convert is dropped.</summary>
		internal void PushHostCellValue(int row, GridColumn column, object value)
		{
			Type type = column.ColumnType;
			try
			{
				string text = value as string;
				if (text != null && type != typeof(string) && type != typeof(object))
				{
					value = text.Length == 0 ? null : System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, text);
				}
				else if (value != null && !type.IsInstanceOfType(value) && value is IConvertible)
				{
					value = Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
				}
			}
			catch (Exception)
			{
				return;
			}
			SetRowCellValue(GetVisibleRowHandle(row), column, value);
		}

		/// <summary>Whether editing of a cell may begin; a combo box column gets its own drop-down editor.</summary>
		internal bool BeginHostEdit(GridHost host, int row, GridColumn column)
		{
			if (!CanEdit(column))
			{
				return false;
			}
			RepositoryItemComboBox combo = column.ColumnEdit as RepositoryItemComboBox;
			if (combo == null)
			{
				return true;
			}
			host.ShowComboEditor(row, column, combo, GetRowCellValue(GetVisibleRowHandle(row), column));
			return false;
		}

		/// <summary>Paints a data cell with the row appearance, the format conditions and the RowCellStyle handlers' settings, or lets CustomDrawRowIndicator draw an indicator cell.</summary>
		internal void PaintHostCell(GridHost host, DataGridViewCellPaintingEventArgs e)
		{
			int handle = GetVisibleRowHandle(e.RowIndex);
			if (e.RowIndex < 0)
			{
				return;
			}
			if (e.ColumnIndex < 0)
			{
				RowIndicatorCustomDrawEventHandler draw = CustomDrawRowIndicator;
				if (draw != null)
				{
					RowIndicatorCustomDrawEventArgs args = new RowIndicatorCustomDrawEventArgs(handle, e);
					draw(this, args);
					e.Handled = args.Handled;
				}
				return;
			}
			if (IsGroupRow(handle))
			{
				// The group row's text runs across its cells from the first one.
				e.Graphics.FillRectangle(SystemBrushes.Control, e.CellBounds);
				e.Graphics.DrawLine(SystemPens.ControlDark, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right, e.CellBounds.Bottom - 1);
				Region clip = e.Graphics.Clip;
				e.Graphics.SetClip(e.CellBounds, CombineMode.Intersect);
				int x = (host.RowHeadersVisible ? host.RowHeadersWidth : 0) - host.HorizontalScrollingOffset + 4;
				TextRenderer.DrawText(e.Graphics, GetGroupRowDisplayText(handle), host.Font,
					new Rectangle(x, e.CellBounds.Top, host.ClientSize.Width, e.CellBounds.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
				e.Graphics.Clip = clip;
				e.Handled = true;
				return;
			}
			GridColumn column = (GridColumn)host.Columns[e.ColumnIndex].Tag;
			AppearanceObject app = new AppearanceObject();
			CopyAppearance(_appearance.Row, app);
			foreach (StyleFormatCondition condition in FormatConditions)
			{
				if (condition.Column != null && (condition.ApplyToRow || condition.Column == column) &&
					condition.Matches(GetRowCellValue(handle, condition.Column)))
				{
					CopyAppearance(condition.Appearance, app);
				}
			}
			RowCellStyleEventHandler style = RowCellStyle;
			if (style != null)
			{
				style(this, new RowCellStyleEventArgs(handle, column, app));
			}
			DataGridViewCellStyle cs = e.CellStyle;
			if (!app.BackColor.IsEmpty)
			{
				cs.BackColor = app.BackColor;
			}
			if (!app.ForeColor.IsEmpty)
			{
				cs.ForeColor = app.ForeColor;
			}
			if (app.Font != null)
			{
				cs.Font = app.Font;
			}
			bool selected = (e.State & DataGridViewElementStates.Selected) != 0 && _optionsSelection.EnableAppearanceFocusedRow;
			if (!_optionsSelection.EnableAppearanceFocusedRow)
			{
				cs.SelectionBackColor = cs.BackColor;
				cs.SelectionForeColor = cs.ForeColor;
			}
			DataGridViewPaintParts parts = e.PaintParts;
			if (!selected && !app.BackColor2.IsEmpty && e.CellBounds.Width > 0 && e.CellBounds.Height > 0)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(e.CellBounds, cs.BackColor, app.BackColor2, app.GradientMode))
				{
					e.Graphics.FillRectangle(brush, e.CellBounds);
				}
				parts &= ~(DataGridViewPaintParts.Background | DataGridViewPaintParts.SelectionBackground);
			}
			e.Paint(e.ClipBounds, parts);
			e.Handled = true;
		}

		private static void CopyAppearance(AppearanceObject from, AppearanceObject to)
		{
			if (!from.BackColor.IsEmpty)
			{
				to.BackColor = from.BackColor;
			}
			if (!from.BackColor2.IsEmpty)
			{
				to.BackColor2 = from.BackColor2;
				to.GradientMode = from.GradientMode;
			}
			if (!from.ForeColor.IsEmpty)
			{
				to.ForeColor = from.ForeColor;
			}
			if (from.Font != null)
			{
				to.Font = from.Font;
			}
		}

		internal void OnHostScroll(GridHost host, ScrollEventArgs e)
		{
			if (e.ScrollOrientation != ScrollOrientation.VerticalScroll || e.Type != ScrollEventType.ThumbTrack)
			{
				return;
			}
			string tip = GetVertScrollTip(host.FirstDisplayedScrollingRowIndex);
			if (!string.IsNullOrEmpty(tip))
			{
				if (_scrollTip == null)
				{
					_scrollTip = new ToolTip();
				}
				_scrollTip.Show(tip, host, Math.Max(0, host.ClientSize.Width - 150), 20, 800);
			}
		}

		internal void RaiseDoubleClick(EventArgs e)
		{
			if (DoubleClick != null)
			{
				DoubleClick(this, e);
			}
		}

		internal void RaiseKeyUp(KeyEventArgs e)
		{
			if (KeyUp != null)
			{
				KeyUp(this, e);
			}
		}

		internal void RaiseMouseDown(MouseEventArgs e)
		{
			if (MouseDown != null)
			{
				MouseDown(this, e);
			}
		}

		/// <summary>A click on a column header sorts by that column, toggling the direction; the other sorting is dropped.</summary>
		internal void OnHostHeaderClick(GridColumn column)
		{
			// Every header click here replaces all sorting with this one column; in DevExpress a
			// Shift+click adds the column to the present sorting instead.
			ColumnSortOrder order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
			SortInfo.ClearSorting();
			SortInfo.Add(new GridColumnSortInfo(column, order));
		}

		internal void OnHostColumnWidthChanged(DataGridViewColumn dc)
		{
			if (!_syncing && dc.Tag is GridColumn)
			{
				((GridColumn)dc.Tag).SetWidthSilently(dc.Width);
				GridControl.InvalidateFooter();
			}
		}

		internal void OnHostColumnOrderChanged(GridHost host)
		{
			if (_syncing)
			{
				return;
			}
			List<DataGridViewColumn> order = new List<DataGridViewColumn>();
			foreach (DataGridViewColumn dc in host.Columns)
			{
				order.Add(dc);
			}
			order.Sort(delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
			for (int i = 0; i < order.Count; i++)
			{
				Columns.SetVisibleIndex((GridColumn)order[i].Tag, i);
			}
		}

		#endregion

		#region Hit test and menus

		/// <summary>What lies at a point of the grid control's client area.</summary>
		public GridHitInfo CalcHitInfo(Point pt)
		{
			GridHitInfo hi = new GridHitInfo(pt);
			GridHost host = Host;
			if (host == null)
			{
				return hi;
			}
			if (!host.Bounds.Contains(pt))
			{
				if (GridControl.FooterBounds.Contains(pt))
				{
					hi.HitTest = GridHitTest.Footer;
					hi.Column = ColumnAtX(host, pt.X);
				}
				return hi;
			}
			DataGridView.HitTestInfo info = host.HitTest(pt.X - host.Left, pt.Y - host.Top);
			switch (info.Type)
			{
				case DataGridViewHitTestType.Cell:
					hi.HitTest = GridHitTest.RowCell;
					hi.RowHandle = GetVisibleRowHandle(info.RowIndex);
					hi.Column = (GridColumn)host.Columns[info.ColumnIndex].Tag;
					break;
				case DataGridViewHitTestType.RowHeader:
					hi.HitTest = GridHitTest.RowIndicator;
					hi.RowHandle = GetVisibleRowHandle(info.RowIndex);
					break;
				case DataGridViewHitTestType.ColumnHeader:
					hi.HitTest = GridHitTest.Column;
					hi.Column = (GridColumn)host.Columns[info.ColumnIndex].Tag;
					break;
				case DataGridViewHitTestType.TopLeftHeader:
					hi.HitTest = GridHitTest.ColumnButton;
					break;
				case DataGridViewHitTestType.None:
					// Below the last row, inside the row area.
					if (pt.Y > host.ColumnHeadersHeight && pt.X < host.ClientSize.Width && pt.Y < host.ClientSize.Height)
					{
						hi.HitTest = GridHitTest.EmptyRow;
					}
					break;
			}
			return hi;
		}

		private static GridColumn ColumnAtX(GridHost host, int x)
		{
			foreach (DataGridViewColumn dc in host.Columns)
			{
				Rectangle r = host.GetColumnDisplayRectangle(dc.Index, false);
				if (x >= r.Left + host.Left && x < r.Right + host.Left)
				{
					return (GridColumn)dc.Tag;
				}
			}
			return null;
		}

		/// <summary>Opens the column header menu (or the footer's summary menu), after the ShowGridMenu handlers.</summary>
		internal void ShowMenu(GridHitInfo hi)
		{
			GridViewMenu menu;
			GridMenuType type;
			if (hi.HitTest == GridHitTest.Column)
			{
				menu = new GridViewColumnMenu(this);
				type = GridMenuType.Column;
			}
			else if (hi.HitTest == GridHitTest.Footer && hi.Column != null)
			{
				menu = new GridViewFooterMenu(this);
				type = GridMenuType.Summary;
			}
			else
			{
				return;
			}
			menu.Init(hi);
			if (ShowGridMenu != null)
			{
				ShowGridMenu(this, new GridMenuEventArgs(type, menu, hi));
			}
			menu.Show(hi.HitPoint);
		}

		/// <summary>Whether a GridMenuItemClick handler took care of a menu item click.</summary>
		internal bool RaiseGridMenuItemClick(GridViewMenu menu, DevExpress.Utils.Menu.DXMenuItem item)
		{
			GridMenuItemClickEventHandler h = GridMenuItemClick;
			if (h == null)
			{
				return false;
			}
			GridMenuItemClickEventArgs e = new GridMenuItemClickEventArgs(menu, item);
			h(this, e);
			return e.Handled;
		}

		internal void BestFit(GridColumn column)
		{
			GridHost host = Host;
			if (host == null)
			{
				return;
			}
			foreach (DataGridViewColumn dc in host.Columns)
			{
				if (column == null || dc.Tag == column)
				{
					dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
					host.AutoResizeColumn(dc.Index, DataGridViewAutoSizeColumnMode.AllCells);
				}
			}
		}

		/// <summary>Opens the column chooser: a check per column that may be shown or hidden.</summary>
		public void ColumnsCustomization()
		{
			if (_customizationForm != null)
			{
				_customizationForm.Activate();
				return;
			}
			// DevExpress opens a Customization Form, and hidden column headers are dragged from it
			// back onto the view. This stub opens a checked list instead, and checking or
			// unchecking an item shows or hides that column at once.
			Form form = new Form();
			form.Text = GridLocalizer.Active.GetLocalizedString(GridStringId.CustomizationCaption);
			form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.Manual;
			form.Size = new Size(200, 260);
			if (GridControl != null)
			{
				form.Location = GridControl.PointToScreen(new Point(Math.Max(0, GridControl.Width - 200), 0));
				form.Owner = GridControl.FindForm();
			}
			CheckedListBox list = new CheckedListBox();
			list.Dock = DockStyle.Fill;
			list.CheckOnClick = true;
			foreach (GridColumn column in Columns)
			{
				if (column.OptionsColumn.ShowInCustomizationForm)
				{
					list.Items.Add(column, column.Visible);
				}
			}
			list.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
			{
				((GridColumn)list.Items[e.Index]).Visible = e.NewValue == CheckState.Checked;
			};
			form.Controls.Add(list);
			form.FormClosed += delegate { _customizationForm = null; };
			_customizationForm = form;
			if (ShowCustomizationForm != null)
			{
				ShowCustomizationForm(this, EventArgs.Empty);
			}
			form.Show();
		}

		#endregion

		#region Footer

		/// <summary>Draws each visible column's summary under the column.</summary>
		internal void PaintFooter(Graphics g, Rectangle bounds)
		{
			GridHost host = Host;
			if (host == null)
			{
				return;
			}
			using (Brush brush = new SolidBrush(SystemColors.ControlText))
			{
				StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
				sf.Trimming = StringTrimming.EllipsisCharacter;
				sf.LineAlignment = StringAlignment.Center;
				foreach (DataGridViewColumn dc in host.Columns)
				{
					Rectangle r = host.GetColumnDisplayRectangle(dc.Index, false);
					if (r.Width > 0)
					{
						string text = GetSummaryText((GridColumn)dc.Tag);
						if (text.Length > 0)
						{
							g.DrawString(text, host.Font, brush, new RectangleF(r.Left + host.Left + 2, bounds.Top, r.Width - 4, bounds.Height), sf);
						}
					}
				}
			}
		}

		internal static GridSummaryItem GetSummaryItem(GridColumn column, bool create)
		{
			if (column.Summary.Count == 0 && create)
			{
				column.Summary.Add(new GridColumnSummaryItem());
			}
			return column.Summary.Count > 0 ? column.Summary[0] : null;
		}

		/// <summary>A column's summary over the view's rows, formatted by the item's DisplayFormat or the localizer's format.</summary>
		internal string GetSummaryText(GridColumn column)
		{
			GridSummaryItem item = GetSummaryItem(column, false);
			// A Custom summary gives empty text in this stub, while DevExpress raises
			// CustomSummaryCalculate so that a handler can supply its value.
			if (item == null || item.SummaryType == SummaryItemType.None || item.SummaryType == SummaryItemType.Custom)
			{
				return string.Empty;
			}
			List<object> values = new List<object>();
			int count = RowCount;
			for (int i = 0; i < count; i++)
			{
				values.Add(GetRowCellValue(i, column));
			}
			object result = DevExpress.Data.Summary.SummaryCalculator.Calculate(item.SummaryType, values);
			string format = item.DisplayFormat;
			if (string.IsNullOrEmpty(format))
			{
				GridStringId id = item.SummaryType == SummaryItemType.Sum ? GridStringId.MenuColumnSum :
					item.SummaryType == SummaryItemType.Min ? GridStringId.MenuColumnMin :
					item.SummaryType == SummaryItemType.Max ? GridStringId.MenuColumnMax :
					item.SummaryType == SummaryItemType.Count ? GridStringId.MenuColumnCount : GridStringId.MenuColumnAverage;
				format = GridLocalizer.Active.GetLocalizedString(id);
			}
			try
			{
				return string.Format(string.IsNullOrEmpty(format) ? "{0}" : format, result);
			}
			catch (FormatException)
			{
				return Convert.ToString(result);
			}
		}

		#endregion

		#region Layout

		/// <summary>Writes the columns' order, visibility, width and sorting and the view's own settings as XML.</summary>
		public void SaveLayoutToStream(Stream stream)
		{
			// The XML written here is this stub's own small shape, a GridLayout element with one
			// Column child per column. It is not the layout format DevExpress writes, so a layout
			// saved by DevExpress does not restore here, and a layout saved here does not restore
			// in DevExpress.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter w = XmlWriter.Create(stream, settings))
			{
				w.WriteStartElement("GridLayout");
				w.WriteAttributeString("ShowFooter", XmlConvert.ToString(_optionsView.ShowFooter));
				w.WriteAttributeString("ColumnAutoWidth", XmlConvert.ToString(_optionsView.ColumnAutoWidth));
				w.WriteAttributeString("ShowGroupPanel", XmlConvert.ToString(_optionsView.ShowGroupPanel));
				foreach (GridColumn column in Columns)
				{
					w.WriteStartElement("Column");
					w.WriteAttributeString("Name", column.Name ?? string.Empty);
					w.WriteAttributeString("FieldName", column.FieldName);
					w.WriteAttributeString("VisibleIndex", XmlConvert.ToString(column.VisibleIndex));
					w.WriteAttributeString("Width", XmlConvert.ToString(column.Width));
					w.WriteAttributeString("SortOrder", column.SortOrder.ToString());
					GridSummaryItem item = GetSummaryItem(column, false);
					w.WriteAttributeString("Summary", (item != null ? item.SummaryType : SummaryItemType.None).ToString());
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
		}

		/// <summary>Reads what SaveLayoutToStream wrote; columns are matched by Name (else FieldName), unknown ones are skipped.</summary>
		public void RestoreLayoutFromStream(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			XmlElement root = doc.DocumentElement;
			_optionsView.ShowFooter = ReadBool(root, "ShowFooter", _optionsView.ShowFooter);
			_optionsView.ColumnAutoWidth = ReadBool(root, "ColumnAutoWidth", _optionsView.ColumnAutoWidth);
			_optionsView.ShowGroupPanel = ReadBool(root, "ShowGroupPanel", _optionsView.ShowGroupPanel);
			List<KeyValuePair<GridColumn, int>> visible = new List<KeyValuePair<GridColumn, int>>();
			List<GridColumnSortInfo> sort = new List<GridColumnSortInfo>();
			foreach (XmlNode node in root.SelectNodes("Column"))
			{
				XmlElement el = (XmlElement)node;
				GridColumn column = null;
				foreach (GridColumn c in Columns)
				{
					if (!string.IsNullOrEmpty(c.Name) ? c.Name == el.GetAttribute("Name") : c.FieldName == el.GetAttribute("FieldName"))
					{
						column = c;
					}
				}
				if (column == null)
				{
					continue;
				}
				column.Width = XmlConvert.ToInt32(el.GetAttribute("Width"));
				visible.Add(new KeyValuePair<GridColumn, int>(column, XmlConvert.ToInt32(el.GetAttribute("VisibleIndex"))));
				ColumnSortOrder order = (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), el.GetAttribute("SortOrder"));
				if (order != ColumnSortOrder.None)
				{
					sort.Add(new GridColumnSortInfo(column, order));
				}
				string summary = el.GetAttribute("Summary");
				if (summary.Length > 0)
				{
					SummaryItemType type = (SummaryItemType)Enum.Parse(typeof(SummaryItemType), summary);
					GridSummaryItem item = GetSummaryItem(column, type != SummaryItemType.None);
					if (item != null)
					{
						item.SummaryType = type;
					}
				}
			}
			// Hide first, then place the visible ones in their saved order.
			visible.Sort(delegate(KeyValuePair<GridColumn, int> a, KeyValuePair<GridColumn, int> b) { return a.Value.CompareTo(b.Value); });
			foreach (KeyValuePair<GridColumn, int> pair in visible)
			{
				pair.Key.VisibleIndex = -1;
			}
			foreach (KeyValuePair<GridColumn, int> pair in visible)
			{
				if (pair.Value >= 0)
				{
					pair.Key.VisibleIndex = pair.Value;
				}
			}
			SortInfo.ClearSorting();
			foreach (GridColumnSortInfo info in sort)
			{
				SortInfo.Add(info);
			}
		}

		private static bool ReadBool(XmlElement el, string name, bool value)
		{
			return el.HasAttribute(name) ? XmlConvert.ToBoolean(el.GetAttribute(name)) : value;
		}

		#endregion
	}

	public class GridOptionsView
	{
		private readonly EventHandler _changed;
		private bool _showFooter;
		private bool _columnAutoWidth = true;

		internal GridOptionsView(EventHandler changed)
		{
			_changed = changed;
			ShowGroupPanel = true;
		}

		private bool _showGroupPanel;

		/// <summary>Shows the group panel above the column headers; a header dropped on it groups the rows.</summary>
		public bool ShowGroupPanel
		{
			get { return _showGroupPanel; }
			set { _showGroupPanel = value; _changed(this, EventArgs.Empty); }
		}
		public bool ShowFilterPanel { get; set; }

		public bool ShowFooter
		{
			get { return _showFooter; }
			set { _showFooter = value; _changed(this, EventArgs.Empty); }
		}

		public bool ColumnAutoWidth
		{
			get { return _columnAutoWidth; }
			set { _columnAutoWidth = value; _changed(this, EventArgs.Empty); }
		}
	}

	public class GridOptionsBehavior
	{
		private readonly EventHandler _changed;
		private bool _editable = true;

		internal GridOptionsBehavior(EventHandler changed)
		{
			_changed = changed;
			KeepFocusedRowOnUpdate = true;
		}

		public bool Editable
		{
			get { return _editable; }
			set { _editable = value; _changed(this, EventArgs.Empty); }
		}

		public bool KeepFocusedRowOnUpdate { get; set; }
	}

	public class GridOptionsCustomization
	{
		private readonly EventHandler _changed;
		private bool _allowColumnMoving = true;

		internal GridOptionsCustomization(EventHandler changed)
		{
			_changed = changed;
			AllowFilter = true;
			AllowGroup = true;
		}

		public bool AllowColumnMoving
		{
			get { return _allowColumnMoving; }
			set { _allowColumnMoving = value; _changed(this, EventArgs.Empty); }
		}

		public bool AllowFilter { get; set; }
		public bool AllowGroup { get; set; }
	}

	public class GridOptionsSelection
	{
		private readonly EventHandler _changed;
		private bool _enableAppearanceFocusedRow = true;

		internal GridOptionsSelection(EventHandler changed)
		{
			_changed = changed;
			EnableAppearanceFocusedCell = true;
		}

		public bool EnableAppearanceFocusedCell { get; set; }

		public bool EnableAppearanceFocusedRow
		{
			get { return _enableAppearanceFocusedRow; }
			set { _enableAppearanceFocusedRow = value; _changed(this, EventArgs.Empty); }
		}
	}

	public class GridOptionsDetail
	{
		/// <summary>
		/// This stub uses nothing from this option and leaves it false by default; in DevExpress it
		/// defaults to true and turns on master-detail display.
		/// </summary>
		public bool EnableMasterViewMode { get; set; }
	}

	public class GridOptionsFilter
	{
		public bool AllowColumnMRUFilterList { get; set; }
		public bool AllowMRUFilterList { get; set; }
	}

	public class GridViewAppearances
	{
		private readonly AppearanceObject _row = new AppearanceObject();

		public AppearanceObject Row
		{
			get { return _row; }
		}
	}

	public enum DrawFocusRectStyle
	{
		None,
		CellFocus,
		RowFocus
	}

	public enum GridMenuType
	{
		Column,
		Summary
	}

	public class GridMenuEventArgs : EventArgs
	{
		public GridMenuEventArgs(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo)
		{
			MenuType = menuType;
			Menu = menu;
			HitInfo = hitInfo;
		}

		public GridMenuType MenuType { get; private set; }
		public GridViewMenu Menu { get; private set; }
		public GridHitInfo HitInfo { get; private set; }
	}

	public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

	/// <summary>A menu item was clicked; set Handled to skip the menu's own action.</summary>
	public class GridMenuItemClickEventArgs : EventArgs
	{
		public GridMenuItemClickEventArgs(GridViewMenu menu, DevExpress.Utils.Menu.DXMenuItem item)
		{
			Menu = menu;
			DXMenuItem = item;
		}

		public GridViewMenu Menu { get; private set; }
		public DevExpress.Utils.Menu.DXMenuItem DXMenuItem { get; private set; }
		public bool Handled { get; set; }
	}

	public delegate void GridMenuItemClickEventHandler(object sender, GridMenuItemClickEventArgs e);

	/// <summary>Lets a handler set a cell's colours before it is drawn.</summary>
	public class RowCellStyleEventArgs : EventArgs
	{
		public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
		{
			RowHandle = rowHandle;
			Column = column;
			Appearance = appearance;
		}

		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public AppearanceObject Appearance { get; private set; }
	}

	public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

	/// <summary>Lets a handler draw a row indicator cell: Painter.DrawObject(Info) draws the default look.</summary>
	public class RowIndicatorCustomDrawEventArgs : EventArgs
	{
		private readonly DataGridViewCellPaintingEventArgs _cell;

		internal RowIndicatorCustomDrawEventArgs(int rowHandle, DataGridViewCellPaintingEventArgs cell)
		{
			RowHandle = rowHandle;
			_cell = cell;
			Info = new ObjectInfoArgs(cell);
			Painter = new ObjectPainter();
		}

		public int RowHandle { get; private set; }
		public bool Handled { get; set; }
		public ObjectInfoArgs Info { get; private set; }
		public ObjectPainter Painter { get; private set; }

		public Graphics Graphics
		{
			get { return _cell.Graphics; }
		}

		public Rectangle Bounds
		{
			get { return _cell.CellBounds; }
		}
	}

	public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public enum GridHitTest
	{
		None,
		RowCell,
		RowIndicator,
		Column,
		ColumnButton,
		EmptyRow,
		Footer
	}

	public class GridHitInfo
	{
		internal GridHitInfo(Point pt)
		{
			HitPoint = pt;
			RowHandle = GridControl.InvalidRowHandle;
		}

		public Point HitPoint { get; private set; }
		public GridHitTest HitTest { get; internal set; }
		public int RowHandle { get; internal set; }
		public GridColumn Column { get; internal set; }

		public bool InRow
		{
			get { return (HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator) && RowHandle != GridControl.InvalidRowHandle; }
		}
	}
}
