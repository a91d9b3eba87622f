/*
 * A borderless, always-on-top window centred on the screen shows the application name and a
 * loading line. CloseSplash finds it among the open forms and closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>Shown while the main window loads (RemoteServices.ShowSplash / CloseSplash).</summary>
	public class SplashForm : Form
	{
		public SplashForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			TopMost = true;
			BackColor = Color.FromArgb(36, 52, 84);
			ForeColor = Color.White;
			ClientSize = new Size(420, 160);
			Label text = new Label();
			text.Dock = DockStyle.Fill;
			text.TextAlign = ContentAlignment.MiddleCenter;
			text.Font = new Font(FontFamily.GenericSansSerif, 12f);
			text.Text = ResourceStrings.Instance.APP_NAME + "\n\n"
				+ (ClientLoader.ClientBaseSettings.Instance.Culture == "ru-RU" ? "Загрузка…" : "Loading…");
			Controls.Add(text);
		}
	}

	public static class SplashWorker
	{
		/// <summary>Closes the splash if one is on screen.</summary>
		public static void CloseSplash()
		{
			// Returning right after Close also stops the loop going on through OpenForms, which
			// Close changes.
			foreach (Form form in Application.OpenForms)
			{
				if (form is SplashForm)
				{
					form.Close();
					return;
				}
			}
		}
	}
}
