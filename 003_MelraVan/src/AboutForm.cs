/*
 * Shows a fixed-size dialog with the application name, a version string passed in by the caller,
 * and a clickable link. After InitializeComponent builds the controls, the constructor replaces
 * the title and label text and sets the link's target. Clicking the link hands that target to the
 * operating system.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ClientLoader;
using SpbBSKnownLayer.Resources;

namespace MelraVan
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : DevExpress.XtraEditors.XtraForm
	{
		private System.Windows.Forms.Label _lbText;
		private DevExpress.XtraEditors.SimpleButton _btnOK;
		private System.Windows.Forms.LinkLabel _linkSite;
		private System.ComponentModel.Container components = null;

		public AboutForm(string strVersion)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Text = ResourceStrings.Instance.APP_NAME;
			// Only the exact string "ru-RU" selects the Russian wording. Every other culture
			// value, including other Russian cultures, gets the English text.
			if(ClientLoader.ClientBaseSettings.Instance.Culture == "ru-RU")
			{
				_lbText.Text = ResourceStrings.Instance.APP_NAME + ", версия " + strVersion;
			}
			else
			{
				_lbText.Text = ResourceStrings.Instance.APP_NAME + ", version " + strVersion;
			}
            // A LinkLabel starts with one link spanning its text, so index 0 exists. The click
            // handler reads this LinkData back as a string.
            _linkSite.Links[0].LinkData = "http://www.client.example/34387";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this._btnOK = new DevExpress.XtraEditors.SimpleButton();
            this._lbText = new System.Windows.Forms.Label();
            this._linkSite = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // _btnOK
            // 
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Name = "_btnOK";
            // 
            // _lbText
            // 
            resources.ApplyResources(this._lbText, "_lbText");
            this._lbText.Name = "_lbText";
            //
            // _linkSite
            //
            resources.ApplyResources(this._linkSite, "_linkSite");
            this._linkSite.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this._linkSite.Name = "_linkSite";
            this._linkSite.TabStop = true;
            this._linkSite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkSite_LinkClicked);
            // 
            // AboutForm
            // 
            this.AcceptButton = this._btnOK;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._linkSite);
            this.Controls.Add(this._lbText);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

        private void _linkSite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // An exception of any type from the first start attempt triggers the fallback. A
            // failure there is swallowed too, so a click never reports an error.
            try
            {
                System.Diagnostics.Process.Start(e.Link.LinkData as string);
            }
            catch (Exception)
            {
                // Mono on Linux hands no URL to the shell: the desktop's opener is asked directly.
                try
                {
                    System.Diagnostics.Process.Start("xdg-open", e.Link.LinkData as string);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
