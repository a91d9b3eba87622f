using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClientLoader
{
	/// <summary>Keeps errors in a list (the main window's error panel).</summary>
	public interface IShowErrorProvider
	{
		/// <param name="bDisplayed">The error has already been shown to the user.</param>
		void ShowErrorInPanel(Exception ex, bool bDisplayed);
	}

	public static class ClientLogger
	{
		private static IShowErrorProvider _provider;

		public static void SetErrorProvider(IShowErrorProvider provider)
		{
			_provider = provider;
		}

		/// <summary>
		/// Shows the error dialog (on owner's thread when called from another; with no owner, on the error
		/// provider's) and lists the error as shown.
		/// </summary>
		public static void ShowError(IWin32Window owner, Exception ex)
		{
			Control control = owner as Control ?? _provider as Control;
			if (control != null && control.InvokeRequired)
			{
				control.Invoke(new Action<IWin32Window, Exception>(ShowError), owner, ex);
				return;
			}
			ErrorForm.ShowError(owner, ex.Message, GetFullErrDescription(ex));
			try
			{
				ShowErrorInPanel(ex, true);
			}
			catch
			{
				// The panel may not be ready (errors while the main window loads).
			}
		}

		public static void ShowErrorInPanel(Exception ex, bool bDisplayed)
		{
			IShowErrorProvider provider = _provider;
			if (provider != null)
				provider.ShowErrorInPanel(ex, bDisplayed);
		}

		/// <summary>Type, message and stack of the error and of every inner one.</summary>
		public static string GetFullErrDescription(Exception ex)
		{
			return ex.ToString();
		}
	}

	/// <summary>An error message with its details below.</summary>
	public class ErrorForm : Form
	{
		public ErrorForm(string message, string fullDescription)
		{
			bool russian = ClientBaseSettings.Instance.Culture == "ru-RU";
			Text = russian ? "Ошибка" : "Error";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(480, 260);
			Label text = new Label();
			text.Text = message;
			text.SetBounds(12, 12, 456, 60);
			TextBox details = new TextBox();
			details.Multiline = true;
			details.ReadOnly = true;
			details.ScrollBars = ScrollBars.Both;
			details.WordWrap = false;
			details.Text = fullDescription;
			details.SetBounds(12, 78, 456, 136);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(393, 224, 75, 25);
			Controls.AddRange(new Control[] { text, details, ok });
			AcceptButton = CancelButton = ok;
		}

		public static void ShowError(IWin32Window owner, string message, string fullDescription)
		{
			using (ErrorForm form = new ErrorForm(message, fullDescription))
				form.ShowDialog(owner);
		}
	}
}
