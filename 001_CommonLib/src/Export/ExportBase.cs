/*
 * Base for exporters bound to one grid view. ExportWorker calls PrepareToStart, then calls
 * StartExport only if it returned true; the default of false means an exporter must override it to
 * run.
 */
namespace CommonLib.Export
{
    public abstract class ExportBase
    {
        protected GridViewEx _gridView;

        public ExportBase(GridViewEx gridView)
        {
            _gridView = gridView;
        }

        public abstract bool StartExport();
        public virtual bool PrepareToStart()
        {
            return false;
        }

        public virtual void EndExport()
        {

        }

        public GridViewEx GridView
        {
            get
            {
                return _gridView;
            }
        }

        public virtual void SaveData()
        {
        }

        public virtual void LoadData()
        {
        }
    }
}
