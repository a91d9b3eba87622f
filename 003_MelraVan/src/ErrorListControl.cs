/*
 * Shows client error entries in a read-only grid with time and message columns, backed by a table
 * this control creates and hands out through ErrorTable. The constructor binds the grid and view
 * to that table and builds an empty context menu. Load then adds the Details and Clear items and
 * sorts rows newest first. Because the menu's Popup handler uses the two item fields that Load
 * assigns, Load must run before the menu first opens. Clicking, double-clicking a row or clearing
 * the list also resets the status-bar item passed in by the caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;
using CommonLib;
using ClientLoader;
using DevExpress.XtraEditors;

namespace MelraVan
{
	/// <summary>
	/// Summary description for ErrorListControl.
	/// </summary>
    public class ErrorListControl : CommonLib.RSUserControl
    {
        /// <summary>
        /// Created in the constructor and bound to the grid; the same instance is returned by
        /// ErrorTable, so rows added to it by other code appear in the grid.
        /// </summary>
        private ClientLoader.CustomDataset.ClientErrorTableDataTable _errTable;
        private CommonLib.GridControlEx _gridControl;
        private CommonLib.GridViewEx _gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn coltime;
        private DevExpress.XtraGrid.Columns.GridColumn colmessage;
        private System.ComponentModel.Container components = null;
        private CommonLib.ContextMenuEx _contextMenu;
        /// <summary>
        /// Status-bar item owned by the caller; each click, row double-click and clear sets it back
        /// to image index 13 with an empty hint.
        /// </summary>
        private DevExpress.XtraBars.BarStaticItem _iconItem;
        /// <summary>
        /// Assigned only in Load; the Popup handler dereferences both this field and the next one,
        /// so it depends on Load having run first.
        /// </summary>
        DevExpress.XtraBars.BarButtonItem _barDetail;
        DevExpress.XtraBars.BarButtonItem _barClear;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="iBSHost">Хост</param>
        /// <param name="iconItem">Элемент отображения иконки в статусной строке</param>
        public ErrorListControl(CommonLib.IBSHost iBSHost, DevExpress.XtraBars.BarStaticItem iconItem)
        {
            // Must come first, because the grid, view and column fields used below are created
            // here.
            this.InitializeComponent();
            _errTable = new ClientLoader.CustomDataset.ClientErrorTableDataTable();            
            _gridControl.Init(_errTable, iBSHost, this, false);
            _gridView1.Init(new CommonLib.ControlGridNavigation(_gridView1, null), this);
            // Set after Init, so Init cannot overwrite it; it overrides the designer's value of
            // true.
            _gridControl.IsLoadingSupport = false;

            _contextMenu = new CommonLib.ContextMenuEx(_gridView1, false);
            // The menu starts empty; its items are added in Load, where the caption language is
            // known.
            _contextMenu.ClearMenuItems();
            _contextMenu.Popup += new EventHandler(_contextMenu_Popup);

            _iconItem = iconItem;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorListControl));
            this._gridControl = new CommonLib.GridControlEx();
            this._gridView1 = new CommonLib.GridViewEx();
            this.coltime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colmessage = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridControl
            // 
            this._gridControl.AllFilter = null;
            resources.ApplyResources(this._gridControl, "_gridControl");
            this._gridControl.ElementId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._gridControl.IsLoadingData = true;
            this._gridControl.IsLoadingSupport = true;
            this._gridControl.MainView = this._gridView1;
            this._gridControl.Name = "_gridControl";
            this._gridControl.TableName = null;
            this._gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView1});
            this._gridControl.Click += new System.EventHandler(this._gridControl_Click);
            this._gridControl.DoubleClick += new System.EventHandler(this._gridControl_DoubleClick);
            // 
            // _gridView1
            // 
            this._gridView1.barAdd_Enable = false;
            this._gridView1.barBegin_Enable = true;
            this._gridView1.barDelete_Enable = false;
            this._gridView1.barEdit_Enable = false;
            this._gridView1.barEnd_Enable = true;
            this._gridView1.barExcel_Enable = true;
            this._gridView1.barNext_Enable = true;
            this._gridView1.barODBC_Enable = true;
            this._gridView1.barPrev_Enable = true;
            this._gridView1.barView_Enable = true;
            this._gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.coltime,
            this.colmessage});
            this._gridView1.ControlGridNavigation = null;
            this._gridView1.EnableContextMenu = false;
            this._gridView1.EnableNavigationToolBar = true;
            this._gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this._gridView1.GetRowCellValueDelegate = null;
            this._gridView1.GridControl = this._gridControl;
            this._gridView1.Name = "_gridView1";
            this._gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            // 
            // coltime
            // 
            resources.ApplyResources(this.coltime, "coltime");
            this.coltime.DisplayFormat.FormatString = "HH:mm:ss";
            this.coltime.FieldName = "time";
            this.coltime.Name = "coltime";
            this.coltime.OptionsColumn.AllowEdit = false;
            this.coltime.OptionsColumn.ReadOnly = true;
            // 
            // colmessage
            // 
            resources.ApplyResources(this.colmessage, "colmessage");
            this.colmessage.FieldName = "message";
            this.colmessage.Name = "colmessage";
            this.colmessage.OptionsColumn.AllowEdit = false;
            this.colmessage.OptionsColumn.ReadOnly = true;
            // 
            // ErrorListControl
            // 
            this.Controls.Add(this._gridControl);
            this.Name = "ErrorListControl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ErrorListControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this._gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Возвраащает таблицу ошибок.
        /// </summary>
        public ClientLoader.CustomDataset.ClientErrorTableDataTable ErrorTable
        {
            get
            {
                // Returns the live bound instance rather than a copy, so clearing or filling it
                // changes what the grid shows.
                return _errTable;
            }
        }

        public void SelectRow(int nRowHandle)
        {
            if(_gridView1 != null && _gridView1.RowCount > 0)
            {
                _gridView1.SelectRow(0);
            }
        }

        /// <summary>
        /// Показывает ошибку по выделенной строке в списке
        /// </summary>
        public void ShowLastError()
        {
            ClientLoader.CustomDataset.ClientErrorTableRow clientErrRow;
            string strTmp = "";
            // Does nothing when no row is selected, and only the first selected row is used when
            // several are.
            if(_gridView1.SelectedRowsCount > 0)
            {                
                clientErrRow = (ClientLoader.CustomDataset.ClientErrorTableRow)_gridView1.GetDataRow(_gridView1.GetSelectedRows()[0]);                
                // A null or empty full description is passed on as an empty string, so ErrorForm
                // always receives a non-null detail text.
                if(clientErrRow.fullDescription != null && clientErrRow.fullDescription.Length>0)
                {
                    strTmp = clientErrRow.fullDescription;
                }                
                
                ErrorForm.ShowError(this, clientErrRow.message, strTmp);                
            }
        }

        private void _btnFullErrMsg_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Any failure is shown in a dialog through ClientLogger instead of escaping the
                // menu click.
                ShowLastError();                             
            }
            catch(Exception ex)
            {                
                ClientLogger.ShowError(this, ex);           
            }
        }
        
        private void _btnClearErrLog_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                _iconItem.ImageIndex = 13;
                _iconItem.Hint = "";      
                _iconItem.Refresh();
                // Removes every row, and AcceptChanges then leaves the table with no pending row
                // changes.
                _errTable.Clear();
                _errTable.AcceptChanges();

                // Uses the data cache to tell listeners that this table was refreshed, passing
                // only the table name.
                ClientDataCache.Instance.DataCache.FireTableRefreshedEvent(_errTable.TableName);
            }
            catch(Exception ex)
            {                
                ClientLogger.ShowError(this, ex);
            }
        }

        private void _gridControl_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A plain click only acknowledges the errors by resetting the status item;
                // failures go to the panel, not to a dialog.
                _iconItem.ImageIndex = 13;
                _iconItem.Hint = "";      
                _iconItem.Refresh();
            }
            catch(Exception ex)
            {                
                ClientLogger.ShowErrorInPanel(ex, false);
            }
        }

        private void _gridControl_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                // проверяем - по записи или нет попали.
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo;
                // Control.MousePosition is in screen coordinates, so PointToClient converts it for
                // CalcHitInfo; for example, with the grid at screen (100, 200) and the cursor at
                // (150, 230), the hit test runs at (50, 30).
                Point gridPoint = new Point(Control.MousePosition.X, Control.MousePosition.Y);
                hitInfo = _gridView1.CalcHitInfo(_gridControl.PointToClient(gridPoint));

                // A null hit result is handled like a hit on a row, while double-clicks on headers
                // or empty space do nothing.
                if(hitInfo == null || hitInfo.InRow)
                {
                    _iconItem.ImageIndex = 13;
                    _iconItem.Hint = "";
                    _iconItem.Refresh();
                    ShowLastError();
                }
            }
            catch(Exception ex)
            {                
                ClientLogger.ShowErrorInPanel(ex, false);
            }
        }

        private void ErrorListControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Every language other than RUS gets the English captions; both branches add the
                // same two items with the same handlers and access rule.
                if (SpbBSKnownLayer.Resources.ResourceStrings.Instance.Localizer.Language != SpbBSKnownLayer.Framework.SpbBSLocalizer.LANGUAGE.RUS)
                {
                    // Each item requires imsSecAppendEdit access on the security object derived
                    // from the error table's name.
                    _barDetail = _contextMenu.AddMenuItem("Details...", 
                        new DevExpress.XtraBars.ItemClickEventHandler(_btnFullErrMsg_ItemClick), 
                        CommonLib.ClientSecurity.AccessMode.imsSecAppendEdit,
                        ClientSecurity.ObjFromTableName(_errTable.TableName)); 
           
                    _barClear = _contextMenu.AddMenuItem("Clear", 
                        new DevExpress.XtraBars.ItemClickEventHandler(_btnClearErrLog_ItemClick), 
                        CommonLib.ClientSecurity.AccessMode.imsSecAppendEdit,
                        ClientSecurity.ObjFromTableName(_errTable.TableName)); 
                }
                else
                {
                    _barDetail = _contextMenu.AddMenuItem("Подробно...", 
                        new DevExpress.XtraBars.ItemClickEventHandler(_btnFullErrMsg_ItemClick), 
                        CommonLib.ClientSecurity.AccessMode.imsSecAppendEdit,
                        ClientSecurity.ObjFromTableName(_errTable.TableName)); 
           
                    _barClear = _contextMenu.AddMenuItem("Очистить", 
                        new DevExpress.XtraBars.ItemClickEventHandler(_btnClearErrLog_ItemClick), 
                        CommonLib.ClientSecurity.AccessMode.imsSecAppendEdit,
                        ClientSecurity.ObjFromTableName(_errTable.TableName)); 
                }
 
                // сортируем по времени
                this._gridView1.SortInfo.ClearSorting();
                // Sorting descending on the time column puts the newest error at the top.
                this._gridView1.SortInfo.Add(new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.coltime, DevExpress.Data.ColumnSortOrder.Descending));
            }
            catch(Exception ex)
            {                
                ClientLogger.ShowError(this, ex);
            }
        }

        private void _contextMenu_Popup(object sender, EventArgs e)
        {
            // Both items start disabled each time the menu opens, so a state from an earlier popup
            // never carries over.
            _barClear.Enabled = false;
            _barDetail.Enabled = false;

            // Clear is offered whenever the grid has at least one row.
            if(_gridView1.RowCount>0)
            {
                _barClear.Enabled = true;
            }

            // A SelRowHandle of int.MinValue is treated as no row, so Details stays disabled.
            if(_contextMenu.SelRowHandle != int.MinValue)
            {
                _barDetail.Enabled = true;
            }
        }
    }
}
