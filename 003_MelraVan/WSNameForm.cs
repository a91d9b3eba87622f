/*
 * A fixed dialog, in Russian or English, with one name field. In Add mode OK passes the text to
 * BSWorkspaceManager.AddWorkspace. In Rename mode the field is prefilled with the selected tab's
 * text, and OK only checks that the name is not blank, leaving the renaming to the caller, who
 * reads _textWSName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ClientLoader;
using SpbBSKnownLayer.Framework;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>
	/// Asks for a workspace name: adds a new workspace to the manager, or (Rename) returns the new
	/// name of the active one in _textWSName.
	/// </summary>
	public class WSNameForm : XtraForm
	{
		public enum WSAction
		{
			Add,
			Rename
		}

		public TextEdit _textWSName;
		private BSWorkspaceManager _manager;
		private WSAction _action;

		/// <summary>
		/// The one-argument constructor opens the dialog in Add mode.
		/// </summary>
		public WSNameForm(BSWorkspaceManager manager) : this(manager, WSAction.Add)
		{
		}

		public WSNameForm(BSWorkspaceManager manager, WSAction action)
		{
			_manager = manager;
			_action = action;
			bool rus = ResourceStrings.Instance.Localizer.Language == SpbBSLocalizer.LANGUAGE.RUS;

			Label label = new Label();
			label.Text = rus ? "Название рабочей области:" : "Workspace name:";
			label.SetBounds(12, 15, 276, 16);
			_textWSName = new TextEdit();
			_textWSName.SetBounds(12, 35, 276, 20);
			// With no selected tab the field starts empty.
			if (action == WSAction.Rename && manager.SelectedTabPage != null)
			{
				_textWSName.Text = manager.SelectedTabPage.Text;
			}
			SimpleButton btnOK = new SimpleButton();
			btnOK.Text = "OK";
			btnOK.SetBounds(132, 68, 75, 23);
			// OK has no DialogResult of its own, so the dialog closes only when the handler sets
			// one.
			btnOK.Click += new EventHandler(_btnOK_Click);
			SimpleButton btnCancel = new SimpleButton();
			btnCancel.Text = rus ? "Отмена" : "Cancel";
			btnCancel.SetBounds(213, 68, 75, 23);
			btnCancel.DialogResult = DialogResult.Cancel;

			Text = action == WSAction.Rename ? (rus ? "Переименовать рабочую область" : "Rename workspace") : (rus ? "Новая рабочая область" : "New workspace");
			ClientSize = new Size(300, 103);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { label, _textWSName, btnOK, btnCancel });
		}

		private void _btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// Add mode does no blank check here; what happens with an empty name is up to
				// AddWorkspace.
				if (_action == WSAction.Add)
				{
					_manager.AddWorkspace(_textWSName.Text);
				}
				else if (_textWSName.Text == null || _textWSName.Text.Trim().Length == 0)
				{
					throw new Exception(ResourceStrings.Instance.MSG_ENTER_WS_NAME);
				}
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				// Any exception, from AddWorkspace or from the blank-name check, is shown and the
				// dialog stays open for another try.
				ClientLogger.ShowError(this, ex);
			}
		}
	}
}
