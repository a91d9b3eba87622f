/*
 * Serves as the base for navigation adapters. It holds the UnitWorker and an ActionSupported flag
 * set that subclass constructors adjust. All commands are virtual no-ops, and the export Start
 * methods return false, so a control without export support reports that no export started.
 */
using System.Windows.Forms;

namespace CommonLib
{   
    public abstract class ControlNavigation
    {
        /// <summary>
        /// Each navigator starts with its own instance. SetActionSupported replaces the instance
        /// rather than copying flags into it.
        /// </summary>
        protected ActionSupported _actionSupported;
        /// <summary>
        /// May be null; the grid subclass checks it before every worker call.
        /// </summary>
        protected UnitWorker _unitWorker;        

        public ControlNavigation(UnitWorker unitWorker)
        {
            _unitWorker = unitWorker;
            _actionSupported = new ActionSupported();
        }

        public void SetActionSupported(ActionSupported actionSupported)
        {
            _actionSupported = actionSupported;
        }

        public ActionSupported GetActionSupported()
        {
            return _actionSupported;
        }

        public UnitWorker UnitWorker
        {
            get { return _unitWorker; }
        }

        /// <summary>
        /// The control the commands act on. This is the only member every subclass must supply.
        /// </summary>
        public abstract Control CurrentControl { get; }

        public virtual void Navigate_Begin()
        {
        }

        public virtual void Navigate_End()
        {
        }

        public virtual void Navigate_Prev()
        {
        }

        public virtual void Navigate_Next()
        {
        }

        public virtual void Navigate_Edit(bool dblClick)
        {
        }

        public virtual void Navigate_View()
        {
        }

        public virtual void Navigate_Add()
        {
        }

        public virtual void Navigate_Del()
        {
        }

        /// <summary>
        /// False means no export was started.
        /// </summary>
        public virtual bool Navigate_StartExportToExcel()
        {
            return false;
        }

        public virtual void Navigate_EndExportToExcel()
        {
        }

        public virtual bool Navigate_StartExportToODBC()
        {
            return false;
        }

        public virtual void Navigate_EndExportToODBC()
        {            
        }
    }
}
