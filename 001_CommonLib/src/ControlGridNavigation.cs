/*
 * Applies the navigation commands to a GridViewEx, with int.MinValue as the "no row" handle.
 * Begin, end, previous and next move the focused row by visible index, so sorting or grouping is
 * followed. Excel and database export are handed to the grid's StartExport and EndExport. Edit,
 * view, add and delete pass the focused DataRow to the UnitWorker. Errors from movement and export
 * are swallowed. Errors from the unit worker are shown through ClientLogger with the worker's main
 * window.
 */
using CommonLib.Export;
using System;
using System.Windows.Forms;
using System.Data;

namespace CommonLib
{
    public class ControlGridNavigation : ControlNavigation
    {
        /// <summary>
        /// May be null. Every member checks for that and then does nothing, or returns false or
        /// null.
        /// </summary>
        protected GridViewEx _gridView;

        public ControlGridNavigation(GridViewEx gridView, UnitWorker unitWorker)
            : base(unitWorker)
        {
            _gridView = gridView;
        }

        /// <summary>
        /// Returns null when there is no grid or no focused row (int.MinValue); otherwise returns
        /// the DataRow behind the focused handle.
        /// </summary>
        public DataRow GetFocusedRow()
        {
            DataRow dr=null;
            if (_gridView != null && _gridView.FocusedRowHandle != int.MinValue)
                return _gridView.GetDataRow(_gridView.FocusedRowHandle);
            return dr;
        }

        public override void Navigate_Begin()
        {
            try
            {
                if (_gridView != null)
                {
                    // Visible index 0 is the topmost row as currently shown, which after sorting
                    // need not be the first data row.
                    int hndl=_gridView.GetVisibleRowHandle(0);
                    if (hndl != int.MinValue)
                        _gridView.FocusedRowHandle = hndl;
                }
            }
            catch { }
        }

        public override void Navigate_End()
        {
            try
            {
                if (_gridView != null)
                {
                    // The last visible index is RowCount - 1; for example, 10 rows give index 9.
                    // Any exception from the grid is ignored.
                    int hndl = _gridView.GetVisibleRowHandle(_gridView.RowCount - 1);
                    if (hndl != int.MinValue)
                        _gridView.FocusedRowHandle = hndl;
                }
            }
            catch { }
        }

        public override void Navigate_Prev()
        {
            try
            {
                if (_gridView != null)
                {
                    int hndl=_gridView.FocusedRowHandle;
                    // Steps the visible index, not the row handle, so under sorting or grouping
                    // "previous" follows screen order, and stops at the first visible row.
                    if (hndl != int.MinValue && _gridView.GetVisibleIndex(hndl) > 0)
                    {
                        hndl = _gridView.GetVisibleRowHandle(_gridView.GetVisibleIndex(hndl) - 1);
                        _gridView.FocusedRowHandle = hndl;
                    }
                }
            }
            catch { }
        }

        public override void Navigate_Next()
        {
            try
            {
                if (_gridView != null)
                {
                    int hndl=_gridView.FocusedRowHandle;
                    if (hndl != int.MinValue)
                    {
                        int vi=_gridView.GetVisibleIndex(hndl);
                        // The step is taken only while a visible row follows the focused one,
                        // so the resulting handle is focused as returned.
                        if (vi < _gridView.RowCount - 1)
                        {
                            vi++;
                            hndl = _gridView.GetVisibleRowHandle(vi);
                            _gridView.FocusedRowHandle = hndl;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the grid's own result, or false when there is no grid or the grid throws. A
        /// false result therefore covers both a declined export and a failed one.
        /// </summary>
        public override bool Navigate_StartExportToExcel()
        {
            try
            {
                if (_gridView != null)
                {
                    return _gridView.StartExport(ExportWorker.ExportMode.Excel);
                }
            }
            catch { }
            return false;
        }

        public override void Navigate_EndExportToExcel()
        {
            try
            {
                if (_gridView != null)
                {
                    _gridView.EndExport(ExportWorker.ExportMode.Excel);
                }
            }
            catch { }
        }

        /// <summary>
        /// Same contract as the Excel export, using the DB export mode.
        /// </summary>
        public override bool Navigate_StartExportToODBC()
        {
            try
            {
                if (_gridView != null)
                {
                    return _gridView.StartExport(ExportWorker.ExportMode.DB);
                }
            }
            catch { }
            return false;
        }

        public override void Navigate_EndExportToODBC()
        {
            try
            {
                if (_gridView != null)
                {
                    _gridView.EndExport(ExportWorker.ExportMode.DB);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the GridControl hosting the view, because the view itself is not a Control.
        /// </summary>
        public override Control CurrentControl
        {
            get
            {
                if (_gridView != null)
                    return _gridView.GridControl;                    
                return null;
            }
        }


        /// <summary>
        /// Passes the focused row, which may be null, with false as the second argument.
        /// Navigate_View passes true there. The dblClick flag is passed through.
        /// </summary>
        public override void Navigate_Edit(bool dblClick)
        {
            if (_unitWorker != null)
            {
                try
                {
                    _unitWorker.Edit(GetFocusedRow(),false,dblClick);
                }
                catch (Exception ex)
                {                    
                    // Failures are shown to the user with the worker's main window as owner and
                    // are not rethrown.
                    ClientLoader.ClientLogger.ShowError(_unitWorker.MainWnd, ex);
                }
            }
        }

        public override void Navigate_View()
        {
            if (_unitWorker != null)
            {
                try
                {
                    _unitWorker.Edit(GetFocusedRow(), true,false);
                }
                catch (Exception ex)
                {                    
                    ClientLoader.ClientLogger.ShowError(_unitWorker.MainWnd, ex);
                }
            }
        }

        public override void Navigate_Add()
        {
            if (_unitWorker != null)
            {
                try
                {
                    // Passes null instead of the focused row, so adding does not depend on the
                    // current selection.
                    _unitWorker.Add(null);                    
                }
                catch (Exception ex)
                {                    
                    ClientLoader.ClientLogger.ShowError(_unitWorker.MainWnd, ex);
                }
            }
        }

        public override void Navigate_Del()
        {
            if (_unitWorker != null)
            {
                try
                {
                    // The worker receives null when no row is focused and decides what that means.
                    _unitWorker.Delete(GetFocusedRow());                    
                }
                catch (Exception ex)
                {                    
                    ClientLoader.ClientLogger.ShowError(_unitWorker.MainWnd, ex);
                }
            }
        }
    }
}
