/*
 * Sorted tree view that works with the host's focus tracking and follows its parent control's font
 * and colour. Init must be called before use: it sets the host, a navigation helper, a 50 ms focus
 * timer, and the focus and parent-change handlers. On gaining focus it clears the host's
 * navigation, records the parent's wrapper as current and starts the timer. If focus has not been
 * lost by the tick, the timer focuses the control three levels up and then this tree again.
 */
using System;
using System.Windows.Forms;
using ClientLoader;

namespace CommonLib
{
    public class TreeViewEx:TreeView
    {
        protected ControlTreeNavigation _controlTreeNavigation;
        protected IBSHost _iBSHost;
        private Timer _focusTimer;
        private bool _bIsApplyFocus;
        private bool _bIsTimerStarted;
        private RSUserControl _parentCtrl;

        public TreeViewEx()
        {            
            Sorted = true;
        }

        public void Init(IBSHost iBSHost, RSUserControl parentCtrl)
        {
            _iBSHost = iBSHost;
            _controlTreeNavigation = new ControlTreeNavigation(this, null);

            _focusTimer = new Timer();
            _focusTimer.Interval = 50;
            _focusTimer.Tick += new EventHandler(_focusTimer_Tick);
            _bIsApplyFocus = false;

            _bIsTimerStarted = false;

            this.GotFocus += new EventHandler(TreeViewEx_GotFocus);
            this.LostFocus += new EventHandler(TreeViewEx_LostFocus);
            _parentCtrl = parentCtrl;
            if (_parentCtrl != null)
            {
                _parentCtrl.FontChanged += new EventHandler(_parentCtrl_FontChanged);
                _parentCtrl.ForeColorChanged += new EventHandler(_parentCtrl_ForeColorChanged);
            }
        }

        private void TreeViewEx_GotFocus(object sender, EventArgs e)
        {
            if (_iBSHost != null)
            {
                _iBSHost.CurrentControlNavigation = null;
                _bIsApplyFocus = true;
                // The started flag keeps repeated GotFocus events within one interval from
                // restarting the timer.
                if (!_bIsTimerStarted)
                {
                    _focusTimer.Start();
                    _bIsTimerStarted = true;
                }

                // Текущий контрол картинки в картинке
				if (this.Parent != null && this.Parent.Tag != null)
				{
					// The parent's Tag must hold a UserControlWrapper, otherwise the cast throws.
					_iBSHost.CurrentControlWrapper = (CommonLib.UserControlWrapper)this.Parent.Tag;
				}
            }
        }

        private void TreeViewEx_LostFocus(object sender, EventArgs e)
        {
            if (_iBSHost != null)
            {
                _iBSHost.CurrentControlNavigation = null;
                _iBSHost.CurrentControlWrapper = null;
            }
            _bIsApplyFocus = false;
        }

        private void _focusTimer_Tick(object sender, EventArgs e)
        {
            _focusTimer.Stop();

            // LostFocus clears this flag, so focus lost before the tick skips the refocus.
            if (_bIsApplyFocus)
            {
                _bIsApplyFocus = false;
                if (Parent != null && Parent.Parent != null && Parent.Parent.Parent != null)
                {
                    Parent.Parent.Parent.Focus();
                    Focus();
                }
            }

            _bIsTimerStarted = false;
        }

        private void _parentCtrl_FontChanged(object sender, EventArgs e)
        {
            Font = _parentCtrl.Font;
        }

        private void _parentCtrl_ForeColorChanged(object sender, EventArgs e)
        {
            ForeColor = _parentCtrl.ForeColor; 
        }

        /// <summary>
        /// Images are appended after any already present, so with three existing images the two
        /// added ones get indices 3 and 4.
        /// </summary>
        public void AppendImageList(ImageList imageList)
        {
            if (ImageList == null)
            {
                ImageList = new ImageList();
            }

            foreach (System.Drawing.Image img in imageList.Images)
            {
                ImageList.Images.Add(img);
            }
        }
    }
}
