/*
 * Pairs a ControlNavigation with an apply flag; the constructor leaves them null and false, and
 * Init fills both, always setting the flag to true.
 */
namespace CommonLib
{
	public class ApplyParams
    {
        public ControlNavigation _currentControl;
		public bool			_bApply;

        public ApplyParams()
        {
            _currentControl = null;
        }
        public void Init(ControlNavigation controlNavigation)
        {
			_bApply		    = true;
            _currentControl = controlNavigation;
		}
	}
}
