/*
 * Names a gateway and sends the name to the server. With no LoadData call, OK adds a GatewayTable
 * row with a fresh id, the module type and the trimmed name; after LoadData, OK renames that row.
 * Success closes the dialog with OK, and any failure shows the error and keeps it open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SpbBSKnownLayer;

namespace ClientLoader
{
	/// <summary>
	/// A gateway's card: a new gateway of the given module type, or (LoadData) an existing one. OK writes the name
	/// to GatewayTable and sends it to the server; read-only shows it only.
	/// </summary>
	public class CreateGatewayForm : Form
	{
		private readonly string _typeName;
		private readonly TextBox _name = new TextBox();
		private readonly Button _ok = new Button();
		private MainDataset.GatewayTableRow _row;

		public CreateGatewayForm(string gatewayTypeName)
		{
			_typeName = gatewayTypeName;
			bool russian = ClientBaseSettings.Instance.Culture == "ru-RU";
			Text = russian ? "Шлюз" : "Gateway";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(400, 120);
			Label nameLabel = new Label();
			nameLabel.Text = russian ? "Название:" : "Name:";
			nameLabel.SetBounds(12, 15, 90, 20);
			_name.SetBounds(108, 12, 280, 20);
			Label typeLabel = new Label();
			typeLabel.Text = (russian ? "Модуль: " : "Module: ") + gatewayTypeName;
			typeLabel.SetBounds(12, 45, 376, 20);
			_ok.Text = "OK";
			_ok.SetBounds(232, 84, 75, 25);
			_ok.Click += Ok_Click;
			Button cancel = new Button();
			cancel.Text = russian ? "Отмена" : "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(313, 84, 75, 25);
			Controls.AddRange(new Control[] { nameLabel, _name, typeLabel, _ok, cancel });
			// OK has no DialogResult of its own, so Enter and clicks run Ok_Click, and the form
			// closes only when that handler sets DialogResult.
			AcceptButton = _ok;
			CancelButton = cancel;
		}

		public void LoadData(MainDataset.GatewayTableRow row, bool readOnly)
		{
			_row = row;
			_name.Text = row.name;
			_name.ReadOnly = readOnly;
			// In read-only mode Cancel is the only way out.
			_ok.Enabled = !readOnly;
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			try
			{
				// A blank or whitespace-only name is thrown, so the catch below shows it the same
				// way as a server error.
				if (_name.Text.Trim().Length == 0)
					throw new Exception(ClientBaseSettings.Instance.Culture == "ru-RU" ? "Не задано название шлюза" : "Enter the gateway's name");
				MainDataset ds = ClientDataCache.Instance.DataSet;
				if (_row == null)
				{
					_row = ds.GatewayTable.NewGatewayTableRow();
					_row.id = Guid.NewGuid();
					_row.typeName = _typeName;
					_row.name = _name.Text.Trim();
					ds.GatewayTable.AddGatewayTableRow(_row);
				}
				else
				{
					// A failed send rejects this change and reverts the row's name while the box
					// still holds the new text, so pressing OK again retries it.
					_row.name = _name.Text.Trim();
				}
				ClientDataCache.Instance.DataCache.SendChanges();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				// A new row the server refused is gone from the table (SendChanges rejected it).
				if (_row != null && _row.RowState == DataRowState.Detached)
					_row = null;
				ClientLogger.ShowError(this, ex);
			}
		}
	}
}
