/*
 * Builds a fixed confirmation dialog in Russian or English whose question label and do-not-ask
 * check box are public fields. The caller fills _lbText before ShowDialog and reads
 * _cDisableWarning.Checked afterwards. Yes returns OK and answers Enter; No returns Cancel and
 * answers Escape, as does closing the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace CommonLib
{
	/// <summary>
	/// Asks to confirm an order (or a withdrawal): the caller puts the question in _lbText; OK answers yes.
	/// _cDisableWarning, when ticked, asks not to be asked again.
	/// </summary>
	public class OrderMessageForm : DevExpress.XtraEditors.XtraForm
	{
		public Label _lbText;
		/// <summary>
		/// Starts unticked on every new form; nothing in this class reads or stores its state.
		/// </summary>
		public CheckBox _cDisableWarning;
		private Button _btnOK;
		private Button _btnCancel;

		public OrderMessageForm()
		{
			bool rus = ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS;
			Text = rus ? "Подтверждение" : "Confirmation";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			ClientSize = new Size(400, 140);

			_lbText = new Label();
			_lbText.Name = "_lbText";
			// A fixed 376 by 60 pixel area: a longer question is cut off rather than growing the
			// dialog.
			_lbText.SetBounds(12, 12, 376, 60);
			_cDisableWarning = new CheckBox();
			_cDisableWarning.Name = "_cDisableWarning";
			_cDisableWarning.Text = rus ? "Больше не спрашивать" : "Do not ask again";
			_cDisableWarning.SetBounds(12, 78, 376, 20);
			_btnOK = new Button();
			_btnOK.Name = "_btnOK";
			_btnOK.Text = rus ? "Да" : "Yes";
			_btnOK.DialogResult = DialogResult.OK;
			_btnOK.SetBounds(232, 106, 75, 25);
			_btnCancel = new Button();
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Text = rus ? "Нет" : "No";
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.SetBounds(313, 106, 75, 25);
			Controls.AddRange(new Control[] { _lbText, _cDisableWarning, _btnOK, _btnCancel });
			AcceptButton = _btnOK;
			CancelButton = _btnCancel;
		}
	}
}
