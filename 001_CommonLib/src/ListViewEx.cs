/*
 * ListView in Details mode with single selection that reports focus changes to the host. On
 * GotFocus it publishes its navigation object and its parent's wrapper, and it starts a one-shot
 * 50 ms timer that moves focus to the ancestor three levels up and then back to the list.
 * LostFocus clears both host values and cancels the pending refocus. Init must run before focus
 * events, because it creates the timer and the navigation object.
 */
using System;
using System.Windows.Forms;

namespace CommonLib
{
	public class ListViewEx : ListView
	{
		protected ControlListNavigation _controlListNavigation;
		protected IBSHost _iBSHost;
		private System.Windows.Forms.Timer _focusTimer;
		private bool _bIsApplyFocus;
		private bool _bIsTimerStarted;
		private RSUserControl _parentCtrl;

		public ListViewEx() : base()
		{
			View = System.Windows.Forms.View.Details;

			MultiSelect = false;
		}

		public void Init(IBSHost iBSHost, RSUserControl parentCtrl)
		{
			_iBSHost = iBSHost;
			_controlListNavigation = new ControlListNavigation(this, null);

			_focusTimer = new System.Windows.Forms.Timer();
			_focusTimer.Interval = 50;
			_focusTimer.Tick += new EventHandler(_focusTimer_Tick);
			_bIsApplyFocus = false;
			_bIsTimerStarted = false;

			GotFocus +=new EventHandler(ListViewEx_GotFocus);
			LostFocus +=new EventHandler(ListViewEx_LostFocus);

			_parentCtrl = parentCtrl;
			if (_parentCtrl != null)
			{
				_parentCtrl.FontChanged += new EventHandler(_parentCtrl_FontChanged);
				_parentCtrl.ForeColorChanged += new EventHandler(_parentCtrl_ForeColorChanged);
			}
		}

		/// <summary>
		/// _bIsTimerStarted keeps repeated GotFocus events from restarting the timer while a
		/// refocus is already pending.
		/// </summary>
		private void ListViewEx_GotFocus(object sender, EventArgs e)
		{
					if (_iBSHost != null)
					{
						this._iBSHost.CurrentControlNavigation = _controlListNavigation;
						_bIsApplyFocus = true;
						if (_bIsTimerStarted == false)
						{
							_focusTimer.Start();
							_bIsTimerStarted = true;
						}

						// The wrapper is read from the immediate Parent's Tag, not from the
						// control passed to Init.
						if (this.Parent != null && this.Parent.Tag != null)
						{
							_iBSHost.CurrentControlWrapper = (UserControlWrapper)this.Parent.Tag;
						}
					}
		}

		private void ListViewEx_LostFocus(object sender, EventArgs e)
		{
			if (_iBSHost != null)
			{   
				_iBSHost.CurrentControlNavigation = null;
				_iBSHost.CurrentControlWrapper = null;
			}
			// Clearing this flag makes a tick that is already pending do nothing, so no refocus
			// happens after the list has lost focus.
			_bIsApplyFocus = false;
		}


		private void _focusTimer_Tick(object sender, EventArgs e)
		{
			_focusTimer.Stop();

			if (_bIsApplyFocus)
			{
				_bIsApplyFocus = false;
				if (this.Parent != null && this.Parent.Parent != null 
					&& this.Parent.Parent.Parent != null)
				{
					this.Parent.Parent.Parent.Focus();
					this.Focus();
				}
			}
			// The flag is reset only after the refocus, so a GotFocus raised during that refocus
			// does not start another round.
			_bIsTimerStarted = false;
		}
		
		/// <summary>
		/// Keeps the list's font and text color in step with the control passed to Init.
		/// </summary>
		private void _parentCtrl_FontChanged(object sender, EventArgs e)
		{
			this.Font = _parentCtrl.Font;
		}
 
		private void _parentCtrl_ForeColorChanged(object sender, EventArgs e)
		{
			this.ForeColor = _parentCtrl.ForeColor;
		}
	}
}
