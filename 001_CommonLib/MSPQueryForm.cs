/*
 * Builds a Yes/No dialog, in Russian or English after the localizer's language, asking whether the
 * client found by the given id is a small or medium business. The answer is turned into _isMsp
 * when the form closes. Enter answers Yes and Escape answers No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ClientLoader;
using SpbBSKnownLayer;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace CommonLib
{
	/// <summary>
	/// Asks whether the selling client is a small or medium business (МСП); the answer is in _isMsp after the
	/// dialog (No or closing: false).
	/// </summary>
	public class MSPQueryForm : DevExpress.XtraEditors.XtraForm
	{
		public bool _isMsp;

		public MSPQueryForm(Guid clientId)
		{
			bool rus = ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS;
			// An id that is not in the client table still shows the dialog, with an empty name in
			// the question.
			MainDataset.ClientTableRow client = ClientDataCache.Instance.DataSet.ClientTable.FindByid(clientId);
			string name = client != null ? client.name : "";
			Text = rus ? "Субъект МСП" : "SME status";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			ClientSize = new Size(400, 110);

			Label text = new Label();
			text.Text = rus
				? string.Format("Является ли продавец {0} субъектом малого или среднего предпринимательства?", name)
				: string.Format("Is the seller {0} a small or medium-sized enterprise?", name);
			text.SetBounds(12, 12, 376, 54);
			Button yes = new Button();
			yes.Name = "_btnYes";
			yes.Text = rus ? "Да" : "Yes";
			yes.DialogResult = DialogResult.Yes;
			yes.SetBounds(232, 76, 75, 25);
			Button no = new Button();
			no.Name = "_btnNo";
			no.Text = rus ? "Нет" : "No";
			no.DialogResult = DialogResult.No;
			no.SetBounds(313, 76, 75, 25);
			Controls.AddRange(new Control[] { text, yes, no });
			AcceptButton = yes;
			CancelButton = no;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Runs on every close, so closing with the title-bar button, which leaves DialogResult
			// at Cancel, also gives false; read _isMsp only after ShowDialog returns.
			_isMsp = DialogResult == DialogResult.Yes;
			base.OnFormClosed(e);
		}
	}
}
