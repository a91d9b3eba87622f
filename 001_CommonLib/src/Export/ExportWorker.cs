/*
 * Creates the exporter for a grid and mode, then runs prepare and start as one step, reporting any
 * failure to the user.
 */
using System;
using ClientLoader;

namespace CommonLib.Export
{
    public class ExportWorker
    {
        public enum ExportMode { Excel, DB, MetaStock };
        ExportBase _export = null;

        public ExportWorker(GridViewEx gridView, ExportWorker.ExportMode mode)
        {
            // Only the Excel and DB modes create an exporter.
            switch (mode)
            {
                case ExportMode.Excel:
                    _export = new ExcelWorker(gridView);
                    break;
                case ExportMode.DB:
                    _export = new DBWorker(gridView);
                    break;
            }
        }

        public bool StartExport()
        {
            bool retVal = false;
            try
            {
                retVal = _export.PrepareToStart();
                if (retVal)
                {
                    retVal = _export.StartExport();
                }
            }
            catch (Exception ex)
            {
                // retVal is true here only when PrepareToStart succeeded and StartExport threw, so
                // EndExport releases what preparation opened.
                if (retVal)
                {
                    _export.EndExport();
                }
                System.Windows.Forms.Control ownerControl= null;
                retVal = false;

                if (_export != null && _export.GridView != null)
                {
                    // The grid control owns the error dialog when there is one.
                    ownerControl = _export.GridView.GridControl;
                }

                ClientLogger.ShowError(ownerControl, ex);
                
            }
            return retVal;
        }


        public void EndExport()
        {
            _export.EndExport();
        }
    }
}
