/*
 * Holds a control wrapper and an apply flag: the constructor leaves the wrapper null and _bApply
 * false, and Init sets the flag to true and stores the wrapper.
 */
using CommonLib;

namespace MelraVan
{
    public class BarRefreshApplyParams
    {
        public UserControlWrapper _currentControlWrapper;
        public bool _bApply;

        public BarRefreshApplyParams()
        {
            _currentControlWrapper = null;
        }

        public void Init(UserControlWrapper currentControlWrapper)
        {
            _bApply = true;
            _currentControlWrapper = currentControlWrapper;
        }
    }
}
