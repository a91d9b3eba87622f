// Stand-in for the OLE DB service component's data-link dialog (MSDASC): it asks for the ODBC connection string
// of an ADODB connection.
using System.Drawing;
using System.Windows.Forms;

namespace MSDASC
{
	public class DataLinks
	{
		/// <summary>A new connection with the string the user gave; null when the dialog is cancelled.</summary>
		public object PromptNew()
		{
			string text = Prompt("");
			if (text == null)
				return null;
			ADODB.Connection connection = new ADODB.ConnectionClass();
			connection.ConnectionString = text;
			return connection;
		}

		/// <summary>Lets the user change the connection's string; false when the dialog is cancelled.</summary>
		public bool PromptEdit(ref object ppADOConnection)
		{
			ADODB.Connection connection = (ADODB.Connection)ppADOConnection;
			string text = Prompt(connection.ConnectionString);
			if (text == null)
				return false;
			connection.ConnectionString = text;
			return true;
		}

		private static string Prompt(string text)
		{
			using (Form form = new Form())
			{
				form.Text = "Свойства связи с данными";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.ClientSize = new Size(520, 130);
				Label label = new Label();
				label.Text = "Строка подключения ODBC, например:\nDriver={PostgreSQL Unicode};Server=127.0.0.1;Port=5433;Database=tradex;Uid=tradex;Pwd=tradex";
				label.SetBounds(12, 10, 496, 36);
				TextBox box = new TextBox();
				box.Text = text ?? "";
				box.SetBounds(12, 52, 496, 22);
				Button ok = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(352, 92, 75, 25);
				Button cancel = new Button();
				cancel.Text = "Отмена";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(433, 92, 75, 25);
				form.Controls.AddRange(new Control[] { label, box, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				return form.ShowDialog() == DialogResult.OK ? box.Text.Trim() : null;
			}
		}
	}

	public class DataLinksClass : DataLinks
	{
	}
}
