/*
 * Applies the movement commands to a WinForms TreeView through visible nodes, so collapsed
 * branches are skipped; only the four movement flags are enabled.
 */
using System.Windows.Forms;

namespace CommonLib
{
    public class ControlTreeNavigation : ControlNavigation
    {
        private TreeView _treeView;
        public ControlTreeNavigation(TreeView treeView, UnitWorker unitWorker)
            : base(unitWorker)
        {
            _treeView = treeView;
            // Disabling everything first leaves edit, add, delete and export off for trees.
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
            // Selects the first root only when the tree has nodes and VisibleCount is above zero.
            // VisibleCount counts how many nodes fit fully in the client area, so a control too
            // short to show one node does not move.
            if (_treeView.VisibleCount > 0 && _treeView.Nodes.Count > 0)
                _treeView.SelectedNode = _treeView.Nodes[0];
        }

        public override void Navigate_Del()
        {
        }

        public override void Navigate_Edit(bool dblClick)
        {
        }

        /// <summary>
        /// Walks NextVisibleNode from the selection to the last visible node. Example: collapsed
        /// root A and expanded root B with B1 and B2, starting from A, end on B2. With no
        /// selection, or when already last, nothing changes.
        /// </summary>
        public override void Navigate_End()
        {
            TreeNode tvNode = null;
            TreeNode tvLastNode = null;
            if (_treeView.SelectedNode != null)
            {
                tvNode = _treeView.SelectedNode.NextVisibleNode;
                while (tvNode != null)
                {
                    tvLastNode = tvNode;
                    tvNode = tvNode.NextVisibleNode;
                }
                
                if (tvLastNode != null)
                    _treeView.SelectedNode = tvLastNode;
            }
        }

        /// <summary>
        /// Stays put at the last visible node or when nothing is selected.
        /// </summary>
        public override void Navigate_Next()
        {
            TreeNode tvCurNode = null;
            if (_treeView.SelectedNode != null)
            {
                tvCurNode = _treeView.SelectedNode;
                if (tvCurNode.NextVisibleNode != null)
                    _treeView.SelectedNode = tvCurNode.NextVisibleNode;
            }
        }

        /// <summary>
        /// Stays put at the first visible node or when nothing is selected.
        /// </summary>
        public override void Navigate_Prev()
        {
            TreeNode tvCurNode = null;
            if (_treeView.SelectedNode != null)
            {
                tvCurNode = _treeView.SelectedNode;
                if (tvCurNode.PrevVisibleNode != null)
                    _treeView.SelectedNode = tvCurNode.PrevVisibleNode;
            }
        }

        public override Control CurrentControl
        {
            get { return _treeView; }
        }
    }
}
