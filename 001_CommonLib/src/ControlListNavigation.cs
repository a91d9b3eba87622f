/*
 * Applies the movement commands to a WinForms ListView by item index; edit, add and delete do
 * nothing here.
 */
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// List view navigation: only the four movement buttons are enabled; they select the first,
    /// last, previous or next item.
    /// </summary>
    public class ControlListNavigation : ControlNavigation
    {
        private ListView _listView;

        public ControlListNavigation(ListView listView, UnitWorker unitWorker)
            : base(unitWorker)
        {
            _listView = listView;

            // Everything is switched off first, so any flag not re-enabled below stays off
            // whatever ActionSupported defaults to.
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
            SelectItem(0);
        }

        public override void Navigate_Del()
        {
        }

        public override void Navigate_Edit(bool dblClick)
        {
        }

        public override void Navigate_End()
        {
            // An empty list gives -1, which SelectItem ignores.
            SelectItem(_listView.Items.Count - 1);
        }

        public override void Navigate_Next()
        {
            // With nothing focused, FocusedIndex is -1, so Next selects item 0 while Prev asks for
            // -2 and nothing happens.
            SelectItem(FocusedIndex + 1);
        }

        public override void Navigate_Prev()
        {
            SelectItem(FocusedIndex - 1);
        }

        private int FocusedIndex
        {
            get { return _listView.FocusedItem != null ? _listView.FocusedItem.Index : -1; }
        }

        /// <summary>
        /// The bounds check makes moves past either end silent no-ops. Setting Selected does not
        /// clear other selected items when the list allows multiple selection.
        /// </summary>
        private void SelectItem(int index)
        {
            if (index >= 0 && index < _listView.Items.Count)
            {
                _listView.Items[index].Selected = true;
                _listView.Items[index].Focused = true;
                _listView.EnsureVisible(index);
            }
        }

        public override Control CurrentControl
        {
            get { return _listView; }
        }
    }
}
