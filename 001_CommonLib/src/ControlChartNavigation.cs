/*
 * Drives a ChartEx from toolbar commands and keeps the zoom-in and zoom-out flags of a
 * ChartActionSupported object in step with what the chart allows. Zoom, drawing, auto-scroll,
 * cross and line commands swallow any exception, so a failed chart call leaves the flags as they
 * were. Interval changes are not guarded, and after one both zoom flags are set to true.
 */
using System.Windows.Forms;

namespace CommonLib
{
    public class ControlChartNavigation
    {
        /// <summary>
        /// Flags read by whoever builds the toolbar. SetActionSupported replaces the object, and
        /// later zoom updates go to the new one.
        /// </summary>
        private ChartActionSupported _actionSupported;
        private ChartEx _chartControl;

        public ControlChartNavigation(ChartEx chartControl)
        {
            _chartControl = chartControl;
            _actionSupported = new ChartActionSupported();            
        }

        public void SetActionSupported(ChartActionSupported actionSupported)
        {
            _actionSupported = actionSupported;
        }

        public ChartActionSupported GetActionSupported()
        {
            return _actionSupported;
        }

        /// <summary>
        /// After the zoom, both flags are re-read from the chart. For example, if IsAllowZoomIn now
        /// returns false, the zoom-in flag turns false while the zoom-out flag follows
        /// IsAllowZoomOut.
        /// </summary>
        public void ZoomIn()
        {
            try
            {
                // If ZoomIn throws, the flag updates are skipped and the error is dropped.
                _chartControl.ZoomIn();
                _actionSupported._barZoomIn_Enabled = _chartControl.IsAllowZoomIn();
                _actionSupported._barZoomOut_Enabled = _chartControl.IsAllowZoomOut();
            }
            catch { }
        }

        public void ZoomOut()
        {
            try
            {
                _chartControl.ZoomOut();
                _actionSupported._barZoomIn_Enabled = _chartControl.IsAllowZoomIn();
                _actionSupported._barZoomOut_Enabled = _chartControl.IsAllowZoomOut();
            }
            catch { }
        }

        public void DrawLine(bool enable)
        {
            try
            {
                _chartControl.EnableDrawing(enable);
            }
            catch { }
        }

        public void EnableAutoScroll(bool enable)
        {
            try
            {
                _chartControl.EnableAutoScroll = enable;
            }
            catch { }
        }

        public void EnableCross(bool enable)
        {
            try
            {
                _chartControl.EnableCross = enable;
            }
            catch { }
        }

        public void AddHLine()
        {
            try
            {
                // The label sits at the left. Any failure of the chart call is ignored.
                _chartControl.AddHLineToMainArea(BSChartTypes.LabelPosition.LP_LEFT, true);
            }
            catch { }
        }

        public void AddVLine()
        {
            try
            {
                _chartControl.AddVLineToMainArea(BSChartTypes.LabelPosition.LP_LEFT, true);
            }
            catch { }
        }

        /// <summary>
        /// This call is not wrapped in try, so a failure propagates to the caller and the flags
        /// stay unchanged. On success both zoom flags are enabled without asking the chart.
        /// </summary>
        public void ChangeInterval(SpbBSKnownLayer.Framework.AcrQuotationFactory.IntervalType intervalType)
        {
            _chartControl.ChangeInterval(intervalType);
            _actionSupported._barZoomIn_Enabled = true;
            _actionSupported._barZoomOut_Enabled = true;
        }

        /// <summary>
        /// Exposes the chart as a plain Control for code that needs the hosted control.
        /// </summary>
        public Control CurrentControl
        {
            get { return _chartControl; }
        }
    }
}
