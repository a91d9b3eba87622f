using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// List view navigation: only the four movement buttons are enabled, and their methods do
    /// nothing yet, so the buttons are active but have no effect.
    /// </summary>
    public class ControlListNavigation : ControlNavigation
    {
        private ListView _listView;

        public ControlListNavigation(ListView listView, UnitWorker unitWorker)
            : base(unitWorker)
        {
            _listView = listView;

            // Everything is disabled first so only the buttons set below stay active, whatever the
            // defaults are.
            _actionSupported.EnableAll(false);
            _actionSupported._barBegin_Enabled = true;
            _actionSupported._barEnd_Enabled = true;
            _actionSupported._barPrev_Enabled = true;
            _actionSupported._barNext_Enabled = true;            
        }

        public override void Navigate_Add()
        {
        }

        public override void Navigate_Begin()
        {
        }

        public override void Navigate_Del()
        {
        }

        public override void Navigate_Edit(bool dblClick)
        {
        }

        public override void Navigate_End()
        {
        }

        public override void Navigate_Next()
        {
        }

        public override void Navigate_Prev()
        {
        }

        public override Control CurrentControl
        {
            get { return _listView; }
        }
    }
}
