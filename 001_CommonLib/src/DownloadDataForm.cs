/*
 * Modal-style dialog that shows a progress message during a download and records whether the user
 * has asked to cancel. Other threads can call SetDescriptionText safely, because it routes itself
 * to the UI thread. CancelDownload turns true as soon as the form starts closing, whatever the
 * cause of the close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace CommonLib
{
	public class DownloadDataForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.SimpleButton _btnCancel;
		private System.Windows.Forms.Label _lbText;
		private System.ComponentModel.Container components = null;
		
		private bool			_bCancel;

		public DownloadDataForm()
		{	
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadDataForm));
			this._btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this._lbText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			// 
			// _lbText
			// 
			resources.ApplyResources(this._lbText, "_lbText");
			this._lbText.Name = "_lbText";
			// 
			// DownloadDataForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._lbText);
			this.Controls.Add(this._btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DownloadDataForm";
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DownloadDataForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion


		#region SetDescriptionTextDelegate
		private delegate void SetDescriptionTextDelegate(string strText);
		#endregion

		/// <summary>
		/// When called off the UI thread it re-invokes itself through Invoke and waits for it; any
		/// exception raised while setting the label is swallowed.
		/// </summary>
		public void SetDescriptionText(string strText)
		{
			if (InvokeRequired)
			{
				this.Invoke(new SetDescriptionTextDelegate(SetDescriptionText), new object[]{strText});
				return;
			}

			try
			{
				_lbText.Text = strText;
			}
			catch
			{
			}
		}

		public bool CancelDownload
		{
			get
			{
				return _bCancel;
			}
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Any close, not only the Cancel button, sets the cancel flag.
		/// </summary>
		private void DownloadDataForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_bCancel = true;
		}
	}
}
