// Stand-in for DevExpress (DevExpress.XtraGrid.GridControl): a UserControl that shows its
// DataSource (a DataTable, DataView or list) through its MainView, drawn by a hosted
// DataGridView in virtual mode.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	public class GridControl : UserControl, ISupportInitialize
	{
		/// <summary>The handle of no row.</summary>
		public const int InvalidRowHandle = int.MinValue;

		private readonly GridHost _host;
		private readonly FooterPanel _footer;
		private readonly GroupPanel _groupPanel;
		private readonly List<BaseView> _viewCollection = new List<BaseView>();
		private readonly List<RepositoryItem> _repositoryItems = new List<RepositoryItem>();
		private readonly GridControlNavigator _embeddedNavigator = new GridControlNavigator();
		private object _dataSource;
		private BaseView _mainView;
		internal int _initCount;

		public GridControl()
		{
			_host = new GridHost(this);
			_host.Dock = DockStyle.Fill;
			_footer = new FooterPanel(this);
			_footer.Dock = DockStyle.Bottom;
			_footer.Visible = false;
			Controls.Add(_host);
			Controls.Add(_footer);
			_groupPanel = new GroupPanel(this);
			_groupPanel.Dock = DockStyle.Top;
			_groupPanel.Visible = false;
			Controls.Add(_groupPanel);
			Size = new Size(400, 200);
		}

		internal GridHost Host
		{
			get { return _host; }
		}

		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				ColumnView view = _mainView as ColumnView;
				if (view != null)
				{
					view.OnDataSourceChanged();
				}
			}
		}

		public BaseView MainView
		{
			get { return _mainView; }
			set
			{
				if (_mainView == value)
				{
					return;
				}
				ColumnView old = _mainView as ColumnView;
				_mainView = value;
				if (old != null)
				{
					old.OnDataSourceChanged();
				}
				_host.RowCount = 0;
				_host.Columns.Clear();
				if (value != null)
				{
					if (value.GridControl != this)
					{
						value.GridControl = this;
					}
					else if (value is ColumnView)
					{
						((ColumnView)value).OnDataSourceChanged();
					}
				}
			}
		}

		public BaseView FocusedView
		{
			// This stub always returns the main view, whereas a DevExpress grid returns whichever
			// view holds the focus, which can be a detail view.
			get { return _mainView; }
		}

		public List<BaseView> ViewCollection
		{
			get { return _viewCollection; }
		}

		public List<RepositoryItem> RepositoryItems
		{
			get { return _repositoryItems; }
		}

		public GridControlNavigator EmbeddedNavigator
		{
			get { return _embeddedNavigator; }
		}

		/// <summary>The menu manager (a BarManager) the grid's editors would use; the grid's own menus are WinForms ones.</summary>
		public object MenuManager { get; set; }

		public bool IsDesignMode
		{
			get { return DesignMode; }
		}

		/// <summary>True when the grid or its inner grid has the focus.</summary>
		public new bool Focused
		{
			get { return ContainsFocus; }
		}

		/// <summary>Focuses the inner grid.</summary>
		public new bool Focus()
		{
			return _host.Focus();
		}

		/// <summary>Re-reads the data source, for lists that do not report their changes.</summary>
		public void RefreshDataSource()
		{
			ColumnView view = _mainView as ColumnView;
			if (view != null)
			{
				view.RefreshData();
			}
		}

		public void BeginInit()
		{
			_initCount++;
		}

		public void EndInit()
		{
			if (_initCount > 0 && --_initCount == 0 && _mainView != null)
			{
				_mainView.OnColumnsChanged();
			}
		}

		internal Rectangle FooterBounds
		{
			get { return _footer.Visible ? _footer.Bounds : Rectangle.Empty; }
		}

		internal void UpdateFooter(bool show, int height)
		{
			_footer.Height = height;
			_footer.Visible = show;
			_footer.Invalidate();
		}

		internal void InvalidateFooter()
		{
			_footer.Invalidate();
		}

		internal Rectangle GroupPanelBounds
		{
			get { return _groupPanel.Visible ? _groupPanel.Bounds : Rectangle.Empty; }
		}

		internal void UpdateGroupPanel(bool show)
		{
			_groupPanel.Visible = show;
			_groupPanel.Invalidate();
		}

		// The inner grid covers this control, so its input, focus and painting are raised as this
		// control's own events (mouse points in this control's client area).
		internal void RaiseMouseDown(MouseEventArgs e) { OnMouseDown(e); }
		internal void RaiseMouseUp(MouseEventArgs e) { OnMouseUp(e); }
		internal void RaiseClick(EventArgs e) { OnClick(e); }
		internal void RaiseDoubleClick(EventArgs e) { OnDoubleClick(e); }
		internal void RaiseKeyDown(KeyEventArgs e) { OnKeyDown(e); }
		internal void RaiseKeyUp(KeyEventArgs e) { OnKeyUp(e); }
		internal void RaiseGotFocus(EventArgs e) { base.OnGotFocus(e); }
		internal void RaiseLostFocus(EventArgs e) { base.OnLostFocus(e); }
		internal void RaisePaint(PaintEventArgs e) { base.OnPaint(e); }

		protected override void OnGotFocus(EventArgs e)
		{
			// Focus passes on to the inner grid, which raises GotFocus for this control.
			_host.Focus();
		}

		/// <summary>
		/// The empty body keeps this control's own focus loss from raising LostFocus, which
		/// Control.OnLostFocus would otherwise do. The event comes only from the inner grid,
		/// through RaiseLostFocus.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Paint handlers draw over the inner grid (RaisePaint), not under it.
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Lets go of the source's change notifications.
				ColumnView view = _mainView as ColumnView;
				if (view != null)
				{
					view.DataController.SetDataSource(null);
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>The footer under the rows: each column's summary; a right click opens the summary menu.</summary>
		private class FooterPanel : Control
		{
			private readonly GridControl _owner;

			internal FooterPanel(GridControl owner)
			{
				_owner = owner;
				DoubleBuffered = true;
				BackColor = SystemColors.Control;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
				GridView view = _owner.MainView as GridView;
				if (view != null)
				{
					view.PaintFooter(e.Graphics, ClientRectangle);
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				GridView view = _owner.MainView as GridView;
				if (view != null && e.Button == MouseButtons.Right)
				{
					view.ShowMenu(view.CalcHitInfo(new Point(e.X + Left, e.Y + Top)));
				}
			}
		}
	}

	/// <summary>The group panel above the column headers: the localizer's hint, or the box of the column the rows are grouped by; that box dragged off the panel ungroups them.</summary>
	internal class GroupPanel : Control
	{
		private readonly GridControl _owner;
		private bool _dragging;

		internal GroupPanel(GridControl owner)
		{
			_owner = owner;
			DoubleBuffered = true;
			BackColor = SystemColors.Control;
			Height = 32;
		}

		private GridView View
		{
			get { return _owner.MainView as GridView; }
		}

		private Rectangle ColumnBox
		{
			get
			{
				// The panel shows only one column, and the rows are grouped by that single column,
				// whereas a DevExpress grid can group by several columns at once.
				GridView view = View;
				return view == null || view.GroupColumn == null ? Rectangle.Empty :
					new Rectangle(8, 6, TextRenderer.MeasureText(view.GroupColumn.HeaderText, Font).Width + 16, Height - 12);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle box = ColumnBox;
			if (box.IsEmpty)
			{
				TextRenderer.DrawText(e.Graphics, GridLocalizer.Active.GetLocalizedString(GridStringId.GroupPanelText), Font,
					new Rectangle(8, 0, Width - 8, Height), SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}
			else
			{
				ControlPaint.DrawButton(e.Graphics, box, ButtonState.Normal);
				TextRenderer.DrawText(e.Graphics, View.GroupColumn.HeaderText, Font, box, SystemColors.ControlText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_dragging = e.Button == MouseButtons.Left && ColumnBox.Contains(e.Location);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_dragging && !ClientRectangle.Contains(e.Location) && View != null)
			{
				View.GroupColumn = null;
			}
			_dragging = false;
		}
	}

	/// <summary>The settings of the record navigator a grid can show under its rows (this stand-in does not show it).</summary>
	public class GridControlNavigator
	{
		public string AccessibleDescription { get; set; }
		public string AccessibleName { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowHtmlTextInToolTip { get; set; }
		public AnchorStyles Anchor { get; set; }
		public Image BackgroundImage { get; set; }
		public ImageLayout BackgroundImageLayout { get; set; }
		public ImeMode ImeMode { get; set; }
		public Size MaximumSize { get; set; }
		public DevExpress.XtraEditors.NavigatorButtonsTextLocation TextLocation { get; set; }
		public string ToolTip { get; set; }
		public DevExpress.Utils.ToolTipIconType ToolTipIconType { get; set; }
		public string ToolTipTitle { get; set; }
	}
}

namespace DevExpress.XtraGrid.Views
{
	/// <summary>The DataGridView inside a GridControl, in virtual mode: cells, focus, painting and editing go to the control's MainView.</summary>
	internal class GridHost : DataGridView
	{
		private readonly GridControl _owner;
		private bool _orderPending;
		private ComboBox _combo;
		private GridColumn _dragColumn;

		internal GridHost(GridControl owner)
		{
			_owner = owner;
			VirtualMode = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// The inner grid selects a single whole row at a time, whereas a DevExpress view can
			// select several rows when its MultiSelect option is on.
			MultiSelect = false;
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			RowHeadersWidth = 24;
			BorderStyle = BorderStyle.None;
			BackgroundColor = SystemColors.Window;
			DoubleBuffered = true;
		}

		private GridView View
		{
			get { return _owner.MainView as GridView; }
		}

		private GridColumn ColumnAt(int index)
		{
			return index >= 0 && index < Columns.Count ? Columns[index].Tag as GridColumn : null;
		}

		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValueNeeded(e);
			GridView view = View;
			GridColumn column = ColumnAt(e.ColumnIndex);
			if (view != null && column != null && e.RowIndex < view.VisibleRowCount)
			{
				e.Value = view.GetHostCellValue(e.RowIndex, column, Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn);
			}
		}

		protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValuePushed(e);
			GridView view = View;
			GridColumn column = ColumnAt(e.ColumnIndex);
			if (view != null && column != null)
			{
				view.PushHostCellValue(e.RowIndex, column, e.Value);
			}
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			GridView view = View;
			GridColumn column = ColumnAt(e.ColumnIndex);
			if (view == null || column == null || !view.BeginHostEdit(this, e.RowIndex, column))
			{
				e.Cancel = true;
			}
			base.OnCellBeginEdit(e);
		}

		protected override void OnCellClick(DataGridViewCellEventArgs e)
		{
			base.OnCellClick(e);
			GridColumn column = ColumnAt(e.ColumnIndex);
			if (e.RowIndex < 0 || column == null)
			{
				return;
			}
			// A click opens a combo box column's editor and toggles a check box, as in a DevExpress grid.
			if (column.ColumnEdit is RepositoryItemComboBox && !IsCurrentCellInEditMode)
			{
				BeginEdit(true);
			}
			else if (Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
			{
				ToggleCheck(e.RowIndex, e.ColumnIndex);
			}
		}

		/// <summary>Check box cells are read-only to the inner grid and toggled here, straight into the data.</summary>
		private void ToggleCheck(int row, int col)
		{
			GridView view = View;
			GridColumn column = ColumnAt(col);
			if (view != null && view.CanEdit(column))
			{
				object value = view.GetHostCellValue(row, column, true);
				view.PushHostCellValue(row, column, !(value is bool && (bool)value));
				InvalidateCell(col, row);
			}
		}

		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			base.OnCellPainting(e);
			GridView view = View;
			if (view != null && !e.Handled)
			{
				view.PaintHostCell(this, e);
			}
		}

		protected override void OnCurrentCellChanged(EventArgs e)
		{
			base.OnCurrentCellChanged(e);
			GridView view = View;
			if (view != null)
			{
				view.OnHostCurrentCellChanged(this);
			}
		}

		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			GridView view = View;
			GridColumn column = ColumnAt(e.ColumnIndex);
			if (view != null && column != null && e.Button == MouseButtons.Left)
			{
				view.OnHostHeaderClick(column);
			}
		}

		protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			GridView view = View;
			if (view != null)
			{
				view.OnHostColumnWidthChanged(e.Column);
			}
		}

		protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
		{
			base.OnColumnDisplayIndexChanged(e);
			// The grid renumbers several columns during one move; read the order once it is done.
			if (!_orderPending && IsHandleCreated)
			{
				_orderPending = true;
				BeginInvoke((MethodInvoker)delegate
				{
					_orderPending = false;
					GridView view = View;
					if (view != null)
					{
						view.OnHostColumnOrderChanged(this);
					}
				});
			}
		}

		protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
		{
			// Passing false stops DataGridView from showing its own error dialog for a failed cell
			// value when no DataError handler is attached.
			base.OnDataError(false, e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A click focuses the grid before it moves the row, also when no window holds the focus
			// (a dialog closed with no window manager): a row move without the focus is undone.
			if (!ContainsFocus)
			{
				Focus();
			}
			base.OnMouseDown(e);
			HitTestInfo hit = HitTest(e.X, e.Y);
			_dragColumn = e.Button == MouseButtons.Left && hit.Type == DataGridViewHitTestType.ColumnHeader ? ColumnAt(hit.ColumnIndex) : null;
			e = new MouseEventArgs(e.Button, e.Clicks, e.X + Left, e.Y + Top, e.Delta);
			_owner.RaiseMouseDown(e);
			GridView view = View;
			if (view != null)
			{
				view.RaiseMouseDown(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			e = new MouseEventArgs(e.Button, e.Clicks, e.X + Left, e.Y + Top, e.Delta);
			_owner.RaiseMouseUp(e);
			GridView view = View;
			if (view != null && e.Button == MouseButtons.Right)
			{
				view.ShowMenu(view.CalcHitInfo(e.Location));
			}
			// A column header dropped on the group panel groups the rows by that column.
			if (view != null && _dragColumn != null && _owner.GroupPanelBounds.Contains(e.Location))
			{
				view.GroupColumn = _dragColumn;
			}
			_dragColumn = null;
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			_owner.RaiseClick(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			_owner.RaiseDoubleClick(e);
			GridView view = View;
			if (view != null)
			{
				view.RaiseDoubleClick(e);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Space && CurrentCell is DataGridViewCheckBoxCell)
			{
				ToggleCheck(CurrentCell.RowIndex, CurrentCell.ColumnIndex);
			}
			_owner.RaiseKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			_owner.RaiseKeyUp(e);
			GridView view = View;
			if (view != null)
			{
				view.RaiseKeyUp(e);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			_owner.RaiseGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			_owner.RaiseLostFocus(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			_owner.RaisePaint(e);
		}

		protected override void OnScroll(ScrollEventArgs e)
		{
			base.OnScroll(e);
			GridView view = View;
			if (view != null)
			{
				view.OnHostScroll(this, e);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			GridView view = View;
			if (view != null)
			{
				view.SyncHost();
			}
		}

		/// <summary>Edits a combo box column's cell in a drop-down over the cell; the chosen item is stored converted to the column's type.</summary>
		internal void ShowComboEditor(int row, GridColumn column, RepositoryItemComboBox item, object value)
		{
			CloseComboEditor();
			int index = -1;
			foreach (DataGridViewColumn dc in Columns)
			{
				if (dc.Tag == column)
				{
					index = dc.Index;
				}
			}
			if (index < 0)
			{
				return;
			}
			ComboBox combo = new ComboBox();
			combo.Bounds = GetCellDisplayRectangle(index, row, false);
			combo.Font = Font;
			FillCombo(combo, item);
			combo.Text = value == null || value is DBNull ? string.Empty : value.ToString();
			combo.DropDown += delegate
			{
				if (!item.RaiseQueryPopUp(combo))
				{
					combo.DroppedDown = false;
				}
				else
				{
					FillCombo(combo, item);
				}
			};
			bool done = false;
			EventHandler commit = delegate
			{
				if (done)
				{
					return;
				}
				done = true;
				GridView view = View;
				object chosen = combo.SelectedIndex >= 0 ? combo.SelectedItem : combo.Text;
				BeginInvoke((MethodInvoker)CloseComboEditor);
				if (view != null && !Equals(Convert.ToString(chosen), Convert.ToString(value)))
				{
					view.PushHostCellValue(row, column, chosen);
				}
			};
			combo.SelectionChangeCommitted += commit;
			combo.Leave += commit;
			combo.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter)
				{
					commit(sender, e);
				}
				else if (e.KeyCode == Keys.Escape)
				{
					done = true;
					CloseComboEditor();
				}
			};
			_combo = combo;
			Controls.Add(combo);
			combo.Focus();
		}

		private static void FillCombo(ComboBox combo, RepositoryItemComboBox item)
		{
			combo.BeginUpdate();
			combo.Items.Clear();
			foreach (object o in item.Items)
			{
				combo.Items.Add(o);
			}
			combo.EndUpdate();
		}

		private void CloseComboEditor()
		{
			if (_combo != null)
			{
				ComboBox combo = _combo;
				_combo = null;
				Controls.Remove(combo);
				combo.Dispose();
				Focus();
			}
		}
	}
}
