/*
 * Holds enabled flags for a set of bar actions, plus pressed flags for the Excel and ODBC entries.
 * The constructor sets every enabled flag to true, EnableAll sets them all to one value, and Load
 * copies them from another instance.
 */
namespace CommonLib
{
    public class ActionSupported
    {
        public bool _barPrev_Enabled;
        public bool _barAdd_Enabled;
        public bool _barEdit_Enabled;
        public bool _barView_Enabled;
        public bool _barDelete_Enabled;
        public bool _barNext_Enabled;
        public bool _barEnd_Enabled;
        public bool _barBegin_Enabled;
        public bool _barExcel_Enabled;
        /// <summary>
        /// The two Pressed flags are not touched by EnableAll or Load, so they start false and keep
        /// whatever value callers assign directly.
        /// </summary>
        public bool _barExcel_Pressed;
        public bool _barODBC_Enabled;
        public bool _barODBC_Pressed;

        public ActionSupported()
        {
            EnableAll(true);
        }

        public void EnableAll(bool bEnable)
        {
            _barPrev_Enabled = bEnable;
            _barAdd_Enabled = bEnable;
            _barEdit_Enabled = bEnable;
            _barView_Enabled = bEnable;
            _barDelete_Enabled = bEnable;
            _barNext_Enabled = bEnable;
            _barEnd_Enabled = bEnable;
            _barBegin_Enabled = bEnable;
            _barExcel_Enabled = bEnable;
            _barODBC_Enabled = bEnable;
        }

        /// <summary>
        /// Copies only the ten Enabled flags, leaving this instance's Pressed flags as they were;
        /// actionSupported must not be null, since every line dereferences it.
        /// </summary>
        public void Load(ActionSupported actionSupported)
        {
            _barPrev_Enabled = actionSupported._barPrev_Enabled;
            _barAdd_Enabled = actionSupported._barAdd_Enabled;
            _barEdit_Enabled = actionSupported._barEdit_Enabled;
            _barView_Enabled = actionSupported._barView_Enabled;
            _barDelete_Enabled = actionSupported._barDelete_Enabled;
            _barNext_Enabled = actionSupported._barNext_Enabled;
            _barEnd_Enabled = actionSupported._barEnd_Enabled;
            _barBegin_Enabled = actionSupported._barBegin_Enabled;
            _barExcel_Enabled = actionSupported._barExcel_Enabled;
            _barODBC_Enabled = actionSupported._barODBC_Enabled;
        }
    }
}
