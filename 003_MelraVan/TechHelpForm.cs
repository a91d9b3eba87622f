/*
 * Shows a read-only text, in Russian or English, telling the user how to reach technical support
 * and what to send. The text includes the full path of the log folder, built from the user's
 * documents folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>
	/// Technical help: how to reach support and what to send them (version, login folder, action log).
	/// </summary>
	public class TechHelpForm : XtraForm
	{
		public TechHelpForm()
		{
			bool rus = ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS;
			// The path is the Personal folder, then MainForm.TRADEX_SETTING_FOLDER, then Logs; it
			// is only shown, and its existence is not checked.
			string logs = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), MainForm.TRADEX_SETTING_FOLDER), "Logs");
			TextBox text = new TextBox();
			text.Multiline = true;
			text.ReadOnly = true;
			text.SetBounds(12, 12, 396, 130);
			text.Text = rus
				? "Техническая поддержка: support@exchange.example\r\n\r\nПри обращении укажите версию программы (2.1.20.10), ваш логин и сервер, опишите действия, которые привели к ошибке, и приложите журнал действий за этот день из папки:\r\n" + logs
				: "Technical support: support@exchange.example\r\n\r\nPlease give the program version (2.1.20.10), your login and server, describe what led to the error and attach that day's action log from the folder:\r\n" + logs;
			SimpleButton btnOK = new SimpleButton();
			btnOK.Text = "OK";
			btnOK.SetBounds(333, 152, 75, 23);
			btnOK.DialogResult = DialogResult.OK;

			Text = rus ? "Техническая поддержка" : "Technical help";
			ClientSize = new Size(420, 187);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			// Enter or the OK button closes the dialog with OK; no cancel button is set, so Escape
			// does not close it.
			AcceptButton = btnOK;
			Controls.AddRange(new Control[] { text, btnOK });
		}
	}
}
